/*
 * Shows the victory screen after a dungeon run and hands out its reward. LoadFubenAwardDataFromat
 * must run first to fill the static award tables from a data file. Init then looks up the award
 * whose time limit the clear time meets, picks one item, pays gold, updates task and crossing
 * progress, and saves player data. Each frame, Action counts down isTimeToTrun and, once it runs
 * out, fires one button event that opens either the card-turning screen or the strengthen screen.
 * Draw renders the panel, stars and a model view, and GUIEvent handles the buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FubenAwardGUI : IGUI
{
    #region property

    private const int MAX_STAR_COUNT = 3;
    private GuiData gData;
    private GUIResource guiRes;
    private FubenAward currAwardData;//当前获得的
    /// <summary>
    /// Keyed by cross id in the high 32 bits plus time limit in the low bits; for cross 5 with
    /// limit 120 the key is 5 × 2^32 + 120 = 21474836600.
    /// </summary>
    private static Dictionary<long, FubenAward> allFubenAwardData;//所有副本的评分标准
    /// <summary>
    /// Holds the same records as the dictionary, and GetFubenAwardKey scans it in order.
    /// </summary>
    private static List<FubenAward> lisFubeAward;

    public int curCrossId;//当前关卡id
    public float curTime;//当前关卡所用时间
    private Rect[] starRect;
    private Texture2D[] starTexture;

    public static int iMaxCross = 0;

    private ModelView move;
    private GameObject go;
    /// <summary>
    /// Seconds before Action fires the follow-up event; it is set to -1 after firing, so the event
    /// fires at most once.
    /// </summary>
    public float isTimeToTrun = 3;


    /// <summary>
    /// Four icon positions for an item's star level, filled in Init.
    /// </summary>
    public Rect[] startRects;


    #endregion

    #region methond
    public FubenAwardGUI(float time, int scene)
    {
        curCrossId = scene;
        curTime = time;

    }
    public void Init()
    {
        gData = new GuiData();
        gData.isShow = false;
        gData.id = GUIDef.GUI_FubenAwardGUI;
        guiRes = new GUIResource("FubenAwardGUI");
        gData.x = (int)guiRes.ox;
        gData.y = (int)guiRes.oy;
        gData.width = guiRes.width;
        gData.height = guiRes.height;
        currAwardData = new FubenAward();
        // Slots 0, 1 and 2 of starRect and starTexture are the first, second and third rating
        // star.
        starRect = new Rect[3];
        starRect[0] = guiRes.rects[8];
        starRect[1] = guiRes.rects[6];
        starRect[2] = guiRes.rects[3];
        starTexture = new Texture2D[3];
        starTexture[0] = guiRes.images[8];
        starTexture[1] = guiRes.images[6];
        starTexture[2] = guiRes.images[3];

        // Resets the flag that FightReadyGUI.Close sets to true.
        FightReadyGUI.isFuben = false;
        //当前评分

        long keyId = GetFubenAwardKey(curCrossId, curTime);
        // -1 means no award row matched, either because no table is loaded or because the clear
        // time is over every limit. In that case currAwardData stays the empty default and no
        // reward is granted.
        if (keyId != -1)
        {
            currAwardData = allFubenAwardData[keyId];
            string wuping = string.Empty;

            #region 首次通关2101赠予碎片
            // Counts clears of scene 2101 in PlayerPrefs; GetInt returns 0 when the key is unset,
            // so the first clear stores 1.
            if (SceneManager.sceneData.iSceneID == 2101)
            {
                int i1 = PlayerPrefs.GetInt("first_onecross");
                PlayerPrefs.SetInt("first_onecross", ++i1);
            }
            // The fixed debris item is given only when the counter reads exactly 1, on the first
            // clear; later clears draw from the row's item list.
            if (currAwardData.iCrossId == 2101 && PlayerPrefs.GetInt("first_onecross") == 1)
            {
                wuping = PropsManager.Equip_Debris.iTempleteId.ToString();
            }
            else
            {
                string[] fubenItems = currAwardData.wupin.Split('|');
                // Random.Range with int arguments excludes the upper bound, so for "301|302|303"
                // any of the three ids can be picked.
                wuping = fubenItems[UnityEngine.Random.Range(0, fubenItems.Length)];
            }
            #endregion
            // The steps run in order and stop at the first exception, so a bad item id also skips
            // the gold, task and crossing updates; the exception is only logged.
            try
            {
                currAwardData.strIcon = Control.propsManager.GetPropsIconName(int.Parse(wuping), -1);
                currAwardData.iQuality = Control.propsManager.GetBaseProps(int.Parse(wuping)).iEquipQuality;
                currAwardData.icon = Resource.GetIcon(currAwardData.strIcon, 60, 60);
                currAwardData.props = PropsManager.CreateProps(int.Parse(wuping), 1, 0, false);
                Control.playerManager.ModifyMoney(currAwardData.iGlod, false, true, "金币:通关奖励");
                //任务
                SuccessGUI.SetCurrentTaskNum(ETaskType.EPassCross, 1);//通关
                //修改可挑战副本
                MainIntoGUI.ModifyCrossingApp(curCrossId, currAwardData.iStar);
                
              
            }
            catch (System.Exception ex) { Debuger.Log(ex.ToString()); }//这里如果转换出错则，服务器肯定没配
        }
        //boss出现
        go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/UI"),
               new Vector3(guiRes.rects[10].x, guiRes.rects[10].y, 0f), Quaternion.identity);
        move = new ModelView(guiRes.rects[1],
            go, 3.95f, 1.87f, ViewMode.RenderBufferMode);
        move.SetModel(go, 3.95f, 1.87f, 0f);
        startRects = new Rect[4];

        // Each position starts from rects[74] and moves left by the width of rects[70] per index,
        // so index 2 sits two widths left of index 0.
        for (int i = 0; i < startRects.Length; i++)
        {
            startRects[i] = guiRes.rects[74];
            startRects[i].x -= guiRes.rects[70].width * i;
        }


        // Saves after the rewards above have been applied; it also runs when no award matched.
        Control.playerManager.SaveAllPlayerData();//通关保存
        Control.equipmentManager.CancelTryUseEquipments(-1);
    }



    #region  读取副本评价文件
    //读取文件
    public static void LoadFubenAwardDataFromat(ref string finish)
    {
        //读文件
        FileIO fileStream = new FileIO("d", "ti_scene_jiangli.dat", true);
        // Both tables are replaced on every load, so they are empty when the file is absent.
        lisFubeAward = new List<FubenAward>();
        allFubenAwardData = new Dictionary<long, FubenAward>();

        if (fileStream.CheckFile())//存在文件
        {
            try
            {
                // Records follow a 16-bit count, and each field is read in a fixed order that must
                // match the file layout. A read error stops the loop, keeps the records read so
                // far and reports through finish.
                int iCount = fileStream.GetShort();
                Debuger.LogWarning("ti_scene_jiangli.dat奖励----count---" + iCount);
                for (int i = 0; i < iCount; i++)
                {
                    FubenAward fubenAwardData = new FubenAward();
                    fubenAwardData.iCrossId = fileStream.GetInt();
                    fubenAwardData.iTime = fileStream.GetInt();
                    fubenAwardData.iStar = fileStream.GetByte();
                    fubenAwardData.iGlod = fileStream.GetInt();
                    fubenAwardData.wupin = fileStream.GetString();
                    fubenAwardData.iMoney = fileStream.GetInt();
                    fubenAwardData.fpData = new FubenAward.Wuping[5];
                    fubenAwardData.fpWupin1Id = fileStream.GetInt();//装备的id
                    fubenAwardData.fpWupin1NumRound = fileStream.GetString();//随机的数量，随机次数
                    fubenAwardData.fpWupin1Photo = fileStream.GetInt();//对应第几个翻牌刷新
                    fubenAwardData.fpWupin2Id = fileStream.GetInt();
                    fubenAwardData.fpWupin2NumRound = fileStream.GetString();
                    fubenAwardData.fpWupin2Photo = fileStream.GetInt();
                    fubenAwardData.fpWupin3Id = fileStream.GetInt();
                    fubenAwardData.fpWupin3NumRound = fileStream.GetString();
                    fubenAwardData.fpWupin3Photo = fileStream.GetInt();
                    fubenAwardData.fpWupin4Id = fileStream.GetInt();
                    fubenAwardData.fpWupin4NumRound = fileStream.GetString();
                    fubenAwardData.fpWupin4Photo = fileStream.GetInt();
                    fubenAwardData.totalSmall = fileStream.GetInt();
                    fubenAwardData.totalBig = fileStream.GetInt();
                    fubenAwardData.fpWupin5Id = fileStream.GetString();
                    fubenAwardData.fpWupin5NumRound = fileStream.GetString();
                    fubenAwardData.fpWupin5Photo = fileStream.GetInt();
                    fubenAwardData.noBuyFive = fileStream.GetString();
                    fubenAwardData.buyFive = fileStream.GetString();
                    


                    if (!lisFubeAward.Contains(fubenAwardData))
                    {
                        lisFubeAward.Add(fubenAwardData);
                    }
                    long keyId = ((long)fubenAwardData.iCrossId << 32) + fubenAwardData.iTime;
                    // A later record with the same cross id and time limit replaces the earlier
                    // one in the dictionary, while the list keeps both.
                    if (!allFubenAwardData.ContainsKey(keyId))
                    {
                        allFubenAwardData.Add(keyId, fubenAwardData);
                    }
                    else
                    {
                        allFubenAwardData[keyId] = fubenAwardData;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debuger.Log("读取ti_guanqia_jiangli.dat时出错" + ex.ToString());
                finish = "读取ti_guanqia_jiangli.dat时出错";
            }
        }
    }

    public long GetFubenAwardKey(int crossId, float time)
    {
        if (lisFubeAward == null || lisFubeAward.Count < 1)
        {
            return -1;
        }

        int index = -2;
        List<int> lisIndex = new List<int>();
        // Collects every time limit of this cross that the clear time does not exceed, then takes
        // the smallest. With limits 60, 120 and 180 and a time of 95.5, the candidates are 120 and
        // 180, and 120 is chosen; a time of 200 matches none and gives -1.
        foreach (FubenAward fubenAwardData in lisFubeAward)
        {
            if (fubenAwardData.iCrossId == crossId)
            {
                if (time <= fubenAwardData.iTime)
                {
                    lisIndex.Add(fubenAwardData.iTime);
                }
            }
        }

        if (lisIndex.Count > 0)//取最优的结果
        {
            lisIndex.Sort();
            index = lisIndex[0];
        }
        else//超时
        {
            index = -1;
        }
        // Negative limits are also treated as no match.
        if (index < 0)
        {
            return -1;
        }
        return ((long)crossId << 32) + index;
    }
    #endregion


    public void Open()
    {
        gData.isShow = true;
        Control.guideManager.SaveSceneGuide();
    }

    /// <summary>
    /// Releases what Init created: the model view, the instantiated UI object and the reward icon.
    /// </summary>
    public void Free()
    {
        move.Free();
        if (go != null)
        {
            UnityEngine.Object.DestroyImmediate(go);
        }
        if (currAwardData != null)
        {
            Resource.FreeIcon(currAwardData.strIcon);
            currAwardData.icon = null;
        }
        currAwardData = null;       
    }

    public void Close()
    {
        // Data and resources are released before Free, and gData is null afterwards.
        gData.isShow = false;
        gData = null;
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        Free();
    }

    public void Action()
    {
        if (isTimeToTrun>0)
        {
            isTimeToTrun -= Time.deltaTime;
            if (isTimeToTrun<=0)
            {
                // With payment closed the follow-up is event 102, the strengthen screen; otherwise
                // it is 101, card turning.
                if (Config.IsClosePay)
                {
                    GUIEvent(102);
                }
                else
                {
                    GUIEvent(101);
                }
                isTimeToTrun = -1;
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

    //窗口
    private void Window(int windowId)
    {
        if (currAwardData == null)
        {
            return;
        }

        // Challenge scenes use another background rect and get Home and Replay buttons further
        // down.
        if (SceneManager.sceneData.iBigType == (int)SceneManager.EsceneType.CHALLENGE)//试练场
        {
            GUI.DrawTexture(guiRes.rects[21], guiRes.images[1]);
        }
        else
        {
            GUI.DrawTexture(guiRes.rects[1], guiRes.images[1]);
        }


        GUI.DrawTexture(guiRes.rects[10], move.RenderTarget);
        GUI.DrawTexture(guiRes.rects[5], guiRes.images[5]);

        Graphics.DrawStrokeTxt(guiRes.rects[13], "战斗成功", CommonText.str50middleStyles[8], CommonText.str50middleStyles[10]);

        GUI.DrawTexture(guiRes.rects[2], CommonTexture.PropsBGSquare);//框
        GUI.DrawTexture(guiRes.rects[2], currAwardData.icon);
        //星星
        if (currAwardData.props != null && currAwardData.props.iBigType == 1)
        {
            // Only equipment props (iBigType 1) get star icons: iStarLevel + 1 of them, each using
            // the texture for that level.
            for (int i = 0; i < (currAwardData.props.iStarLevel + 1); i++)
            {
                GUI.DrawTexture(new Rect(startRects[i].x, startRects[i].y,
                    startRects[i].width, startRects[i].height), CommonTexture.PropsColorStarSquare[currAwardData.props.iStarLevel]);
            }
        }
        //绿框
        GUI.DrawTexture(guiRes.rects[2], CommonTexture.PropsColorBGSquare[currAwardData.iQuality]);

        // Negative times are shown as 0.
        GUI.Label(guiRes.rects[14], string.Format("时间：  {0}", Utils.GetTimeFormat(curTime >= 0 ? curTime : 0, 3)), CommonText.str30leftStyles[0]);//战斗成功_战斗用时

        GUI.Label(guiRes.rects[15], string.Format("奖励：  <color=yellow>{0}</color>", currAwardData.iGlod), CommonText.str30leftStyles[0]);//战斗成功_金额

        GUI.DrawTexture(guiRes.rects[7], guiRes.images[7]);//“评价”文字图片战斗胜利_评价
        GUI.DrawTexture(guiRes.rects[16], guiRes.images[16]);
        GUI.DrawTexture(guiRes.rects[17], guiRes.images[17]);
      
        //星星
        for (int i = 0; i < currAwardData.iStar; i++)//战斗成功_评价星星
        {
            // The rating shows at most three stars.
            if (i >= MAX_STAR_COUNT)
            {
                return;
            }
            GUI.DrawTexture(starRect[i], starTexture[i]);
        }

        if (move != null)
        {
            move.Show();
        }

        if (SceneManager.sceneData.iBigType == (int)SceneManager.EsceneType.CHALLENGE)//试练场
        {
            if (GUI.Button(guiRes.rects[12], "首页", CommonStyle.buttonStyle5))
            {
                GUIEvent(11);
            }
            else if (GUI.Button(guiRes.rects[19], "重玩", CommonStyle.buttonStyle5))
            {
                GUIEvent(12);
            }
        }
    }
    public void SetModel(GameObject ob)
    {
        if (ob != null)
        {
            move.SetModel(ob, 3.95f, 1.87f, 0f);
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

    //按扭点击事件
    public void GUIEvent(int eventType)
    {
        // The status type is recorded before the focus, input and guide checks, so it changes even
        // when the event is then ignored.
        Control.guiManager.currentGUIStatusType = eventType;
        if (!gData.isFocus || !Control.inputManager.IsEnable)
        {
            return;
        }
        if (!Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }
        // Only ids below 100 play the click sound, so the timed events 101 and 102 are silent.
        if (eventType < 100)
        {
            Control.audioManager.PlayUISound("ui/anjian", false);
        }

        // The tips screen is closed before any case runs, including for ids that have no case.
        Control.guiManager.CloseGUI(GUIDef.GUI_TipsInfoGUI);

        switch (eventType)
        {
            case 2://锻造退出
                Control.sceneManager.LoginScene(SceneManager.sceneData.iSceneID);
                break;
            case 1:
            case 3:
            case 4:
                Control.guiManager.CloseGUI();
                Control.guiManager.OpenGUI(new MainIntoGUI());
                break;
            case 101:   //翻牌
                // In challenge scenes, 101 does nothing beyond the steps above.
                if (SceneManager.sceneData.iBigType != (int)SceneManager.EsceneType.CHALLENGE)
                {
                    //获得关卡id  关卡时间的参数传过去
                    Debuger.LogError("关卡id" + this.curCrossId + "----时间-----" + this.curTime);
                    Control.guiManager.CloseGUI();
                    Control.guiManager.OpenGUI(new TrunCardGUI(currAwardData));
                }
                break;
            case 102:
                Control.guiManager.CloseGUI();
                Control.guiManager.OpenGUI(new StrengthenAllGUI());
                break;
            // Ids 11 and 12 come from the challenge Home and Replay buttons in Window.
            case 11://竞技场战斗胜利返回
                Control.guiManager.CloseGUI(this.GetGUIData().id);
                Control.sceneManager.ExistFuben();
                break;
            case 12:
                // Replay asks for confirmation first; the cost text takes its gold amount from
                // LimitPromoteGUI.CurLimiFight.
                if (SceneManager.sceneData.iBigType == (int)SceneManager.EsceneType.CHALLENGE)
                {
                    QuestionGUI questionGUI = new QuestionGUI(string.Format("重新开始副本需消耗15体力和{0}金币，是否继续？", 
                        LimitPromoteGUI.CurLimiFight.iGold), new FubenResetQuestion());
                    Control.guiManager.OpenGUI(questionGUI);
                }
                break;

        }
    }

    public void SetFoucs(bool ok)
    {
        gData.isFocus = ok;
    }
    #endregion
}
