/*
 * Holds chapter and stage progress for a world-map screen and draws that screen with Unity's
 * immediate-mode GUI. Static loaders read chapter, map-position and pay-scene tables from data
 * files, then build per-chapter lists of Crossing objects from the scene manager's scene data.
 * InitAllFubenInfo applies progress saved in PlayerPrefs; ModifyCrossingApp records a finished
 * stage, unlocks the next one and writes progress back through SaveCrossingState. An instance is
 * constructed, then Init picks the shown chapter and stage, precomputes screen rectangles and
 * loads icons; Window then draws them each frame and Close frees them. Chapters, crossings, the
 * shown chapter index and the selected stage are static, so they outlive each screen instance and
 * are shared with other GUIs, and clicks are routed through GUIEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainIntoGUI : IGUI
{
    public static int GUIDE_FUBEN = 2001;
    public static int MAIN_SCENE = 1000;

    //单章的所有关卡
    private static Dictionary<int, ChoseFubenData> tempData;
    //章数据
    private static List<Chapter> allChapters;
    //所有关卡由章ID获取
    private static Dictionary<int, List<Crossing>> allCrossings;
    //场景对应的充值
    public static Dictionary<long, PayScene> payscene;
    /// <summary>
    /// Filled by IninAllCrossingData with one entry for each scene whose iBigType is 3, holding
    /// that scene's id, name and icon; such scenes never become Crossing entries.
    /// </summary>
    public static List<LimiFight> limiData;
    //本章总星数
    private static int curAppraisal;
    //当前关卡
    public static int curCross;
    //被选关卡
    public static int iSelectCross;
    //当前显示章数
    public static int curIndex;
    /// <summary>
    /// Scene id that BUTTON9 tries to enter; it is copied from curCro.iCroID when that button
    /// fires.
    /// </summary>
    private int iCross;
    /// <summary>
    /// Half the width and height of the normal stage icon rect; CalRect subtracts them so each icon
    /// is centred on its map point rather than anchored at its corner.
    /// </summary>
    private float norWupinX, norWupinY;
    private GuiData gData;
    private GUIResource guiRes;
    /// <summary>
    /// Chapter position of the furthest stage reached, set only by CalCurCrossing; the right page
    /// button is enabled only while curIndex is below it, so the player cannot page past this
    /// chapter.
    /// </summary>
    private static int remberIndex;

    #region 新功能   选择跳转章节

    /// <summary>
    /// 开始新游戏选择跳转章节
    /// </summary>
    public MainIntoGUI()
    {
    }

    /// <summary>
    /// 开始新游戏选择跳转章节
    /// </summary>
    /// <param name="cross">要跳转的关卡id</param>
    public MainIntoGUI(int cross)
    {
        // Here curCross holds a crossing id rather than a position in a chapter list; Init hands
        // it to CalCurCrossing and SelectCrossing, which turn it into a position.
        curCross = cross;
        isSelectCross = true;
    }

    #endregion

    /// <summary>
    /// Id of the first stage with state 0 found by CalCurCrossing; BUTTON1 passes it to
    /// FubenAwardGUI when the screen is left.
    /// </summary>
    public static int iMaxCross;
    private static DateTime lastSaveTime;

    /// <summary>
    /// Serialises every stage's appraisal into PlayerPrefs under "crossing_state" as "id,appraisal"
    /// pairs joined by '|'; InitAllFubenInfo parses the same format back.
    /// </summary>
    public static void SaveCrossingState()
    {

        // Nothing is written until InitAllFubenInfo has loaded the stored string, so defaults that
        // were never loaded from it do not replace it.
        if (!hadInitSelfCrossingState)
            return;

        if (allChapters == null)
            return;

        string sTemp = string.Empty;

        foreach (var chapter in allChapters)
        {
            // The indexer expects a list for every chapter id; IninAllCrossingData adds one for
            // each non-null chapter.
            List<Crossing> list = allCrossings[chapter.iChapterID];
            if (list == null)
                continue;
            foreach (var crossing in list)
            {
                if (crossing == null)
                    continue;
                // State 2 stages are left out, so on the next load they keep whatever state their
                // Crossing was created with instead of being unlocked.
                if (crossing.iState == 2)
                    continue;

                if (sTemp != string.Empty)
                {
                    sTemp += "|";
                }

                // Example: stage 101 with appraisal 3 and stage 102 unlocked but unplayed
                // (appraisal -1) give "101,3|102,-1"; on load, -1 restores state 0 and 3 restores
                // state 1.
                sTemp += string.Format("{0},{1}", crossing.iCroID, crossing.iAppraisal);

            }
        }

        PlayerPrefs.SetString("crossing_state", sTemp);
    }

    /// <summary>
    /// The stage shown as current: its recommended power is drawn in the header and BUTTON9 enters
    /// it.
    /// </summary>
    private Crossing curCro;
    /// <summary>
    /// Stage most recently clicked in Window; BUTTON5 promotes it to curCro.
    /// </summary>
    private Crossing selectCro;

    /// <summary>
    /// 是否是跳转到选择的关卡界面
    /// </summary>
    private bool isSelectCross;
    /// <summary>
    /// Chapter whose stages Window draws; it is set separately from curIndex, by CalCurCrossing and
    /// by the page buttons.
    /// </summary>
    private Chapter curChapter;

    /// <summary>
    /// Two gift-bag entries filled by PayGiftBagGUI.GetPayPicture in Init; Window draws and links
    /// them only while their icon is loaded, and Close frees their icons.
    /// </summary>
    public static PayUIData pay1, pay2;
    /// <summary>
    /// Cleared by Init and set by ModifyCrossingApp the first time a stage is completed.
    /// </summary>
    public static bool isOpenNewCross;

    #region 理论静态变量

    /// <summary>
    /// Set by InitAllFubenInfo once saved progress has been applied; SaveCrossingState does nothing
    /// until then.
    /// </summary>
    private static bool hadInitSelfCrossingState;

    #endregion

    /// <summary>
    /// LoadChapterFromDat must have run first, with at least one chapter: allChapters is indexed by
    /// curIndex and every chapter needs an entry in allCrossings.
    /// </summary>
    public void Init()
    {
        gData = new GuiData();
        gData.isShow = false;
        gData.id = (int)GameGui.MAIN_INTO_GUI;
        guiRes = new GUIResource("MainIntoGUI", true, -1, -1);
        gData.x = (int)guiRes.ox;
        gData.y = (int)guiRes.oy;
        gData.width = guiRes.width;
        gData.height = guiRes.height;
        // A constructor-supplied stage id makes CalCurCrossing keep curCross and look up that
        // stage's chapter; SelectCrossing then turns the id into chapter and list positions.
        // Without one, the first stage with state 0 becomes current.
        if (isSelectCross)
        {
            CalCurCrossing(true, curCross);
            MainIntoGUI.SelectCrossing(curCross);
        }
        else
        {
            CalCurCrossing();
        }

        // Fills curAppraisal, which the header shows as collected stars over the chapter's
        // iStarNum.
        CalculateCurrentAppraisal(allChapters[curIndex].iChapterID);

        // Read before CalAllRect, which uses these half sizes for every stage rectangle.
        norWupinX = guiRes.rects[(int)MainIntoGUIRes.NORMAL_WUPIN].width / 2;
        norWupinY = guiRes.rects[(int)MainIntoGUIRes.NORMAL_WUPIN].height / 2;

        CalAllRect();

        // Replaces whatever CalCurCrossing stored with an empty Crossing; Window stores the real
        // current stage again when it draws the entry at position curCross.
        curCro = new Crossing();

        PlayCurrChapterMusic();

        PayGiftBagGUI.GetPayPicture(ref pay1, ref pay2);

        isOpenNewCross = false;

        this.LoadIcon();
    }

    /// <summary>
    /// Loads a 60x60 icon for every stage of every chapter, not just the shown one; stages that
    /// already have an icon are skipped, so a repeated Init does not load twice.
    /// </summary>
    private void LoadIcon()
    {
        foreach (List<Crossing> _lists in allCrossings.Values)
        {
            foreach (Crossing _crossing in _lists)
            {
                if (_crossing.icon == null)
                {
                    _crossing.icon = Resource.GetIcon(_crossing.strIcon, 60, 60, false, false);
                }
            }
        }

    }

    /// <summary>
    /// Counterpart of LoadIcon; clearing icon after freeing lets the next Init load it again.
    /// </summary>
    private void FreeIcon()
    {
        foreach (List<Crossing> _lists in allCrossings.Values)
        {
            foreach (Crossing _crossing in _lists)
            {
                if (_crossing.icon != null)
                {
                    Resource.FreeIcon(_crossing.strIcon);
                    _crossing.icon = null;
                }
            }
        }
    }

    /// <summary>
    /// Linear search by chapter id; an unknown id gives false.
    /// </summary>
    public static bool isPrompt(int iChapid)
    {
        foreach (var chapter in allChapters)
        {
            if (chapter.iChapterID == iChapid)
            {
                return chapter.isPrompt;
            }
        }
        return false;
    }

    /// <summary>
    /// Changes only the first chapter with that id; an unknown id changes nothing.
    /// </summary>
    public static void SetPrompt(int iChapid, bool isPrompt)
    {
        for (int i = 0; i < allChapters.Count; i++)
        {
            if (allChapters[i].iChapterID == iChapid)
            {
                allChapters[i].isPrompt = isPrompt;
                return;
            }
        }
    }

    /// <summary>
    /// Returns the shared list itself, so changes made by callers are seen here.
    /// </summary>
    public static List<Chapter> GetChapterAllData()
    {
        return allChapters;
    }

    /// <summary>
    /// The argument is compared with iChapterID, not with the list position; null when no chapter
    /// has that id.
    /// </summary>
    public static Chapter GetChapterData(int index)
    {
        foreach (var chapter in allChapters)
        {
            if (chapter.iChapterID == index)
            {
                return chapter;
            }
        }
        return null;
    }


    //得到当前的关卡状态
    public void CalCurCrossing(bool keepCross = false, int cross = 0)
    {
        // Walks chapters in order and stops at the first stage with state 0, making its chapter
        // and position current. Example: chapter 0 with every stage in state 1 and chapter 1 whose
        // third stage is state 0 gives curIndex = remberIndex = 1 and curCross = 2. With no stage
        // in state 0, curIndex ends on the last chapter holding a state 1 stage and curChapter on
        // the last chapter.
        int chapterIndex = 0;
        int crossIndex = 0;
        foreach (var chaps in allChapters)
        {
            if (!keepCross)
            {
                curChapter = chaps;
            }
            foreach (var cross_ in allCrossings[chaps.iChapterID])
            {
                if (keepCross)
                {
                    // With keepCross, curChapter becomes the chapter holding the requested stage
                    // id, provided that stage comes before the first state 0 stage, because the
                    // walk returns there.
                    if (cross == cross_.iCroID)
                    {
                        this.curChapter = chaps;
                    }
                }

                if (cross_.iState == 0)
                {
                    // remberIndex is set here, which caps how far the right page button can go.
                    curIndex = remberIndex = chapterIndex;
                    if (!keepCross)
                    {
                        // With keepCross, curCross keeps the caller's value and only chapter-level
                        // data is updated.
                        curCross = crossIndex;
                    }
                    iMaxCross = cross_.iCroID;

                    curCro = cross_;
                    return;
                }
                else if (cross_.iState == 1)
                {
                    // Completed stages move curIndex forward, so when nothing is open the last
                    // chapter with progress is shown.
                    curIndex = remberIndex = chapterIndex;
                }
                crossIndex++;
            }
            // Positions restart at zero in each chapter, matching the temCro counter in Window.
            crossIndex = 0;
            chapterIndex++;
        }
    }

    /// <summary>
    /// True only when a stage with this id exists and has state 1; an unknown id gives false.
    /// </summary>
    public static bool CalCurCrossing(int icross)
    {
        foreach (var chaps in allChapters)
        {
            foreach (var cross in allCrossings[chaps.iChapterID])
            {
                if (cross.iCroID == icross)
                {
                    if (cross.iState == 1)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Turns a stage id into curIndex and curCross. Stages in state 2 cannot be selected; then, as
    /// for an unknown id, it returns false and leaves both unchanged. curChapter and remberIndex
    /// are not touched.
    /// </summary>
    public static bool SelectCrossing(int crossId)
    {
        int chapterIndex = 0;
        int crossIndex = 0;
        foreach (var chaps in allChapters)
        {
            foreach (var cross_ in allCrossings[chaps.iChapterID])
            {
                if (cross_.iCroID == crossId)
                {
                    if (cross_.iState != 2)
                    {
                        curIndex = chapterIndex;
                        curCross = crossIndex;
                        return true;
                    }
                }
                crossIndex++;
            }
            crossIndex = 0;
            chapterIndex++;
        }
        return false;
    }

    #region 数据文件读取

    /// <summary>
    /// 从加密文件读取章节信息
    /// </summary>
    public static void LoadChapterFromDat(ref string finish)
    {
        // Every table is rebuilt from scratch, so calling this again discards earlier data and any
        // applied progress. A missing file is skipped without a message; a read error stores a
        // message in finish and keeps the rows read before the error.
        allChapters = new List<Chapter>();
        tempData = new Dictionary<int, ChoseFubenData>();
        payscene = new Dictionary<long, PayScene>();

        //读取章节信息表
        FileIO dataIO = new FileIO("d", "ti_pianzhang.dat", true);
        if (dataIO.CheckFile())
        {
            try
            {
                // The row count is stored as a short, ahead of the rows.
                int iLen = dataIO.GetShort();
                Debuger.LogWarning("ti_pianzhang count = " + iLen);
                for (int i = 0; i < iLen; i++)
                {
                    Chapter data = new Chapter();
                    data.iChapterID = dataIO.GetInt();
                    data.strName = dataIO.GetString();
                    data.strIcon = dataIO.GetString();
                    data.iFront = dataIO.GetInt();
                    data.iPresentTili = dataIO.GetInt();
                    data.iStarNum = dataIO.GetInt();
                    // Position in the file order; IninAllCrossingData copies it into scenes and
                    // stages as iLimiIndex.
                    data.index = i;
                    data.isPrompt = false;

                    allChapters.Add(data);
                }
            }
            catch (Exception e)
            {
                Debuger.Log(e.ToString());
                finish = "读取ti_pianzhang时出错";
            }

        }

        // Per-stage map data: a position given as a fraction of the screen and an icon resource,
        // keyed by stage id. A duplicate id throws from Add and ends this table.
        FileIO dataIO3 = new FileIO("d", "ti_zhangjie.dat", true);
        if (dataIO3.CheckFile())
        {
            try
            {
                int iLen3 = dataIO3.GetShort();
                Debuger.Log("ti_zhangjie.dat选择副本数据----count---" + iLen3);
                for (int i = 0; i < iLen3; i++)
                {
                    ChoseFubenData data = new ChoseFubenData();
                    data.id = dataIO3.GetInt();
                    data.posX = dataIO3.GetFloat();
                    data.posY = dataIO3.GetFloat();
                    data.strIcon = Resource.GetResName(dataIO3.GetInt());
                    // Saved progress is applied later, so every stage starts with appraisal -1.
                    data.iAppraisal = -1;
                    tempData.Add(data.id, data);
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log("读取ti_zhangjie.dat时出错" + e.ToString());
                finish = "读取ti_zhangjie时出错";
            }
        }

        // Must follow both tables above: it needs allChapters for the chapter lists and tempData
        // for positions and icons.
        IninAllCrossingData();

        FileIO dataIO4 = new FileIO("d", "ti_payscene.dat", true);
        if (dataIO4.CheckFile())
        {
            try
            {
                int iLen3 = dataIO4.GetShort();
                Debuger.Log("ti_payscene.dat----count---" + iLen3);
                for (int i = 0; i < iLen3; i++)
                {
                    PayScene data = new PayScene();
                    data.sceneId = dataIO4.GetInt();
                    data.type = dataIO4.GetByte();
                    data.payType = dataIO4.GetString();
                    // A stored 1 turns the flag on; any other value turns it off.
                    data.isSwith = dataIO4.GetInt() == 1 ? true : false;

                    // The last field holds two '|'-separated numbers; with fewer than two parts
                    // iOneDay and iCount keep their defaults.
                    string[] s = dataIO4.GetString().Split('|');
                    try
                    {
                        if (s.Length > 1)
                        {
                            data.iOneDay = int.Parse(s[0]);
                            data.iCount = int.Parse(s[1]);
                        }
                    }
                    catch (Exception e)
                    {
                        Debuger.Log(e.ToString());
                        // A bad number skips only this row; its fields were already read, so the
                        // next row still starts at the right place.
                        continue;
                    }

                    // Packs scene id and type into one key, scene id in the high 32 bits. Example:
                    // scene 101 with type 1 gives 101 * 4294967296 + 1 = 433791696897. BUTTON9
                    // builds the same key with type 1.
                    long id = ((long)(data.sceneId) << 32) + data.type;

                    // A duplicate key keeps the later row.
                    if (!payscene.ContainsKey(id))
                    {
                        payscene.Add(id, data);
                    }
                    else
                    {
                        payscene[id] = data;
                    }
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log("读取ti_payscene.dat时出错" + e.ToString());
                finish = "读取ti_payscene时出错";
            }
        }
    }

    /// <summary>
    /// Restores per-key counters from PlayerPrefs "pay_oneday" and "pay_count", each a '|'-joined
    /// list of "key,value" pairs using the packed key from LoadChapterFromDat; payscene must be
    /// loaded first.
    /// </summary>
    public static void InitPaySceneData()
    {
        // Splitting an empty stored string yields one empty entry, not null or an empty array.
        string[] days = PlayerPrefs.GetString("pay_oneday").Split('|');
        string[] counts = PlayerPrefs.GetString("pay_count").Split('|');
        foreach (PayScene s in payscene.Values)
        {
            long id = ((long)(s.sceneId) << 32) + s.type;

            // If fewer saved entries exist than pay scenes, every counter of this kind restarts at
            // zero rather than being matched by key.
            if (days == null || days.Length < payscene.Count)
            {
                s.iNowDay = 0;
            }
            else
            {
                for (int i = 0; i < days.Length; i++)
                {
                    string[] check = days[i].Split(',');
                    try
                    {
                        // Entries are matched by packed key; if a key appears twice, the later
                        // entry wins. Malformed entries are logged and skipped.
                        if (long.Parse(check[0]) == id)
                        {
                            s.iNowDay = int.Parse(check[1]);
                        }
                    }
                    catch (Exception e)
                    {
                        Debuger.Log(e.ToString());
                        continue;
                    }
                }
            }

            if (counts == null || counts.Length < payscene.Count)
            {
                s.iNowCount = 0;
            }
            else
            {
                for (int i = 0; i < counts.Length; i++)
                {
                    string[] check = counts[i].Split(',');
                    try
                    {
                        if (long.Parse(check[0]) == id)
                        {
                            s.iNowCount = int.Parse(check[1]);
                        }
                    }
                    catch (Exception e)
                    {
                        Debuger.Log(e.ToString());
                        continue;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Builds allCrossings and limiData from the scene manager's scenes, so those scenes must
    /// already be loaded; if they are not, every chapter keeps an empty list.
    /// </summary>
    private static void IninAllCrossingData()
    {
        allCrossings = new Dictionary<int, List<Crossing>>();
        limiData = new List<LimiFight>();

        foreach (Chapter item in allChapters)
        {
            if (item == null)
                continue;
            // Each chapter gets its list here, and only scenes whose iChapter matches one of these
            // keys are used below.
            allCrossings.Add(item.iChapterID, new List<Crossing>());
        }

        if (Control.sceneManager.allScenesData == null)
        {
            return;
        }
        int iIndex = 0;
        foreach (Scene scene in Control.sceneManager.allScenesData.Values)
        {
            iIndex++;
            if (allCrossings.ContainsKey(scene.iChapter))
            {
                //说明是章,把场景类型保存，音乐数据保存一下
                if (scene.iBigType == 1)
                {
                    foreach (var chapterData in allChapters)
                    {
                        if (chapterData.iChapterID == scene.iChapter)
                        {
                            // Scenes with iBigType 1 stand for the chapter itself: they supply its
                            // background music settings and become no stage.
                            scene.iLimiIndex = chapterData.index;
                            chapterData.strBgMusic = scene.strBgMusic;
                            chapterData.musicMode = scene.musicMode;
                            chapterData.fMusicInterval = scene.fMusicInterval;
                            break;
                        }
                    }
                    continue;
                }
                //是限时副本
                if (scene.iBigType == 3)
                {
                    // Scenes with iBigType 3 go only to limiData and never appear on the map.
                    LimiFight _data = new LimiFight();
                    _data.iSceneId = scene.iSceneID;
                    _data.strName = scene.strName;
                    _data.strIcon = scene.strIcon;
                    limiData.Add(_data);
                    continue;
                }

                // Every other scene of a known chapter is built as a stage, but added only if
                // ti_zhangjie has map data for its id, so a stage without a position is never
                // drawn.
                Crossing data = new Crossing();
                data.iChapter = scene.iChapter;
                data.iCroID = scene.iSceneID;
                data.strName = scene.strName;
                data.iLevel = (Byte)scene.iLevelNeed;
                foreach (var chapterData in allChapters)
                {
                    if (chapterData.iChapterID == data.iChapter)
                    {
                        data.iLimiIndex = chapterData.index;
                    }
                }  
                data.iFront = scene.iFont;
                data.strDes = scene.strDes;
                data.iPower = scene.iNeedPower;
                if (tempData.ContainsKey(data.iCroID))
                {
                    data.posX = tempData[data.iCroID].posX;
                    data.posY = tempData[data.iCroID].posY;
                    data.strIcon = tempData[data.iCroID].strIcon;
                    data.iAppraisal = tempData[data.iCroID].iAppraisal;
                    allCrossings[scene.iChapter].Add(data);
                }
            }
        }

        // Each chapter list is sorted with Crossing's own ordering, and that order fixes the
        // positions used by curCross, by unlocking and by Window.
        foreach (List<Crossing> list in allCrossings.Values)
        {
            list.Sort();
        }
    }



    #endregion

    #region  关卡

    /// <summary>
    /// 记录所有关卡状态信息
    /// </summary>
    public static void InitAllFubenInfo()
    {
        // Applies saved progress to every stage; LoadChapterFromDat must have run, or nothing
        // happens and saving stays disabled.
        if (allChapters == null)
            return;

        // Set before parsing, so saving is enabled even when nothing was stored.
        hadInitSelfCrossingState = true;

        Dictionary<int, int> d = new Dictionary<int, int>();

        // Same format as SaveCrossingState writes. Entries that are malformed or have fewer than
        // two parts are skipped; for a repeated id, the later entry wins.
        string info = PlayerPrefs.GetString("crossing_state");

        if (info != null)
        {
            string[] infoes = info.Split('|');
            if (infoes != null || infoes.Length >= 1)
            {
                foreach (var m in infoes)
                {
                    if (m == null)
                        continue;

                    string[] sInfo = m.Split(',');

                    if (sInfo == null || sInfo.Length < 2)
                        continue;

                    try
                    {
                        int crossId = int.Parse(sInfo[0]);
                        int crossStatus = int.Parse(sInfo[1]);
                        if (d.ContainsKey(crossId))
                        {
                            d[crossId] = crossStatus;
                        }
                        else
                        {
                            d.Add(crossId, crossStatus);
                        }
                    }
                    catch (System.Exception)
                    {
                    }

                }
            }
        }

        // With no saved entries, every stage keeps the state and appraisal it was created with.
        if (d.Count < 1)
            return;

        foreach (var chapter in allChapters)
        {
            int haveStarCount = 0;

            List<Crossing> lst = allCrossings[chapter.iChapterID];

            if (lst == null)
                continue;

            foreach (var crossing in lst)
            {
                if (crossing == null)
                    continue;

                // The break below ends this loop on its first pass, so each stage is looked up
                // once.
                for (int j = 0; j < d.Count; j++)
                {
                    if (d.ContainsKey(crossing.iCroID))
                    {
                        crossing.iAppraisal = d[crossing.iCroID];

                        // The running total adds each matched appraisal as stored, -1 included, in
                        // list order.
                        haveStarCount += crossing.iAppraisal;

                        // A non-negative appraisal marks the stage as played (state 1); -1 marks
                        // it open but unplayed (state 0). StrengthenAllGUI.isEndGame ends up
                        // following the last matched stage.
                        if (crossing.iAppraisal >= 0)
                        {
                            crossing.iState = 1;

                            if (StrengthenAllGUI.isEndGame == false)
                            {
                                StrengthenAllGUI.isEndGame = true;
                            }
                        }
                        else if (crossing.iAppraisal == -1)
                        {
                            crossing.iState = 0;
                            if (StrengthenAllGUI.isEndGame == true)
                            {
                                StrengthenAllGUI.isEndGame = false;
                            }
                        }

                        // Once the running total reaches 15 the chapter's isPrompt is switched on;
                        // it is never switched off here.
                        if (haveStarCount >= 15 && chapter.isPrompt == false)
                        {
                            chapter.isPrompt = true;
                        }

                        break;
                    }
                }
            }
        }

        d.Clear();
    }


    /// <summary>
    /// Sums the appraisals of state 1 stages in the chapter with this id into the shared
    /// curAppraisal, skipping -1. Example: stages with 3 and 2 stars plus one unplayed stage give
    /// 5. A null entry stops the sum early, leaving the part already added.
    /// </summary>
    public void CalculateCurrentAppraisal(int index)
    {
        if (allChapters == null)
            return;

        curAppraisal = 0;
        foreach (Crossing cr in allCrossings[index])
        {
            if (cr == null)
                return;
            if (cr.iState == 1)
            {
                if (cr.iAppraisal == -1)
                {
                    continue;
                }
                curAppraisal += cr.iAppraisal;
            }
        }
    }

    /// <summary>
    /// Same sum as CalculateCurrentAppraisal, also written into curAppraisal, but a null entry
    /// makes it return 0.
    /// </summary>
    public static int CalCurrentAppraisal(int index)
    {
        if (allChapters == null)
            return 0;

        curAppraisal = 0;
        foreach (Crossing cr in allCrossings[index])
        {
            if (cr == null)
                return 0;
            if (cr.iState == 1)
            {
                if (cr.iAppraisal == -1)
                {
                    continue;
                }
                curAppraisal += cr.iAppraisal;
            }
        }
        return curAppraisal;
    }

    //打开下一关的取值
    public static void ModifyCrossingApp(int crossingID, int app)
    {
        // Counts chapters from 1 as they are visited, so inside the match allChapters[iIndex] is
        // the next chapter. Example: with chapters 10 and 20, a match in chapter 10 has iIndex 1
        // and points at chapter 20.
        int iIndex = 0;
        foreach (Chapter chapter in allChapters)
        {
            iIndex++;

            List<Crossing> list = allCrossings[chapter.iChapterID];
            if (list == null)
                continue;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == null)
                    continue;

                if (list[i].iCroID == crossingID)
                {
                    //如果强化界面诞生了新功能，一定要来这里注入，
                    //特别是出现了打完关卡但是会调起界面的例子。比如特殊得到了武器
                    StrengthenAllGUI.isEndGame = false;

                    //如果得到的评价比以前高，则设置为得到的评价
                    if (list[i].iAppraisal <= app)
                    {
                        // An equal score also overwrites, and a lower one keeps the old value.
                        list[i].iAppraisal = app;
                    }
                    // Everything in this block runs only when a stage is completed for the first
                    // time.
                    if (list[i].iState != 1)
                    {
                        isOpenNewCross = true;
                        list[i].iState = 1;

                        //目前任务，成就中打完关卡
                        SuccessGUI.SetCurrentSuccessNum(ESuccessType.EFinishChapter, list[i].iCroID, false);
                        SuccessGUI.SetCurrentTaskNum(ETaskType.EOpenCross, 1, false);

                        // The three-star stamina bonus is given only in the first chapter (iIndex
                        // 1).
                        if (app == 3 && iIndex == 1)
                        {
                            Control.guiManager.OpenGUI(new TipsInfoGUI(1, 3, string.Format("恭喜获得三星，赠送{0}体力", chapter.iPresentTili)));
                            PlayerManager.currRecord.ModifyTili(chapter.iPresentTili, false);
                        }

                        // The next stage in the same chapter is opened only if it is still in
                        // state 2; a stage already opened or played is left as it is.
                        if (i + 1 < list.Count)
                        {
                            if (list[i + 1].iState == 2)
                            {
                                list[i + 1].iState = 0;
                                list[i + 1].iAppraisal = -1;
                            }
                        }
                        //下一章的关卡解锁
                        else
                        {
                            // After a chapter's last stage, the first stage of the next chapter is
                            // opened; that chapter's list must not be empty.
                            if (allChapters.Count > iIndex)
                            {
                                int keyId = allChapters[iIndex].iChapterID;
                                allCrossings[keyId][0].iState = 0;
                                allCrossings[keyId][0].iAppraisal = -1;
                            }
                            else
                            {
                                // Finishing the last stage of the last chapter marks the game end
                                // and stores that stage id under "end_cross".
                                StrengthenAllGUI.isEndGame = true;
                                PlayerPrefs.SetInt("end_cross", list[i].iCroID);
                            }
                        }
                    }
                    // Progress is saved on every call that finds the stage, even when only the
                    // score changed or nothing changed.
                    SaveCrossingState();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Resets every appraisal to -1 but leaves states alone; nothing is saved here.
    /// </summary>
    public static void ClearFubenInfo()
    {

        foreach (List<Crossing> list in allCrossings.Values)
        {
            if (list != null)
            {
                foreach (Crossing cross in list)
                {
                    if (cross != null)
                    {
                        cross.iAppraisal = -1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the id of the chapter whose list holds this stage, or -1 when none does or crossings
    /// are not built yet. The key is returned only if a chapter with that id exists in allChapters.
    /// </summary>
    public static int GetCrossingChapter(int crossing)
    {
        if (allCrossings != null)
        {
            foreach (int key in allCrossings.Keys)
            {
                if (allCrossings[key] == null)
                    continue;
                foreach (Crossing cross in allCrossings[key])
                {
                    if (cross.iCroID == crossing)
                    {
                        foreach (Chapter chapter in allChapters)
                        {
                            if (chapter.iChapterID == key)
                            {
                                return chapter.iChapterID;
                            }
                        }
                    }
                }
            }
        }
        return -1;
    }

    #endregion

    #region 画面相关

    public void Open()
    {
        gData.isShow = true;
    }

    /// <summary>
    /// After Close, gData is null, so Draw and Action do nothing; Init must run again before reuse.
    /// </summary>
    public void Close()
    {
        this.FreeIcon();
        gData.isShow = false;
        gData = null;

        if (pay1 != null)
        {
            Resource.FreeIcon(pay1.strIcon);
        }
        if (pay2 != null)
        {
            Resource.FreeIcon(pay2.strIcon);
        }

        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
    }

    public void Action()
    {
        if (gData != null && gData.isShow)
        {

        }
    }

    /// <summary>
    /// Window draws in coordinates relative to the group starting at the screen's origin.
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
    /// Runs once in Init, so rectangles follow the screen size at that moment. Name and star frames
    /// use the same centre, shifted by their own frame sizes.
    /// </summary>
    void CalAllRect()
    {
        //遍历每一章的每个关卡，计算它们在哪个位置渲染
        for (int i = 0; i < allChapters.Count; i++)
        {
            foreach (Crossing cro in allCrossings[allChapters[i].iChapterID])
            {
                cro.croRect = CalRect(cro, norWupinX, norWupinY, guiRes.rects[(int)MainIntoGUIRes.NORMAL_WUPIN]);
                cro.nameRect = CalRect(cro, norWupinX - guiRes.rects[(int)MainIntoGUIRes.NORMAL_FONT_KUANG].width, norWupinY - guiRes.rects[(int)MainIntoGUIRes.NORMAL_FONT_KUANG].height, guiRes.rects[(int)MainIntoGUIRes.NORMAL_FONT_KUANG0]);
                cro.starRect = CalRect(cro, norWupinX - guiRes.rects[(int)MainIntoGUIRes.NORMAL_STAR_KUANG].width, norWupinY - guiRes.rects[(int)MainIntoGUIRes.NORMAL_STAR_KUANG].height, guiRes.rects[(int)MainIntoGUIRes.NORMAL_STAR_KUANG0]);
            }
        }
    }

    /// <summary>
    /// posX and posY are screen fractions. Example: posX 0.5 on a 1280-pixel-wide screen with norX
    /// 40 gives x = 640 - 40 = 600.
    /// </summary>
    public Rect CalRect(Crossing cro, float norX, float norY, Rect r)
    {
        return new Rect(cro.posX * Screen.width - norX, cro.posY * Screen.height - norY, r.width, r.height);
    }

    /// <summary>
    /// Draws the background, the current chapter's stages, the header, the side buttons and the
    /// chapter paging. Several buttons return right after their event, so the rest of this frame is
    /// not drawn.
    /// </summary>
    void Window(int windowId)
    {
        bool temp = GUI.enabled;
        GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.DI_TU], guiRes.images[(int)MainIntoGUIRes.DI_TU]);
        GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.DITU_USE], guiRes.images[(int)MainIntoGUIRes.DI_TU1]);
        GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.DITU_USE0], guiRes.images[(int)MainIntoGUIRes.DI_TU1]);

        // An empty chapter list leaves only the background drawn.
        if (allChapters.Count < 1)
            return;

        if (allChapters[curIndex] == null)
            return;

        // Counts positions in curChapter's list so they can be compared with curCross.
        int temCro = 0;
        foreach (Crossing cro in allCrossings[curChapter.iChapterID])
        {
            // Open stages that are not current show icon, name and frame but no stars; state 2
            // stages are not drawn at all.
            if (cro.iState == 0 && curCross != temCro)
            {
                GUI.DrawTexture(cro.croRect, cro.icon);
                if (GUI.Button(cro.croRect, string.Empty, GUIStyle.none))
                {
                    selectCro = cro;
                    iSelectCross = temCro;
                    GUIEvent((int)MainIntoGUIRes.BUTTON5);
                }
                GUI.Label(cro.nameRect, string.Empty + cro.strName, CommonText.str30middleStyles[(int)SkillText.CENTER_MIDDLE]);
                GUI.DrawTexture(cro.starRect, guiRes.images[(int)MainIntoGUIRes.KUANG_GUANG]);
            }
            else if (cro.iState == 1 && curCross != temCro)
            {
                GUI.DrawTexture(cro.croRect, cro.icon);
                if (GUI.Button(cro.croRect, string.Empty, GUIStyle.none))
                {
                    selectCro = cro;
                    iSelectCross = temCro;
                    GUIEvent((int)MainIntoGUIRes.BUTTON5);
                }
                GUI.Label(cro.nameRect, string.Empty + cro.strName, CommonText.str30middleStyles[(int)SkillText.CENTER_MIDDLE]);
                GUI.DrawTexture(cro.starRect, guiRes.images[(int)MainIntoGUIRes.KUANG_GUANG]);
                // One star per point of appraisal, each shifted left by one small-star width: the
                // second star sits one width left of the first.
                for (int i = 0; i < cro.iAppraisal; i++)
                {
                    GUI.DrawTexture(CalRect(cro, norWupinX - guiRes.rects[(int)MainIntoGUIRes.NORMAL_STAR].width - i * guiRes.rects[(int)MainIntoGUIRes.NORMAL_STARSMALL].width, norWupinY - guiRes.rects[(int)MainIntoGUIRes.NORMAL_STAR].height, guiRes.rects[(int)MainIntoGUIRes.NORMAL_STAR_SMALL]), guiRes.images[(int)MainIntoGUIRes.STAR_BIG]);
                }
            }
            // The current stage gets an extra glow and becomes curCro, which is how curCro is set
            // again after Init cleared it.
            if (cro.iState != 2 && curCross == temCro)
            {
                if (curCro != cro)
                {
                    curCro = cro;
                }
                GUI.DrawTexture(cro.croRect, cro.icon);
                if (GUI.Button(cro.croRect, string.Empty, GUIStyle.none))
                {
                    selectCro = cro;
                    iSelectCross = temCro;
                    iCross = cro.iCroID;
                    GUIEvent((int)MainIntoGUIRes.BUTTON5);
                }
                GUI.Label(cro.nameRect, string.Empty + cro.strName, CommonText.str30middleStyles[(int)SkillText.CENTER_MIDDLE]);
                GUI.DrawTexture(CalRect(cro, norWupinX - guiRes.rects[(int)MainIntoGUIRes.NORMAL_LIGHT_QUAN].width, norWupinY + guiRes.rects[(int)MainIntoGUIRes.NORMAL_LIGHT_QUAN].height, guiRes.rects[(int)MainIntoGUIRes.NORMAL_LIGHT_QUAN0]), guiRes.images[(int)MainIntoGUIRes.STAR_LIGHT]);
                GUI.DrawTexture(cro.starRect, guiRes.images[(int)MainIntoGUIRes.KUANG_GUANG]);
                for (int i = 0; i < cro.iAppraisal; i++)
                {
                    GUI.DrawTexture(CalRect(cro, norWupinX - guiRes.rects[(int)MainIntoGUIRes.NORMAL_STAR].width - i * guiRes.rects[(int)MainIntoGUIRes.NORMAL_STARSMALL].width, norWupinY - guiRes.rects[(int)MainIntoGUIRes.NORMAL_STAR].height, guiRes.rects[(int)MainIntoGUIRes.NORMAL_STAR_SMALL]), guiRes.images[(int)MainIntoGUIRes.STAR_BIG]);
                }
            }
            temCro++;
        }

        GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.GOLD_KUANG], guiRes.images[(int)MainIntoGUIRes.TI_XIAOKUANG]);
        GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.GOLD_ICON], guiRes.images[(int)MainIntoGUIRes.GOLD_ICON99]);
        if (GUI.Button(guiRes.rects[(int)MainIntoGUIRes.ADD_GOLD], string.Empty, CommonStyle.addButtonStyle))
        {
            GUIEvent((int)MainIntoGUIRes.BUTTON10);
            return;
        }

        GUI.Label(guiRes.rects[(int)MainIntoGUIRes.MONEY], PlayerManager.currRecord.iGold.ToString(), CommonText.str24middleStyles[(int)SkillText.COLOR_WHITE_RED]);
        GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.TILI_KUANG], guiRes.images[(int)MainIntoGUIRes.TI_XIAOKUANG]);
        GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.TI_ICON], guiRes.images[(int)MainIntoGUIRes.TILI_ICON]);
        if (GUI.Button(guiRes.rects[(int)MainIntoGUIRes.ADD_TI], string.Empty, CommonStyle.addButtonStyle))
        {
            GUIEvent((int)MainIntoGUIRes.BUTTON11);
            return;
        }

        GUI.Label(guiRes.rects[(int)MainIntoGUIRes.TILI], string.Format("{0}/{1}", PlayerManager.currRecord.CurrTili, Record.MAX_TILI), CommonText.str24middleStyles[(int)SkillText.COLOR_GOLD]);
        // The refill timer shows only while stamina is below the maximum.
        if (Record.MAX_TILI > PlayerManager.currRecord.CurrTili)
        {
            GUI.Label(guiRes.rects[(int)MainIntoGUIRes.TILI_TIME], string.Format("({0})", Utils.GetTimeFormat(FightGUI.timeTili, 5)), CommonText.str22middleStyles[(int)SkillText.COLOR_WHITE]);
        }
        GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.ZHANG_KUANG], guiRes.images[(int)MainIntoGUIRes.TI_XIAOKUANG]);
        GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.STAR], guiRes.images[(int)MainIntoGUIRes.STAR_BIG]);
        // curAppraisal is refreshed only by Init and the page buttons, so this count does not
        // change while the screen stays on one chapter.
        GUI.Label(guiRes.rects[(int)MainIntoGUIRes.SMALL_STAR], string.Format("{0}/{1}", curAppraisal, allChapters[curIndex].iStarNum), CommonText.str20middleStyles[(int)SkillText.CENTER_MIDDLE]);

        Graphics.DrawStrokeTxt(guiRes.rects[(int)MainIntoGUIRes.TUIJIAN_INFO], string.Format("推荐战力：{0}", curCro.iPower), CommonText.str26leftStyles[(int)SkillText.COLOR_BROWN], CommonText.str26leftStyles[(int)SkillText.COLOR_WHITE_RED]);
        Graphics.DrawStrokeTxt(guiRes.rects[(int)MainIntoGUIRes.INFO], string.Format("角色战力：{0}", PlayerManager.TotalScore), CommonText.str26leftStyles[(int)SkillText.COLOR_BROWN], CommonText.str26leftStyles[(int)SkillText.COLOR_WHITE]);
        // Both gift bags must have been filled by Init; each draws only while its icon is loaded.
        if (pay1.icon != null)
        {
            GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.PAY_BAG2], pay1.icon);
            if (GUI.Button(guiRes.rects[(int)MainIntoGUIRes.PAY_BAG2], string.Empty, GUIStyle.none))
            {
                GUIEvent((int)MainIntoGUIRes.BUTTON21);
                return;
            }
            Graphics.DrawRotateAroundTexture(guiRes.rects[(int)MainIntoGUIRes.PAY_BAG2], CommonTexture.rotateImage1);
        }
        if (pay2.icon != null)
        {
            GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.PAY_BAG1], pay2.icon);
            if (GUI.Button(guiRes.rects[(int)MainIntoGUIRes.PAY_BAG1], string.Empty, GUIStyle.none))
            {
                GUIEvent((int)MainIntoGUIRes.BUTTON13);
                return;
            }
            Graphics.DrawRotateAroundTexture(guiRes.rects[(int)MainIntoGUIRes.PAY_BAG1], CommonTexture.rotateImage2);
        }
        if (LimitFightGUI.isShowLimiFight)
        {
            Graphics.DrawRotateAroundTexture(guiRes.rects[(int)MainIntoGUIRes.LIMIT_FUBEN0], CommonTexture.rotateImage1);
        }
        if (GUI.Button(guiRes.rects[(int)MainIntoGUIRes.LIMIT_FUBEN0], string.Empty, CommonStyle.selectFrameCircle))
        {
            GUIEvent((int)MainIntoGUIRes.BUTTON18);
            return;
        }
        GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.LIMIT_FUBEN], guiRes.images[(int)MainIntoGUIRes.LIMIT_FU]);
        if (GUI.Button(guiRes.rects[(int)MainIntoGUIRes.BTN_ADD_POWER], string.Empty, CommonStyle.selectFrameCircle))
        {
            GUIEvent((int)MainIntoGUIRes.BUTTON9);
            return;
        }
        GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.BTN_BOVER], guiRes.images[(int)MainIntoGUIRes.BTN_BOVER_BIAOZHI]);
        if (GUI.Button(guiRes.rects[(int)MainIntoGUIRes.BUTTON1], string.Empty, CommonStyle.returnButtonStyle))
        {
            GUIEvent((int)MainIntoGUIRes.BUTTON1);
            return;
        }
        GUI.DrawTexture(guiRes.rects[(int)MainIntoGUIRes.BIAOTI_KUANG], guiRes.images[(int)MainIntoGUIRes.STAR1]);
        // The chapter number shown is the list position plus one, not the chapter id.
        Graphics.DrawStrokeTxt(guiRes.rects[(int)MainIntoGUIRes.BIAOTI_KUANG_TEXT], string.Format("第{0}章", curIndex + 1), CommonText.str30middleStyles[(int)SkillText.COLOR_BROWN], CommonText.str30middleStyles[(int)SkillText.COLOR_GOLD]);

        // Setting GUI.enabled also decides whether the buttons are drawn; the left page is offered
        // only above the first chapter.
        GUI.enabled = curIndex > 0;
        if (GUI.enabled)
        {
            if (GUI.Button(guiRes.rects[(int)MainIntoGUIRes.BUTTON3], string.Empty, CommonStyle.leftPageButtonStyle))
            {
                GUIEvent((int)MainIntoGUIRes.BUTTON3);
            }
            if (GUI.Button(guiRes.rects[(int)MainIntoGUIRes.BUTTON3_USE], string.Empty, GUIStyle.none))
            {
                GUIEvent((int)MainIntoGUIRes.BUTTON3);
            }
        }
        // Paging right stops at remberIndex, the chapter of the furthest stage reached.
        GUI.enabled = curIndex < remberIndex;
        if (GUI.enabled)
        {
            if (GUI.Button(guiRes.rects[(int)MainIntoGUIRes.BUTTON4], string.Empty, CommonStyle.rightPageButtonStyle))
            {
                GUIEvent((int)MainIntoGUIRes.BUTTON4);
            }
            if (GUI.Button(guiRes.rects[(int)MainIntoGUIRes.BUTTON4_USE], string.Empty, GUIStyle.none))
            {
                GUIEvent((int)MainIntoGUIRes.BUTTON4);
            }
        }

        // GUI.enabled is global to all later IMGUI drawing, so the value saved at the start is put
        // back.
        GUI.enabled = temp;
    }

    /// <summary>
    /// Switches scene music to the shown chapter's tracks; strBgMusic holds '|'-separated track
    /// names copied from its chapter scene in IninAllCrossingData.
    /// </summary>
    void PlayCurrChapterMusic()
    {
        if (allChapters == null)
            return;
        if (curIndex >= 0 && curIndex < allChapters.Count)
        {
            if (allChapters[curIndex] == null)
                return;

            Control.audioManager.SetSceneMusics(allChapters[curIndex].strBgMusic.Split('|'), null, (EMUSIC_PLAY_MODE)allChapters[curIndex].musicMode, allChapters[curIndex].fMusicInterval);
            Control.audioManager.PlayMusic(EMUSIC_TYPE.EMUSIC_SCENE);
        }
    }

    #endregion

    #region IGUI 成员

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

    /// <summary>
    /// Handles every button in Window. The event type is recorded before the checks, so it is kept
    /// even when focus, input or the guide manager blocks the click.
    /// </summary>
    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = eventType;

        if (!gData.isFocus || !Control.inputManager.IsEnable)
        {
            return;
        }

        if (!Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }

        Control.audioManager.PlayUISound("ui/anjian", false);

        // Any tips popup, such as the three-star message from ModifyCrossingApp, is closed before
        // the new action.
        Control.guiManager.CloseGUI((int)GameGui.TIPS_INFO_GUI);

        switch (eventType)
        {
            case (int)MainIntoGUIRes.BUTTON1:
                PayGiftBagGUI.GetPayPicture(ref FightGUI.pay1, ref FightGUI.pay2);
                Control.guiManager.CloseGUI();
                FubenAwardGUI.iMaxCross = iMaxCross;
                break;
            case (int)MainIntoGUIRes.BUTTON3:
                // Paging back to the chapter of the furthest stage selects that stage again
                // through CalCurCrossing; any other chapter starts at its first stage.
                curIndex--;
                Mathf.Clamp(curIndex, 0, allChapters.Count - 1);
                if (curIndex == remberIndex)
                {
                    CalCurCrossing();
                }
                else
                {
                    curCross = 0;
                }
                // curChapter, the star count and the music are all switched together with
                // curIndex.
                curChapter = allChapters[curIndex];
                CalculateCurrentAppraisal(allChapters[curIndex].iChapterID);
                PlayCurrChapterMusic();
                break;
            case (int)MainIntoGUIRes.BUTTON4:
                // curCross is reset first so it defaults to position 0, and on the furthest
                // chapter CalCurCrossing moves it to the open stage.
                curIndex++;
                Mathf.Clamp(curIndex, 0, allChapters.Count - 1);
                curCross = 0;
                if (curIndex == remberIndex)
                {
                    CalCurCrossing();
                }
                curChapter = allChapters[curIndex];
                CalculateCurrentAppraisal(allChapters[curIndex].iChapterID);
                PlayCurrChapterMusic();
                break;
            case (int)MainIntoGUIRes.BUTTON5:
                if (selectCro != curCro)
                {
                    curCross = iSelectCross;
                    curCro = selectCro;
                }
                Control.audioManager.PlayUISound("ui/anjian", false);
                break;
            case (int)MainIntoGUIRes.BUTTON9:
                // Enters the current stage. It is blocked by low stamina (offer to buy), then by
                // low power (power-up screen plus an optional gift); otherwise a gift offer may be
                // shown, and only when none applies is the scene loaded.
                iCross = curCro.iCroID;
                if (iCross > 0)
                {
                    // The stamina check looks the stage up in the scene manager's data by id.
                    if (PlayerManager.currRecord.CurrTili < Control.sceneManager.allScenesData[iCross].iNeedTili)
                    {
                        QuestionGUI buyTiliQuestionGUI = new QuestionGUI("体力不足，是否前往商城购买？", new BuyTiliQuestion(), null);
                        Control.guiManager.OpenGUI(buyTiliQuestionGUI);
                        return;
                    }
                    //角色评分不够不能进入
                    //“战力不足”
                    if (Control.sceneManager.allScenesData[iCross].iNeedPower > PlayerManager.TotalScore)
                    {
                        Control.guiManager.OpenGUI(new PromotePowerGUI(iCross));

                        //支付判断
                        long id = ((long)(iCross) << 32) + 1;
                        // Pay-scene key built with type 1, as in LoadChapterFromDat: stage 101
                        // gives 433791696897.
                        if (payscene.ContainsKey(id))
                        {
                            int curPay = PayScene.CalculatePay(payscene[id], false);
                            if (curPay != -1)
                            {
                                // During a guide story the gift screen is not opened but queued on
                                // GuideManager.toOpenGUI.
                                if (!GuideManager.isDoingStroy)
                                {
                                    Control.guiManager.OpenGUI(new PayGiftBagGUI("世界地图界面", curPay, true, iCross, (int)GameGui.TIPS_INFO_GUI));
                                }
                                else
                                {
                                    GuideManager.toOpenGUI = new PayGiftBagGUI("世界地图界面", curPay, true, iCross, (int)GameGui.TIPS_INFO_GUI);
                                }
                            }
                        }

                        return;
                    }

                    //支付判断
                    long id2 = ((long)(iCross) << 32) + 1;
                    if (payscene.ContainsKey(id2))
                    {
                        int curPay = PayScene.CalculatePay(payscene[id2], false);
                        if (curPay != -1)
                        {
                            if (!GuideManager.isDoingStroy)
                            {
                                Control.guiManager.OpenGUI(new PayGiftBagGUI("世界地图界面", curPay, true, iCross, (int)GameGui.TIPS_INFO_GUI));
                            }
                            else
                            {
                                GuideManager.toOpenGUI = new PayGiftBagGUI("世界地图界面", curPay, true, iCross, (int)GameGui.TIPS_INFO_GUI);
                            }
                        }
                        else
                        {
                            // CalculatePay returning -1 means no gift applies, so the stage is
                            // entered directly.
                            Control.sceneManager.LoginScene(iCross);
                        }
                    }
                    else
                    {
                        Control.sceneManager.LoginScene(iCross);
                    }
                }
                break;
            case (int)MainIntoGUIRes.BUTTON10:
                Control.guiManager.OpenGUI(new StoreGUI(1, false));
                break;
            case (int)MainIntoGUIRes.BUTTON11:
                Control.guiManager.OpenGUI(new StoreGUI(2, false));
                break;
            case (int)MainIntoGUIRes.BUTTON12:
                Control.guiManager.OpenGUI(new PayGiftBagGUI("世界地图界面", FightGUI.pai.id, false, 0, (int)GameGui.TIPS_INFO_GUI));
                break;
            case (int)MainIntoGUIRes.BUTTON13:
                Control.guiManager.OpenGUI(new PayGiftBagGUI("世界地图界面", pay2.id, false, 0, (int)GameGui.TIPS_INFO_GUI));
                break;
            case (int)MainIntoGUIRes.BUTTON16:
                Control.guiManager.OpenGUI(PetGUI.Instance());
                break;
            case (int)MainIntoGUIRes.BUTTON17:
                Control.guiManager.OpenGUI(new PackageGUI(false, -1));
                break;
            case (int)MainIntoGUIRes.BUTTON18:
                Control.guiManager.OpenGUI(new LimitFightGUI());
                break;
            case (int)MainIntoGUIRes.BUTTON19:
                Control.guiManager.OpenGUI(new StoreGUI());
                break;
            case (int)MainIntoGUIRes.BUTTON20:
                Control.guiManager.OpenGUI(new ExchangeGUI());
                break;
            case (int)MainIntoGUIRes.BUTTON21:
                Control.guiManager.OpenGUI(new PayGiftBagGUI("世界地图界面", pay1.id, false, 0, (int)GameGui.TIPS_INFO_GUI));
                break;
        }
    }

    /// <summary>
    /// The focus flag set here is what GUIEvent checks before acting on a click.
    /// </summary>
    public void SetFoucs(bool ok)
    {
        gData.isFocus = ok;
    }

    #endregion

}
