/*
 * Runs a three-tab window for daily login rewards, daily tasks and achievements, drawn with
 * Unity's immediate-mode GUI. Static loaders read three binary tables into static lists, and
 * gameplay code reports progress through SetCurrentSuccessNum and SetCurrentTaskNum, which update
 * the static arrays curValue and currentHave. Those arrays persist to PlayerPrefs as delimited
 * strings. Each instance builds its layout in Init, scrolls in Action, renders the active tab in
 * Draw and handles clicks in GUIEvent, which grants rewards and advances achievements.
 * LoadSuccessData must run before AddDicData, and the task table must load before task progress is
 * restored. Most paths recompute FightGUI.isShowSuceess so it tells whether any reward can be
 * claimed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SuccessGUI : IGUI
{
    /// <summary>
    /// Number of achievement type slots. It sizes curValue, indexs and table, and sets the scroll
    /// height of the achievement list. Slot i holds achievements whose type is i+1, so types 1 to
    /// 12 map to slots 0 to 11.
    /// </summary>
    private const int MAX_TABLE_COUNT = 12;
    /// <summary>
    /// One entry per tab (login, task, achievement). It sizes the tab rect and image arrays that
    /// DrawTag loops over.
    /// </summary>
    private const int MAX_TYPE_COUNT = 3;

    /// <summary>
    /// Sizes currentHave and sets the task list's scroll height when the task tab is chosen. Task
    /// row i is paired with progress slot i, so the task table is expected to hold no more rows
    /// than this.
    /// </summary>
    public const int MAX_TASK_COUNT = 9;//每日任务数量

///每日登陆数量
    private const int MAX_DAY_COUNT = 5;
    /// <summary>
    /// Window state: position, size, visibility and focus. Close sets it to null, which is why Draw
    /// and Action test it before use.
    /// </summary>
    private GuiData gData;
    private GUIResource guiRes;
    private GUIResource taskRes;
    private GUIResource loginRes;
    /// <summary>
    /// Height of one list row, taken from layout rect 47. Row i is drawn i * wupinSpace below the
    /// first row.
    /// </summary>
    private float wupinSpace;
    private SliderControl sliderControl;
    /// <summary>
    /// Total height of the scrollable content, equal to row count times wupinSpace. SliderUpDown
    /// receives it each frame, and GUIEvent resets it when the tab changes.
    /// </summary>
    private float sideWidth;
    /// <summary>
    /// Vertical scroll offset returned by the slider. It is applied to the inner GUI group so every
    /// row moves together, and it is reset to 0 on tab switch.
    /// </summary>
    private float sliderY;
    private Rect[] typeRect;
    private Rect[] selTypeRect;
    private Texture2D[] typeImg;
    private Texture2D[] selectTypeImg;
    /// <summary>
    /// Tab currently shown. Window uses it to pick the body to draw, and DrawTag uses it to pick
    /// which tab gets the selected image.
    /// </summary>
    private ETabType iTypeIndex;
    /// <summary>
    /// Tab index clicked in DrawTag, stored before GUIEvent runs so the switch case can compare it
    /// with iTypeIndex.
    /// </summary>
    private int iClickType;
    /// <summary>
    /// Every achievement row read from the table, in file order and of all types. AddDicData splits
    /// it into the per-type lists in table.
    /// </summary>
    private static List<SuccessData> tableType;
    /// <summary>
    /// One list per type slot, sorted by iOrder, so table[i][indexs[i]] is the achievement
    /// currently shown for slot i.
    /// </summary>
    private static List<SuccessData>[] table;
    /// <summary>
    /// For each type slot, the position inside table[slot] of the achievement on display.
    /// GetFirstShowData advances it after a claim, and SaveProgress persists it next to curValue.
    /// </summary>
    public static Dictionary<int, int> indexs;
    private int curNum;
    /// <summary>
    /// Progress value per achievement type slot. A row becomes claimable when curValue[i] reaches
    /// successData[i].iContentNumber.
    /// </summary>
    public static int[] curValue;
    private bool[] isClick;
    private static int bossId;
    public static PayUIData pay1;
    public static PayUIData pay2;
    //任务和每日登陆模块
    private static List<EverydayTaskData> tasksData;
    /// <summary>
    /// Progress per daily task, indexed by ETaskType cast to int. DrawTask and IsHaveNewGet compare
    /// currentHave[i] with tasksData[i].iContentNumber.
    /// </summary>
    private static int[] currentHave;//任务类型值
    public static List<EveryLoginData> loginsData;
    //读表时的原始登陆数据：奖励、内容、奖励解析值、图标
    private static List<string[]> loginsOriginal;
    /// <summary>
    /// Login row for the current day, chosen by GetCurrentDay. GainLoginAward reads the reward type
    /// and values from it and returns early while it is null.
    /// </summary>
    public static EveryLoginData curLoginData;
    /// <summary>
    /// Day number shown on the login tab. It comes from the "DayLogin" preference, where a missing
    /// value (0) is treated as day 1.
    /// </summary>
    private int dayLogin;//登录天数
    /// <summary>
    /// Login claim state. DrawLogin shows an active claim button for today only when this is -1,
    /// and draws other values as already claimed.
    /// </summary>
    private int loginIsGet;//每天领取值
    /// <summary>
    /// Rects of the login cards: each is a copy of rect 18 shifted right by i times the width of
    /// rect 58.
    /// </summary>
    private Rect[] cardRect;
    /// <summary>
    /// Loaded from the "HadGetLoginAward" preference, where 1 means true and a missing key means
    /// false; GainLoginAward sets that preference to 1.
    /// </summary>
    private bool hadGetLoginAward; 
    /// <summary>
    /// Set by HandleLoginDay. Init only loads login icons when it is already true, so icons exist
    /// only after the day has been checked.
    /// </summary>
    public static bool hadCheckLoginDay;
    /// <summary>
    /// iFinishId strings of every type-9 achievement in file order. Each string is a '|' separated
    /// list of boss ids that count toward that entry.
    /// </summary>
    private static List<string> killBossId;
    /// <summary>
    /// Kill count per killBossId entry, at the same index. It is saved as a comma list under
    /// "kill_boss" and restored in AddDicData.
    /// </summary>
    private static int[] killBossPlan;
    /// <summary>
    /// Row index of the task button last clicked. GUIEvent uses it to pick the reward to grant or
    /// the window to open.
    /// </summary>
    private int taskCurIndex;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="index">0-每日登陆 1-每日任务  2-成就界面</param>
    public SuccessGUI(int index = 2)
    {
        iTypeIndex = (ETabType)index;
    }

    /// <summary>
    /// One row per type slot: the achievement currently shown for that type. DrawSuccess draws
    /// these rows, and isSuccess on a row marks its reward as claimed.
    /// </summary>
    private static List<SuccessData> successData = null;
    
    /// <summary>
    /// Builds the window from three layouts, restores login state from PlayerPrefs and refreshes
    /// achievement and task progress. It then loads pay icons and recomputes the reward flag. The
    /// static tables must already be loaded, because the calls below read successData and
    /// tasksData.
    /// </summary>
    public void Init()
    {
        gData = new GuiData();
        gData.isShow = false;
        gData.id = WindowID.WindowIDSuccess;
        // Each tab has its own layout resource, but the window size comes from the achievement
        // layout alone.
        guiRes = new GUIResource("SuccessGUI", true);
        taskRes = new GUIResource("EverydayTaskGUI", true);
        loginRes = new GUIResource("EverydayLoginGUI", true);
        gData.width = guiRes.width;
        gData.height = guiRes.height;
        typeRect = new Rect[MAX_TYPE_COUNT];
        // Normal and selected tab images use different layout indices. DrawTag draws one or the
        // other, but the clickable area is always the selected rect.
        typeRect[0] = guiRes.rects[16];
        typeRect[1] = guiRes.rects[17];
        typeRect[2] = guiRes.rects[51];
        selTypeRect = new Rect[MAX_TYPE_COUNT];
        selTypeRect[0] = guiRes.rects[53];
        selTypeRect[1] = guiRes.rects[52];
        selTypeRect[2] = guiRes.rects[15];
        typeImg = new Texture2D[MAX_TYPE_COUNT];
        typeImg[0] = guiRes.images[16];
        typeImg[1] = guiRes.images[17];
        typeImg[2] = guiRes.images[51];
        selectTypeImg = new Texture2D[MAX_TYPE_COUNT];
        selectTypeImg[0] = guiRes.images[53];
        selectTypeImg[1] = guiRes.images[52];
        selectTypeImg[2] = guiRes.images[15];
        cardRect = new Rect[MAX_DAY_COUNT];
        // Card x positions advance by the width of rect 58. For example, with a width of 200, card
        // 3 sits 600 to the right of card 0.
        for (int i = 0; i < cardRect.Length; i++)
        {
            cardRect[i] = loginRes.rects[18];
            cardRect[i].x += loginRes.rects[58].width * i;
        }
        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install starts on day 1 with
        // loginIsGet 0, which DrawLogin draws as already claimed.
        loginIsGet = PlayerPrefs.GetInt("LoginIsGet");
        dayLogin = PlayerPrefs.GetInt("DayLogin");
        if (dayLogin == 0) dayLogin = 1;      
        sliderY = 0;       
        wupinSpace = guiRes.rects[47].height;          
        // The scroll height starts sized for the 12 achievement rows whatever tab the constructor
        // chose. GUIEvent resizes it when a tab is clicked.
        sideWidth = MAX_TABLE_COUNT * wupinSpace;                
        SetCurSuccessIndex(indexs);      
        // The slider area is the list rect moved by the window position, so it is expressed in
        // screen coordinates rather than window-local ones.
        Rect rect1 = new Rect(guiRes.rects[48].x + gData.x, guiRes.rects[48].y + gData.y, guiRes.rects[48].width, guiRes.rects[48].height);
        sliderControl = new SliderControl(rect1, Control.inputManager, gData, guiRes.rects[50].width);
        // The order matters. The EALl and EAllTask counts are refreshed from the claimed flags,
        // then level, gold and power are read fresh, and then claimed task flags are reloaded from
        // "Task". Calls without isLoad also save progress.
        CalculateFinishSuccess();
        CalculateFinishTask();
        InItSuccessCurNum();
        InTaskData();
        
        // Fills pay1 and pay2 by reference. DrawTog reads their icons every frame, so this must
        // run before the first Draw.
        PayGiftBagGUI.GetPayPicture(ref pay1, ref pay2);

        // The flag is only re-evaluated when already set, so opening the window can clear a stale
        // indicator but never raises one.
        if(FightGUI.isShowSuceess)
        {
            if(IsHaveNewGet()||IsHaveNewGetSuccess())
            {
                FightGUI.isShowSuceess=true;
            }else
            {
                FightGUI.isShowSuceess=false;
            }
        }

        if(PlayerPrefs.HasKey("HadGetLoginAward"))
        {
            hadGetLoginAward=PlayerPrefs.GetInt("HadGetLoginAward")==1;
        }else
        {
            hadGetLoginAward=false;
        }

        // Icons depend on strIcon values that GetCurrentDay resolves, so they are loaded only once
        // HandleLoginDay has run.
        if(hadCheckLoginDay)
        {
            LoadIcon();
        }
     
    } 

    /// <summary>
    /// Loads any missing 60x60 login icon by its current strIcon name. FreeIcon later releases them
    /// and sets icon back to null.
    /// </summary>
    private void LoadIcon()
    {
        if(loginsData==null)
        {
            return;
        }
        for(int i=0;i<loginsData.Count;i++)
        {
            if(loginsData[i].icon==null)
            {
                loginsData[i].icon=Resource.GetIcon(loginsData[i].strIcon,60,60);
            }
        }     
    }

    /// <summary>
    /// Sets the three achievement slots whose value is an absolute snapshot of player state. Other
    /// slots only change through event-driven SetCurrentSuccessNum calls. Each call here saves
    /// progress, because isLoad is false.
    /// </summary>
    public void InItSuccessCurNum()
    {
        //角色等级
        SetCurrentSuccessNum(ESuccessType.ERoleLevel, (int)PlayerManager.CurrLevel);
        //所持金钱
        SetCurrentSuccessNum(ESuccessType.EHaveGold, PlayerManager.currRecord.iGold);
        //战斗力
        SetCurrentSuccessNum(ESuccessType.EPower, PlayerManager.TotalScore);
        //其余成就都采用增加时判断计算初始值
    }

    /// <summary>
    /// Restores each task's claimed flag from the "Task" string, for example "1|0|1" marks rows 0
    /// and 2 as claimed. A missing key clears every flag. If the saved string has more entries than
    /// there are tasks, the flags are left unchanged. tasksData must already be loaded.
    /// </summary>
    public static void InTaskData()
    {
        string finishkey = PlayerPrefs.GetString("Task");
        if (finishkey == string.Empty || finishkey == null)
        {
            for (int i = 0; i < tasksData.Count; i++)
            {
                //首先将标志值都置为假值
                tasksData[i].isSuccess = false;
            }
        }
        else
        {
            // Entries line up with tasksData by position, since the string is written row by row
            // in GUIEvent.
            string[] taskId = finishkey.Split('|');
            //确保任务数量大于本地保存值
            //每日任务数量大于本地保存的数量
            if (tasksData.Count >= taskId.Length)
            {
                //有值说明第i个已经完成
                for (int i = 0; i < taskId.Length; i++)
                {
                    if (taskId[i] == "1")
                    {
                        //更新成就完成状态 如果该成就是完成的，那么设置成就GUI默认打开获取数据是下一个成就
                        tasksData[i].isSuccess = true;
                    }
                    else
                    {
                        tasksData[i].isSuccess = false;
                    }
                }
            }            
        }     
    }    

    /// <summary>
    /// 读取成就数据
    /// 任务文件读取
    /// </summary>

    public static void LoadSuccessData(ref string finish)
    {
        FileIO scfile = new FileIO("d", "ti_chengjiu.dat", true);
        tableType = new List<SuccessData>();
        killBossId=new List<string>();
        if (scfile.CheckFile())
        {
            try
            {
                int finishCount = scfile.GetShort();
                Debuger.Log("ti_chengjiu.dat成就----count---" + finishCount);
                for (int j = 0; j < finishCount; j++)
                {
                    SuccessData suc = new SuccessData();

                    suc.id = scfile.GetInt();
                    //成就类型
                    suc.type = scfile.GetByte();
                    //成就命名
                    suc.strName = scfile.GetString();
                    //内容描述
                    suc.strContent = scfile.GetString();
                    //成就达成关联ID
                    suc.iFinishId = scfile.GetString();
                    //成就所需达成数量
                    suc.iContentNumber = scfile.GetInt();
                    //奖励内容
                    suc.strAward = scfile.GetString();
                    //奖励解析值
                    suc.strToIntAward = scfile.GetString();
                    //成就排序值
                    suc.iOrder = scfile.GetInt();
                    // Contains is checked against each freshly built object before it is added to
                    // the list.
                    if (!tableType.Contains(suc)) tableType.Add(suc);
                    // Type 9 rows are the kill-boss achievements. Their finish ids are collected
                    // in file order, and killBossPlan keeps one counter per entry.
                    if(suc.type==9)
                    {
                        killBossId.Add(suc.iFinishId);
                    }
                }
                // Progress arrays are created only after a full read. Every slot starts at value 0
                // and position 0, which is the first achievement of each type. AddDicData then
                // overrides them from saved preferences.
                curValue = new int[MAX_TABLE_COUNT];
                indexs = new Dictionary<int, int>();
                for (int i = 0; i < MAX_TABLE_COUNT; i++)
                {
                    indexs[i] = 0;
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log("读取ti_chengjiu.dat时出错" + e.ToString());
                finish = "读取ti_chengjiu.dat时出错";
            }
        }
    }

    /// <summary>
    /// 每日任务
    /// </summary>
    /// <param name="finish"></param>
    public static void LoadEverydayTaskGUI(ref string finish)
    {
        tasksData=new List<EverydayTaskData>();
        FileIO scfile = new FileIO("d", "ti_meitian_renwu.dat", true);
        if (scfile.CheckFile())
        {
            try
            {
                int finishCount = scfile.GetShort();
                Debuger.Log("ti_meitian_renwu.dat每日任务----count---" + finishCount);
                for (int j = 0; j < finishCount; j++)
                {
                    EverydayTaskData task = new EverydayTaskData();

                    task.id = scfile.GetInt();
                    //成就命名
                    task.strContent = scfile.GetString();
                    //成就达成关联ID
                    task.iContentNumber = scfile.GetInt();
                    //奖励内容
                    task.strAward = scfile.GetString();
                    //奖励解析值
                    task.strToIntAward = scfile.GetString();

                    if (!tasksData.Contains(task)) tasksData.Add(task);
                }
                currentHave=new int[MAX_TASK_COUNT];
                InTaskData();
            }
            catch (System.Exception e)
            {
                Debuger.Log("读取ti_meitian_renwu.dat时出错" + e.ToString());
                finish = "读取ti_meitian_renwu.dat时出错";
            }
        }
    }

    /// <summary>
    /// Reads the login table: a short count, then per row an int day, award, a byte reward type,
    /// content, award values and an icon id. Text fields may hold two '|' separated variants. An
    /// untouched copy of each row goes into loginsOriginal at the same index so GetCurrentDay can
    /// choose between variants later.
    /// </summary>
    public static void LoadEverydayLoginGUI(ref string finish)
    {
        loginsData=new List<EveryLoginData>();
        loginsOriginal=new List<string[]>();
        FileIO scfile = new FileIO("d", "ti_meitian_denlu.dat", true);
        if (scfile.CheckFile())
        {
            try
            {
                int finishCount = scfile.GetShort();
                Debuger.Log("ti_meitian_denlu.dat每日登陆----count---" + finishCount);
                for (int j = 0; j < finishCount; j++)
                {
                    EveryLoginData login = new EveryLoginData();

                    login.iDay= scfile.GetInt();
                    login.strAward = scfile.GetString();
                    login.type = scfile.GetByte();
                    login.strContent = scfile.GetString();
                    login.strAwardToValue = scfile.GetString();
                    login.strIcon=scfile.GetString();
                    loginsData.Add(login);
                    loginsOriginal.Add(new string[] { login.strAward, login.strContent, login.strAwardToValue, login.strIcon });
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log("读取ti_meitian_denlu.dat时出错" + e.ToString());
                finish = "读取ti_meitian_denlu时出错";
            }
        }
    }

    /// <summary>
    /// Day 0 is ignored. Preferences are written only for values that changed, and the fields are
    /// then updated to match.
    /// </summary>
    public void SetCurrentDay(int iDay,int isGet=0)
    {
        if (iDay == 0) return;
        if (dayLogin != iDay)
        {
            PlayerPrefs.SetInt("DayLogin", iDay);
        }
        if(loginIsGet!=isGet)
        {
            PlayerPrefs.SetInt("LoginIsGet", isGet);
        }
        dayLogin=iDay;
        loginIsGet=isGet;
        
    }
    //存储之前领取完的每日登陆数据
    public static void GetCurrentDay(int day,int remDay,int remDayIsFirst)
    {
        if (loginsData == null) return;
        string str = string.Empty;
        for (int i = 0; i < loginsData.Count; i++)
        {
            // str gathers the award values of one row only, so it is cleared before each row.
            str = string.Empty;
            try
            {
                if (loginsData[i].iDay == day)
                {
                    //default和middle是这个样式：大于等于remDay显示的数据，默认取最后一条作为保存的值
                    string[] strAward = loginsOriginal[i][0].Split('|');
                    string[] strContent = loginsOriginal[i][1].Split('|');
                    string[] strAwardToValue = loginsOriginal[i][2].Split('|');
                    string[] strIcon = loginsOriginal[i][3].Split('|');
                    if (strAward.Length > 1)
                    {
                        // The current day's row shows variant 1 only while remDay points at it and
                        // it is still unclaimed (RememberIsFirst -1). GainLoginAward sets that
                        // preference to 1, so after a claim the row shows variant 0.
                        if (remDay == loginsData[i].iDay && remDayIsFirst == -1)
                        {
                            loginsData[i].strAward = strAward[1];
                            if (strIcon.Length > 1)
                            {
                                loginsData[i].strIcon = strIcon[1];
                            }
                            else
                            {
                                loginsData[i].strIcon = strIcon[0];
                            }
                            if (strContent.Length > 1)
                            {
                                loginsData[i].strContent = strContent[1];
                            }
                            else
                            {
                                loginsData[i].strContent = strContent[0];
                            }
                            // Variant 1 award values are every part after the first, joined again.
                            // For example, "a|b|c" gives "b|c" once the trailing '|' is cut off.
                            for (int j = 0; j < strAwardToValue.Length; j++)
                            {
                                if (j != 0)
                                {
                                    str += strAwardToValue[j] + "|";
                                }
                            }
                            loginsData[i].strAwardToValue = str.Substring(0, str.Length - 1);
                        }else//否则显示第一个属性
                        {
                            loginsData[i].strAward = strAward[0];
                            loginsData[i].strAwardToValue = strAwardToValue[0];
                            loginsData[i].strIcon = strIcon[0];
                            loginsData[i].strContent = strContent[0];
                        }
                        
                    }
                    // strIcon is parsed as a numeric id and mapped to a resource name. This
                    // happens when a variant was just chosen or when no icon is loaded yet.
                    if (strAward.Length > 1 || loginsData[i].icon == null) loginsData[i].strIcon = Resource.GetResName(int.Parse(loginsData[i].strIcon));
                    loginsData[i].icon = Resource.GetIcon(loginsData[i].strIcon.ToString(), 60, 60);
                    curLoginData = loginsData[i];
                }
                else
                {
                    //default和middle是这个样式：如果当前天数大于等于已领取最大天数则显示默认数据
                    string[] strAward = loginsOriginal[i][0].Split('|');
                    string[] strContent = loginsOriginal[i][1].Split('|');
                    string[] strAwardToValue = loginsOriginal[i][2].Split('|');
                    string[] strIcon = loginsOriginal[i][3].Split('|');
                    if (strAward.Length > 1)
                    {
                        // For other rows, variant 1 is used when remDay is this row and not yet
                        // claimed, or when remDay is at most this row's day and at most the
                        // current day. It is also used when both remDay and the current day are
                        // before this row. For example, with day 3 and remDay 3, row 5 gets
                        // variant 1 and row 2 gets variant 0.
                        if (remDay == loginsData[i].iDay && remDayIsFirst == -1 && remDay<=day)
                        {

                            loginsData[i].strAward = strAward[1];
                            if (strIcon.Length > 1)
                            {
                                loginsData[i].strIcon = strIcon[1];
                            }
                            else
                            {
                                loginsData[i].strIcon = strIcon[0];
                            }
                            if (strContent.Length > 1)
                            {
                                loginsData[i].strContent = strContent[1];
                            }
                            else
                            {
                                loginsData[i].strContent = strContent[0];
                            }
                            for (int j = 0; j < strAwardToValue.Length; j++)
                            {
                                if (j != 0)
                                {
                                    str += strAwardToValue[j] + "|";
                                }
                            }
                            loginsData[i].strAwardToValue = str.Substring(0, str.Length - 1);
                        }
                        else if ((remDay <= loginsData[i].iDay && remDay <= day)||(remDay < loginsData[i].iDay && day < loginsData[i].iDay))
                            {

                            loginsData[i].strAward = strAward[1];
                            if (strIcon.Length > 1)
                            {
                                loginsData[i].strIcon = strIcon[1];
                            }
                            else
                            {
                                loginsData[i].strIcon = strIcon[0];
                            }
                            if (strContent.Length > 1)
                            {
                                loginsData[i].strContent = strContent[1];
                            }
                            else
                            {
                                loginsData[i].strContent = strContent[0];
                            }
                            for (int j = 0; j < strAwardToValue.Length; j++)
                            {
                                if (j != 0)
                                {
                                    str += strAwardToValue[j] + "|";
                                }
                            }
                            loginsData[i].strAwardToValue = str.Substring(0, str.Length - 1);
                        }
                        else//否则显示第一个属性
                        {
                            loginsData[i].strAward = strAward[0];
                            loginsData[i].strAwardToValue = strAwardToValue[0];
                            loginsData[i].strIcon = strIcon[0];
                            loginsData[i].strContent = strContent[0];
                        }

                    }
                    if (strAward.Length > 1 || loginsData[i].icon == null) loginsData[i].strIcon = Resource.GetResName(int.Parse(loginsData[i].strIcon));
                    loginsData[i].icon = Resource.GetIcon(loginsData[i].strIcon.ToString(), 60, 60);
                }
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }
            
        }
        // Past the end of the table, the last row stands in for the current day. For example, with
        // 5 rows and day 7, row 5 becomes curLoginData.
        if(day>= loginsData.Count)
        {
            curLoginData = loginsData[loginsData.Count - 1];
        }
    }

    /// <summary>
    /// Applies a day number and claim flag given from outside. A claim flag of 0 makes today
    /// claimable (-1), 1 marks it claimed (0), and other values leave it alone. If the day changed
    /// or no current row exists yet, it stores the new day and recomputes the login rows. Finally
    /// it switches to the login tab.
    /// </summary>
    public void HandleLoginDay(int iTime,int iGet)
    {
        if (loginsData == null || loginsData.Count < 1) return;
        int day = PlayerPrefs.GetInt("DayLogin");
        if (iTime == 0) iTime = 1;
        if(iGet==0)
        {
            PlayerPrefs.SetInt("LoginIsGet", -1);
            loginIsGet = -1;        
        }else if(iGet==1)
        {
            PlayerPrefs.SetInt("LoginIsGet", 0);
            loginIsGet = 0;
        }
        
        if (iTime!=day ||curLoginData==null)
        {
            // A missing remembered day reads as 0, so any real day is ahead of it.
            int remDay = PlayerPrefs.GetInt("RememberDay");
            int remDayIsFirst = PlayerPrefs.GetInt("RememberIsFirst");
            // Example: saved day 2, remembered day 2 and new day 3 store DayLogin 3 and set
            // RememberIsFirst to -1. GetCurrentDay(3, 3, -1) then shows variant 1 for day 3.
            // RememberDay itself is not written here; GainLoginAward writes it.
            if (iTime > day)
            {
                PlayerPrefs.SetInt("DayLogin", iTime);

                dayLogin = iTime;
                if (iTime > remDay)
                {
                    remDay = iTime;
                    PlayerPrefs.SetInt("RememberIsFirst", -1);
                    remDayIsFirst = -1;
                }
                
            }
            else if (iTime < day)
            {
                PlayerPrefs.SetInt("DayLogin", iTime);
                loginIsGet = -1;//时间改变去掉领取奖励状态
                dayLogin = iTime;
            }
            // remDay is raised to the day only for this recomputation, so the current day counts
            // as reached when variants are chosen.
            if(remDay<iTime)
            {
                remDay = iTime;
            }
            GetCurrentDay(iTime, remDay, remDayIsFirst);     
        }
        iTypeIndex=ETabType.ELogin;
        hadCheckLoginDay=true;
        UnityEngine.Debug.LogError("HandleLoginDay= " + iTime);     
    }

    /// <summary>
    /// //每日登陆初始化和刷新调用次方法
    /// </summary>
    public static void GetCurrentAwardInfo()
    {
        if (loginsData == null || loginsData.Count<1)
        {
            return;
        }
        int day = PlayerPrefs.GetInt("DayLogin");
        if (day == 0) day = 1;    
        int remDay = PlayerPrefs.GetInt("RememberDay");
        int remDayIsFirst = PlayerPrefs.GetInt("RememberIsFirst");
        GetCurrentDay(day, remDay, remDayIsFirst);      
    }

    #region 每日任务
    /// <summary>
    /// Restores task progress from "TaskProgress", for example "3|0|5". It goes through
    /// SetCurrentTaskNum with isLoad true, so values are assigned rather than added and not saved
    /// back. Entries beyond the slot count are dropped by the bounds check, and non-numeric entries
    /// are logged.
    /// </summary>
    public static void LoadInitTaskProgress()
    {
        
        string finishkey = PlayerPrefs.GetString("TaskProgress");
        if (finishkey == string.Empty || finishkey == null)
        {
            for (int i = 0; i < MAX_TASK_COUNT; i++)
            {
                //首先将值都置为0
                currentHave[i] = 0;
            }
        }
        else
        {
            string[] finishIndex = finishkey.Split('|');
            for (int i = 0; i < finishIndex.Length; i++)
            {
                try
                {
                    SetCurrentTaskNum((ETaskType)i, int.Parse(finishIndex[i]),true);
                }
                catch (Exception e)
                {
                    Debuger.LogError(e.ToString());
                }
            }
        }            
    }

    //计算每日任务
    public void CalculateFinishTask()
    {
        int count = 0;
        if (tasksData == null || tasksData.Count < 1) return;
        for (int i = 0; i < tasksData.Count; i++)
        {
            if (tasksData[i].isSuccess)
            {
                count++;
                Statistics.OnMission(2, string.Format("每日任务:{0}", tasksData[i].strContent), string.Empty);
            }
        }
        //如果全部任务已经完成 不需要去改变成就数值
        if (count == tasksData.Count) return;
        SetCurrentTaskNum(ETaskType.EAllTask, count);
    }
    //每日任务与成就其中几项只能用来叠加不能当做初始值
    public static void SetCurrentTaskNum(ETaskType index, int value,bool isLoad=false)
    {
        // 防止在引导副本中出现未初始化Data时让触发的任务对成就值，任务值进行赋值
        if (currentHave == null) return;
        if ((int)index < 0 || (int)index > currentHave.Length - 1) return;   

        int benId=SceneManager.sceneData.iSceneID;
        if(benId==MainIntoGUI.GUIDE_FUBEN)
        {
            return;
        }
        switch (index)
        {
            case ETaskType.EPassCross://成就值为叠加值     
            case ETaskType.EKillEnemy:
            case ETaskType.EOpenCross:
            case ETaskType.EUpdatLevel:     
            case ETaskType.EStrongPet:
                if (!isLoad)
                {
                    currentHave[(int)index] += value;
                }else
                {
                    currentHave[(int)index] = value;
                }
                break;
            case ETaskType.ELimiFight:

                if(!isLoad)
                {
                    currentHave[(int)index] += value;
                }
                else
                {
                    currentHave[(int)index] = value;
                }               
                break;  
            case ETaskType.EStrongEquip:
                if (!isLoad)
                {
                    currentHave[(int)index] += value;
                }
                else
                {
                    currentHave[(int)index] = value;
                }
                break; 
            // A best-so-far value: it only rises, even when restoring from preferences.
            case ETaskType.EDoubleHit:
                if (currentHave[(int)index] < value)
                {
                    currentHave[(int)index] = value;
                }
                break;
            case ETaskType.EAllTask:       
                    currentHave[(int)index] = value;
                
                break;         
        }

        // The indicator is only raised here, never cleared, because the check runs only while it
        // is false.
        if (!FightGUI.isShowSuceess)
        {
            if (IsHaveNewGet() || IsHaveNewGetSuccess())
            {
                FightGUI.isShowSuceess = true;
            }else
            {
                FightGUI.isShowSuceess = false;
            }
        }
        // Loads skip saving, so restoring progress does not rewrite the string it came from.
        if(!isLoad)
        {
            SaveTaskProgress();
        }
       

    }

    //是否有每日任务红点提醒
    public static bool IsHaveNewGet()
    {
        if (tasksData == null || tasksData.Count < 1) return false;
        for (int i = 0; i < tasksData.Count; i++)
        {
            if (currentHave[i] >= tasksData[i].iContentNumber && !tasksData[i].isSuccess)
            {return true;}
        }
        return false;
    }
    
    /// <summary>
    /// Writes every slot as a '|' list, for example {3,0,5} becomes "3|0|5". The trailing separator
    /// is removed before saving.
    /// </summary>
    private static void SaveTaskProgress()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < currentHave.Length; i++)
        {
            sb.Append(currentHave[i] + "|");
        }
        PlayerPrefs.SetString("TaskProgress", sb.ToString().Substring(0, sb.Length - 1));
    }
    #endregion

    //存储之前成就领取的字典作为表格读取的
    public static void AddDicData()
    {
        string finishkey = PlayerPrefs.GetString("SuccessProgress");
        if (finishkey == string.Empty || finishkey == null)
        {
            for (int i = 0; i < MAX_TABLE_COUNT; i++)
            {
                indexs[i] = 0;
            }
        }
        else
        {
            string[] finishIndex = finishkey.Split('|');
            for (int i = 0; i < finishIndex.Length; i++)
            {
                // Example: "15,2" sets curValue 15 and index 2 for that slot. The inner loop runs
                // Length - 1 times, so a pair is parsed once and an entry without a comma is
                // skipped.
                string[] value = finishIndex[i].Split(',');
                for (int j = 0; j < value.Length - 1; j++)
                {
                    try
                    {
                        curValue[i] = int.Parse(value[0]);
                        indexs[i] = int.Parse(value[1]);
                    }
                    catch (Exception e)
                    {
                        Debuger.LogError(e.ToString());
                    }
                }
            }
        }
        //每个类型下的多个成就列表   Type一共12个值 每个Success读表为一列表   
        table = new List<SuccessData>[MAX_TABLE_COUNT];
        successData = new List<SuccessData>();
        for (int i = 0; i < table.Length; i++)
        {
            table[i] = new List<SuccessData>(); 
            //插入同一类型的成就进相同列表内 指定的Type成就数据列表
            //该列表用于管理相同类型下的表格数据
            //防止入表从Type为1直接开始 没有从Array[0]开始
            table[i] = tableType.FindAll(
                delegate(SuccessData c)             
                 { 
                    // Slot i collects type i+1, so a table whose types start at 1 still fills slot
                    // 0.
                    return c.type == i+1;
                });
            //进行该类型下的列表进行排序 以排序值大小
            table[i].Sort(delegate(SuccessData c, SuccessData d)
            {
                return c.iOrder.CompareTo(d.iOrder);
            }
            );
            // The saved index picks the achievement to display, so a type that advanced past its
            // first row resumes where it left off.
            successData.Add(table[i][indexs[i]]);           
        }
        string finishkey1 = PlayerPrefs.GetString("Success");
        if (finishkey1 == string.Empty || finishkey1 == null)
        {
            for (int i = 0; i < successData.Count; i++)
            {
                //首先将标志值都置为假值
                successData[i].isSuccess = false;
            }
        }
        else
        {
            // Flags line up with successData slots by position, in the format written by GUIEvent
            // after a claim.
            string[] points4 = finishkey1.Split('|');
            for (int i = 0; i < successData.Count; i++)
            {
                if (points4[i] == "1")
                {
                    //更新成就完成状态 如果该成就是完成的，那么设置成就GUI默认打开获取数据是下一个成就
                    successData[i].isSuccess = true;
                }
                else
                {
                    successData[i].isSuccess = false;
                }
            }
        }

        //击杀boss
        string bosskey1 = PlayerPrefs.GetString("kill_boss");
        // With no saved counts, one zero counter is made per kill-boss entry. Otherwise the array
        // takes the saved length, and entries that fail to parse stay 0.
        if (bosskey1 != string.Empty)
        {
            string[] bossPlan = bosskey1.Split(',');
            killBossPlan=new int[bossPlan.Length];
            for (int i = 0; i < bossPlan.Length; i++)
            {
                try
                {
                    killBossPlan[i] = int.Parse(bossPlan[i]);
                }
                catch (System.Exception)
                {
                }
            }
        }
        else
        {
            killBossPlan = new int[killBossId.Count];
        }

    }

    /// <summary>
    /// Replaces the shared dictionary reference without copying it, so later changes through either
    /// reference are seen by both.
    /// </summary>
    public static void SetCurSuccessIndex(Dictionary<int, int> curSuccess)
    {
        indexs = curSuccess;

    }

    /// <summary>
    /// Called after an achievement in slot index is claimed. If it was the last row of its type,
    /// the row is marked claimed for good. Otherwise the slot's position in curIndex is advanced
    /// and the next row is shown. curIndex is indexs in the shown caller, so the advance is also
    /// what SaveProgress stores.
    /// </summary>
    public void GetFirstShowData(int index, Dictionary<int, int> curIndex)
    {
        for (int i = 0; i < table.Length; i++)
        {
            if (i == index)
            {
                //如果达到之前就取得的表格中已经达成的判定数+1 与目前该string列表数量比较 就证明下一条数据已经不存在
                if (table[index].Count == 1 + curIndex[i])
                {
                    //那么设置该属性成就判为成就已达成 所需更新数据均为最后一条数据
                    successData[index].isSuccess = true;
                }
                else
                {
                    switch ((ESuccessType)index)
                    {
                        case ESuccessType.ESkillLevel://判断指定技能等级
                            //判断是否达成指定技能等级
                            //用目前等级最高的右侧技能等级作为成就判定
                            if (curIndex[i] == 2)
                            {
                                int iLevel;
                                int[] maxSkillCount = new int[PlayerManager.CurrPlayers.Length];
                                //从每个人物技能中找到最高级别和
                                for (int j = 0; j < PlayerManager.CurrPlayers.Length; j++)
                                {
                                    iLevel = 0;
                                    foreach (QuickItems item in PlayerManager.CurrPlayers[j].skillItems)
                                    {
                                        if (item.iCurrLevel == item.iMaxLevel && !item.isNormalSkill)
                                        {
                                            iLevel++;
                                            maxSkillCount[j] = iLevel;
                                        }
                                    }
                                }
                                //排序并拿序列最大值
                                List<int> listLevel = new List<int>(maxSkillCount);
                                // Sorting ascending and then reversing puts the largest count
                                // first. With no players the list is empty, and 1 is used instead.
                                listLevel.Sort();
                                listLevel.Reverse();
                                if (listLevel.Count > 0)
                                {
                                    //右侧技能最大等级为
                                    curValue[index] = listLevel[0];
                                }
                                else
                                {
                                    curValue[index] = 1;
                                }
                            }
                            break;
                        case ESuccessType.EKillBoss://杀死boss
                            //取得对应等级的id
                            curValue[index] = killBossPlan[curIndex[i] + 1];
                            break;
                    }
                    //如果不是则加载下一条数据 
                    successData[index] = table[index][++curIndex[i]];
                    Statistics.OnMission(2,
                        string.Format("成就任务:{0}", successData[index].strName), string.Empty);
                }
            }
        }
    }


    //成就只能作为叠加值不能当作初始值
    //传入的数值为双重覆盖方式              
    public static void SetCurrentSuccessNum(ESuccessType index, int value,bool isLoad=false)
    {
        if (curValue == null) return;
        if ((int)index < 0 || (int)index > curValue.Length - 1) return;

        int benId=SceneManager.sceneData.iSceneID;
        if(benId==MainIntoGUI.GUIDE_FUBEN)
        {
            return;
        }
        switch (index)
        {
            case ESuccessType.ERecharge://充值元宝
            case ESuccessType.EKillEnemy://杀死小怪数量存在叠加
                if (!isLoad)
                {
                    curValue[(int)index] += value;
                }else
                {
                    curValue[(int)index] = value;
                }
                
                break;
            case ESuccessType.EHaveGold://拥有金币数
                curValue[(int)index] = value;
                break;
            case ESuccessType.ERoleLevel://角色等级
                curValue[(int)index] = value;
                break;
            case ESuccessType.EBattlePet://上阵宠物拥有数量
                curValue[(int)index] = value;
                break;
            case ESuccessType.EStrongEquip://最大強化值
                if (value > curValue[(int)index])
                {
                    curValue[(int)index] = value;
                }
                break;
            case ESuccessType.ERoleRelive://角色复活次数
                if (!isLoad)
                {
                    curValue[(int)index] += value;
                }else
                {
                    curValue[(int)index] = value;
                }
                break;
            case ESuccessType.EFinishChapter:

                if(!isLoad)
                {
                    string chapter = value.ToString();
                    int chapter1 = int.Parse(chapter.Substring(chapter.Length - 1));

                    // Each call adds exactly one whatever value is passed, so a chapter completion
                    // must be reported once.
                    curValue[(int)index]++;
                }
                else
                {
                    curValue[(int)index] = value;
                }


                break;
            case ESuccessType.EKillBoss://判定打败boss数量
                if(!isLoad)
                {

                    // value is a boss id. Every kill-boss entry whose '|' list contains it gains
                    // one kill. For example, with entries "101|102" and "103", value 102
                    // increments counter 0.
                    if (killBossId != null)
                    {
                        for (int i = 0; i < killBossId.Count; i++)
                        {
                            var tempStr = killBossId[i].Split('|');
                            for (int j = 0; j < tempStr.Length; j++)
                            {
                                if (int.Parse(tempStr[j]) == value)
                                {
                                    killBossPlan[i] += 1;
                                    // The displayed progress is the counter of the entry that
                                    // matches the current position of the kill-boss slot, not
                                    // necessarily the entry just incremented.
                                    curValue[(int)index] = killBossPlan[indexs[(int)index]];

                                }
                            }
                        }
                    }

                }
                else
                {
                    curValue[(int)index] = value;
                }
               
                break;
            case ESuccessType.EPower:
                curValue[(int)index] = value;
                break;
            case ESuccessType.ESkillLevel://判断指定技能等级
                try
                {
                    // The current skill achievement's finish id picks the rule. Id 4 counts maxed
                    // non-normal skills per player and takes the highest. Any other id takes the
                    // max level of a maxed skill found.
                    if (int.Parse(successData[(int)index].iFinishId) == 4)
                    {
                    //判断是否达成指定技能等级
                    //用目前等级最高的右侧技能等级作为成就判定
                    int iLevel;
                    int[] maxSkillCount = new int[PlayerManager.CurrPlayers.Length];
                    //从每个人物技能中找到最高级别和
                    for (int i = 0; i < PlayerManager.CurrPlayers.Length; i++)
                    {
                        iLevel = 0;
                        foreach (QuickItems item in PlayerManager.CurrPlayers[i].skillItems)
                        {
                            if (item.iCurrLevel == item.iMaxLevel && !item.isNormalSkill)
                            {
                                iLevel++;
                                maxSkillCount[i] = iLevel;
                            }
                        }
                    }
                        //排序并拿序列最大值
                        List<int> listLevel = new List<int>(maxSkillCount);
                    listLevel.Sort();
                    listLevel.Reverse();
                    if (listLevel.Count > 0)
                    {
                        //右侧技能最大等级为
                        curValue[(int)index] = listLevel[0];
                    }
                    }
                    else
                    {
                        for (int i = 0; i < PlayerManager.CurrPlayers.Length; i++)
                        {
                            foreach (QuickItems item in PlayerManager.CurrPlayers[i].skillItems)
                            {
                                if (item.iCurrLevel == item.iMaxLevel && !item.isNormalSkill)
                                {
                                    // The break only leaves the current player's skill loop. The
                                    // last player with a maxed skill therefore decides the value,
                                    // and if none is found the passed value stays.
                                    value = item.iMaxLevel;
                                    break;
                                }
                            }
                        }
                        curValue[(int)index] = value;
                    }
                }
                catch(Exception e)
                { Debuger.Log(e.ToString()); }
                
                break;
            case ESuccessType.EALl:
                curValue[(int)index] = value;
                break;

        }

        if (!FightGUI.isShowSuceess)
        {
            if (IsHaveNewGet() || IsHaveNewGetSuccess())
            {
                FightGUI.isShowSuceess = true;
            }else
            {
                FightGUI.isShowSuceess = false;
            }
        }
        if(!isLoad)
        {
            SaveProgress();
        }
    }

    /// <summary>
    /// Counts claimed achievement rows into the EALl slot, which is skipped once every slot is
    /// claimed. That call also saves progress.
    /// </summary>
    public void CalculateFinishSuccess()
    {
        int count = 0;
        if (successData == null || successData.Count < 1) return;
        for (int i = 0; i < successData.Count; i++)
        {
            if (successData[i].isSuccess)
            {
                count++;
            }
        }
        //如果全部成就已经完成 不需要去改变成就数值
        if (count == successData.Count) return;
        SetCurrentSuccessNum(ESuccessType.EALl, count);
    }

    public void Open()
    {        
        gData.isShow = true;
    }

    /// <summary>
    /// Stores the kill counters as a comma list, for example "2,0,1". AddDicData reads them back by
    /// position.
    /// </summary>
    private static void SaveKillBoss()
    {
        if (killBossPlan == null) return;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < killBossPlan.Length; i++)
        {
            sb.Append(killBossPlan[i] + ",");

        }
        string str=sb.ToString().Substring(0, sb.Length - 1);
        PlayerPrefs.SetString("kill_boss", str);
    }
    /// <summary>
    /// Releases each loaded login icon by its resource name and clears the reference. LoadIcon or
    /// GetCurrentDay must reload it before the next draw.
    /// </summary>
    private void FreeIcon()
    {
        if (loginsData == null) return;
        foreach (var item in loginsData)
        {
            if (item.icon != null)
            {
                Resource.FreeIcon(item.strIcon);
                item.icon = null;
            }
        }
    }
    /// <summary>
    /// Sets the indicator one last time, also counting an unclaimed login reward, then hides the
    /// window and frees icons and layouts. gData becomes null, so Draw and Action do nothing
    /// afterwards.
    /// </summary>
    public void Close()
    {
        if (IsHaveNewGet() || IsHaveNewGetSuccess()||PlayerPrefs.GetInt("LoginIsGet")==-1)
        {
            FightGUI.isShowSuceess = true;
        }
        else
        {
            FightGUI.isShowSuceess = false;
        }
        gData.isShow = false;
        gData = null;
        FreeIcon();
        #region 释放网路图片
        if (pay1 != null)
        {
            Resource.FreeIcon(pay1.strIcon);
            pay1 = null;
        }
        if (pay2 != null)
        {
            Resource.FreeIcon(pay2.strIcon);
            pay2 = null;
        }
        #endregion
        if (guiRes != null )
        {
            guiRes.Free();
            guiRes = null;
        }
        if(loginRes!=null)
        {
            loginRes.Free();
            loginRes = null;
        }
        if(taskRes!=null)
        {
            taskRes.Free();
            taskRes = null;
        }
        

    }

    /// <summary>
    /// Scrolls only while the window has focus; the returned offset moves the list content. The
    /// network manager is also updated every frame while the window is shown.
    /// </summary>
    public void Action()
    {
        if (gData != null && gData.isShow)
        {
            if (sliderControl != null && gData.isFocus)
            {
                sliderY = sliderControl.SliderUpDown(sideWidth, 0, false);
            }
            Control.netManager.Update();
        }
     
    }

    /// <summary>
    /// Drawing inside a group at the window position makes every layout rect window-local.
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
    /// Header and tabs are drawn first, then the shared background, then the body of the active
    /// tab.
    /// </summary>
    private void Window(int windowId)
    {
        DrawTog();
        DrawTag();
        GUI.DrawTexture(guiRes.rects[14], guiRes.images[14]);
        if (iTypeIndex == 0)//每日登陆
        {
            DrawLogin();
        }else if (iTypeIndex == ETabType.ETask)//每日任务
        {
            DrawTask();
        }
        else if (iTypeIndex == ETabType.ESuccess)//成就界面=2
        {
            DrawSuccess();
        }
    }

    /// <summary>
    /// Draws one card per day. Earlier days show as claimed, today is claimable when loginIsGet is
    /// -1, and later days show a gray button. After day 5 the cards no longer move along: cards 1
    /// to 4 show as claimed and the last card stands for today.
    /// </summary>
    private void DrawLogin()
    {
        for(int i=0;i<cardRect.Length;i++)
        {
            if (dayLogin > cardRect.Length && i == cardRect.Length - 1)
            {
                // Past day 5 the expression dayLogin - (dayLogin - 5 + 1) is always 4. On the last
                // card this tests only whether today is claimable. For example, at day 7 with
                // loginIsGet -1 the last card shows an active claim button.
                if (i < dayLogin-(dayLogin- cardRect.Length+1) || (i == dayLogin- (dayLogin - cardRect.Length + 1) && loginIsGet != -1))
                {
                    GUI.DrawTexture(cardRect[i], loginRes.images[18]);
                    GUI.Button(new Rect(loginRes.rects[19].x + loginRes.rects[58].width*i, loginRes.rects[19].y,
                        loginRes.rects[19].width, loginRes.rects[19].height), "已领取", CommonStyle.buttonGrayStyle);
                }
                else if (i == dayLogin- (dayLogin - cardRect.Length + 1) && loginIsGet == -1)
                {
                    GUI.DrawTexture(cardRect[i], loginRes.images[22]);
                    if (GUI.Button(new Rect(loginRes.rects[19].x + loginRes.rects[58].width * i, loginRes.rects[19].y,
                        loginRes.rects[19].width, loginRes.rects[19].height), "领取", CommonStyle.buttonStyle5))
                    {
                        GUIEvent(GUIStatusType.GUIStatusTypeLoginAward);
                    }
                }            
            }          
            else if (i < dayLogin - 1 || (i == dayLogin - 1 && loginIsGet != -1))
            {
                GUI.DrawTexture(cardRect[i], loginRes.images[18]);
                GUI.Button(new Rect(loginRes.rects[19].x + loginRes.rects[58].width * i, loginRes.rects[19].y,
                    loginRes.rects[19].width, loginRes.rects[19].height), "已领取", CommonStyle.buttonGrayStyle);
            }
            else if (i == dayLogin - 1 && loginIsGet == -1)
            {
                GUI.DrawTexture(cardRect[i], loginRes.images[22]);
                if (GUI.Button(new Rect(loginRes.rects[19].x + loginRes.rects[58].width * i, loginRes.rects[19].y,
                    loginRes.rects[19].width, loginRes.rects[19].height), "领取", CommonStyle.buttonStyle5))
                {
                    GUIEvent(GUIStatusType.GUIStatusTypeLoginAward);
                }
            }
            else
            {
                GUI.DrawTexture(cardRect[i], loginRes.images[22]);
                GUI.Button(new Rect(loginRes.rects[19].x + loginRes.rects[58].width*i, loginRes.rects[19].y,
                    loginRes.rects[19].width, loginRes.rects[19].height), "领取", CommonStyle.buttonGrayStyle);
            }
            //加这个判定显示 默认形式下当前天数大于默认值就一直显示默认值后一天的值
            if (dayLogin >= cardRect.Length && i == cardRect.Length - 1)
            {
                GUI.Label(new Rect(loginRes.rects[21].x + loginRes.rects[58].width * i, loginRes.rects[21].y, loginRes.rects[21].width, loginRes.rects[21].height), string.Format("第{0}天", dayLogin), CommonText.str24middleStyles[9]);
                GUI.Label(new Rect(loginRes.rects[24].x + loginRes.rects[58].width * i, loginRes.rects[24].y, loginRes.rects[24].width, loginRes.rects[24].height), loginsData[i].strContent, CommonText.str24middleStyles[0]);
            }
            else
            {
                GUI.Label(new Rect(loginRes.rects[21].x + loginRes.rects[58].width * i, loginRes.rects[21].y, loginRes.rects[21].width, loginRes.rects[21].height), string.Format("第{0}天", i + 1), CommonText.str24middleStyles[9]);
                GUI.Label(new Rect(loginRes.rects[24].x + loginRes.rects[58].width * i, loginRes.rects[24].y, loginRes.rects[24].width, loginRes.rects[24].height), loginsData[i].strContent, CommonText.str24middleStyles[0]);
            }
            GUI.DrawTexture(new Rect(loginRes.rects[23].x + loginRes.rects[58].width * i, loginRes.rects[23].y, loginRes.rects[23].width, loginRes.rects[23].height), loginsData[i].icon);
            
        }
    }

    /// <summary>
    /// The outer group clips to the list rect, and the inner group is shifted by sliderY and as
    /// tall as sideWidth. Task layout rects are window coordinates, so subtracting the list rect's
    /// origin makes them list-local, and each row then moves down by i * wupinSpace.
    /// </summary>
    private void DrawTask()
    {
        GUI.BeginGroup(guiRes.rects[48]);
        GUI.BeginGroup(new Rect(0, sliderY, guiRes.rects[48].width, sideWidth));
        for (int i = 0; i < tasksData.Count; ++i)
        {
            float x = -guiRes.rects[48].x;
            float y = -guiRes.rects[48].y + i * wupinSpace;
            GUI.DrawTexture(new Rect(taskRes.rects[18].x + x, taskRes.rects[18].y + y, taskRes.rects[18].width, taskRes.rects[18].height), taskRes.images[18]);
            GUI.DrawTexture(new Rect(taskRes.rects[19].x + x, taskRes.rects[19].y + y, taskRes.rects[19].width, taskRes.rects[19].height), taskRes.images[19]);
            GUI.Label(new Rect(taskRes.rects[21].x + x, taskRes.rects[21].y + y, taskRes.rects[21].width, taskRes.rects[21].height), tasksData[i].strContent, CommonText.str26middleStyles[9]);
            GUI.DrawTexture(new Rect(taskRes.rects[20].x + x, taskRes.rects[20].y + y, taskRes.rects[20].width, taskRes.rects[20].height), taskRes.images[20]);

            GUI.Label(new Rect(taskRes.rects[22].x + x, taskRes.rects[22].y + y, taskRes.rects[22].width, taskRes.rects[22].height), string.Format("{0}/{1}", currentHave[i], tasksData[i].iContentNumber), CommonText.str28middleStyles[0]);
            GUI.Label(new Rect(taskRes.rects[24].x + x, taskRes.rects[24].y + y, taskRes.rects[24].width, taskRes.rects[24].height), "奖励：", CommonText.str28leftStyles[5]);
            GUI.Label(new Rect(taskRes.rects[25].x + x, taskRes.rects[25].y + y, taskRes.rects[25].width, taskRes.rects[25].height), tasksData[i].strAward, CommonText.str20leftStyles[1]);
            // Each task shows one of three buttons: claim when the target is reached and the
            // reward is not yet taken, gray when claimed, and track otherwise. Track opens the
            // place where the task is done.
            if (currentHave[i] >= tasksData[i].iContentNumber && !tasksData[i].isSuccess)//领取奖励状态
            {
                if (GUI.Button(new Rect(taskRes.rects[23].x + x, taskRes.rects[23].y + y, taskRes.rects[23].width, taskRes.rects[23].height), "领取", CommonStyle.buttonStyle5))
                {
                    taskCurIndex = i;
                   
                    GUIEvent(GUIStatusType.GUIStatusTypeGetAward);
                }
            }
            else if (tasksData[i].isSuccess)
            {
                GUI.Button(new Rect(taskRes.rects[23].x + x, taskRes.rects[23].y + y, taskRes.rects[23].width, taskRes.rects[23].height), "已领取", CommonStyle.buttonGrayStyle);
            }else//引导追踪状态
            {
                if(GUI.Button(new Rect(taskRes.rects[23].x + x, taskRes.rects[23].y + y, taskRes.rects[23].width, taskRes.rects[23].height), "追踪", CommonStyle.buttonStyle1))
                {
                    taskCurIndex = i;                    
                    GUIEvent(GUIStatusType.GUIStatusTypeGuide);
                    return;
                }
            }
            

        }
        GUI.EndGroup();
        GUI.EndGroup();
        if (sliderControl.IsNeedDrawBar)
        {
            GUI.DrawTexture(guiRes.rects[49], guiRes.images[49]);
            GUI.Label(sliderControl.SliderBarRect(), string.Empty, CommonStyle.sliderBarStyle);
        }
    }

    /// <summary>
    /// Draws one row per achievement type slot, using the same nested scrolling groups as the task
    /// list. A claim click only counts when sliderControl.IsClick is also true.
    /// </summary>
    private void DrawSuccess()
    {
        if (successData == null) return;
        GUI.BeginGroup(guiRes.rects[48]);
        GUI.BeginGroup(new Rect(0, sliderY, guiRes.rects[48].width, sideWidth));
        for (int i = 0; i < successData.Count; ++i)
        {
            float x = -guiRes.rects[48].x;
            float y = -guiRes.rects[48].y + i * wupinSpace;
            GUI.DrawTexture(new Rect(guiRes.rects[18].x + x, guiRes.rects[18].y + y, guiRes.rects[18].width, guiRes.rects[18].height), guiRes.images[18]);
            GUI.DrawTexture(new Rect(guiRes.rects[19].x + x, guiRes.rects[19].y + y, guiRes.rects[19].width, guiRes.rects[19].height), guiRes.images[19]);
            GUI.DrawTexture(new Rect(guiRes.rects[20].x + x, guiRes.rects[20].y + y, guiRes.rects[20].width, guiRes.rects[20].height), guiRes.images[20]);
            GUI.Label(new Rect(guiRes.rects[21].x + x, guiRes.rects[21].y + y, guiRes.rects[21].width, guiRes.rects[21].height), string.Format("{0}", successData[i].strName), CommonText.str26middleStyles[2]);
            GUI.Label(new Rect(guiRes.rects[22].x + x, guiRes.rects[22].y + y, guiRes.rects[22].width, guiRes.rects[22].height), string.Format("{0}/{1}", curValue[i], successData[i].iContentNumber), CommonText.str22middleStyles[0]);
            GUI.Label(new Rect(guiRes.rects[23].x + x, guiRes.rects[23].y + y, guiRes.rects[23].width, guiRes.rects[23].height), string.Format("{0}", successData[i].strContent), CommonText.str24leftStyles[9]);
            GUI.Label(new Rect(guiRes.rects[24].x + x, guiRes.rects[24].y + y, guiRes.rects[24].width, guiRes.rects[24].height), "奖励：", CommonText.str28middleStyles[5]);
            GUI.Label(new Rect(guiRes.rects[25].x + x, guiRes.rects[25].y + y, guiRes.rects[25].width, guiRes.rects[25].height), successData[i].strAward, CommonText.str20leftStyles[1]);
            if (curValue[i] >= successData[i].iContentNumber && !successData[i].isSuccess)//领取奖励状态
            {
                if (GUI.Button(new Rect(guiRes.rects[54].x + x, guiRes.rects[54].y + y, guiRes.rects[54].width, guiRes.rects[54].height), "领取", CommonStyle.buttonStyle5) && sliderControl.IsClick)
                {
                    curNum = i;
                    GUIEvent(GUIStatusType.GUIStatusTypeSuccessAward);
                }
            }
            else if (successData[i].isSuccess)
            {
                GUI.Button(new Rect(guiRes.rects[54].x + x, guiRes.rects[54].y + y, guiRes.rects[54].width, guiRes.rects[54].height), "已完成", CommonStyle.buttonGrayStyle);
            }
            else
            {
                GUI.Button(new Rect(guiRes.rects[54].x + x, guiRes.rects[54].y + y, guiRes.rects[54].width, guiRes.rects[54].height), "领取", CommonStyle.buttonGrayStyle);
            }
        }
        GUI.EndGroup();
        GUI.EndGroup();
        if (sliderControl.IsNeedDrawBar)
        {
            GUI.DrawTexture(guiRes.rects[49], guiRes.images[49]);
            GUI.Label(sliderControl.SliderBarRect(), string.Empty, CommonStyle.sliderBarStyle);

        }
    }

    /// <summary>
    /// Header bar: a return button, gold and stamina counts with buttons that open the stores, and
    /// a stamina refill countdown while stamina is below its maximum. Two pay offers show when
    /// their icons are loaded. pay1 and pay2 must be set by Init beforehand.
    /// </summary>
    private void DrawTog()
    {
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
        if (GUI.Button(guiRes.rects[3], string.Empty, CommonStyle.returnButtonStyle))
        {
            GUIEvent(GUIStatusType.GUIStatusType1);
            return;
        }
        GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);
        GUI.DrawTexture(guiRes.rects[5], guiRes.images[5]);
        if (GUI.Button(guiRes.rects[6], string.Empty, CommonStyle.addButtonStyle))
        {
            GUIEvent(GUIStatusType.GUIStatusTypeMoney);
            
        }
        GUI.DrawTexture(guiRes.rects[7], guiRes.images[4]);
        if (GUI.Button(guiRes.rects[9], string.Empty, CommonStyle.addButtonStyle))
        {
            GUIEvent(GUIStatusType.GUIStatusTypeTili);
        }
        GUI.DrawTexture(guiRes.rects[8], guiRes.images[8]);
        GUI.Label(guiRes.rects[10], PlayerManager.currRecord.iGold + string.Empty, CommonText.str24middleStyles[5]);
        GUI.Label(guiRes.rects[11], string.Format("{0}/{1}", PlayerManager.currRecord.CurrTili, Record.MAX_TILI), CommonText.str24middleStyles[0]);
        if (Record.MAX_TILI > PlayerManager.currRecord.CurrTili)
        {
            GUI.Label(guiRes.rects[43], string.Format("({0})", Utils.GetTimeFormat(FightGUI.timeTili, 5)), CommonText.str22middleStyles[9]);
        }
        if (pay1.icon != null)
        {
            GUI.DrawTexture(guiRes.rects[12], pay1.icon);
            if (GUI.Button(guiRes.rects[12], string.Empty, GUIStyle.none))
            {
                GUIEvent(GUIStatusType.GUIStatusTypePayOne);
                return;
            }
            Graphics.DrawRotateAroundTexture(guiRes.rects[12], CommonTexture.rotateImage1);
        }
        if (pay2.icon != null)
        {
            GUI.DrawTexture(guiRes.rects[13], pay2.icon);
            if (GUI.Button(guiRes.rects[13], string.Empty, GUIStyle.none))
            {
                GUIEvent(GUIStatusType.GUIStatusTypePayTwo);
                return;
            }
            Graphics.DrawRotateAroundTexture(guiRes.rects[13], CommonTexture.rotateImage2);
        }
    }

    /// <summary>
    /// The active tab gets its selected image. Every tab's click area is its selected rect, and a
    /// click stores the index for GUIEvent.
    /// </summary>
    private void DrawTag()
    {
        for (int i = 0; i < MAX_TYPE_COUNT; i++)
        {
            if (i == (int)iTypeIndex)
            {
                GUI.DrawTexture(selTypeRect[i], selectTypeImg[i]);
            }
            else
            {
                GUI.DrawTexture(typeRect[i], typeImg[i]);
            }
            if (GUI.Button(selTypeRect[i], string.Empty, GUIStyle.none))
            {
                iClickType = i;
                GUIEvent(GUIStatusType.GUIStatusTypeType);
            }
        }

    }

    /// <summary>
    /// Any achievement slot whose progress reached its target and whose reward is unclaimed makes
    /// this true.
    /// </summary>
    public static bool IsHaveNewGetSuccess()
    {
        if (successData == null || successData.Count < 1) return false;
        for (int i = 0; i < successData.Count; i++)
        {
            if (curValue[i] >= successData[i].iContentNumber && !successData[i].isSuccess)
            {
                return true;
            }
        }
        return false;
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

    /// <summary>
    /// Grants the login reward for the given day. It stores the day, advances RememberDay if needed
    /// and recomputes curLoginData. It then parses award values as "id,amount" pairs separated by
    /// '|'. Finally it marks the day claimed and refreshes the indicator.
    /// </summary>
    public void GainLoginAward(int iTime)
    {
        if (iTime == 0)  return;
        //获取奖励后，存储该天数
        int remDay = PlayerPrefs.GetInt("RememberDay");
        //界面关闭后，之前显示的天数改为领取成功的天数
        PlayerPrefs.SetInt("DayLogin", iTime);
        int remDayIsFirst=PlayerPrefs.GetInt("RememberIsFirst");
        // A claim past the remembered day moves RememberDay up to it, and the rows are recomputed
        // so curLoginData is that day's row.
        if (remDay < iTime)
        {
            //首先改变保存天数为领取成功的天数
            PlayerPrefs.SetInt("RememberDay", iTime);
            remDay = iTime;   
            GetCurrentDay(iTime,remDay,remDayIsFirst);         
        }

        if(iTime!=dayLogin)
        {
            GetCurrentDay(iTime,remDay,remDayIsFirst);
        }

        if (curLoginData == null) return;
        string[] strAwardToValue = curLoginData.strAwardToValue.Split('|');
        // Type 1 rewards are gold (id -1) or pets; type 2 rewards are gold or items. For example,
        // "-1,500|2001,1" of type 2 gives 500 gold and one item 2001. A pair with no comma grants
        // nothing, and a parse failure is logged and skipped.
        if (curLoginData.type == 1)
        {
            for (int i = 0; i < strAwardToValue.Length; i++)
            {
                string[] temp = strAwardToValue[i].Split(',');
                for (int j = 0; j < temp.Length - 1; j++)
                {
                    try
                    {
                        if (int.Parse(temp[0]) == -1)
                        {
                            Control.playerManager.ModifyMoney(int.Parse(temp[1]), false, true, "金币:领取每日登陆", 1);
                        } else
                        {
                            PetGUI.SetHadPet(int.Parse(temp[0]), 0, true, true);
                        }
                    }
                    catch (Exception e)
                    {
                        Debuger.LogError(e.ToString());
                    }
                }
            }
        }
        else if (curLoginData.type == 2)
        {
            for (int i = 0; i < strAwardToValue.Length; i++)
            {
                string[] temp = strAwardToValue[i].Split(',');
                for (int j = 0; j < temp.Length - 1; j++)
                {
                    try
                    {
                        if (int.Parse(temp[0]) == -1)
                        {
                            Control.playerManager.ModifyMoney(int.Parse(temp[1]), false, true, "金币:领取每日登陆", 1);
                        }
                        else
                        {
                            PropsManager.CreateProps(int.Parse(temp[0]), int.Parse(temp[1]), 0);
                        }
                    }
                    catch (Exception e)
                    {
                        Debuger.LogError(e.ToString());
                    }

                }
            }
        }
        // RememberIsFirst 1 makes GetCurrentDay show variant 0 for the remembered day from now on.
        // LoginIsGet 0 draws today as claimed.
        PlayerPrefs.SetInt("RememberIsFirst", 1);
        //现在领取完要将领取值复原使下一天是未领取状态
        PlayerPrefs.SetInt("LoginIsGet", 0);
        PlayerPrefs.SetInt("HadGetLoginAward", 1);
        Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "恭喜你获得" + curLoginData.strAward));
        dayLogin = PlayerPrefs.GetInt("DayLogin");//更新显示天
        loginIsGet = PlayerPrefs.GetInt("LoginIsGet");//更新
        if(IsHaveNewGetSuccess()||IsHaveNewGet()||PlayerPrefs.GetInt("LoginIsGet")==-1)
        {
            FightGUI.isShowSuceess=true;
        }else
        {
            FightGUI.isShowSuceess=false;
        }

    }
   
    /// <summary>
    /// Records the event type and then acts only if the window has focus, input is enabled and the
    /// guide allows UI events. Handles tab switches, reward claims, task tracking, stores and pay
    /// offers.
    /// </summary>
    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = eventType;

        if (!gData.isFocus || !Control.inputManager.IsEnable) return;
        if (!Control.guideManager.CanTriggerUiEvent()) return;
        // Only event types up to GUIStatusSelectHeroBg play the click sound.
        if(eventType < GUIStatusType.GUIStatusSelectHeroBg + 1)
        {
            Control.audioManager.PlayUISound("ui/anjian");
        }
        Control.guiManager.CloseGUI(4);
        switch (eventType)
        {
            case GUIStatusType.GUIStatusType1://关闭
                Control.guiManager.CloseGUI();
                break;
            case GUIStatusType.GUIStatusTypeType://切换界面按钮
                if ((int)iTypeIndex == iClickType) break;
                // The login tab cannot be chosen here; it shows a tip instead. Only HandleLoginDay
                // switches to it.
                if (iClickType == 0)//登陆界面
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "该功能未开放"));
                }
                else if(iClickType==1)
                {
                    //存储目前打开的界面
                    iTypeIndex = (ETabType)iClickType;
                    sliderY = 0;
                    //滑动界面高度调整为每日任务
                    sideWidth = MAX_TASK_COUNT * wupinSpace;
                }//成就界面
                else if(iClickType==2)
                {
                    //存储目前打开的界面
                    iTypeIndex = (ETabType)iClickType;
                    sliderY = 0;
                    sideWidth = MAX_TABLE_COUNT * wupinSpace;                   
                }
                break;           
            case GUIStatusType.GUIStatusTypeLoginAward://领取每日登陆
                // Only a request goes out here; no reward is granted in this case.
                Control.netManager.GetLoginAward();
                break;
            case GUIStatusType.GUIStatusTypeGetAward://领取任务奖励
                //正常流程进行每日一系列任务操作
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "获取   " + tasksData[taskCurIndex].strAward));
                    // Task award values are "id,amount" pairs separated by '|'. Id -1 gives gold,
                    // -2 experience, -3 stamina, and any other id creates that item.
                    string[] strToValue1 = tasksData[taskCurIndex].strToIntAward.Split('|');
                    for (int j = 0; j < strToValue1.Length; j++)
                    {
                        string[] temp1 = strToValue1[j].Split(',');
                        for (int k = 0; k < temp1.Length - 1; k++)
                        {
                            try
                            {
                                if (int.Parse(temp1[0]) == -1)
                                {
                                    Control.playerManager.ModifyMoney(int.Parse(temp1[1]), false, true, "金币:领取每日任务",1);
                                }
                                else if (int.Parse(temp1[0]) == -2)
                                {
                                    Control.playerManager.ModifyExp(int.Parse(temp1[1]),false);
                                }
                                else if (int.Parse(temp1[0]) == -3)
                                {
                                    PlayerManager.currRecord.ModifyTili(int.Parse(temp1[1]), false);
                                }
                                else
                                {
                                    PropsManager.CreateProps(int.Parse(temp1[0]), int.Parse(temp1[1]), 0);
                                }
                            }
                            catch (Exception e)
                            {
                                Debuger.LogError(e.ToString());
                            }

                        }
                    }
                    // The claimed flag is set before saving, so the "Task" string such as "1|0|0"
                    // already includes this claim. CalculateFinishTask then updates the EAllTask
                    // count.
                    tasksData[taskCurIndex].isSuccess = true;
                    StringBuilder sb1 = new StringBuilder();
                    for (int i = 0; i < tasksData.Count; i++)
                    {
                        if (tasksData[i].isSuccess)
                        {
                            sb1.Append("1|");
                        }
                        else
                        {
                            sb1.Append("0|");
                        }
                    }
                    string value1 = sb1.ToString().Substring(0, sb1.Length - 1);

                    PlayerPrefs.SetString("Task", value1);
                    SaveTaskProgress();
                    CalculateFinishTask();
                    if (IsHaveNewGetSuccess()||IsHaveNewGet()||PlayerPrefs.GetInt("LoginIsGet")==-1)
                    {
                        FightGUI.isShowSuceess=true;
                    }else
                    {
                        FightGUI.isShowSuceess=false;
                    }
                }                
                break;  
            case GUIStatusType.GUIStatusTypeSuccessAward://领取成就奖励
                //领取成就奖励后的数值处理（成就行以及成就武斗会数据）
                string[] strToValue= successData[curNum].strToIntAward.Split('|');
                for (int j = 0; j < strToValue.Length; j++)
                {
                    string[] temp = strToValue[j].Split(',');
                    for (int k = 0; k < temp.Length - 1; k++)
                    {
                        try
                        {
                            if (int.Parse(temp[0]) == -1)
                            {
                                Control.playerManager.ModifyMoney(int.Parse(temp[1]), false, true, "金币:领取成就",1);
                            }
                            else if (int.Parse(temp[0]) == -2)
                            {
                                Control.playerManager.ModifyExp(int.Parse(temp[1]),false);
                            }
                            else
                            {
                                PropsManager.CreateProps(int.Parse(temp[0]), int.Parse(temp[1]), 0);
                            }
                        }
                        catch (Exception e)
                        {
                            Debuger.LogError(e.ToString());
                        }
                    }
                }

                Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "领取成功!获得" + successData[curNum].strAward));
                // The slot advances before the flags are saved, so the saved "Success" string
                // describes the rows now shown. The completed count is refreshed too.
                GetFirstShowData(curNum, indexs);
                CalculateFinishSuccess();
                 StringBuilder sb = new StringBuilder();
                for (int i = 0; i < successData.Count; i++)
                {
                    if (successData[i].isSuccess)
                    {
                        sb.Append("1|");
                    }
                    else
                    {
                        sb.Append("0|");
                    }
                }
                string value = sb.ToString().Substring(0, sb.Length - 1);
             
                PlayerPrefs.SetString("Success", value);
                SaveProgress();
                if (IsHaveNewGetSuccess()||IsHaveNewGet()||PlayerPrefs.GetInt("LoginIsGet")==-1)
                {
                    FightGUI.isShowSuceess=true;
                }else
                {
                    FightGUI.isShowSuceess=false;
                }
                break;
            case GUIStatusType.GUIStatusTypeGuide://引导
                // Tracking is chosen by row index: rows 0 to 3 and 7 open the main entry window,
                // or close this one if that window is already open. Row 4 opens pets, row 5 the
                // limit fight and row 6 the package. The task table's row order must match this
                // mapping.
                if (taskCurIndex >= 0 && taskCurIndex < 4 || taskCurIndex == 7)//副本
                {                 
                     var ui1=(MainIntoGUI)Control.guiManager.FindGUI(WindowID.WindowIDMainInto);
                     if(ui1==null)
                     {
                         Control.guiManager.OpenGUI(new MainIntoGUI());
                     }else
                     {
                         Control.guiManager.CloseGUI();
                     }               
                }                         
                else if (taskCurIndex == 4)//宠物
                {
                    Control.guiManager.CloseGUI();
                    Control.guiManager.OpenGUI(PetGUI.Instance());
                }else if(taskCurIndex==5)//武斗会
                {
                    Control.guiManager.CloseGUI();
                    Control.guiManager.OpenGUI(new LimitFightGUI());
                }else if(taskCurIndex==6)//背包
                {
                    Control.guiManager.CloseGUI();
                    Control.guiManager.OpenGUI(new PackageGUI(false,-1));
                }        
                break;
            case GUIStatusType.GUIStatusTypeMoney://开启金币商城
                Control.guiManager.OpenGUI(new StoreGUI(1, false));
                break;
            case GUIStatusType.GUIStatusTypeTili://开启元宝商城
                Control.guiManager.OpenGUI(new StoreGUI(2, false));
                break;  
             case GUIStatusType.GUIStatusTypePayOne://首充
                Control.guiManager.OpenGUI(new PayGiftBagGUI("成就界面", pay1.id, false, 0, (int)GUIType.SUCCESS));
                break;
            case GUIStatusType.GUIStatusTypePayTwo://twice
                Control.guiManager.OpenGUI(new PayGiftBagGUI("成就界面", pay2.id, false, 0, (int)GUIType.SUCCESS));
                break;
        }
    }

    /// <summary>
    /// Saves kill counters, then writes "value,index" per type slot separated by '|'. For example,
    /// value 15 at position 2 in slot 0 starts the string with "15,2". The loop runs over
    /// indexs.Count while reading curValue, so both must hold the 12 slots.
    /// </summary>
    private static void SaveProgress()
    {
        SaveKillBoss();
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < indexs.Count; i++)
        {
            sb.Append(curValue[i] + ",");
            sb.Append(indexs[i] + "|");
        }
        string value = PlayerPrefs.GetString("SuccessProgress");
        if (value == null && value == string.Empty) return;
        string valueStr = sb.ToString().Substring(0, sb.Length - 1);
        PlayerPrefs.SetString("SuccessProgress", valueStr);
    }

    /// <summary>
    /// Focus gates GUIEvent, so losing focus also stops clicks from acting; the slider gets the
    /// same focus state.
    /// </summary>
    public void SetFoucs(bool ok)
    {
        gData.isFocus = ok;
        if (sliderControl != null)
            sliderControl.SetFoucs(ok);
    }
}
