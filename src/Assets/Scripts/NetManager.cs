/*
 * Runs the game's HTTP calls for the daily login check, login reward claims, redeem-code exchange
 * and event logging. A reward or exchange request starts a background thread that posts a form
 * body to a URL built by InitUrl, parses the JSON reply into a NetReq and enqueues it. Update,
 * called from the main loop, drains the queue and sends each NetReq by type to a handler that
 * updates the GUI and player data and may show a message. isReq allows only one such request at a
 * time; it is cleared when Update drains the queue or when parsing a reply throws. Log posts run
 * on their own threads and ignore isReq.
 */
using System.Text;
using System.Net;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class NetManager
{
    /// <summary>
    /// Sent as its byte value in the log body; the aliases share values with the main members, e.g.
    /// LOGIN equals ERegister (1) and ENTER_GAME equals ELogin (2).
    /// </summary>
    public enum LogType:byte
    {       
        ENull,           
        ERegister,
        ELogin,
        EExit,
        EPay,
        QUIT = EExit, Pay = EPay, LOGIN = ERegister, ENTER_GAME = ELogin,
    }

    /// <summary>
    /// These are relative paths until InitUrl adds the server base in front; every call to InitUrl
    /// adds the base again.
    /// </summary>
    public string EXCHANGE_URL = "use_sncode/";
	
	public string LOGIN_AWARD_URL = "get_award/";
	
	public string VERIFY_AWARD_URL = "verify_award/";

    public string SEND_LOG_URL = "send_log/";

    /// <summary>
    /// True while a reward or exchange request is outstanding; new requests return at once while it
    /// is set, and Update drains the queue only while it is set.
    /// </summary>
    public bool isReq;
    private Thread processThread;

    //兑换码 
    private string currKey;

    /// <summary>
    /// Body of the next log post, built by the public SendLog and read by the private one on its
    /// thread.
    /// </summary>
    private string strLog = string.Empty;
    /// <summary>
    /// 1 when CheckLoginDay was called with isFirst, otherwise 0; sent as reset_flag.
    /// </summary>
    private int reset_flag;

    private string deviceId;

    /// <summary>
    /// Result of one request, carried from the worker thread to the main-thread handler; iType
    /// selects the handler.
    /// </summary>
    public class NetReq
    {
        public const int GET_LOGIN_AWARD = 0;
        public const int EXCHANGE = 1;
        public const int VERIFY_AWARD = 2;
        public int iType;
        public Dictionary<int,int> props;
        public int iResult;
		public int iTime;//领取天数
		public int iGet;//是否已领取今天奖励
		
        public NetReq( int type)
        {
            iType = type;
        }
    }
    /// <summary>
    /// Worker threads add to this queue and Update empties it.
    /// </summary>
    private Queue<NetReq> netReqs;
    public NetManager()
    {
        netReqs = new Queue<NetReq>();
        deviceId = DeviceInterface.GetDeviceID();
    }

    public void InitUrl(string url)
    {
        // Each URL becomes the base followed by the relative path, so a base ending in a slash
        // gives base + "use_sncode/".
        EXCHANGE_URL = string.Format("{0}{1}", url, EXCHANGE_URL);
		
		LOGIN_AWARD_URL=string.Format("{0}{1}",url,LOGIN_AWARD_URL);
		
		VERIFY_AWARD_URL=string.Format("{0}{1}",url,VERIFY_AWARD_URL);

        SEND_LOG_URL = string.Format("{0}{1}", url, SEND_LOG_URL);
    }

    public void Update()
    {
        // Handlers run here on the caller's thread, not the worker thread, and isReq is cleared
        // only after every queued result has been handled.
        if (!isReq || netReqs.Count <= 0) return;

        while (netReqs.Count > 0)
        {
            HandleCallback(netReqs.Dequeue());
        }
        isReq = false;

    }
    //回调
    public void HandleCallback(NetReq req)
    {
        // Each handler may set info; a non-empty message is shown in a dialog after the handler
        // returns.
        if (req == null) return;
        string info=string.Empty;
        switch (req.iType)
        {
            case NetReq.GET_LOGIN_AWARD:
                HandleLoginAward(req, ref info);
                break;
            case NetReq.EXCHANGE:
                
                HandleExchangeAward(req,ref info);
                break;
			case NetReq.VERIFY_AWARD:
				HandleCheckLoginDay(req,ref info);
				break;
        }
        if (info != string.Empty)
        {
            Control.guiManager.OpenGUI(new ShowInfoGUI(false, info, "提示"));
        }
    }
	public void CheckLoginDay(bool isFirst)
	{
        if (isReq)
        {
            return;
        }
        this.isReq = true;
        reset_flag=isFirst?1:0;
        processThread = new Thread(new ThreadStart(CheckDay));
        processThread.Start();
	}
	
    //领取奖励
    public void GetLoginAward()
    {
        if (isReq)
        {
            return;
        }
        this.isReq = true;
        processThread = new Thread(new ThreadStart(LoginAward));
        processThread.Start();
    }
    //兑奖
    public void Exchange(string key)
    {
        if (isReq)
        {
            return;
        }
        currKey = key;
        this.isReq = true;
        processThread = new Thread(new ThreadStart(ExchangeAward));
        processThread.Start();
    }
	
    //检查登录信息
	private void CheckDay()
	{
        // The body is a form field named kwargs holding a JSON object with string values, so
        // reset_flag 1 is sent as "1".
        string kwargs = "kwargs={" + "\"playerid\":\"" + deviceId + "\"" + ',' + "\"reset_flag\":\"" + reset_flag + "\"" + '}';
        // The wait dialog opened here is closed by the handler through CallBack(2).
        Control.guiManager.OpenGUI(new WaitForReqGUI(2));
        string data = GetResponseData(kwargs, VERIFY_AWARD_URL);
        NetReq req = new NetReq(NetReq.VERIFY_AWARD);
		try
        {
            // A null response means the HTTP call failed and becomes result -2; lingqu_times and
            // has_get are read only when result is 0.
            if (data == null)
                req.iResult = -2;
            else
            {
                JsonData result = JsonMapper.ToObject(data);

                req.iResult = (int)result["result"];
                if (req.iResult == 0)
                {
                    req.iTime = (int)result["lingqu_times"];
                    req.iGet =(int) result["has_get"];   
                }
            }
            netReqs.Enqueue(req);
        }
        catch (System.Exception ex)
        {
            // A parse failure enqueues nothing, so no handler runs for this request; clearing
            // isReq lets a new request start.
            isReq = false;
            Debug.LogError(ex.ToString());
        }
	}
	
	//处理登录信息结果
    private void HandleCheckLoginDay(NetReq req,ref string info)
    {
		WaitForReqGUI reqGui= (WaitForReqGUI)Control.guiManager.FindGUI(10);
		if(reqGui != null)
            reqGui.CallBack(2);

		SuccessGUI successGui=(SuccessGUI)Control.guiManager.FindGUI(251);
		
        // Result 0 passes the day count and the claimed flag to the success GUI if it is open; -2
        // shows a connection error, and any other code shows nothing.
        switch (req.iResult)
        {
            case 0:
				if(successGui!=null)
					successGui.HandleLoginDay(req.iTime,req.iGet);
				break;
            case -2:
                info = "无法连接服务器，请重试";
                break;
        }
	}
	
    //领取奖励
    private void LoginAward()
    {
        string kwargs = "kwargs={" + "\"playerid\":\"" + deviceId + "\"" + '}';
        Control.guiManager.OpenGUI(new WaitForReqGUI(2));

        string data = GetResponseData(kwargs, LOGIN_AWARD_URL);
        NetReq req = new NetReq(NetReq.GET_LOGIN_AWARD);

        try
        {
            if (data == null)
                req.iResult = -2;
            else
            {
                JsonData result = JsonMapper.ToObject(data);

                req.iResult = (int)result["result"];
                // lingqu_times is read both for success (0) and for already claimed (-3), because
                // both handler cases use it.
                if(req.iResult == 0||req.iResult==-3)
                {
                    req.iTime =(int)result["lingqu_times"];
                }
            }
            netReqs.Enqueue(req);
        }
        catch (System.Exception ex)
        {
            isReq = false;
            Debug.LogError(ex.ToString());
        }
    }
    //处理签到应拿结果
    private void HandleLoginAward(NetReq req,ref string info)
    {
        WaitForReqGUI reqGui = (WaitForReqGUI)Control.guiManager.FindGUI(10);

		if(reqGui != null)
            reqGui.CallBack(2);

        SuccessGUI gui = (SuccessGUI)Control.guiManager.FindGUI(251);
		// -3 shows a message but still updates the day display with the returned count; codes not
		// listed show nothing.
		switch(req.iResult)
		{
            case 0:
            if (gui != null)
            {
                gui.GainLoginAward(req.iTime);
            }
			break;
            case -2:
                info = "无法连接服务器，请重试";
			break;
            case -3:
			info= "已经获取过当天奖励,请勿重复领取!";
            if (gui != null)
            {
                gui.SetCurrentDay(req.iTime, 0);
            }
			break;
            case -1:
                info = "客户端请求参数错误";
			break;
		}
    }
	//兑奖
    private void ExchangeAward()
    {
        // The redeem code is JSON-encoded and then percent-escaped because the body is
        // form-urlencoded, so quotes or & in the code cannot split the body; empty_bags carries
        // the current number of free package slots.
        string kwargs = "kwargs={" + "\"sncode\":" + System.Uri.EscapeDataString(JsonMapper.ToJson(currKey ?? string.Empty)) + ',' +"\"playerid\":\"" + deviceId + "\"" + ',' + "\"empty_bags\":\"" + Control.packageManager.EmptyCount + "\"" + '}';
        Control.guiManager.OpenGUI(new WaitForReqGUI(2));
        string data = GetResponseData(kwargs, EXCHANGE_URL);
        NetReq req = new NetReq( NetReq.EXCHANGE);
        // Any failure, including a null response, is turned into result -2 below and still
        // enqueued, so the handler runs for every exchange.
        try
        {
            JsonData result = JsonMapper.ToObject(data);
                       
            req.iResult = (int)result["result"];
            req.props = new Dictionary<int, int>();
            Debug.Log("Exange Result= "+req.iResult);            
            if (req.iResult == 0)
            {
                // jiang_lis maps id strings to amounts; an entry whose key does not parse or whose
                // value is not an int is logged and skipped, and the other entries are still kept.
                ICollection<string> keys = result["jiang_lis"].Keys;
                
                foreach (string key in keys)
                {
                    Debug.LogError("key= " + key + "  value= " + result["jiang_lis"][key]);
                    try
                    {
                        req.props.Add(int.Parse(key), (int)result["jiang_lis"][key]);
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogError(ex.ToString());
                    }
                }                
            }
            netReqs.Enqueue(req);
        }
        catch (System.Exception ex)
        {
            req.iResult = -2;
            netReqs.Enqueue(req);
			Debug.LogError(ex.ToString());
        }
    }

    //处理兑奖结果
    private void HandleExchangeAward(NetReq req,ref string info)
    {
        WaitForReqGUI reqGui = (WaitForReqGUI)Control.guiManager.FindGUI(10);

        if (reqGui != null)
            reqGui.CallBack(2); 

        switch (req.iResult)
        {
            case 0:
                if (req.props != null && req.props.Count > 0)
                {
                    foreach (KeyValuePair<int,int> pair in req.props)
                    {
                        // Positive keys are item ids. Negative keys select a special reward: -1
                        // gold, -2 experience, -3 ModifyTili, -10 PetGUI.SetHadPet and -11 a store
                        // purchase; any other key of zero or below is ignored.
                        if (pair.Key > 0)                            
                            PropsManager.CreateProps(pair.Key, pair.Value, 0,false);                                                    
                        else
                        {
                            switch (pair.Key)
                            {
                                case -1:
                                    Control.playerManager.ModifyMoney(pair.Value, true,true,"金币:兑换码获得",1);                                
                                    break;
                                case -2:
                                    Control.playerManager.ModifyExp(pair.Value, true);                                    
                                    break;
                                case -3:                                   
                                    PlayerManager.currRecord.ModifyTili(pair.Value,true);
                                    break;
                                case -10:
                                    PetGUI.SetHadPet(pair.Value, 0,false,true);
                                    break;
                                case -11:
                                    StoreGUI.PurchaaseSucceeded(pair.Value,true,true);
                                    break;
                            }
                        }
                    }
                }
                break;
            case -1:
                info = "请求错误";
                break;
            case -2:
                info = "服务器错误";
                break;
            case -3:
                info = "该兑换码未激活或已被使用";
                break;
            case -4:
                info = "该兑换码已过期";
                break;
            case -5:
                info = "该类型兑换码使用次数已用完";
                break;
            case -6:
                info = "无效兑换码";
                break;
			case -7:
				info = "背包空闲位置不足!";
			break;
            
        }
    }

    //----------------------------日志记录----------------------------------
    public void SendLog(LogType type, int time=0, byte cost_type = 1, int cost_value = 1, string cost_content="")
    {
        strLog = "kwargs={" + "\"type\":\"" + (byte)type + "\"," + "\"str_playerid\":\"" + deviceId + "\","
        + "\"str_qudao\":\"" + "dralazo" + "\"," + "\"shi_chang\":\"" + time + "\"," + "\"xiaofei_type\":\""
        +cost_type+"\","+"\"xiaofei_value\":\""+cost_value+"\","+"\"str_des\":"+System.Uri.EscapeDataString(JsonMapper.ToJson(cost_content ?? string.Empty))+"}";
        Thread temp = new Thread(new ThreadStart(SendLog));

        temp.Start();
    }

    private void SendLog()
    {
        GetResponseData(strLog, SEND_LOG_URL, 4000);
        strLog = string.Empty;
    }

	/// <summary>
	/// Posts the body as UTF-8 form data and returns the whole reply as a UTF-8 string, or null on
	/// any exception; timeout is in milliseconds and defaults to 9 seconds.
	/// </summary>
	private string GetResponseData( string JSONData,string Url,int timeout=9000)
	{
		string result = null;
		byte[] data;
		try
		{										
			data = Encoding.UTF8.GetBytes(JSONData);
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
			request.Method = "POST";
			// ContentLength must be the byte count rather than the character count, because
			// multi-byte UTF-8 characters make the two differ.
			request.ContentLength = data.Length;
			request.ContentType = "application/x-www-form-urlencoded";
			
			Stream tempStream=request.GetRequestStream();
			if(tempStream!=null)
			{
                tempStream.Write(data, 0, data.Length);
                request.Timeout = timeout;
                request.Headers.Set("Pragma", "no-cache");

				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				Stream stream = response.GetResponseStream();
				Encoding encode = Encoding.UTF8;
				StreamReader reader = new StreamReader(stream, encode);
				result = reader.ReadToEnd();
			    stream.Dispose();
				reader.Dispose();
			}
		}
		catch (System.Exception ex)
		{
			Debuger.LogError(ex.ToString());
		}
		return result;
		
	}

}
