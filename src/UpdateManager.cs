/*
 * Checks a remote version file for newer client and resource versions, works out which files must
 * be downloaded, then downloads them into Resource.S_DIR one buffer per frame and can resume after
 * an interruption. CheckVer runs on a background thread and fills the server lists, the totals and
 * updateType, then sets status to STATUS_START. Unity's Update then steps the status state machine
 * each frame, going from request to read, write, verify, next file and Finish. statusCode is a
 * one-shot signal that GetStatusCode clears, and Update turns it into dialogs or calls
 * Control.FinishUpdate. DoUpdate must be called after the prompt to move status to
 * STATUS_REQ_FILE.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;

public class UpdateManager : MonoBehaviour {

	/// <summary>
	/// Size of the shared fileBuffer and the most bytes read from the HTTP stream in one frame,
	/// which is 64 KiB.
	/// </summary>
	private static int MAX_BYTE = 65536;
    /// <summary>
    /// RequestFile prepends this to every relative path. CheckVer replaces it with the
    /// "download_url" value, so only the version file itself is fetched from this starting value.
    /// </summary>
    public static string DOWNLOAD_URL = "https://res.example/downloads/clients/";

	/// <summary>
	/// statusCode value meaning no signal is pending; GetStatusCode resets statusCode to it after
	/// each read.
	/// </summary>
	public static int STATUSCODE_NULL = 0;//初始化状态

	/// <summary>
	/// Values for status, the step the per-frame machine in Update is on. STATUS_WAIT_DATA only
	/// spends one frame before the next read.
	/// </summary>
	public static int STATUS_CHECKUPDATE = 1;//检测更新中
	public static int STATUS_START = 2;//开始更新
	public static int STATUS_REQ_FILE = 3;//请求文件
	public static int STATUS_SEND_FILE = 4;//接收数据
	public static int STATUS_WAIT_DATA = 5;//等待连接文件数据
	public static int STATUS_SEND_FINISH = 6;// 接收完毕一个文件数据
	public static int STATUS_COMPLETE = 7;//完成更新
	
	/// <summary>
	/// Negative codes are errors. During STATUS_CHECKVER, Update treats any code at or below
	/// STATUSCODE_ERROR (-1) as a failure and ends the update phase.
	/// </summary>
	public static int STATUSCODE_REQUIRE_ERROR = -5;//网络连接错误
	public static int STATUSCODE_DELAY_ERROR = -4;//网络延时过长
	public static int STATUSCODE_NETWORK_ERROR = -3;//网络连接错误
	public static int STATUSCODE_FILE_ERROR = -2;//文件创建或读写错误
	public static int STATUSCODE_ERROR = -1;//版本验证错误
	public static int STATUSCODE_OK = 1;//不需要更新，正常进入游戏
	public static int STATUSCODE_SEND = 2;//开始下载资源
	public static int STATUSCODE_FINISH = 4;//更新完毕，进入游戏
    public static int STATUSCODE_TIPSGUI1 = 5;//弹更新提示框(前面有更新的，确认更新)
    public static int STATUSCODE_TIPSGUI2 = 6;//弹更新提示框(前面没有更新的，弹按钮确认更新)
    /// <summary>
    /// Update opens a question dialog for each of these two codes, passing true to
    /// UpdateClientResourceQuestion for the client case and false for the resource case.
    /// </summary>
    public static int STATUSCODE_TIPS_UPDATE_CLIENT = 7;//弹更新提示框(游戏包含资源更新)
    public static int STATUSCODE_TIPS_UPDATE_RESOURCE = 8;//弹更新提示框(游戏资源更新)

    /// <summary>
    /// updateType values. CheckVer, ReadRemoteFilelist and CheckLocalFileLost set them, and Update
    /// reads them at STATUS_START to choose which prompt code to raise.
    /// </summary>
    private static int TYPE_NO = 0;//无
	private static int TYPE_CLIENT = 1;//客户端以及资源
	private static int TYPE_RESOURCE = 2;//资源
	
	/// <summary>
	/// Download queue, indexed by currectFileIndex. It starts as the full server list,
	/// BuildUpdateFileListInfo narrows it to changed files, and CheckLocalFileLost may append
	/// missing ones. For a client update it holds a single entry for the package.
	/// </summary>
	private FileListInfo[] serverFileInfoList;
    /// <summary>
    /// Copy of the full server list, taken before narrowing. SaveFileInfoList writes it to fl.dat,
    /// so the local list then describes the whole server version and not only the downloaded files.
    /// </summary>
    private FileListInfo[] serverFileInfoCopyList;
	private FileListInfo[] localFileInfoList;
	/// <summary>
	/// Keyed by relative file name. Dictionary.Add throws if fl.dat lists the same name twice.
	/// </summary>
	private Dictionary<string, FileListInfo> localFileListDict = new Dictionary<string, FileListInfo>();
    /// <summary>
    /// Filled with every server entry while the list is parsed, then cleared and refilled with only
    /// the files to download by BuildUpdateFileListInfo.
    /// </summary>
    private Dictionary<string, FileListInfo> serverFileListDict = new Dictionary<string, FileListInfo>();

    public string clientVer;//本地游戏版本号
	public string resourceVer;//资源版本号
	private string clientFileName;//游戏客户端文件名
	private int clientFileSize;//游戏客户端文件大小
	private string serverClientVer;//服务器游戏版本号
	private string serverResourceVer;//服务器资源版本号
	/// <summary>
	/// Set when saved progress is restored. NewFile then keeps the existing partial file, and
	/// UpdateFile seeks to lastSendSeek before its first write and clears the flag.
	/// </summary>
	private bool isSendError;//是否发生意外
	private bool isUpdateClient;//是否进行客户端升级
	/// <summary>
	/// Set by ReadLocalFilelist when fl.dat is missing. BuildUpdateFileListInfo then keeps every
	/// server file instead of comparing MD5s.
	/// </summary>
	private bool isResourceFullUpdate;//是否进行整个资源升级
	private int status;//当前状态
	private int statusCode;//状态码
	private string currentSendFileName;//当前更新的文件名
	private string lastSendFileName;//上次更新的文件名
    /// <summary>
    /// Byte offset for resuming. When it is above zero, HandlerReqSendFile asks for an HTTP range
    /// starting here.
    /// </summary>
    private int lastSendSeek;//上次更新文件的位置
	/// <summary>
	/// Total bytes expected for the whole download and the denominator of the progress percentage.
	/// </summary>
	private double sendMaxSize;
    /// <summary>
    /// Header values from the remote file list. SaveFileInfoList writes them back as the first two
    /// lines of fl.dat.
    /// </summary>
    private double sendMaxSizeCopy;
    private double currentSendSize;//当前更新文件大小
	private int maxFileNumber;//总更新文件数
    private int maxFileNumberCopy;
    /// <summary>
    /// UpdateFile increments it once for each finished file whose size (and, for the client, MD5)
    /// checks out, and it is saved with the rest of the progress.
    /// </summary>
    private int currentFileNumber;//还有多少文件未下载
	private int currectFileIndex;//当前更新的文件索引
	/// <summary>
	/// Bytes written to the current file, including any resumed offset. It is compared with the
	/// expected size when the file ends.
	/// </summary>
	private int currentFileSeek;//当前更新文件的位置
	private int updateType;//更新类型
	private float startTime;//开始时间
	/// <summary>
	/// RequestFile raises both flags so the main thread's Update can restart its 8-second timer and
	/// time the pending request while status is STATUS_CHECKUPDATE.
	/// </summary>
	private bool isReq;
	private bool toModifyStartTime;
	/// <summary>
	/// Response body of the file being downloaded. HandlerSendFileData reads at most one buffer
	/// from it per frame.
	/// </summary>
	private Stream httpStream;//资源文件流
	private FileStream fileStream;//文件流

    /// <summary>
    /// CheckVer compares this with UPDATE_SDK; when they are equal, a different server client
    /// version leaves updateType unchanged.
    /// </summary>
    public static int clientUpdateType;
    public static string clientUpdateTips;
    public static string clientUpdateURL;
	public static int UPDATE_DOWNLOAD = 1;//下载更新
    public static int UPDATE_TIPS = 2;//提示窗口
	public static int UPDATE_URL = 3;//网站更新
	public static int UPDATE_SDK = 4;//调SDK更新

    //新增加字段
    private int clientFlag;//游戏客户端更新标志
    private int resFlag;//客户端资源更新标志
    /// <summary>
    /// Set when a finished file fails verification or overruns the expected size.
    /// HandlerEndSendFile then requests the same index again instead of moving on.
    /// </summary>
    private bool isNeedRestartSendFile;//是否需要重新下载当前文件
    /// <summary>
    /// MD5 of the client package taken from the version file and compared with the downloaded
    /// package's hash.
    /// </summary>
    private string filemd5;

    //相关交互
    private Control control;
    private Thread processThread;

    /// <summary>
    /// CheckVer replaces it with the "res_dir" value. It prefixes every resource download URL and
    /// the remote file list URL.
    /// </summary>
    private string resourceRootDir = "data";//资源根目录
    /// <summary>
    /// GetAllDir fills allDirsList recursively, and CheckLocalFileLost fills allFilesDict with
    /// relative paths and sets both to null after use.
    /// </summary>
    private List<string> allDirsList = new List<string>();
    private Dictionary<string, string> allFilesDict = new Dictionary<string, string>();
    /// <summary>
    /// Chooses the wording of the resource prompt in Update: the text about missing files or the
    /// text about new files.
    /// </summary>
    public bool isLocalFileLost;//是否有文件丢失

    /// <summary>
    /// One entry of a file list: a path relative to Resource.S_DIR, an MD5 string and a size in
    /// bytes. For the client package CheckVer sets md5 to "0".
    /// </summary>
    public class FileListInfo {
		public string name;
		public string md5;
		public int size;
	}

	/// <summary>
	/// Unity calls this once, before the first Update, so versions and status are set before
	/// ConnectServer can run.
	/// </summary>
	private void Start () {
		Init();
	}
	
	/// <summary>
	/// The resource version comes from PlayerPrefs so a finished resource update survives restarts.
	/// When no value is saved, GetString returns an empty string and Config.resourceVer is used.
	/// The client version is always read from Config.ver.
	/// </summary>
	private void Init() {
        clientVer = Config.ver;
        resourceVer = ReadVer("resourceVer");
        if (resourceVer == null || resourceVer == string.Empty)
        {
            resourceVer = Config.resourceVer;
        }
        Debug.Log(string.Format("resourceVer={0},clientVer={1} ",resourceVer,clientVer));

        clientUpdateTips = "发现新的版本,是否下载升级?";
        status = STATUS_CHECKUPDATE;
		statusCode = STATUSCODE_NULL;
        updateType = TYPE_NO;
	}

	/// <summary>
	/// Entry point of the update. It keeps the Control reference and starts the background version
	/// check.
	/// </summary>
	public void ConnectServer(Control control) {
		Debuger.Log("ConnectServer");
        this.control = control;
		DoCheckVer ();
	}
	
	/// <summary>
	/// Creates the fixed resource folder tree. Directory.CreateDirectory makes any missing parents
	/// and does nothing for folders that already exist.
	/// </summary>
	public void SetupDir() {
        System.IO.Directory.CreateDirectory(Resource.S_DIR);
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "ef/");//ef资源
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "ef/cm");
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "ef/sk");
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "au/");//au资源
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "au/ui");
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "i/");//图片
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "sc/");//地图资源
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "sc/m");
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "a/");//地图动画资源
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "d/");//特效动画资源
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "o/");//物品动画资源
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "s/");//界面动画资源
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "client/");//客户端下载包
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "bt/");//按钮特效
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "sk/");//技能特效下面的1,2,3,4对应镜像资源
        System.IO.Directory.CreateDirectory(Resource.S_DIR + "st/");//称号资源
    }

    /// <summary>
    /// Returns true when any folder that SetupDir creates is missing, meaning setup is still
    /// needed, and false only when all of them exist.
    /// </summary>
    private bool CheckDir() {
        bool ret = false;
        if (!System.IO.Directory.Exists(Resource.S_DIR))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "ef/"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "ef/cm"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "ef/sk"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "au/"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "au/ui"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "i/"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "sc/"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "sc/m"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "a/"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "d/"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "o/"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "s/"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "client/"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "bt/"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "st/"))
        {
            ret = true;
        }
        if (!System.IO.Directory.Exists(Resource.S_DIR + "sk/"))
        {
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// A missing key yields an empty string, which Init treats as having no saved version.
    /// </summary>
    private string ReadVer(string name) {
		return PlayerPrefs.GetString(name);
	}

	private void SaveClientVer(string v) {
		PlayerPrefs.SetString("clientVer",v);
		clientVer = v;	
	}

	private void SaveResourceVer(string v) {
        PlayerPrefs.SetString("resourceVer",v);
		resourceVer = v;
	}

	/// <summary>
	/// The four readers below return the resume point SaveReveiceFileInfo stored; missing keys give
	/// an empty string or 0.
	/// </summary>
	private string GetRestartFile() {
		return PlayerPrefs.GetString("SendFile");
	}
	
	private int GetFileSeek() {
		return PlayerPrefs.GetInt("SendFileSeek");
	}

    /// <summary>
    /// SaveReveiceFileInfo stores the size as an int, so it comes back in whole bytes and within
    /// int range.
    /// </summary>
    private double GetLastSendSize() {
        return PlayerPrefs.GetInt("SendSize");
    }

    private int GetLastFileNumber() {
        return PlayerPrefs.GetInt("FileNumber");
    }

    /// <summary>
    /// Percentage is current / max * 100, capped at 100. For example, 3,145,728 of 12,582,912 bytes
    /// gives 25. Dividing doubles does not throw when max is 0: 0/0 gives NaN.
    /// </summary>
    public float GetCurrentSend100() {
		float f = (float)((GetCurrentSendSize()/GetMaxSendSize())*100);
        if(f>100) {
            f = 100;
        }
        return f;
	}

	/// <summary>
	/// Clamps currentSendSize itself to sendMaxSize, so calling it changes state. It then converts
	/// to MiB with two decimals: 5,242,880 bytes gives "5.00".
	/// </summary>
	public string GetCurrentSendSizeString() {
        if (currentSendSize > sendMaxSize)
        {
            currentSendSize = sendMaxSize;
        }
        return (currentSendSize / 1048576).ToString("f2");
	}

	public double GetCurrentSendSize() {
		return currentSendSize;
	}

	public string GetMaxSendSizeString() {
		return (sendMaxSize/1048576).ToString("f2");
	}

	public double GetMaxSendSize() {
		return sendMaxSize;
	}

	public int GetCurrentFileNum() {
		return currentFileNumber;
	}

	public int GetMaxFileNum() {
		return maxFileNumber;
	}

	public string GetCurrentSendFile() {
        return currentSendFileName;
    }

	/// <summary>
	/// Persists the resume point. Finish calls it with an empty name and zeros, which
	/// RestoreReveiceFileInfo reads as no interrupted download.
	/// </summary>
	private void SaveReveiceFileInfo(string file, int seek, double size, int number) {
		PlayerPrefs.SetString("SendFile",file);
		PlayerPrefs.SetInt("SendFileSeek", seek);
		PlayerPrefs.SetInt("SendSize", (int)size);
        PlayerPrefs.SetInt("FileNumber", number);
    }

	/// <summary>
	/// For a resource update the interrupted file restarts from byte 0. Its partial bytes come off
	/// the total and its index is found by name. For example, a saved size of 5,000,000 and seek of
	/// 200,000 gives 4,800,000 with the file restarting at 0. If the name is not in the current
	/// queue, everything restarts from the first file. A client update keeps the saved offset and
	/// resumes the single package with a range request.
	/// </summary>
	private void RestoreReveiceFileInfo() {
        Debuger.Log("RestoreReveiceFileInfo---------------");
        lastSendFileName = GetRestartFile();
		lastSendSeek = GetFileSeek();
        currentSendSize = GetLastSendSize();
        currentFileNumber = GetLastFileNumber();
        Debuger.Log("lastSendSeek=" + lastSendSeek);
        Debuger.Log("currentSendSize=" + currentSendSize);
        Debuger.Log("currentFileNumber=" + currentFileNumber);
        if (lastSendSeek == 0 && currentSendSize == 0 && currentFileNumber == 0)
        {
            return;
        }
		
		// Makes NewFile keep the partial file on disk and makes the first UpdateFile seek before
		// writing.
		isSendError = true;
        if (!isUpdateClient)
        {
            currentSendSize = currentSendSize - lastSendSeek;
            lastSendSeek = 0;
            currectFileIndex = -1;
            if (serverFileInfoList != null)
            {
                for (int i = 0; i < serverFileInfoList.Length; i++)
                {
                    if (serverFileInfoList[i].name.Equals(lastSendFileName))
                    {
                        currectFileIndex = i;
                        break;
                    }
                }
            }
            if (currectFileIndex < 0)
            {
                currectFileIndex = 0;
                lastSendSeek = 0;
                currentSendSize = 0;
            }
        }
        else
        {
            currectFileIndex = 0;
        }
        // Starting currentFileSeek at the resume offset lets the end-of-file size check count
        // bytes already on disk.
        currentFileSeek = lastSendSeek;
        Debuger.Log("lastSendSeek2=" + lastSendSeek);
        Debuger.Log("currentSendSize2=" + currentSendSize);
        Debuger.Log("currentFileNumber2=" + currentFileNumber);
    }

	/// <summary>
	/// Calls a method named InstallClient on the current Android activity through JNI with the
	/// downloaded package path, then quits the game. AndroidJavaClass works only on Android.
	/// </summary>
	public void InstallClient() {
        Debug.Log("InstallClient-------------");
        AndroidJavaClass cls_Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject obj_Activity = cls_Player.GetStatic<AndroidJavaObject>("currentActivity");
		obj_Activity.Call ("InstallClient", Resource.S_DIR+"client/"+clientFileName);
        Control.QuitGame();
        Control.QuitGame();
	}

	/// <summary>
	/// Same as InstallClient, but the file name comes from PlayerPrefs, where Finish saved it, so
	/// it works in a later session.
	/// </summary>
	public void InstallAPK() {
        AndroidJavaClass cls_Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject obj_Activity = cls_Player.GetStatic<AndroidJavaObject>("currentActivity");
		obj_Activity.Call ("InstallClient", Resource.S_DIR+"client/"+PlayerPrefs.GetString("clientFileName"));
        Control.QuitGame();
        Control.QuitGame();
    }

    /// <summary>
    /// Drops the lists, the buffer and the HTTP stream once the update ends. The dictionaries and
    /// fileBuffer become null, so the download steps cannot run again on this instance.
    /// </summary>
    private void Free() {
        serverFileListDict.Clear();
        serverFileListDict = null;
        localFileListDict.Clear();
        localFileListDict = null;
        serverFileInfoList = null;
        serverFileInfoCopyList = null;
        localFileInfoList = null;
        fileBuffer = null;
		if (httpStream!=null) {
            httpStream.Close();
            httpStream = null;
        }
        processThread = null;
    }

	/// <summary>
	/// Clears the saved progress so the next launch does not resume. A client update saves the new
	/// version and package name and launches the installer. A resource update stores the new
	/// resource version, which Init reads on the next start.
	/// </summary>
	private void Finish() {
        Debuger.Log("Finish-----------------");
		statusCode = STATUSCODE_FINISH;
        this.Free();
        this.SaveReveiceFileInfo(string.Empty, 0, 0, 0);//清空数据
        if (isUpdateClient)
        {
            SaveClientVer(serverClientVer);
            PlayerPrefs.SetString("updateClientVer", serverClientVer);
            PlayerPrefs.SetString("clientFileName", clientFileName);
            this.InstallClient();
        }
        else
        {
            SaveResourceVer(serverResourceVer);
        }
    }
	
	/// <summary>
	/// Read-and-clear, so each code reaches Update only once and a dialog or error opens on a
	/// single frame.
	/// </summary>
	public int GetStatusCode() {
		int t = statusCode;
		statusCode = STATUSCODE_NULL;
		return t;
	}

	public int GetStatus() {
		return status;
	}

	public void SetStatus(int s) {
		status = s;
	}

    /// <summary>
    /// Draws only during the check and update phases: a status line and, while updating, "x M / y
    /// M" with a progress bar. The percent label is hidden once status is STATUS_COMPLETE.
    /// </summary>
    public void Draw() {
        if (Control.iGameStatus != Control.STATUS_CHECKVER && Control.iGameStatus != Control.STATUS_UPDATEVER) {
			return;
		}

		Graphics.DrawBGImage();
		Graphics.DrawLogoImage();

		if (Control.iGameStatus == Control.STATUS_CHECKVER) {
            Graphics.DrawBlackSideString(Resource.tipsRes.rects[8].y, Resource.tipsRes.rects[8].height, "正在检测新版本资源，请稍候...");
        } else if (Control.iGameStatus == Control.STATUS_UPDATEVER) {
            Graphics.DrawBlackSideString(Resource.tipsRes.rects[8].y, Resource.tipsRes.rects[8].height, "正在下载资源文件...");
			GUI.Label(Resource.tipsRes.rects[9], string.Format("下载：{0}M / {1}M",GetCurrentSendSizeString(),GetMaxSendSizeString()), CommonText.str22leftStyles[2]);
            float f = GetCurrentSend100();
            Graphics.DrawLoadingResBar(f, 100);
            if (GetStatus() != STATUS_COMPLETE) {
                GUI.Label(Resource.tipsRes.rects[10], ((int)f) + "%", CommonText.str22rightStyles[2]);
            }
        }
    }

    /// <summary>
    /// First reacts to statusCode according to the game's phase, then advances this object's own
    /// status machine by one step.
    /// </summary>
    private void Update() {
        if (Control.iGameStatus != Control.STATUS_CHECKVER && Control.iGameStatus != Control.STATUS_UPDATEVER) {
			return;
		}
		//更新线程状态
        if (Control.iGameStatus == Control.STATUS_CHECKVER) {
			// The check phase ends once the background thread reaches STATUS_START, and any error
			// code ends the update and enters the game.
			if (GetStatus() == STATUS_START) {
                Control.iGameStatus = Control.STATUS_UPDATEVER;
            } else {
				int code = GetStatusCode();
				if (code <= STATUSCODE_ERROR) {
                    Control.FinishUpdate();
                }
			}
        } else if (Control.iGameStatus == Control.STATUS_UPDATEVER) {
			// Maps one-shot codes to dialogs. Network and file errors go to an error box, and the
			// two prompt codes open confirmation questions.
			int code = GetStatusCode();
            string str = null;
            bool isShowError = false;
            if (code == STATUSCODE_FILE_ERROR) {
				str = "更新失败！手机容量不足或者储存卡错误！";
				isShowError = true;
			} else if (code == STATUSCODE_DELAY_ERROR) {
				str = "更新失败！网络连接超时！";
				isShowError = true;
			} else if (code == STATUSCODE_NETWORK_ERROR) {
				str = "更新失败，请检测网络连接是否正常！";
				isShowError = true;
			} else if (code == STATUSCODE_REQUIRE_ERROR) {
                str = "更新失败，请检测网络连接是否正常！";
                isShowError = true;
            } else if (code == STATUSCODE_TIPS_UPDATE_CLIENT) {//前面有更新的，确认更新
                UpdateClientResourceQuestion wUpdata = new UpdateClientResourceQuestion(true);
                QuestionGUI tipsGUI = new QuestionGUI(clientUpdateTips, wUpdata);
                Control.guiManager.OpenGUI(tipsGUI);
            } else if (code == STATUSCODE_TIPS_UPDATE_RESOURCE) {//前面没有更新的，弹按钮确认更新
                UpdateClientResourceQuestion wUpdata = new UpdateClientResourceQuestion(false);
				string strr = null;
				if(isLocalFileLost) {
					strr = "游戏资源文件不存在，请重新下载！";
				} else {
					strr = "发现新资源文件，是否进行更新?";
				}
                QuestionGUI tipsGUI = new QuestionGUI(strr, wUpdata);
                Control.guiManager.OpenGUI(tipsGUI);
            } else if (code == STATUSCODE_FINISH) {
				SaveResourceVer(serverResourceVer);
                Control.FinishUpdate();
            }
			if (isShowError) {
                InstallUpdateErrorQuestion wUpdata = new InstallUpdateErrorQuestion(code);
                ShowInfoGUI info = new ShowInfoGUI(false, str, "提示");
                info.SetGUIEvent(wUpdata);
                Control.guiManager.OpenGUI(info);
            }
        }
        // While a request is pending, the first frame records the start time. After more than 8
        // seconds of real time, unaffected by timeScale, a delay error is raised.
        if (status == STATUS_CHECKUPDATE) {
			if (isReq) {
				if (toModifyStartTime) {
					startTime = Time.realtimeSinceStartup;
					toModifyStartTime = false;
					Debug.LogError("modify start time");
				} 
				if ((Time.realtimeSinceStartup - startTime) > 8) {
                    statusCode = STATUSCODE_DELAY_ERROR;
					status = STATUS_COMPLETE;
                }
			}
        } else if (status == STATUS_START) {
			// Reached once per check. Status goes to STATUS_COMPLETE so the machine idles until
			// DoUpdate sets STATUS_REQ_FILE.
			status = STATUS_COMPLETE;
            if (updateType != TYPE_NO)
            {
                this.RestoreReveiceFileInfo();
                if (updateType == TYPE_CLIENT)
                {
                    statusCode = STATUSCODE_TIPS_UPDATE_CLIENT;
                }
                else if (updateType == TYPE_RESOURCE)
                {
                    statusCode = STATUSCODE_TIPS_UPDATE_RESOURCE;
                }
            }
            else
            {
                statusCode = STATUSCODE_FINISH;
                Free();
            }
        } else if (status == STATUS_REQ_FILE) {
			HandlerReqSendFile();
        } else if (status == STATUS_SEND_FILE) {
			HandlerSendFileData();
        } else if (status == STATUS_WAIT_DATA) {
            //等待http数据
            status = STATUS_SEND_FILE;
        } else if (status == STATUS_SEND_FINISH) {
			HandlerEndSendFile();
		} else if (status == STATUS_COMPLETE) {
        }
    }

	/// <summary>
	/// Runs on the main thread, so RequestFile blocks until the response headers arrive or its
	/// 8-second timeout passes. A range start is used only when resuming.
	/// </summary>
	private void HandlerReqSendFile() {
        Debuger.Log("HandlerReqSendFile");
        string strUrl = null;
        int start = 0;
        int end = 0;
        currentSendFileName = serverFileInfoList[currectFileIndex].name;
        if (lastSendSeek > 0) {
            start = lastSendSeek;
            end = serverFileInfoList[currectFileIndex].size;
        }
        if (isUpdateClient)
        {
            // The package is written to client/<clientFileName>. The URL uses the queue entry's
            // name, which CheckVer set to the same clientFileName.
            this.NewFile("client/" + clientFileName);
            strUrl = "client/android/"+Config.CHANNEL_ID+"/" + currentSendFileName;
            strUrl = "client/android/" + Config.CHANNEL_ID + "/" + currentSendFileName;
			httpStream = RequestFile(strUrl,start,end);
        }
        else
        {
            // A resource keeps the same relative path locally and on the server, under
            // resourceRootDir/android/.
            this.NewFile(currentSendFileName);
            string sysName = "/android/";
            sysName = "/android/";
            strUrl = resourceRootDir + sysName + currentSendFileName;
            httpStream = RequestFile(strUrl,start,end);
        }
		// Status advances only when NewFile opened a local file. A rejected path keeps the
		// STATUS_COMPLETE and file error that NewFile set.
		if (fileStream != null) {
			status = STATUS_SEND_FILE;
		}
    }

	/// <summary>
	/// Reads one buffer and passes it on. A read exception becomes a request error through
	/// ErrorSendFile. A result of 0 or less means the body has ended.
	/// </summary>
	private void HandlerSendFileData() {
		int len = 0;
		try {
            len = httpStream.Read(fileBuffer, 0, MAX_BYTE);
        } catch (System.Exception e) {
			Debuger.Log("http read error-----"+e.StackTrace);
            ErrorSendFile(currentSendFileName);
            return;
        }
        bool isend = len <= 0 ? true : false;
        UpdateFile(fileBuffer, len, isend);
        // UpdateFile sets STATUS_COMPLETE when the local write fails, and that must not be
        // overwritten here.
        if (status == STATUS_COMPLETE) {
            return;
        }
		if (!isend) {
			status = STATUS_WAIT_DATA;
		} else {
        	status = STATUS_SEND_FINISH;
		}
    }

	/// <summary>
	/// Repeats the same index when the last file failed verification; otherwise moves to the next
	/// one. After the last file it writes fl.dat and calls Finish.
	/// </summary>
	private void HandlerEndSendFile() {
        Debuger.Log("HandlerEndSendFile---------------");
        if (isNeedRestartSendFile)
        {
            isNeedRestartSendFile = false;
            this.status = STATUS_REQ_FILE;
            return;
        }
        currectFileIndex++;
        status = STATUS_REQ_FILE;
        if (currectFileIndex >= serverFileInfoList.Length) {
            status = STATUS_COMPLETE;
            this.SaveFileInfoList();
            this.Finish();
        }
    }

    /// <summary>
    /// Deletes every file listed in fl.dat whose name is not a key of serverFileListDict. A failure
    /// on one file is logged and the loop goes on.
    /// </summary>
    private void HandlerDelFile()
    {
        Debuger.Log("HandlerDelFile----------");
        if(localFileInfoList==null)
        {
            return;
        }
        for (int i = 0; i < localFileInfoList.Length; i++)
        {
            string file_name = localFileInfoList[i].name;
            if (!serverFileListDict.ContainsKey(file_name))
            {
                string filename = Resource.S_DIR + file_name;
                try
                {
                    System.IO.File.Delete(filename);
                    Debuger.Log("del file=" + filename);
                }
                catch (System.Exception e)
                {
                    Debuger.Log(e.StackTrace);
                    Debuger.Log("del no file=" + filename);
                }
            }
        }
    }

    /// <summary>
    /// Resolves the target path and rejects any path outside Resource.S_DIR, such as one with
    /// "../", raising a file error. A fresh download truncates through delete and create, while a
    /// resume keeps the contents. OpenWrite starts at position 0 without truncating, which is why
    /// UpdateFile seeks when resuming.
    /// </summary>
    private void NewFile(string name) {
		string file = Resource.S_DIR + name;
        Debuger.Log("NewFile----------"+file);
        if (!Path.GetFullPath(file).StartsWith(Path.GetFullPath(Resource.S_DIR), System.StringComparison.Ordinal)) {
            fileStream = null;
            statusCode = STATUSCODE_FILE_ERROR;
            status = STATUS_COMPLETE;
            return;
        }
        if (!System.IO.File.Exists(file)) {
			System.IO.File.Create(file).Close();
		} else {
			if (isSendError) {
				
			} else {
				System.IO.File.Delete(file);
				System.IO.File.Create(file).Close();
            }
		}
		fileStream = System.IO.File.OpenWrite(file);
    }

	/// <summary>
	/// Progress is saved before the chunk is written, so the stored offset never counts bytes that
	/// are not yet on disk. The chunk is then written and the counters advance. When the body ends,
	/// the file is closed and checked by size and, for the client, by MD5. A mismatch sets
	/// isNeedRestartSendFile. For example, receiving 900 of 1,000 bytes takes 900 off
	/// currentSendSize and requests the file again.
	/// </summary>
	private void UpdateFile(byte[] data, int len, bool isend) {
		if (isSendError) {
            isSendError = false;
            fileStream.Seek(lastSendSeek, System.IO.SeekOrigin.Begin);
            lastSendSeek = 0;
        }
        SaveReveiceFileInfo(currentSendFileName,currentFileSeek,currentSendSize,currentFileNumber);
        if (len > 0) {
			try {
                fileStream.Write(data, 0, len);
                currentFileSeek += len;
                currentSendSize += len;
            } catch (System.Exception e) {
                Debuger.Log(e.StackTrace);
                fileStream.Flush();
                fileStream.Close();
				statusCode = STATUSCODE_FILE_ERROR;
                status = STATUS_COMPLETE;
                fileStream = null;
                return;
			}
		}
        // A client download that exceeds the expected package size is reset in full and will be
        // requested again.
        if (isUpdateClient)
        {
            if (currentSendSize > sendMaxSize)
            {
                SaveReveiceFileInfo(string.Empty, 0, 0, 0);
                currentFileSeek = 0;
                currentSendSize = 0;
                currentFileNumber = 0;
                isNeedRestartSendFile = true;
                Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "网络不稳定导致下载文件损坏，需要重新下载！"));
                return;
            }
        }
        if (isend) {
			fileStream.Flush();
            fileStream.Close();
            fileStream = null;
            bool isMd5Different = false;
            if (isUpdateClient)
            {
                try
                {
                    string md5 = Utils.GetFileMD5(Resource.S_DIR + "client/" + clientFileName);
                    Debug.Log("md5=" + md5);
                    if (md5 != null)
                    {
                        // If hashing throws, the catch leaves isMd5Different false, and only the
                        // size check decides.
                        isMd5Different = filemd5.Equals(md5) ? false : true;
                    }
                }
                catch (System.Exception)
                {

                }
            }
            // currentFileSeek includes any resumed offset, so it is compared against the full size
            // of the file.
            if (serverFileInfoList[currectFileIndex].size != currentFileSeek || isMd5Different)
            {
                isNeedRestartSendFile = true;
                currentSendSize -= currentFileSeek;
                if (isUpdateClient)
                {
                    currentSendSize = 0;
                    this.SaveReveiceFileInfo(string.Empty, 0, 0, 0);
                    Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "网络不稳定导致下载文件损坏，需要重新下载！"));
                }
            }
            else
            {
                currentFileNumber++;
            }
            currentFileSeek = 0;
		}
    }

	/// <summary>
	/// Closes the local file, keeping its partial data and the saved progress, so a later resume
	/// can start from that progress.
	/// </summary>
	private void ErrorSendFile(string name) {
        Debuger.Log("ErrorSendFile---------"+name+":"+currentFileSeek);
		if (fileStream != null) {
			fileStream.Flush();
            fileStream.Close();
			fileStream=null;
        }
        statusCode = STATUSCODE_REQUIRE_ERROR;
		status = STATUS_COMPLETE;
    }

    /// <summary>
    /// The start time is set before the thread starts so Update's timeout counts from now. CheckVer
    /// talks back only through fields that Update polls.
    /// </summary>
    private void DoCheckVer()
    {
        Debuger.Log("DoCheckVer()");
        startTime = Time.realtimeSinceStartup;
        processThread = new Thread(CheckVer);
        processThread.Start();
    }

    /// <summary>
    /// Reads the whole body into memory in 4 KiB blocks, sleeping 20 ms between reads, and decodes
    /// it as UTF-8. A decode failure returns an empty string. The callers close the stream.
    /// </summary>
    private string GetRemoteFileInfo(Stream sr)
    {
        Debuger.Log("GetRemoteFileInfo");
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        byte[] buffer = new byte[4096];
        int len = sr.Read(buffer, 0, buffer.Length);
        Debug.Log(len);
        while (len > 0)
        {
            Thread.Sleep(20);
            w.Write(buffer, 0, len);
            len = sr.Read(buffer, 0, buffer.Length);
        }
        try
        {
            string s = System.Text.Encoding.GetEncoding("utf-8").GetString(m.ToArray());
            w.Close();
            m.Close();
            buffer = null;
            return s;
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
            return string.Empty;
        }
    }

    /// <summary>
    /// Fetches client/android/&lt;channel&gt;/version(&lt;Config.ver&gt;).txt and reads the
    /// versions, the package details and the download base from its JSON. A different client
    /// version queues the package, unless the update type is SDK. On iPhone it sets only the type,
    /// and DoUpdate installs directly. Otherwise a different resource version loads both file
    /// lists.
    /// </summary>
    private void CheckVer()
    {
        Debuger.Log("CheckVer()");
        string file = "version(" + Config.ver + ").txt";
        Stream stream = null;
        string strUrl = null;
        string sysName = "android/";
        sysName = "android/";

        strUrl = "client/" + sysName + Config.CHANNEL_ID + "/"+file;
        
        stream = RequestFile(strUrl, 0, 0);
        if (stream != null)
        {
            LitJson.JsonData data = LitJson.JsonMapper.ToObject(GetRemoteFileInfo(stream));
            Debuger.Log("clientVer= " + clientVer);
            serverClientVer = (string)data["client_ver"];
            Debuger.Log("clientVer= " + clientVer);
            serverResourceVer = (string)data["res_ver"];
            Debuger.Log("serverResourceVer= " + serverResourceVer);
            clientFileName = (string)data["file_name"];
            Debuger.Log("file_name= " + clientFileName);
            clientFileSize = int.Parse((string)data["file_size"]);
            Debuger.Log("file_size= " + clientFileSize);
            filemd5 = (string)data["md5"];
            Debuger.Log("filemd5= " + filemd5);

            DOWNLOAD_URL = (string)data["download_url"];
            Debuger.Log("DOWNLOAD_URL= " + DOWNLOAD_URL);
            this.resourceRootDir = (string)data["res_dir"];
            Debuger.Log("resourceRootDir= " + resourceRootDir);

            if (!clientVer.Equals(serverClientVer)) {    //检测游戏客户端版本号
                Debug.Log("client have update!");
                if (clientUpdateType != UPDATE_SDK)
                {
                    if (Application.platform != RuntimePlatform.IPhonePlayer)
                    {
                        this.isUpdateClient = true;
                        this.sendMaxSize = clientFileSize;
                        this.maxFileNumber = 1;
                        this.serverFileInfoList = new FileListInfo[1];
                        this.serverFileInfoList[0] = NewFileListInfo(clientFileName, "0", clientFileSize);
                    }
                    updateType = TYPE_CLIENT;
                }
            } else if (!resourceVer.Equals(serverResourceVer)) {	//检测游戏资源版本号
				Debuger.Log("resource have update!");
				ReadLocalFilelist ();
				ReadRemoteFilelist ();
            } 
            // Runs even when both versions match, so files missing from disk can still trigger a
            // resource download.
            if (!isUpdateClient && !isResourceFullUpdate) {
                CheckLocalFileLost();
            }
            status = STATUS_START;
			Debuger.Log("updateType="+updateType);
			stream.Close();
            stream = null;
        }
        else
        {
            //是否弹窗车马相关问题，目前只能直接不更新正常进入游戏
            statusCode = STATUSCODE_FINISH;
            status = STATUS_CHECKUPDATE;
            Control.iGameStatus = Control.STATUS_UPDATEVER;
        }
    }

	/// <summary>
	/// Keeps the full list in serverFileInfoCopyList, then, unless this is a full update, keeps
	/// only files that are missing locally or have a different MD5. For example, server a(x) and
	/// b(y) against local a(x) and b(z) keeps only b. It then rebuilds the dictionary, total and
	/// count, and returns false when nothing is left.
	/// </summary>
	private bool BuildUpdateFileListInfo() {
        Debuger.Log("BuildUpdateFileListInfo");
        this.serverFileInfoCopyList = new FileListInfo[this.serverFileInfoList.Length];
        for (int i = 0; i < this.serverFileInfoList.Length; i++)
        {
            this.serverFileInfoCopyList[i] = new FileListInfo();
            this.serverFileInfoCopyList[i].name = this.serverFileInfoList[i].name;
            this.serverFileInfoCopyList[i].md5 = this.serverFileInfoList[i].md5;
            this.serverFileInfoCopyList[i].size = this.serverFileInfoList[i].size;
        }

        if (isResourceFullUpdate) {
            return true;
        }
        List<FileListInfo> list = new List<FileListInfo>();
        for(int i=0;i<this.serverFileInfoList.Length;i++)
        {
            string file_name = this.serverFileInfoList[i].name;
            if (localFileListDict.ContainsKey(file_name))
            {
                string md5 = localFileListDict[file_name].md5;
                if (!this.serverFileInfoList[i].md5.Equals(md5))
                {
                    list.Add(this.serverFileInfoList[i]);
                }
            }
            else
            {
                list.Add(this.serverFileInfoList[i]);
            }
        }
        serverFileListDict.Clear();
        serverFileInfoList = list.ToArray();
        list = null;
        sendMaxSize = 0;
        for (int i=0;i<serverFileInfoList.Length;i++)
        {
            this.serverFileListDict.Add(serverFileInfoList[i].name, serverFileInfoList[i]);
            sendMaxSize += this.serverFileInfoList[i].size;
        }
        maxFileNumber = this.serverFileInfoList.Length;
        Debuger.Log("FileNumber=" + maxFileNumber);
        if (maxFileNumber < 1)
        {
            return false;
        }
		return true;
    }

	/// <summary>
	/// The list has a count line and a total-size line, then three lines per file: name, MD5 and
	/// size. These headers become the totals used by a full update.
	/// </summary>
	private void ReadRemoteFilelist() {
        string strUrl = null;
        string sysName = "android";
        sysName = "android";
        strUrl = resourceRootDir + "/" + sysName + "/file_list" + serverResourceVer + ".txt";

        Stream stream = RequestFile(strUrl, 0, 0);
		if (stream != null) {
			StringReader sr = new StringReader(GetRemoteFileInfo(stream));
            maxFileNumber = int.Parse(sr.ReadLine());
			sendMaxSize = int.Parse(sr.ReadLine());
            maxFileNumberCopy = maxFileNumber;
            sendMaxSizeCopy = sendMaxSize;
            serverFileInfoList = new FileListInfo[maxFileNumber];
            Debug.Log("Server maxFileNumber"+maxFileNumber);
            for (int i = 0; i < maxFileNumber; i++) {
                string file_name = sr.ReadLine();
                string file_md5 = sr.ReadLine();
                int file_size = int.Parse(sr.ReadLine());
                serverFileInfoList[i] = NewFileListInfo(file_name, file_md5, file_size);
                serverFileListDict.Add(file_name, serverFileInfoList[i]);

            }
            sr.Close();
            sr = null;
            stream.Close();
            stream = null;
        }

        // updateType becomes TYPE_RESOURCE only when at least one file remains to download.
        if (this.BuildUpdateFileListInfo())
		{
			updateType = TYPE_RESOURCE;
        }
    }

	private void ReadLocalFilelist() {
        string file = Resource.S_DIR + "client/fl.dat";
        if (System.IO.File.Exists(file)) {
			Debuger.Log("have local fl.dat");
            string[] lines = System.IO.File.ReadAllLines(file);
            Debuger.Log("all=" + lines.Length);
            int index = 2;
            int localNum = int.Parse(lines[0]);
            Debuger.Log("num="+ localNum);
			localFileInfoList = new FileListInfo[localNum];
            for (int i = index; i < lines.Length; i += 3) {
				string file_name = lines[i];
				string file_md5 = lines[i+1];
				int file_size = int.Parse(lines[i+2]);
                int fileIndex = (i - index) / 3;
				localFileInfoList[fileIndex] = NewFileListInfo(file_name,file_md5,file_size);
                localFileListDict.Add(file_name, localFileInfoList[fileIndex]);
            }
            Debuger.Log("build localFileInfoList complete!");
        } else {
            Debuger.Log("no local fl.dat");
            isResourceFullUpdate = true;
        }
    }

	/// <summary>
	/// Collects every file in the subfolders of Resource.S_DIR. Entries in fl.dat that are neither
	/// on disk nor already queued are added to the totals and the queue. When the local list was
	/// just read here, the queue holds only these files; otherwise they are appended after the
	/// existing queue.
	/// </summary>
	private void CheckLocalFileLost() {
		GetAllDir(Resource.S_DIR);
		isLocalFileLost = false;
		bool needCreate = localFileInfoList==null;
		if (needCreate) {
			ReadLocalFilelist ();
		}
        if (isResourceFullUpdate)
        {
            this.ReadRemoteFilelist();
            isLocalFileLost = true;
            return;
        }
        
        if (allDirsList.Count > 0)
        {
            for (int i = 0; i < allDirsList.Count; i++)
            {
                string[] files = System.IO.Directory.GetFiles(allDirsList[i]);
                for (int j = 0; j < files.Length; j++)
                {
                    // Builds a path relative to the root with forward slashes so it matches
                    // file-list names; for example, "ef\cm\x" becomes "ef/cm/x".
                    string name = files[j].Replace(Resource.S_DIR, string.Empty);
                    name = name.Replace("\\", "/");
                    this.allFilesDict[name] = name;
                }
            }
        }
        List<int> diffList = new List<int>();
        for (int i = 0; i < localFileInfoList.Length; i++)
        {
            if (!allFilesDict.ContainsKey(localFileInfoList[i].name) && !serverFileListDict.ContainsKey(localFileInfoList[i].name))
            {
                Debuger.Log("no resource file=" + localFileInfoList[i].name);
                // These add to the totals set by ReadRemoteFilelist, or to 0 when no resource
                // update was found.
                sendMaxSize += localFileInfoList[i].size;
                maxFileNumber++;
                diffList.Add(i);
            }
        }
        allDirsList.Clear();
        allDirsList = null;
        allFilesDict.Clear();
        allFilesDict = null;
        if (diffList.Count < 1)
        {
			diffList.Clear();
			diffList = null;
            return;
        }
        int cindex = 0;
		if (needCreate) {
			Debug.LogError("build false");
			serverFileInfoList = new FileListInfo[diffList.Count];
			foreach (int diff in diffList) {
				string name = localFileInfoList[diff].name;
				string md5 = localFileInfoList[diff].md5;
				int size = localFileInfoList[diff].size;
				serverFileInfoList[cindex++] = NewFileListInfo(name, md5, size);
			}
		} else {
			Debug.LogError("build true");
			List<FileListInfo> oldList;
			oldList = new List<FileListInfo> ();
			for(int i=0;i<serverFileInfoList.Length;i++) {
				oldList.Add(serverFileInfoList[i]);
			}
			serverFileInfoList = new FileListInfo[oldList.Count+diffList.Count];
			foreach (FileListInfo box in oldList) {
				serverFileInfoList [cindex++]= NewFileListInfo (box.name, box.md5, box.size);
			}
			foreach (int diff in diffList) {
				string name = localFileInfoList[diff].name;
				string md5 = localFileInfoList[diff].md5;
				int size = localFileInfoList[diff].size;
				serverFileInfoList[cindex++] = NewFileListInfo(name, md5, size);
			}
			oldList.Clear ();
			oldList = null;
		}
		Debug.LogError ("serverFileInfoList.Length : "+serverFileInfoList.Length);
		diffList.Clear();
        diffList = null;
        updateType = TYPE_RESOURCE;
    }

	/// <summary>
	/// Depth-first walk that adds each subfolder, not the starting folder, to allDirsList.
	/// </summary>
	private void GetAllDir(string dir)
    {//遍历文件夹
        string[] dirs = System.IO.Directory.GetDirectories(dir);//获取文件夹目录
        if (dirs != null)
        {
            for (int i = 0; i < dirs.Length; i++)
            {
                allDirsList.Add(dirs[i]);
                GetAllDir(dirs[i]);
            }
        }
    }

	private FileListInfo NewFileListInfo(string name, string md5, int size) {
	    return new FileListInfo () { name = name, md5 = md5, size = size };
	}
	
	/// <summary>
	/// Runs only after the last file is done. It writes the full server list, with its original
	/// header, as the new fl.dat, so the next check compares against this version. Client updates
	/// skip it.
	/// </summary>
	private void SaveFileInfoList() {
        Debuger.Log("SaveFileInfoList---------------");
        if (isUpdateClient)
        {
            return;
        }
        if (this.serverFileInfoCopyList == null)
        {
            return;
        }
        List<string> list = new List<string>();
        list.Add(maxFileNumberCopy.ToString());
        list.Add(sendMaxSizeCopy.ToString());
        for (int i = 0; i < serverFileInfoCopyList.Length; i++)
        {
            list.Add(this.serverFileInfoCopyList[i].name);
            list.Add(this.serverFileInfoCopyList[i].md5);
            list.Add(this.serverFileInfoCopyList[i].size.ToString());
        }
        string file = Resource.S_DIR + "client/fl.dat";
        if (System.IO.File.Exists(file))
        {
            System.IO.File.Delete(file);
        }
        System.IO.File.WriteAllLines(file, list.ToArray());
        list.Clear();
        list = null;
    }

    /// <summary>
    /// Shared buffer that every read overwrites; UpdateFile writes only the first len bytes of it.
    /// </summary>
    private byte[] fileBuffer = new byte[MAX_BYTE];

    /// <summary>
    /// Sends a GET to DOWNLOAD_URL plus the path, with 8-second connect and read timeouts and a
    /// Range header from start when resuming. On any exception it raises a network error, sets
    /// STATUS_COMPLETE and returns null. The caller owns and closes the returned stream.
    /// </summary>
    private Stream RequestFile(string filename, int start, int end)
    {
        Debuger.Log("RequestFile---" + filename);
        Stream s = null;
        string strUrl = DOWNLOAD_URL + filename;
        Debuger.Log("url=" + strUrl);
        isReq = true;
        toModifyStartTime = true;
        try
        {
            HttpWebRequest httpQuest = (HttpWebRequest)WebRequest.Create(strUrl);
            httpQuest.Method = "GET";
            httpQuest.Timeout = 8000;//与Update中检测的8秒一致，主线程不会一直等待
            httpQuest.ReadWriteTimeout = 8000;
            if (start > 0)
            {
                httpQuest.AddRange(start);
            }
            HttpWebResponse httpResponse = (HttpWebResponse)httpQuest.GetResponse();
            s = httpResponse.GetResponseStream();
        }
        catch (System.Exception e)
        {
            Debuger.Log("http connect error-----" + e.StackTrace);
            statusCode = STATUSCODE_NETWORK_ERROR;
            status = STATUS_COMPLETE;
            if (s != null)
            {
                s.Close();
                s = null;
            }
        }
        isReq = false;
        return s;
    }

    /// <summary>
    /// Called after the user confirms. Without Wi-Fi it asks first and returns when checkWifi is
    /// true. On iPhone a client update goes straight to InstallClient; in every other case the
    /// download begins on the next frame.
    /// </summary>
    public void DoUpdate(bool isclient, bool checkWifi = true)
    {
        if (checkWifi && !DeviceInterface.GetWifiConnect())
        {
            QuestionGUI useWifi = new QuestionGUI("检测到设备当前没有WIFI连接，推荐使用WIFI下载，是否继续更新？", new UseWifiDownloadQuestion());
            Control.guiManager.OpenGUI(useWifi);
            return;
        }
        if (!isclient)
        {
            SetStatus(STATUS_REQ_FILE);
        }
        else
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                this.InstallClient();
            }
            else
            {
                SetStatus(STATUS_REQ_FILE);
            }
        }
    }

}
