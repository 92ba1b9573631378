/*
 * Shows a five-card reward draw after a dungeon. Four cards show randomly rolled gold or item
 * rewards face up, and the fifth, kept in slot 4, flips with a scaling animation to reveal an
 * amount chosen from configured ranges and past choices. The constructor stores the FubenAward in
 * static fields and resets the flip and close state. Init then rolls the four amounts, resolves
 * names and icons and swaps two of the first four cards. The button raising event 3 calls
 * CalLastNum for the fifth amount, starts the flip and arms a countdown, which Action runs down
 * before GUIEvent(1) closes this screen and opens StrengthenAllGUI. ModiftMoney grants the rewards
 * and arms the same countdown; it and CalLastNum are static and act on whichever award the last
 * constructor stored.
 */
using UnityEngine;

public class TrunCardGUI : IGUI
{
    private const int MAX_CARD_COUNT = 5;
    private const float BUY_TIME_OUT = 5f;
    private const float NO_BUY_TIME_OUT = 3f;

    private GuiData gData = null;
    private GUIResource guiRes = null;
    private Vector2 appPivot;
    private float fOtherScale = 1f;
    /// <summary>
    /// Set when the fifth card starts flipping; from then on the buy button is drawn gray and event
    /// 3 closes instead of flipping.
    /// </summary>
    private static bool isTrun = false;
    //所有数据
    private static FubenAward allData = null;
    //翻牌后关闭倒计時
    private static float timeOut = 0;
    //是否已经选中牌
    private bool isAllTrun = false;
    //购买翻倍需要的次数
    public static int buyAward = 0;
    //不购买翻倍需要的次数
    private static int noBuyAward = 0;

    //背景牌
    private Rect[] BGCard = null;
    //贴图
    private Rect[] imgCard = null;
    //文字
    private Rect[] contentCard = null;

    /// <summary>
    /// Store entry bought by event 2; only read here, so it must be set before the buy button is
    /// pressed.
    /// </summary>
    public static StoreData curStore = null;
    /// <summary>
    /// Arms the countdown in Action; cleared once Action has fired the close event.
    /// </summary>
    private static bool isClose = false;

    public TrunCardGUI(FubenAward data)
    {
        allData = data;
        isClose = false;
        isTrun = false;
        timeOut = 0;
    }
    //金币的索引
    private static int index = -1;

    #region IGUI 成员
    public void Init()
    {
        gData = new GuiData();
        this.gData.isShow = false;
        this.gData.id = 59;

        guiRes = new GUIResource("TrunCardGUI", true, -1, -1);
        this.gData.x = (int)guiRes.ox;
        this.gData.y = (int)guiRes.oy;
        this.gData.width = guiRes.width;
        this.gData.height = guiRes.height;
        fOtherScale = 1.0f;
        index = -1;

        //初始化数据
        BGCard = new Rect[5];
        // Maps each of the five card slots to resource rectangles for its background, icon and
        // caption.
        BGCard[0] = guiRes.rects[3];
        BGCard[1] = guiRes.rects[5];
        BGCard[2] = guiRes.rects[6];
        BGCard[3] = guiRes.rects[7];
        BGCard[4] = guiRes.rects[8];
        imgCard = new Rect[5];
        imgCard[0] = guiRes.rects[9];
        imgCard[1] = guiRes.rects[10];
        imgCard[2] = guiRes.rects[11];
        imgCard[3] = guiRes.rects[14];
        imgCard[4] = guiRes.rects[23];
        contentCard = new Rect[5];
        contentCard[0] = guiRes.rects[17];
        contentCard[1] = guiRes.rects[18];
        contentCard[2] = guiRes.rects[19];
        contentCard[3] = guiRes.rects[20];
        contentCard[4] = guiRes.rects[24];
        // Without award data the screen draws nothing and arms a two-second countdown, after which
        // Action closes it.
        if (null == allData || null == allData.fpData)
        {
            isClose = true;
            timeOut = 2f;
            return;
        }

        // The incoming fpData only has to be non-null; it is replaced by a fresh five-slot array
        // filled below.
        allData.fpData = new FubenAward.Wuping[MAX_CARD_COUNT];
        // Persisted counts of past buy and no-buy choices, which CalLastNum compares with
        // configured thresholds.
        buyAward = PlayerPrefs.GetInt("buy_customs");
        noBuyAward = PlayerPrefs.GetInt("noBuy_customs");
        try
        {
            //获取数目
            float gold1 = 0; float gold2 = 0; float gold3 = 0; float gold4 = 0;
            float gold = 0;
            // Re-rolls all four amounts together until their sum lies within totalSmall..totalBig
            // inclusive.
            do
            {
                string[] n1 = allData.fpWupin1NumRound.Split('|');
                string[] n2 = allData.fpWupin2NumRound.Split('|');
                string[] n3 = allData.fpWupin3NumRound.Split('|');
                string[] n4 = allData.fpWupin4NumRound.Split('|');
                // Each range string is 'low|high', and integer Random.Range excludes high; a roll
                // of 5 gives gold 5000, later stored as num 0.5.
                gold1 = Random.Range(int.Parse(n1[0]), int.Parse(n1[1])) * 1000;
                gold2 = Random.Range(int.Parse(n2[0]), int.Parse(n2[1])) * 1000;
                gold3 = Random.Range(int.Parse(n3[0]), int.Parse(n3[1])) * 1000;
                gold4 = Random.Range(int.Parse(n4[0]), int.Parse(n4[1])) * 1000;
                gold = gold1 + gold2 + gold3 + gold4;
            } while (gold < allData.totalSmall || gold > allData.totalBig);

            for (int i = 0; i < allData.fpData.Length; ++i)
            {
                allData.fpData[i] = new FubenAward.Wuping();
                if (0 == i)
                {
                    allData.fpData[i].id = allData.fpWupin1Id;
                    // num is kept in units of ten thousand gold; ModiftMoney and the revealed
                    // caption multiply it by 10000.
                    allData.fpData[i].num = gold1 * 0.0001f;
                    allData.fpData[i].icon = Resource.GetIcon(Resource.GetResName(allData.fpWupin1Photo), 60, 60);
                }
                if (1 == i)
                {
                    allData.fpData[i].id = allData.fpWupin2Id;
                    allData.fpData[i].num = gold2 * 0.0001f;
                    allData.fpData[i].icon = Resource.GetIcon(Resource.GetResName(allData.fpWupin2Photo), 60, 60);
                }
                if (2 == i)
                {
                    allData.fpData[i].id = allData.fpWupin3Id;
                    allData.fpData[i].num = gold3 * 0.0001f;
                    allData.fpData[i].icon = Resource.GetIcon(Resource.GetResName(allData.fpWupin3Photo), 60, 60);
                }
                if (3 == i)
                {
                    allData.fpData[i].id = allData.fpWupin4Id;
                    allData.fpData[i].num = gold4 * 0.0001f;
                    allData.fpData[i].icon = Resource.GetIcon(Resource.GetResName(allData.fpWupin4Photo), 60, 60);
                }
                if (4 == i)
                {
                    allData.fpData[i].id = int.Parse(allData.fpWupin5Id);
                    // Slot 4 is the flip card; its id and icon are set here, but its num is set
                    // only later by LastCalNum.
                    index = i;
                    allData.fpData[i].icon = Resource.GetIcon(Resource.GetResName(allData.fpWupin5Photo), 60, 60);
                }

                // Id -1 marks gold; any other id takes its name, icon, star level and equipment
                // quality from its base props, replacing the configured photo icon.
                if (allData.fpData[i].id == -1)
                {
                    allData.fpData[i].strName = "金币";
                    allData.fpData[i].iQuality = -1;
                    allData.fpData[i].iEquipQuality = -1;
                }
                else
                {
                    BaseProps p1 = Control.propsManager.GetBaseProps(allData.fpData[i].id);
                    allData.fpData[i].strIcon = p1.IconName(-1);
                    allData.fpData[i].icon = Resource.GetIcon(allData.fpData[i].strIcon, 60, 60);
                    allData.fpData[i].strName = p1.strName;
                    allData.fpData[i].iQuality = p1.iStarLevel;
                    allData.fpData[i].iEquipQuality = p1.iEquipQuality;
                }
            }
        }
        catch (System.Exception ex)
        {
            // A parse or lookup failure is only logged, and Init goes on to the shuffle.
            Debuger.LogError(ex.ToString());
        }

        int iFirst, iSecond;
        //循环随机一张牌进行交换位置
        do
        {
            // Integer Random.Range(0, 4) yields 0 to 3, so only the four face-up cards are swapped
            // and the flip card stays in slot 4, matching index.
            iFirst = Random.Range(0, 4);
            iSecond = Random.Range(0, 4);
        } while (iSecond == iFirst);

        FubenAward.Wuping p = new FubenAward.Wuping();
        p = allData.fpData[iFirst];
        allData.fpData[iFirst] = allData.fpData[iSecond];
        allData.fpData[iSecond] = p;
    }

    public void Open()
    {
        this.gData.isShow = true;
    }

    public void Free()
    {
        // Clears the static award even when there is nothing to release.
        if (null == allData || null == allData.fpData)
        {
            allData = null;
            return;
        }
        foreach (FubenAward.Wuping iData in allData.fpData)
        {
            // Icons are released by strIcon, which is assigned only for item cards.
            if (iData != null && null != iData.icon)
            {
                Resource.FreeIcon(iData.strIcon);
                iData.icon = null;
            }
        }
        allData = null;
    }

    public void Close()
    {
        // When the current chapter's appraisal is 15 or more and not yet prompted, closing marks
        // it as prompted, enables the limit fight and offers it through a question dialog.
        if (MainIntoGUI.CalCurrentAppraisal(SceneManager.sceneData.iChapter) >= 15
            && MainIntoGUI.isPrompt(SceneManager.sceneData.iChapter) == false)
        {
            MainIntoGUI.SetPrompt(SceneManager.sceneData.iChapter, true);
            LimitFightGUI.isShowLimiFight = true;
            PlayerPrefs.SetInt("limit_figh", 1);
            QuestionGUI gui = new QuestionGUI(string.Format("恭喜！您已开启本篇章极限副本（{0}）,是否开始挑战？",
                LimitPromoteGUI.allData[MainIntoGUI.GetChapterData(SceneManager.sceneData.iChapter).index].strName),
                new LimitFightQuestion(), null);
            Control.guiManager.OpenGUI(gui);
        }
        FightReadyGUI.isFuben = false;
        Free();
        gData.isShow = false;
        gData = null;

        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
    }
    #endregion

    //计算一个翻倍的次数
    public static void CalLastNum(bool isBuy = false)
    {
        // fpWupin5NumRound holds two 'low|high' ranges separated by a comma; buyFive and noBuyFive
        // hold 'threshold,value'.
        string[] strTemp = allData.fpWupin5NumRound.Split(',');
        try
        {
            //购买
            if (isBuy)
            {
                string[] buyTemp = allData.buyFive.Split(',');
                if (buyTemp.Length < 2)
                {
                    return;
                }
                int bNumber = int.Parse(buyTemp[0]);
                // With buying: below the threshold the first range is used, exactly at it the
                // range in buyFive's second field, and above it a span from the first range's low
                // to the second range's high.
                if (buyAward < bNumber)
                {
                    LastCalNum(strTemp[0]);
                }
                else if (buyAward == bNumber)
                {
                    LastCalNum(buyTemp[1]);
                }
                else
                {
                    LastCalNum(strTemp[0], strTemp[1], true);
                }
            }
            else
            {
                string[] buyTemp = allData.noBuyFive.Split(',');
                if (buyTemp.Length < 2)
                {
                    return;
                }
                int nbNumber = int.Parse(buyTemp[0]);
                // Without buying: below the threshold the second range is used and exactly at it
                // the first. Above it, a roll of 0 to 100 is checked against noBuyFive's second
                // field; with a value of 30, rolls 31 to 100 pick the second range and 0 to 30 the
                // first.
                if (noBuyAward < nbNumber)
                {
                    LastCalNum(strTemp[1]);
                }
                else if (noBuyAward == nbNumber)
                {
                    LastCalNum(strTemp[0]);
                }
                else
                {
                    int proBig = int.Parse(buyTemp[1]);
                    int proSmall = Random.Range(0, 101);
                    if (proSmall > proBig)
                    {
                        LastCalNum(strTemp[1]);
                    }
                    else
                    {
                        LastCalNum(strTemp[0]);
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            Debuger.LogError(ex.ToString());
        }
    }

    //计算一个翻倍的次数
    private static void LastCalNum(string str, string str2 = null, bool isLast = false)
    {
        try
        {
            string[] temp = str.Split('|');
            if (isLast)
            {
                string[] temp2 = str2.Split('|');
                if (temp.Length < 2 || temp2.Length < 2)
                {
                    return;
                }
                // Adding 1 makes the upper bound inclusive, and 0.1 scales into num units: low 5
                // and high 20 give 0.5 to 2.0, revealed as 5000 to 20000 gold.
                allData.fpData[index].num = Random.Range(int.Parse(temp[0]), int.Parse(temp2[1]) + 1) * 0.1f;
            }
            else
            {
                if (temp.Length < 2)
                {
                    return;
                }
                allData.fpData[index].num = Random.Range(int.Parse(temp[0]), int.Parse(temp[1]) + 1) * 0.1f;
            }

        }
        catch (System.Exception ex)
        {
            Debuger.LogError(ex.ToString());
        }
    }

    public void Action()
    {
        if (gData != null && gData.isShow && gData.isFocus)
        {
            if (isClose)
            {
                // Counts down only while the screen is shown and focused, so the close waits while
                // another GUI holds focus.
                timeOut -= Time.deltaTime;
                if (timeOut < 0)
                {
                    // GUIEvent(1) closes this screen and opens StrengthenAllGUI.
                    GUIEvent(1);
                    isClose = false;
                }
            }
        }
    }

    public void Draw()
    {
        if (gData != null && gData.isShow)
        {
            GUI.BeginGroup(new Rect(gData.x, gData.y, gData.width, gData.height));
            Window(gData.id);
            GUI.EndGroup();
        }
    }
    //奖励窗口
    private void Window(int windowId)
    {
        if (null == allData || null == allData.fpData)
        {
            return;
        }

        GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
        GUI.DrawTexture(guiRes.rects[16], guiRes.images[16]);

        //初始化牌局
        for (int i = 0; i < allData.fpData.Length; ++i)
        {
            // Center of the card being drawn; for the flip card it is the point the scaling turns
            // around.
            appPivot = new Vector2(BGCard[i].x + BGCard[i].width / 2, BGCard[i].y + BGCard[i].height / 2);
            if (i != index)
            {
                GUI.DrawTexture(BGCard[i], guiRes.images[3]);
                GUI.DrawTexture(imgCard[i], allData.fpData[i].icon);
                GUI.Label(contentCard[i], string.Format("{0}万金币", allData.fpData[i].num), CommonText.str28middleStyles[0]);
            }
            else if (isTrun && i == index)
            {
                // Each Draw call narrows the card by 0.1 in x, from 1 through zero to a mirrored
                // scale, drawing the back while it turns.
                if (fOtherScale > -1)
                {
                    fOtherScale -= 0.1f;
                }
                // The matrix is saved and restored so the scaling affects only the card back.
                Matrix4x4 matix = GUI.matrix;
                GUIUtility.ScaleAroundPivot(new Vector2(fOtherScale, 1.0f), appPivot);
                if (!isAllTrun)
                {
                    GUI.DrawTexture(BGCard[i], guiRes.images[8]);
                }
                GUI.matrix = matix;
                // Once the scale passes -1 the face is drawn unscaled, and isAllTrun stops drawing
                // the back.
                if (fOtherScale < -1)
                {
                    GUI.DrawTexture(BGCard[i], guiRes.images[3]);
                    GUI.DrawTexture(imgCard[i], allData.fpData[i].icon);
                    if (allData.fpData[i].iQuality != -1)
                    {
                        // Gold cards have quality -1 and get no quality frame.
                        GUI.DrawTexture(imgCard[i], CommonTexture.PropsColorBGSquare[allData.fpData[i].iEquipQuality]);
                    }
                    // Face-up captions show num in ten-thousands; the revealed card shows full
                    // gold, for example num 1.5 as 15000.
                    GUI.Label(contentCard[i], string.Format("{0}金币", allData.fpData[i].num * 10000), CommonText.str30middleStyles[5]);
                    isAllTrun = true;
                }
            }
            else if (i == index)
            {
                GUI.DrawTexture(BGCard[i], guiRes.images[8]);
            }
        }
        if (!isTrun)
        {
            // Buying is possible only before the flip; afterwards the same button is drawn gray
            // and its result is ignored.
            if (GUI.Button(guiRes.rects[15], string.Empty, CommonStyle.buttonStyle5))
            {
                GUIEvent(2);
                return;
            }
            GUI.Label(guiRes.rects[21], "购买全部奖励", CommonText.str20middleStyles[0]);
            GUI.Label(guiRes.rects[22], string.Format("{0}元", allData.iMoney), CommonText.str20middleStyles[0]);

        }
        else
        {
            GUI.Button(guiRes.rects[15], string.Empty, CommonStyle.buttonGrayStyle);
            GUI.Label(guiRes.rects[21], "购买全部奖励", CommonText.str20middleStyles[0]);
            GUI.Label(guiRes.rects[22], string.Format("{0}元", allData.iMoney), CommonText.str20middleStyles[0]);
        }

        if (GUI.Button(guiRes.rects[12], "返回", CommonStyle.buttonStyle1))
        {
            GUIEvent(3);
            return;
        }
    }

    public int CurrentClickButton()
    {
        return -1;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {

    }

    public GuiData GetGUIData()
    {
        return gData;
    }

    //事件触发函数
    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = eventType;

        // Input is ignored without focus or while the input manager is disabled, but the status
        // type is still recorded.
        if (!gData.isFocus || !Control.inputManager.IsEnable)
        {
            return;
        }

        Control.audioManager.PlayUISound("ui/anjian", false);

        //强制关闭
        Control.guiManager.CloseGUI(4);
        // Any open tip (TipsInfoGUI registers as id 4) has just been closed. Then 1 closes this
        // screen and opens StrengthenAllGUI, 2 buys curStore, and 3 comes from the button labelled
        // 返回.
        switch (eventType)
        {
            //自动强化
            case 1:
                Control.guiManager.CloseGUI(gData.id);
                Control.guiManager.OpenGUI(new StrengthenAllGUI());
                break;
            case 2:
                StoreGUI.BuyWupinById(curStore.id, null);
                break;
            case 3:
                // The first press counts a skipped purchase, picks the fifth amount by the no-buy
                // rules, saves the count and starts the flip with a three-second close; a later
                // press closes at once.
                if (!isTrun)
                {
                    noBuyAward += 1;
                    CalLastNum();
                    PlayerPrefs.SetInt("noBuy_customs", noBuyAward);
                    isClose = true;
                    isTrun = true;
                    timeOut = NO_BUY_TIME_OUT;
                }
                else
                {//如果购买了
                    GUIEvent(1);
                }
                break;
        }
    }

    //修改金币
    public static void ModiftMoney()
    {
        //加金币
        for (int i = 0; i < allData.fpData.Length; ++i)
        {
            // Reference comparison: the entry that is the same object as allData.one gets no grant
            // here.
            if (allData.fpData[i] == allData.one)
            {
                continue;
            }

            if (allData.fpData[i].id == -1)
            {
                // num is converted back to whole gold, so 0.5 becomes 5000; item cards grant
                // (int)num props, dropping any fraction.
                Control.playerManager.ModifyMoney((int)(allData.fpData[i].num * 10000), false, true, "金币:翻牌", 1);
            }
            else
            {
                PropsManager.CreateProps(allData.fpData[i].id, (int)(allData.fpData[i].num), 0);
            }
        }
        // Arms the same close countdown as event 3.
        timeOut = 3f;
        isTrun = true;
        isClose = true;
    }

    // 设置焦点标志
    public void SetFoucs(bool ok)
    {
        gData.isFocus = ok;
    }
}
