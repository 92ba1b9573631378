/*
 * Shows a purchase popup for one store gift pack, and keeps per-pack purchase counts in
 * PlayerPrefs so one-time packs stay marked as bought across sessions. The constructor picks the
 * pack by id into a static field, and Init loads background icons for every pack in the shared
 * static allData. Draw renders the price and the buy and close buttons, and button clicks go
 * through GUIEvent. On close, the purchase counts are saved before icons and resources are freed.
 * Static helpers choose two random purchasable packs to show as icons on other screens, and
 * ReLoadPic refreshes those picks after a one-time pack is bought.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI资源列表，根据UI的实际情况，来进行编写
/// </summary>
enum payGiftBuyUI
{
    /// <summary>
    /// Each value is an index into both guiRes.rects and guiRes.images.
    /// </summary>
    panelBG = 2,            //大体背景
    btnClose = 3,           //关闭按钮
    btnBuy = 4,             //购买
    priceBG = 6,            //价钱背景
    lblPrice = 7            //价钱
}

/// <summary>
/// Event codes passed to GUIEvent, all below 101, so each plays the click sound.
/// </summary>
enum payGiftBuyEvent
{
    btnClose = 1,           //关闭
    btnBuy = 2              //购买
}


public class PayGiftBagGUI : IGUI
{
    /// <summary>
    /// Shared by every instance and by the static helpers, keyed by pack id; each helper returns
    /// early or does nothing when it is null or empty.
    /// </summary>
    public static Dictionary<int, StoreData> allData;//<breif>数据中<key=id+dic=信息>
    private GuiData gData;//<breif>界面数据
    private GUIResource guiRes;//<breif>资源数据
    /// <summary>
    /// Static, so the most recently constructed popup replaces it for all instances, and Window
    /// draws only while its id still equals this instance's index.
    /// </summary>
    private static StoreData curStoreData;//<breif>当前数据
    private bool isFuben;//<breif>是否进入副本
    private int iCurCross;//<breif>将要进入副本的号码
    private int iTime;//<breif>倒计时的时间
    public static int iBossPet;//<breif>BOSS宠物
    private string strOpenGUIName;//<breif>打开界面的来源
    private int index = -1;//<breif>请求的序号

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="num">请求的序号</param>
    /// <param name="strName">运营</param>
    /// <param name="isIntoFunben">玩家是否进入副本</param>
    /// <param name="iCross">副本号</param>
    /// <param name="time">进入副本时间</param>
    public PayGiftBagGUI(string strName, int num, bool isIntoFunben = false, int iCross = 0, int time = 4)
    {
        // The lookup below uses index, so index must be set first; if no pack matches,
        // curStoreData may be null and Window then draws nothing.
        index = num;
        isFuben = isIntoFunben;
        iCurCross = iCross;
        iTime = time;
        curStoreData = StoreGUI.GetStoreDataById(index);
        strOpenGUIName = strName;
    }

    #region IGUI

    /// <summary>
    /// 初始化界面
    /// </summary>
    public void Init()
    {
        gData = new GuiData();
        gData.isShow = false;
        // The same id is used by GUIEvent in CloseGUI(257) to close this popup.
        gData.id = 257;
        guiRes = new GUIResource("PayGiftBagGUI", true, -1, -1);
        // The window takes its position and size straight from the layout resource instead of
        // centring on the screen.
        gData.x = (int)guiRes.ox;
        gData.y = (int)guiRes.oy;
        gData.width = guiRes.width;
        gData.height = guiRes.height;
        LoadIcon();
    }

    /// <summary>
    /// 加载图片数据
    /// </summary>
    public void LoadIcon()
    {
        if (allData == null) return;
        foreach (StoreData temp in allData.Values)
        {
            // Each background is loaded at 60x60, and FreeIcon later releases it by the same
            // strBgIcon name.
            temp.bgIcon = Resource.GetIcon(temp.strBgIcon, 60, 60);//<breif>背景
        }
    }

    /// <summary>
    /// 获得购买状态
    /// </summary>
    public static void GetPayGiftBuyState()
    {
        StringBuilder sb = new StringBuilder();
        if (allData == null) return;
        foreach (var temp in allData.Values)
        {
            if (temp.iCurrBuyTime > 0)
            {
                // Builds "id,count|" for each pack bought at least once, for example packs 5 (2
                // buys) and 9 (1 buy) give "5,2|9,1|".
                sb.Append(temp.id + ",");
                sb.Append(temp.iCurrBuyTime + "|");
            }
        }
        // When no pack has a count above zero nothing is written, so any earlier stored string
        // stays as it was.
        if (sb != null && sb.ToString() != string.Empty)
        {
            // Drops the trailing '|', turning "5,2|9,1|" into "5,2|9,1", the form
            // InitPayGiftBuyState splits.
            string strValue = sb.ToString().Substring(0, sb.Length - 1);
            PlayerPrefs.SetString("PagGiftBag",strValue);
        }
    }

    /// <summary>
    /// 获得当前选中的物品
    /// </summary>
    /// <param name="pay1">获得默认第一个购买物品</param>
    /// <param name="pay2">获得默认第二个购买物品</param>
    public static void GetPayPicture(ref PayUIData pay1, ref PayUIData pay2)
    {
        if (allData == null || allData.Count < 1) return;
        if (pay1 == null) pay1 = new PayUIData();
        if (pay2 == null) pay2 = new PayUIData();
        List<StoreData> list = new List<StoreData>();
        foreach (var temp in allData.Values)
        {
            // A pack qualifies if strDes is not "-1" and it is either repeatable or a one-time
            // pack with no purchase yet.
            if ((!temp.isOne && temp.strDes != "-1")||(temp.isOne && temp.iCurrBuyTime == 0 && temp.strDes != "-1"))
            {
                list.Add(temp);
            }
        }
        //随机取数据
        int num = -1, num2 = -1;
        if (list.Count > 1)
        {
            // UnityEngine.Random.Range with ints excludes the upper bound, so with 3 candidates
            // both indices fall in 0..2, and the loop redraws until they differ.
            do
            {
                num = UnityEngine.Random.Range(0, list.Count);
                num2 = UnityEngine.Random.Range(0, list.Count);
            } while (num == num2);
            
        }
        else if (list.Count == 1)
        {
            // With one candidate only pay1 gets a pack, num2 stays -1, and pay2 gets no icon.
            num = 0;
        }
        if (num != -1)
        {
            // num changes from a list index to the pack id, which then keys allData.
            num = list[num].id;
            pay1.id = num;
            pay1.strIcon = Resource.GetResName(allData[num].strIcon);
            pay1.icon = Resource.GetIcon(pay1.strIcon, 60, 60);
        }
        else
        {
            // Only the icon is cleared, so id and strIcon keep their earlier values.
            pay1.icon = null;
        }

        if (num2 != -1)
        {
            num2 = list[num2].id;
            pay2.id = num2;
            pay2.strIcon = Resource.GetResName(allData[num2].strIcon);
            pay2.icon = Resource.GetIcon(pay2.strIcon, 60, 60);
        }
        else
        {
            pay2.icon = null;
        }

    }

    /// <summary>
    /// 释放数据
    /// </summary>
    /// <param name="pay1">第一个数据</param>
    /// <param name="pay2">第二个购买数据</param>
    public static void FreePayUIData(ref PayUIData pay1, ref PayUIData pay2)
    {
        // Icons are released by the strIcon name they were loaded with; a null icon means nothing
        // is loaded and nothing is freed.
        if (allData.Count < 1 || pay1 == null || pay2 == null) return;
        if (pay1.icon != null)
        {
            Resource.FreeIcon(pay1.strIcon);
            pay1.icon = null;
        }
        if (pay2.icon != null)
        {
            Resource.FreeIcon(pay2.strIcon);
            pay2.icon = null;
        }
    }

    /// <summary>
    /// Restores iCurrBuyTime from the string GetPayGiftBuyState saved; allData should already be
    /// filled, because the final loop goes through it.
    /// </summary>
    public static void InitPayGiftBuyState()
    {
        string strValue = PlayerPrefs.GetString("PagGiftBag");
        if (strValue != string.Empty && strValue != null)
        {
            //解析字符串
            Dictionary<int, int> dicTemp = new Dictionary<int, int>();
            string[] vaules = strValue.Split(new char[] { '|' });
            for (int i = 0; i < vaules.Length; i++)
            {
                string[] num = vaules[i].Split(new char[] { ',' });
                // For a pair such as "12,3" the split has two parts and the loop runs once, adding
                // 12 -> 3; a part with no comma adds nothing.
                for (int j = 0; j < num.Length-1; j++)
                {
                    try
                    {
                        // A repeated id or a non-numeric part throws, and the exception is logged
                        // and skipped so the other pairs still load.
                        dicTemp.Add(int.Parse(num[0]),int.Parse(num[1]));
                    }
                    catch (Exception ex)
                    {
                        Debuger.Log(ex.ToString());
                    }
                }
            }
            foreach (var item in allData.Values)
            {
                if(dicTemp.ContainsKey(item.id))
                {
                    item.iCurrBuyTime = dicTemp[item.id];
                }
            }
        }
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    public void Open()
    {
        gData.isShow = true;
        Dictionary<string, object> parame = new Dictionary<string, object>();
        parame["Open"] = strOpenGUIName;
        // Logs an analytics event named after the pack, recording which screen opened the popup.
        Statistics.OnEvent(curStoreData.strName, parame);
    }

    public static bool isClose;

    /// <summary>
    /// 释放图片
    /// </summary>
    private void FreeIcon()
    {
        if (allData == null || allData.Count < 1) return;
        foreach (StoreData temp in allData.Values)
        {
            if (temp.bgIcon != null)
            {
                Resource.FreeIcon(temp.strBgIcon);
                temp.bgIcon = null;
            }
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void Close()
    {
        //释放图片和数据
        GetPayGiftBuyState();
        FreeIcon();
        gData.isShow = false;
        // After this, Draw skips drawing because gData is null.
        gData = null;
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
    }

    /// <summary>
    /// 处理事件
    /// </summary>
    public void Action() { }
    /// <summary>
    /// 绘制界面
    /// </summary>
    public void Draw()
    {
        if (gData != null && gData.isShow)
        {
            GUI.BeginGroup(new Rect(gData.x, gData.y, gData.width, gData.height));
            Window(gData.id);
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// 窗体
    /// </summary>
    /// <param name="windowId"></param>
    private void Window(int windowId)
    {
        // Packs with iType 0 draw nothing, which leaves the popup empty.
        if (curStoreData == null || curStoreData.iType == 0) return;
        if (curStoreData.id == index)
        {
            // Type 2 and all other types are drawn with the same rects, styles and price label.
            if (curStoreData.iType == 2)//<breif>经验礼包
            {
                //背景
                GUI.DrawTexture(guiRes.rects[(int)payGiftBuyUI.panelBG], curStoreData.bgIcon);
                #region 符文公共物品
                //关闭按钮
                if (GUI.Button(guiRes.rects[(int)payGiftBuyUI.btnClose], string.Empty, CommonStyle.closeButton))
                {
                    // The return stops drawing for this frame once the event has changed the GUI
                    // state.
                    GUIEvent((int)payGiftBuyEvent.btnClose);
                    return;
                }
                if (curStoreData.isOne)
                {
                    // A one-time pack already bought shows a gray button whose click is ignored.
                    if (curStoreData.iCurrBuyTime >= 1)
                    {
                        GUI.Button(guiRes.rects[(int)payGiftBuyUI.btnBuy], string.Empty, CommonStyle.buttonGrayStyle);
                    }
                    else if(GUI.Button(guiRes.rects[(int)payGiftBuyUI.btnBuy], string.Empty, CommonStyle.buttonStyle5))
                    {
                        GUIEvent((int)payGiftBuyEvent.btnBuy);
                        return;
                    }
                }
                else if (GUI.Button(guiRes.rects[(int)payGiftBuyUI.btnBuy], string.Empty, CommonStyle.buttonStyle5))
                {
                    GUIEvent((int)payGiftBuyEvent.btnBuy);
                    return;
                }
                GUI.DrawTexture(guiRes.rects[(int)payGiftBuyUI.priceBG], guiRes.images[(int)payGiftBuyUI.priceBG]);
                // isGlod chooses the suffix for the glod amount: a gold-coin suffix when true, a
                // currency suffix when false.
                if (curStoreData.isGlod)
                {
                    GUI.Label(guiRes.rects[(int)payGiftBuyUI.lblPrice], string.Format("{0}金币", curStoreData.glod), CommonText.str16middleStyles[5]);
                }
                else
                {
                    GUI.Label(guiRes.rects[(int)payGiftBuyUI.lblPrice], string.Format("{0}元", curStoreData.glod), CommonText.str16middleStyles[5]);
                }
                #endregion
            }
            else
            {
                GUI.DrawTexture(guiRes.rects[(int)payGiftBuyUI.panelBG], curStoreData.bgIcon);
                #region 符文公共物品
                //关闭按钮
                if (GUI.Button(guiRes.rects[(int)payGiftBuyUI.btnClose], string.Empty, CommonStyle.closeButton))
                {
                    GUIEvent((int)payGiftBuyEvent.btnClose);
                    return;
                }
                if (curStoreData.isOne)
                {
                    if (curStoreData.iCurrBuyTime >= 1)
                    {
                        GUI.Button(guiRes.rects[(int)payGiftBuyUI.btnBuy], string.Empty, CommonStyle.buttonGrayStyle);
                    }
                    else if (GUI.Button(guiRes.rects[(int)payGiftBuyUI.btnBuy], string.Empty, CommonStyle.buttonStyle5))
                    {
                        GUIEvent((int)payGiftBuyEvent.btnBuy);
                        return;
                    }
                }
                else if (GUI.Button(guiRes.rects[(int)payGiftBuyUI.btnBuy], string.Empty, CommonStyle.buttonStyle5))
                {
                    GUIEvent((int)payGiftBuyEvent.btnBuy);
                    return;
                }
                GUI.DrawTexture(guiRes.rects[(int)payGiftBuyUI.priceBG], guiRes.images[(int)payGiftBuyUI.priceBG]);
                if (curStoreData.isGlod)
                {
                    GUI.Label(guiRes.rects[(int)payGiftBuyUI.lblPrice], string.Format("{0}金币", curStoreData.glod), CommonText.str16middleStyles[5]);
                }
                else
                {
                    GUI.Label(guiRes.rects[(int)payGiftBuyUI.lblPrice], string.Format("{0}元", curStoreData.glod), CommonText.str16middleStyles[5]);
                }
                #endregion
            }
        }

    }

    public int CurrentClickButton()
    {
        return -1;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type) { }

    /// <summary>
    /// GUIData
    /// </summary>
    /// <returns>GUIData</returns>
    public GuiData GetGUIData()
    {
        return gData;
    }
    /// <summary>
    /// 界面事件
    /// </summary>
    /// <param name="eventType">事件类型</param>
    public void GUIEvent(int eventType)
    {
        // The status is recorded before the focus, input and guide checks, so it is set even when
        // the event is then ignored.
        Control.guiManager.currentGUIStatusType = eventType;
        //判定焦点和游戏状态输入事件是否已经关闭
        if (!gData.isFocus || !Control.inputManager.IsEnable) return;
        if (!Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }
        if (eventType < 101) Control.audioManager.PlayUISound("ui/anjian", false);
        // GUI 4 is always closed before the event is handled.
        Control.guiManager.CloseGUI(4);
        switch (eventType)
        {
            case (int)payGiftBuyEvent.btnClose: 
                //副本继续
                if (isFuben)
                {
                    // Outside a dungeon, closing either just closes this popup when GUI 256 is
                    // open, or loads dungeon iCurCross and closes only if that load succeeds.
                    if (!PlayerManager.IsInFuben)
                    {
                        PromotePowerGUI gui = (PromotePowerGUI)Control.guiManager.FindGUI(256);
                        if (gui == null)
                        {
                            if (Control.sceneManager.LoginScene(iCurCross))
                            {
                                Control.guiManager.CloseGUI(257);
                            }
                        }
                        else
                        {
                            Control.guiManager.CloseGUI(257);
                        }
                    }
                    else
                    {
                        // Inside a dungeon, the countdown given to the constructor (4 by default)
                        // is passed to the fight GUI before the popup closes.
                        Control.fightGUI.FubenCountDownTime = iTime;
                        Control.guiManager.CloseGUI(257);
                    }
                }
                else
                {
                    Control.guiManager.CloseGUI(257);
                }
                break;
            case (int)payGiftBuyEvent.btnBuy: //购买
                Dictionary<string, object> play = new Dictionary<string, object>();
                play["StartBuy"] = strOpenGUIName;
                Statistics.OnEvent(curStoreData.strName, play);
                // A successful purchase call runs the close branch again through GUIEvent, so the
                // same focus and guide checks apply to it.
                if (StoreGUI.BuyWupinById(curStoreData.id))
                {
                    GUIEvent((int)payGiftBuyEvent.btnClose);
                }
                // Once a one-time pack is bought, GetPayPicture no longer selects it, so every
                // screen's pay icons are picked again.
                if (curStoreData.isOne && curStoreData.iCurrBuyTime >= 1)
                {
                    ReLoadPic();
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// 同步数据
    /// </summary>
    public static void ReLoadPic()
    {
        // Each screen counts only if its pay1 is non-null; GetPayPicture then fills both of that
        // screen's slots.
        if (MainIntoGUI.pay1 != null)
        {
            GetPayPicture(ref MainIntoGUI.pay1, ref MainIntoGUI.pay2);
        }
        if (LimitFightGUI.pay1 != null)
        {
            GetPayPicture(ref LimitFightGUI.pay1, ref LimitFightGUI.pay2);
        }
        if (LuckyStoreGUI.pay1 != null)
        {
            GetPayPicture(ref LuckyStoreGUI.pay1, ref LuckyStoreGUI.pay2);
        }
        if (PackageGUI.pay1 != null)
        {
            GetPayPicture(ref PackageGUI.pay1, ref PackageGUI.pay2);
        }
        if (PetGUI.pay1 != null)
        {
            GetPayPicture(ref PetGUI.pay1, ref PetGUI.pay2);
        }
        if (RoleShowGUI.pay1 != null)
        {
            GetPayPicture(ref RoleShowGUI.pay1, ref RoleShowGUI.pay2);
        }
        if (StoreGUI.pay1 != null)
        {
            GetPayPicture(ref StoreGUI.pay1, ref StoreGUI.pay2);
        }
        if (SuccessGUI.pay1 != null)
        {
            GetPayPicture(ref SuccessGUI.pay1, ref SuccessGUI.pay2);
        }
        if (FightGUI.pay1 != null)
        {
            GetPayPicture(ref FightGUI.pay1, ref FightGUI.pay2);
        }
    }

    /// <summary>
    /// 设置焦点
    /// </summary>
    /// <param name="ok">焦点状态</param>
    public void SetFoucs(bool ok) { gData.isFocus = ok; }
    /// <summary>
    /// 回调函数
    /// </summary>
    /// <param name="succeeded">反馈内容</param>
    public void DeviceCallback(bool succeeded)
    {
        // Reports purchase success or failure to analytics under the pack name, keyed by the
        // screen that opened the popup.
        Dictionary<string, object> parame = new Dictionary<string, object>();
        if (succeeded)
        {
            parame["FinishBuy"] = strOpenGUIName;
        }
        else
        {
            parame["FailedBuy"] = strOpenGUIName;
        }
        Statistics.OnEvent(curStoreData.strName, parame);
    }
    #endregion
}

//支付的数据
public class PayData
{
    /// <summary>
    /// Payment record; none of its fields are read or written elsewhere in this file.
    /// </summary>
    public int id;//ID
    public int type;//类型
    public string strIcon;//图片
    public Texture2D icon;
    public string strName;//名字
    public string strDes;//介绍
    public string strContent;//内容
    public string strValue;//数额
    public int iContentType;
    public int iCurrBuyTime;
    public PayContent[] pay;//内容
}

//支付内容
public class PayContent
{
    public string strIcon;//图片
    public Texture2D icon;
    public string strName;//名字
    public int iMoney;//数额
    public string num;//数量
}
//支付界面
public class PayUIData
{
    /// <summary>
    /// strIcon is the resource name the texture was loaded with, and FreePayUIData passes it to
    /// Resource.FreeIcon.
    /// </summary>
    public string strIcon;
    public Texture2D icon;
    public int id;
}
