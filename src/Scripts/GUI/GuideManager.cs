/*
 * Drives scripted tutorial stories. It loads story definitions and per-story step scripts from
 * binary data files, and keeps in PlayerPrefs how many more times each story may run. DoStroy
 * checks a story and copies its queue of step groups; LoadStroyActor or FinishLoadActor then leads
 * to InitToStroyMode, which starts playback. DisplayStroy dequeues one group and DoStep starts
 * every sub-step in it at once. Sub-steps end through FinishCurrSubStep, optionally after an end
 * delay counted down in Update, and CheckStepState moves to the next group once all are finished,
 * ending in ExitStroyMode. Update and Draw run the current interactive step, and CanTriggerUiEvent
 * tells other UI whether a click may pass.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GuideManager : MonoBehaviour
{
    /// <summary>
    /// Seconds each talk page stays up before it turns by itself; UpdateTalk reloads this after
    /// every automatic page turn.
    /// </summary>
    private const float TALK_GUIDE_DURATION = 5f;
    /// <summary>
    /// Seconds a click or drag step runs before its exit button is drawn and accepted.
    /// </summary>
    private const float UI_GUIDE_DURATION = 10f;

    /// <summary>
    /// Story ids whose recording is mirrored into the matching hadGuide flags below, both when
    /// InitGuideState reads state back and when SaveGuide records a run.
    /// </summary>
    public static int PLAYER_USE_HP = 21012002;
    public static int PARTNER_USE_HP = 21022002;
    public static int CHANGE_PLAYER = 20011004;

    /// <summary>
    /// Each flag is set once the story with the matching id has been recorded; nothing in this
    /// class clears them.
    /// </summary>
    public static bool hadGuidePlayerUseHp;
    public static bool hadGuidePartnerUseHp;
    public static bool hadGuideChangePlayer;
    /// <summary>
    /// Guards LoadGuideDataFromDat so the data files are parsed once per process; it is set even
    /// when the file is missing or parsing throws.
    /// </summary>
    public static bool hadLoadAllGuideData;
    /// <summary>
    /// Interaction mode of the current step; ERotation means no overlay, so DrawMarskWindow blocks
    /// nothing and CanTriggerUiEvent lets input through.
    /// </summary>
    GuideType uiType = GuideType.ERotation;

    /// <summary>
    /// Four screen rectangles around canReciveInputRect, built by InitMarskWindow; invisible
    /// buttons drawn over them swallow clicks outside the allowed area.
    /// </summary>
    Rect windowLeft;
    Rect windowRight;
    Rect windowTop;
    Rect windowButtom;

    /// <summary>
    /// Sub-steps of the group now playing; DisplayStroy starts all of them together.
    /// </summary>
    private List<GuideSubStep> currStep;
    /// <summary>
    /// Remaining groups of the running story, a fresh queue filled in DoStroy so that playback does
    /// not consume the cached Guide's queue.
    /// </summary>
    private Queue<List<GuideSubStep>> currAllSteps;
    //是否当前step全部执行完毕
    bool isCurrStepFinish;
    /// <summary>
    /// Actor list of the running story, the same list object as in the cached Guide;
    /// FinishLoadActor and LoadStroyActor write its isLoad and script fields.
    /// </summary>
    private List<GuideActor> currActors;
    private Vector3 intoBattlePos;
    private Vector3 intoBattleDir;
    /// <summary>
    /// Camera position and direction come from the record of actor -1 in LoadStroy; each story file
    /// that has such a record overwrites them.
    /// </summary>
    private Vector3 cameraPos;
    private Vector3 cameraDir;
    //是否正式进入剧情模式，只是判断，一些特殊情况需要
    bool hadLoadStroyData;
    //当前玩家是否正在进行剧情
    public static bool isDoingStroy;
    //剧情执行完毕之后需要打开的界面
    public static IGUI toOpenGUI;
    //当前处理的UI步骤
    GuideSubStep uiStep;

    /// <summary>
    /// Layout rects and images of the guide GUI, addressed by fixed slot numbers throughout the
    /// update and draw code; created per run in DoStroy and freed in ExitStroyMode.
    /// </summary>
    private GUIResource guideRes;
    private GuideActor currTalker;
    /// <summary>
    /// Countdown shared by the interactive steps: for talk it is the time left on the current page,
    /// for click and drag steps the time before the exit button appears.
    /// </summary>
    private float fCurStepDuration;
    private string strContent;
    private Texture2D clickBgTex;
    /// <summary>
    /// Text of the current talk step split into pages that fit guideRes.rects[5]; iCurrPage indexes
    /// it.
    /// </summary>
    private List<string> strCurrContents;
    private Rect clickFlagRect;
    private Rect exitFlagRect;
    private Rect exitTagRect;
    /// <summary>
    /// Scale applied to the pulsing click flag around clickFlagPivot.
    /// </summary>
    private float fFlagScale;
    private Vector2 clickFlagPivot;
    private Vector2 clickBgPivot;
    private Rect clickRect;
    private Rect tagRect;
    private Rect tagBgRect;
    private Texture tagBg;
    private string strTag;
    /// <summary>
    /// Drag-step geometry: start_Pos and end_Pos are the source and target areas, start_move and
    /// end_move their centres, and currPos the marker drawn between them.
    /// </summary>
    private Rect currPos;
    private Rect start_Pos;
    private Rect end_Pos;
    private Vector2 start_move;
    private Vector2 end_move;
    private bool isClickStartPos;
    private bool isTouchMove;
    private Vector2 uiSpeed;
    /// <summary>
    /// Sweeps left in the drag marker's demonstration, counted down in UpdateMoveUIArea.
    /// </summary>
    private int iMoveCount;
    private bool autoMove;
    /// <summary>
    /// Time.time at which the flag pulse began; fBgScaleStartTime is -1 while the background pulse
    /// is idle.
    /// </summary>
    private float fFlagScaleStartTime;
    private float fBgScaleStartTime;

    //特定场景下需要完成的大任务id
    private List<int> currSceneDoGuide = new List<int>();
    //每个大任务需要弹出的引导次数
    private static Dictionary<int, int> guideState = new Dictionary<int, int>();
    //所有剧情的数据
    private static Dictionary<int, Guide> stroyInfo;
    //per actor base information
    private static Dictionary<int, GuideActorBaseData> guideActorBaseData = new Dictionary<int, GuideActorBaseData>();
    /// <summary>
    /// Reads the shared actor table: a short record count, then per record an int id, a type byte
    /// and three strings for name, model and icon, in that fixed order. A later record with the
    /// same id replaces the earlier one. A missing file leaves the table empty; a read error is
    /// logged and keeps the records read so far.
    /// </summary>
    private void LoadActorBaseData()
    {
        guideActorBaseData.Clear();
        FileIO fi = new FileIO("d", "ti_yindao_juese.dat", true);
        if (!fi.CheckFile())
            return;
        try
        {
            int count = fi.GetShort();
            for (int i = 0; i < count; i++)
            {
                GuideActorBaseData item = new GuideActorBaseData();
                item.iActorId = fi.GetInt();
                item.type = fi.GetByte();
                item.strName = fi.GetString();
                item.strModel = fi.GetString();
                item.strIcon = fi.GetString();
                if (!guideActorBaseData.ContainsKey(item.iActorId))
                    guideActorBaseData.Add(item.iActorId, item);
                else
                    guideActorBaseData[item.iActorId] = item;
            }
        }
        catch (Exception e)
        {
            Debuger.LogError(e.ToString());
        }
    }
    /// <summary>
    /// Restores remaining run counts from the PlayerPrefs key guide_state, stored as id,count pairs
    /// joined by '|'; for example "21012002,0|500,2" gives id 21012002 count 0 and id 500 count 2.
    /// Entries with fewer than two fields or non-numeric values are skipped one by one, and a later
    /// duplicate id overwrites the earlier one.
    /// </summary>
    public static void InitGuideState()
    {
        guideState.Clear();

        // An absent key yields an empty string, which splits into one empty entry that is then
        // skipped for having fewer than two fields.
        string str = PlayerPrefs.GetString("guide_state");
        if (str == null)
            return;

        string[] guideStates = str.Split(new char[] { '|' });
        if (guideStates == null || guideStates.Length < 1)
            return;

        foreach(string state in guideStates)
        {
            if (state == null)
                continue;

            string[] vals = state.Split(new char[] { ',' });
            if (vals == null || vals.Length < 2)
                continue;

            try
            {
                int index = int.Parse(vals[0]);
                int val = int.Parse(vals[1]);
                if (guideState.ContainsKey(index))
                    guideState[index] = val;
                else
                    guideState.Add(index, val);

                //为了配合服务器的登录，如果对话已经完成了，那么设置有关的标识位
                if (index == PLAYER_USE_HP)
                    hadGuidePlayerUseHp = true;
                if (index == PARTNER_USE_HP)
                    hadGuidePartnerUseHp = true;
                if (index == CHANGE_PLAYER)
                    hadGuideChangePlayer = true;
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Writes guideState back in the id,count|id,count form that InitGuideState reads. With an
    /// empty dictionary nothing is written, so the stored string keeps its previous value.
    /// </summary>
    public static void SaveGuideState()
    {
        if (guideState == null || guideState.Count < 1)
            return;

        string str = string.Empty;
        foreach (KeyValuePair<int, int> pair in guideState)
        {
            if (str != string.Empty)
                str += "|";

            str += string.Format("{0},{1}", pair.Key, pair.Value);
        }
        PlayerPrefs.SetString("guide_state", str);
    }
    
    /// <summary>
    /// Resets per-run UI state: zero-size mask rectangles, no pending skill grants and no GUI
    /// waiting to open after a story.
    /// </summary>
    public void FreeData()
    {
        isDoingStroy = false;

        windowButtom = new Rect();
        windowLeft = new Rect();
        windowRight = new Rect();
        windowTop = new Rect();

        toGetSkill = null;
        toOpenGUI = null;
    }
    #region 任务与ui
    //当玩家进入某个指定地图的时候，需要完成说定的大任务
    public void SaveSceneGuide()
    {
        // Records the runs of stories whose saveTime is 1; ExitStroyMode only queues those ids
        // here, and SaveGuide counts each queued id once, using the story's iTime as the first
        // allowance.
        if (currSceneDoGuide.Count > 0)
        {
            foreach (int guide in currSceneDoGuide)
            {
                if (stroyInfo.ContainsKey(guide))
                    SaveGuide(guide, stroyInfo[guide].iTime);
            }
            currSceneDoGuide.Clear();
        }
    }
    //根据引导大任务，判断是否需要进行剧情
    public bool CanDoGuide(int guide)
    {
        // Unknown stories, and any story while the table is not loaded, never run.
        if (stroyInfo == null || !stroyInfo.ContainsKey(guide))
            return false;

        int maxTime = stroyInfo[guide].iTime;
        if (maxTime == -1)//无限制次数
            return true;
        // A stored count above zero means runs remain; zero or below means the allowance is used
        // up, and a story never recorded may run.
        if (guideState.ContainsKey(guide))
        {
            if (guideState[guide] > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return true;
    }
    //根据打开界面所对应的引导剧情，判断是否需要进入剧情
    public bool CheckUiGuide(int ui)
    {
        if (stroyInfo != null)
        {
            // Tries every story bound to this GUI id and stops at the first one DoStroy actually
            // starts; the order follows the dictionary's enumeration.
            bool hadGuide = false;
            foreach (Guide guide in stroyInfo.Values)
                if (guide.iGUI == ui)
                {
                    hadGuide = DoStroy(guide.iStroyId);
                    if (hadGuide)
                        return true;
                }
            return hadGuide;
        }
        return false;
    }
    //保存每个大引导的执行次数
    private void SaveGuide(int guideId, int time)
    {
        // The first record stores iTime - 1 and later ones decrement, so with iTime 3 the count
        // goes 2, 1, 0, after which CanDoGuide refuses. Stories with iTime -1 are still recorded,
        // but CanDoGuide returns true for them before reading the count.
        if (guideState.ContainsKey(guideId))
        {
            guideState[guideId]--;
        }
        else
        {
            guideState.Add(guideId, time - 1);//已经执行一次
        }
        if (guideId == PLAYER_USE_HP)
        {
            hadGuidePlayerUseHp = true;
        }

        if (guideId == PARTNER_USE_HP)
        {
            hadGuidePartnerUseHp = true;
        }

        if (guideId == CHANGE_PLAYER)
        {
            hadGuideChangePlayer = true;
        }
        //save to system file
        SaveGuideState();
    }
    #endregion
    #region 剧情解析
    /// <summary>
    /// Parses the story index: a short count, then per story an int id, a short run allowance, a
    /// condition string for ComputeConditions, an int GUI id, the saveTime byte, a pause byte where
    /// 1 means pause, and a reserved int. Each story's script is loaded immediately through
    /// LoadStroy. Ids of zero or below are dropped, and a duplicate id keeps the last record.
    /// </summary>
    public void LoadGuideDataFromDat()
    {
        if (hadLoadAllGuideData)
            return;
        // Actor base data must be loaded first, because LoadStroy copies names, models and icons
        // from it.
        LoadActorBaseData();
        FileIO fi = new FileIO("d", "ti_yindao.dat", true);
        if (fi.CheckFile())
        {
            try
            {
                // The table is replaced only when the file exists; if a read throws, the stories
                // parsed so far stay in it.
                stroyInfo = new Dictionary<int, Guide>();
                int count = fi.GetShort();//count
                Debuger.LogWarning("ti_yindao count =  " + count);
                for (int i = 0; i < count; i++)
                {
                    Guide guide = new Guide();
                    guide.iStroyId = fi.GetInt();
                    guide.iTime = fi.GetShort();
                    guide.ComputeConditions(fi.GetString());
                    guide.iGUI = fi.GetInt();
                    guide.saveTime = (byte)fi.GetByte();
                    guide.isPause = fi.GetByte() == 1;
                    fi.GetInt();//保留字段
                    //从打开的剧情文件中读取
                    LoadStroy(guide.iStroyId, ref guide);

                    if (guide.iStroyId > 0)
                    {
                        if(stroyInfo.ContainsKey(guide.iStroyId))
                        {
                            stroyInfo[guide.iStroyId] = guide;
                        }
                        else
                        {
                            stroyInfo.Add(guide.iStroyId, guide);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log(e.ToString());
            }
        }
        fi.Close();
        hadLoadAllGuideData = true;
    }
    //读取每个剧情的剧情脚本数据，存放在临时变量中
    private void LoadStroy(int task, ref Guide guide)
    {
        // Reads the script file named by the story id: a short actor count with actor records,
        // then a short group count, each group holding a short sub-step count and fixed-layout
        // sub-step records. The reader is sequential, so every read must stay in this order. A
        // missing file leaves guide.actors and guide.allSteps unassigned.
        FileIO fi = new FileIO("st", task.ToString(), true);
        if (fi.CheckFile())
        {
            guide.actors = new List<GuideActor>();
            guide.allSteps = new Queue<List<GuideSubStep>>();
            int actorCount = fi.GetShort();
            for (int i = 0; i < actorCount; i++)
            {
                int actorId = fi.GetInt();
                if (actorId == -1)//当前选择的角色，摄像机可能要过来找你（角色ID固定为-1）
                {
                    // The -1 actor record keeps only its type and name. Its model string, icon
                    // string and load byte are read and dropped so the reader stays aligned, and
                    // its camera position and direction go into the shared cameraPos and
                    // cameraDir.
                    GuideActor actor = new GuideActor();
                    actor.iActorId = actorId;
                    actor.iBigType = (EActorType)fi.GetByte();
                    string str = actor.strName = fi.GetString();
                    str = fi.GetString();
                    str = fi.GetString();
                    fi.GetByte();
                    cameraPos = new Vector3(fi.GetFloat(), fi.GetFloat(), fi.GetFloat());
                    cameraDir = new Vector3(fi.GetFloat(), fi.GetFloat(), fi.GetFloat());

                    guide.actors.Add(actor);
                    continue;
                }

                GuideActor newActor = new GuideActor();
                newActor.iActorId = actorId;
                newActor.iBigType = (EActorType)fi.GetByte();
                newActor.strName = fi.GetString();
                newActor.strModel = fi.GetString();
                newActor.strIcon = fi.GetString();
                // the shared actor data from ti_yindao_juese.dat overrides the story file's values
                if (guideActorBaseData.ContainsKey(newActor.iActorId) && guideActorBaseData[newActor.iActorId] != null)
                {
                    newActor.strName = guideActorBaseData[newActor.iActorId].strName;
                    newActor.strModel = guideActorBaseData[newActor.iActorId].strModel;
                    newActor.strIcon = guideActorBaseData[newActor.iActorId].strIcon;
                }
                // The remaining fields always come from the story file: whether the actor must be
                // found in the scene, and its spawn position and facing.
                newActor.needLoadObject = fi.GetByte() == 1;
                newActor.bornPos = new Vector3(fi.GetFloat(), fi.GetFloat(), fi.GetFloat());
                newActor.bornDir = new Vector3(fi.GetFloat(), fi.GetFloat(), fi.GetFloat());
                guide.actors.Add(newActor);
            }
            int length = fi.GetShort();
            for (int i = 0; i < length; i++)
            {
                List<GuideSubStep> list = new List<GuideSubStep>();
                int steps = fi.GetShort();
                for (int j = 0; j < steps; j++)
                {
                    // Sub-step fields follow the type byte in this exact order. Click and tag
                    // rects are stored in design coordinates and scaled by Utils.scaleX and scaleY
                    // to the current screen; with scaleX 1.5, an x of 100 becomes 150.
                    GuideSubStep step = new GuideSubStep((GuideType)(fi.GetByte()));//type
                    step.iActor = fi.GetInt();
                    step.iTargetId = fi.GetInt();
                    step.fStartDelay = fi.GetFloat();
                    step.fEndDelay = fi.GetFloat();
                    step.strTalk = fi.GetString();
                    step.fSpeed = fi.GetFloat();
                    step.goal = new Vector3(fi.GetFloat(), fi.GetFloat(), fi.GetFloat());
                    step.strAction = fi.GetString();
                    step.fDis = fi.GetFloat();
                    step.fAngle = fi.GetFloat();
                    step.iSkillId = fi.GetInt();
                    step.iGUI = fi.GetInt();
                    Rect r = new Rect(fi.GetFloat(), fi.GetFloat(), fi.GetFloat(), fi.GetFloat());
                    Rect r2 = new Rect(fi.GetFloat(), fi.GetFloat(), fi.GetFloat(), fi.GetFloat());
                    step.clickRect = new Rect(r.x * Utils.scaleX, r.y * Utils.scaleY, r.width * Utils.scaleX, r.height * Utils.scaleY);
                    step.clickTagRect = new Rect(r2.x * Utils.scaleX, r2.y * Utils.scaleY, r2.width * Utils.scaleX, r2.height * Utils.scaleY);
                    #region 客户端复制
                    step.strTag = fi.GetString();
                    string tex = fi.GetString();
                    // An empty texture name leaves flagTex unset.
                    if (tex != string.Empty)
                        step.flagTex = Resources.Load(tex, typeof(Texture2D)) as Texture2D;
                    step.iMoveCount = fi.GetInt();
                    // start_move and end_move are scaled like the rects; for drag steps,
                    // InitMoveUIStep reads them as the target area's position and size.
                    step.start_move.x = fi.GetFloat() * Utils.scaleX;
                    step.start_move.y = fi.GetFloat() * Utils.scaleY;
                    step.end_move.x = fi.GetFloat() * Utils.scaleX;
                    step.end_move.y = fi.GetFloat() * Utils.scaleY;
                    #endregion
                    step.cameraMoveTime = fi.GetFloat();
                    // Camera path points and directions are each preceded by a short count; a
                    // count of zero leaves that array null.
                    int count = fi.GetShort();
                    if (count > 0)
                    {
                        step.cameraMovePath = new Vector3[count];
                        for (int k = 0; k < count; k++)
                        {
                            step.cameraMovePath[k] = new Vector3(fi.GetFloat(), fi.GetFloat(), fi.GetFloat());
                        }
                        Debuger.LogError(step.cameraMovePath.Length);
                    }
                    count = fi.GetShort();
                    if (count > 0)
                    {
                        step.cameraMoveDir = new Vector3[count];
                        for (int k = 0; k < count; k++)
                        {
                            step.cameraMoveDir[k] = new Vector3(fi.GetFloat(), fi.GetFloat(), fi.GetFloat());
                        }
                        Debuger.LogError(step.cameraMoveDir.Length);
                    }
                    list.Add(step);
                }
                // Groups are queued in file order and played one after another.
                guide.allSteps.Enqueue(list);
            }
        }
        fi.Close();
    }
    #endregion
    #region 执行剧情
    //提供打开界面前预先执行剧情的接口
    public void ToOpenGUI(IGUI gui)
    {
        // Only stores the GUI; ExitStroyMode opens it when the story ends, unless it is a
        // FubenAwardGUI, and then clears it.
        toOpenGUI = gui;
    }
    //执行剧情
    private int iCurrGuide;//目前做的剧情id
    /// <summary>
    /// Cached story being played; DoStroy sets it and ExitStroyMode clears it to null.
    /// </summary>
    private Guide currGuide;//目前做的剧情

    //是否已经执行某个剧情
    public bool DoStroy(int task)
    {
        // Only one story runs at a time, and ids of zero or below are never stories.
        if (task <= 0 || isDoingStroy)
            return false;

        if (!CanDoGuide(task))
            return false;

        iCurrGuide = task;

        currGuide = stroyInfo[iCurrGuide];
        // Conditions parsed by ComputeConditions are evaluated here, when the story starts, not
        // when it is loaded.
        if (!currGuide.MeetTheConditions())//判断使用条件
        {
            return false;
        }

        // Each run loads its own GUI resources, which ExitStroyMode frees.
        guideRes = new GUIResource("GuideGUI");

        currAllSteps = new Queue<List<GuideSubStep>>();
        isCurrStepFinish = false;
        strCurrContents = new List<string>();
        hadLoadStroyData = false;

        currActors = currGuide.actors;

        // Groups are copied into the fresh queue, so playback consumes only the copy; the sub-step
        // lists inside are the same objects as in the cached Guide.
        if (currGuide.allSteps != null)
        {
            foreach (List<GuideSubStep> list in currGuide.allSteps)
            {
                currAllSteps.Enqueue(list);
            }
        }

        // Portraits are fetched only for real icon names, skipping null, empty and "-1";
        // ExitStroyMode frees each one that is loaded.
        foreach (GuideActor actor in currActors)
        {
            if (actor.strIcon != null && actor.strIcon != string.Empty && actor.strIcon != "-1")
            {
                actor.photo = Resource.GetIcon(actor.strIcon, 591, 459);
            }
        }

        // Playback continues from LoadStroyActor, either right away or later through
        // FinishLoadActor.
        LoadStroyActor();//将需要的所有人加载完
        return true;
    }

    /// <summary>
    /// Callback for when an actor object becomes available: marks the matching actor loaded with
    /// its state script, and starts story mode once every actor of the story is loaded. With no
    /// actor list it starts right away.
    /// </summary>
    public void FinishLoadActor(int actor, MilitaryState state)
    {
        bool hadLoad = true;
        if (currActors != null)
        {
            foreach (GuideActor ai in currActors)
            {
                if (ai.iActorId == actor)
                {
                    ai.isLoad = true;
                    ai.script = state;
                }
                if (!ai.isLoad)
                {
                    hadLoad = false;
                }
            }
        }
        if (hadLoad)
            InitToStroyMode();
    }

    private void LoadStroyActor()
    {
        // A story without actors has nothing to wait for.
        if (currActors == null || currActors.Count <= 0)
        {
            InitToStroyMode();
            return;
        }
        int pendingCount = 0;
        for (int i = 0; i < currActors.Count; i++)
        {
            // Actors flagged needLoadObject are looked up among existing scene actors, and each
            // one found is marked loaded with its script.
            if (currActors[i] != null && currActors[i].needLoadObject)
            {
                MilitaryState actorState = Control.actorManager.FindActorScript(currActors[i].iActorId);
                if (actorState != null)
                {
                    currActors[i].isLoad = true;
                    currActors[i].script = actorState;
                }
            }
        }

        if (pendingCount <= 0)
        {
            InitToStroyMode();
        }
    }
    //正式开启剧情阶段
    private void InitToStroyMode()
    {
        // Marks the story as running and saves the game's pause state so ExitStroyMode can restore
        // it. It then applies the story's own pause flag and starts the first group.
        Debuger.LogError(" -----------InitToStroyMode----------  " + currGuide.iStroyId);
        Statistics.OnMission(MissionEvent.BEGIN, string.Format("引导:{0}", currGuide.iStroyId));
        hadLoadStroyData = true;
        isDoingStroy = true;
        isGamePause = Control.Pause;
        #region 客户端复制
        Control.Pause = currGuide.isPause;
        if (Control.Pause)//这种情况需要停下所有角色的战斗
        {
            // A player who is moving when the pause begins is switched to idle.
            if (PlayerManager.CurrControlPlayerState != null && PlayerManager.CurrControlPlayerState.CurrState == EStatus.EMove)
                PlayerManager.CurrControlPlayerState.Idle();
        }
        #endregion
        // saveTime 100 counts the run as soon as it starts; ExitStroyMode skips saving for that
        // value.
        if (currGuide.saveTime == 100)
            SaveGuide(iCurrGuide, currGuide.iTime);
        DisplayStroy();
    }
    /// <summary>
    /// Ends the running story: logs the finish, clears the story flag and mode, frees GUI resources
    /// and portraits, and records the run according to saveTime. It also re-enables input, restores
    /// the pause state saved in InitToStroyMode and opens any GUI queued by ToOpenGUI. currGuide is
    /// set to null here, so code that reads it must not run again until the next DoStroy.
    /// </summary>
    private void ExitStroyMode()
    {
        Statistics.OnMission(MissionEvent.FINISH, string.Format("引导:{0}", currGuide.iStroyId));
        isDoingStroy = false;
        uiType = GuideType.ERotation;

        guideRes.Free();
        guideRes = null;
        currAllSteps.Clear();

        if (currActors != null)
        {
            foreach (GuideActor actor in currActors)
            {
                if (actor.photo != null)
                {
                    Resource.FreeIcon(actor.strIcon);
                    actor.photo = null;
                }
            }
        }

        // saveTime 1 defers the count to SaveSceneGuide, 100 was already counted at start, and any
        // other value counts now.
        if (currGuide.saveTime == 1)
        {
            currSceneDoGuide.Add(iCurrGuide);
        }
        else if (currGuide.saveTime != 100)
        {
            SaveGuide(iCurrGuide, currGuide.iTime);
        }

        Control.inputManager.IsEnable = true;
        Control.Pause = isGamePause;
        currGuide = null;
        fCurStepDuration = -1f;
        //判断是否需要打开界面
        if (toOpenGUI != null)
        {
            // A pending FubenAwardGUI is dropped without being opened.
            if (!(toOpenGUI is FubenAwardGUI))
                Control.guiManager.OpenGUI(toOpenGUI);
            toOpenGUI = null;
        }
    }
    /// <summary>
    /// Returns false when any actor is neither loaded nor marked needLoadObject; an empty or
    /// missing actor list counts as loaded.
    /// </summary>
    private bool LoadAllActor()
    {
        if (currActors == null || currActors.Count <= 0)
            return true;
        foreach (GuideActor actor in currActors)
        {
            if (!actor.isLoad && !actor.needLoadObject)
                return false;
        }
        return true;
    }
    #endregion
    #region 剧情驱动
    /// <summary>
    /// Runs each frame while a story plays: counts down each sub-step's start or end delay, then
    /// hands the current interactive step to its update routine. An fDelay of -1 means no delay is
    /// pending.
    /// </summary>
    void Update()
    {
        if (!isDoingStroy)
            return;

        if (!hadLoadStroyData)
            return;

        if (currStep == null)
            return;

        for (int i = 0; i < currStep.Count; i++)
        {
            if (currStep[i] == null)
                continue;

            //delay
            if (currStep[i].fDelay == -1f)
            {
                continue;
            }
            else
            {
                currStep[i].fDelay -= Time.deltaTime;
                // When a start delay runs out, the step is marked started. When an end delay runs
                // out, the step is completed, an ERotation completion also gives input back, and
                // CheckStepState decides whether the group is done.
                if (currStep[i].fDelay <= 0f)
                {
                    currStep[i].fDelay = -1f;
                    if (currStep[i].isStartDelay)
                    {
                        currStep[i].isStartDelay = false;
                        currStep[i].isStart = true;
                    }
                    else if (currStep[i].isEndDelay)
                    {
                        currStep[i].isEndDelay = false;
                        currStep[i].isFinish = true;
                        if (currStep[i].type == GuideType.ERotation)
                            Control.inputManager.IsEnable = true;
                        CheckStepState();
                    }
                }
            }
        }
        // Interactive updates run only once the UI step's start delay has passed.
        if (uiStep == null || !uiStep.isStart)
            return;

        switch (uiType)
        {
            case GuideType.EClickUIArea:
                UpdateClickUIArea();
                break;
            case GuideType.EMoveUIArea:
                UpdateMoveUIArea();
                break;
            case GuideType.EGetSkill:
                UpdateGetSkill();
                break;
            case GuideType.ETalk:
                UpdateTalk();
                break;
        }
    }

    #region click ui step
    /// <summary>
    /// The flag pulse takes 0.5 s per cycle and the background pulse 0.25 s; fClickBgScale holds
    /// the background's current scale.
    /// </summary>
    private float fFlagScaleDuration = .5f;
    private float fClickScaleDuration = .25f;
    private float fClickBgScale = 1f;
    /// <summary>
    /// Updates a click step each frame. It runs the exit-button countdown, animates the flag and
    /// background pulses, keeps catch steps aimed at the moving pet, and watches for a release on
    /// the exit button.
    /// </summary>
    void UpdateClickUIArea()
    {
        if (fCurStepDuration > 0f)
        {
            fCurStepDuration -= Time.deltaTime;
            if (fCurStepDuration <= 0f)
                fCurStepDuration = 0f;
        }
        #region scale flag ui
        // In the first half of the flag pulse the scale shrinks from 1.1 to 1, and in the second
        // half it grows back. At 0.125 s it is Lerp(1.1, 1, 0.5) = 1.05, and at 0.375 s it is
        // Lerp(1, 1.1, 0.5) = 1.05. Entering the second half also starts the background pulse if
        // it is idle.
        float time1 = Time.time - fFlagScaleStartTime;
        if (time1 <= fFlagScaleDuration)
        {
            if (time1 < fFlagScaleDuration * 0.5f)
                fFlagScale = Mathf.Lerp(1.1f, 1f, (time1 / 0.25f));
            else
            {
                if (fBgScaleStartTime == -1f)
                    fBgScaleStartTime = Time.time;
                fFlagScale = Mathf.Lerp(1f, 1.1f, (time1 / 0.25f - 1f));
            }
        }
        else
        {
            // After a full cycle the flag pulse restarts from 1.1.
            fFlagScale = 1.1f;
            fFlagScaleStartTime = Time.time;    
        }
        #endregion

        #region UI图片
        //以鼠标或者键盘点击为始发点，触发eWindowButton的动画任务
        // 特效目标点不可点击时，点击的始发点动画取消，否则会一直动
        // 并且做了时间的限定，不让会一直动
        if (fBgScaleStartTime != -1)
        {
            // The background pulse works the same way with half-cycles of 0.125 s, then goes idle
            // at -1 until the flag pulse starts it again.
            float time2 = Time.time - fBgScaleStartTime;
            if (time2 <= fClickScaleDuration)
            {
                if (time2 < fClickScaleDuration * 0.5f)
                    fClickBgScale = Mathf.Lerp(1.1f, 1f, (time2 / 0.125f));
                else
                    fClickBgScale = Mathf.Lerp(1f, 1.1f, (time2 / 0.125f - 1f));
            }
            else
            {
                fBgScaleStartTime = -1f;
            }
        }
        #endregion
        // For a tag containing 捕捉, the target follows PetForCatch.currPetForCatch each frame. With
        // no such pet the step ends at once. Otherwise the click area, tag, flag, exit button,
        // pivots and input mask are rebuilt from its CatchRect, as in InitClickUIStep.
        if (strTag.Contains("捕捉"))
        {
            // transform rect, because pet position can changed
            if(PetForCatch.currPetForCatch == null)
            {
                // remove this step directly
                FinishCurrSubStep(uiStep.iIndex);
                return;
            }
            else
            {
                clickRect = PetForCatch.currPetForCatch.CatchRect;
                // The tag sits to the right of the pet rect, vertically centred on it: a pet rect
                // at y 200 and height 100 with a tag 40 high gives a tag y of 230.
                tagRect.x = clickRect.x + clickRect.width;
                tagRect.y = clickRect.y + (clickRect.height - tagRect.height) * 0.5f;
            }
            // The tag background is the tag rect grown by 20 on every side.
            tagBgRect = tagRect;
            tagBgRect.x -= 20;
            tagBgRect.y -= 20;
            tagBgRect.width += 40;
            tagBgRect.height += 40;

            //重新计算所有rect
            clickFlagRect.width = guideRes.rects[8].width;
            clickFlagRect.height = guideRes.rects[8].height;
            clickFlagRect.x = clickRect.x + clickRect.width * 0.5f;
            clickFlagRect.y = clickRect.y + clickRect.height * 0.5f;
            exitFlagRect = guideRes.rects[21];
            exitFlagRect.x = clickFlagRect.x + guideRes.rects[9].x - guideRes.rects[21].x;
            exitFlagRect.y = clickFlagRect.y - guideRes.rects[9].y + guideRes.rects[21].y;
            exitTagRect = guideRes.rects[22];
            exitTagRect.x = clickFlagRect.x + guideRes.rects[9].x - guideRes.rects[21].x;
            exitTagRect.y = clickFlagRect.y - guideRes.rects[9].y + guideRes.rects[21].y;
            fFlagScaleStartTime = Time.time;
            clickBgPivot = new Vector2(clickRect.x + clickRect.width * 0.5f, clickRect.y + clickRect.height * 0.5f);
            clickFlagPivot = new Vector2(clickFlagRect.x + clickFlagRect.width * 0.5f, clickFlagRect.y + clickFlagRect.height * 0.5f);
            canReciveInputRect = clickRect;
            InitMarskWindow();
        }
        // The exit button responds only once the countdown has reached zero, which is also when
        // DrawClickUIArea shows it; a release on it ends the whole story.
        if (fCurStepDuration <= 0f)
        {
            Vector2 mousePos = Input.mousePosition;
            // Input.mousePosition counts y from the bottom while GUI rects count from the top, so
            // y is flipped.
            mousePos.y = Screen.height - mousePos.y;
            if (Control.inputManager.GetMouseButtonUp(0) && exitFlagRect.Contains(mousePos))
            {
                ExitStroyMode();
            }
        }
    }
    #endregion

    #region move ui step
    /// <summary>
    /// Drives a drag step: the player presses inside start_Pos and drags, and the sub-step at
    /// iStroyIndex finishes once the pointer is inside end_Pos, either while held or on release.
    /// Releasing elsewhere snaps the marker back and resumes the demonstration. The exit button
    /// works after its countdown, as in click steps.
    /// </summary>
    void UpdateMoveUIArea()
    {
        if (fCurStepDuration > 0f)
        {
            fCurStepDuration -= Time.deltaTime;
            if (fCurStepDuration <= 0f)
                fCurStepDuration = 0f;
        }
        Vector2 mousePos = Input.mousePosition;
        mousePos.y = Screen.height - mousePos.y;
        if (Control.inputManager.GetMouseButtonDown(0))
        {
            if (start_Pos.Contains(mousePos))
            {
                // Grabbing the marker stops the demonstration sweep.
                isClickStartPos = true;
                /*目标的起始位置*/
                currPos.x = start_move.x;
                currPos.y = start_move.y;
                autoMove = false;
            }
        }
        else if (Control.inputManager.GetMouseButton(0))
        {
            if (isClickStartPos)
            {
                isTouchMove = true;
                currPos.x = mousePos.x;
                currPos.y = mousePos.y;
                if (end_Pos.Contains(mousePos))
                {
                    FinishCurrSubStep(iStroyIndex);
                }
            }
        }
        else if (Control.inputManager.GetMouseButtonUp(0))
        {
            if (isTouchMove)
            {
                if (end_Pos.Contains(mousePos))
                {
                    FinishCurrSubStep(iStroyIndex);
                }
                else
                {
                    currPos.x = start_move.x;
                    currPos.y = start_move.y;
                    autoMove = true;      
                }
            }
            if (fCurStepDuration <= 0f && exitFlagRect.Contains(mousePos))
            {
                ExitStroyMode();
            }
        }

        if (!autoMove)
            return;

        #region auto move
        // During the demonstration the marker moves by uiSpeed per second. An axis that has
        // covered its distance is clamped to the end, and once both have, the marker jumps back to
        // the start and one sweep is counted. With iMoveCount 3 the count goes 2, 1, 0, and the
        // third sweep stops the motion.
        currPos.x += Time.deltaTime * uiSpeed.x;
        currPos.y += Time.deltaTime * uiSpeed.y;
        if (Mathf.Abs(currPos.x - start_move.x) >= Mathf.Abs(end_move.x - start_move.x))
        {
            if (Mathf.Abs(currPos.y - start_move.y) >= Mathf.Abs(end_move.y - start_move.y))
            {
                currPos.x = start_move.x;
                currPos.y = start_move.y;
                //end 一次结束
                iMoveCount--;
                // A count landing exactly on -1 keeps sweeping.
                if (iMoveCount != -1 && iMoveCount < 1)
                {
                    autoMove = false;
                    return;
                }
            }
            else
            {
                currPos.x = end_move.x;
            }
        }
        else
        {
            if (Mathf.Abs(currPos.y - start_move.y) >= Mathf.Abs(end_move.y - start_move.y))
            {
                currPos.y = end_move.y;
            }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Per-skill icon state for a get-skill step, all indexed like toGetSkill: start rect at screen
    /// centre, end rect at the skill's slot in the fight GUI, current drawn rect, texture and
    /// speed.
    /// </summary>
    Rect[] skillStartRect;
    Rect[] skillEndRect;
    Rect[] skillCurrRect;
    Texture2D[] skillTex;
    Vector2[] skillUiSpeed;
    /// <summary>
    /// Moves every skill icon toward its slot with the same clamp-per-axis rule as the drag
    /// demonstration. An icon at its slot triggers HandleGetSkill for the current player, and once
    /// every icon is there the UI step finishes.
    /// </summary>
    void UpdateGetSkill()
    {
        if (!autoMove)
            return;
        bool hadReachEnd = true;
        #region skill icon move
        for (int i = 0; i < skillEndRect.Length; i++)
        {
            skillCurrRect[i].x += Time.deltaTime * skillUiSpeed[i].x;
            skillCurrRect[i].y += Time.deltaTime * skillUiSpeed[i].y;
            if (Mathf.Abs(skillCurrRect[i].x - skillStartRect[i].x) >= Mathf.Abs(skillEndRect[i].x - skillStartRect[i].x))
            {
                if (Mathf.Abs(skillCurrRect[i].y - skillStartRect[i].y) >= Mathf.Abs(skillEndRect[i].y - skillStartRect[i].y))
                {
                    skillCurrRect[i].x = skillEndRect[i].x;
                    skillCurrRect[i].y = skillEndRect[i].y;
                    
                    Control.playerManager.HandleGetSkill(PlayerManager.CurrControlPlayer.iActorId, toGetSkill[i]);
                }
                else
                {
                    skillCurrRect[i].x = skillEndRect[i].x;
                    hadReachEnd = false;
                }
            }
            else
            {
                hadReachEnd = false;
                if (Mathf.Abs(skillCurrRect[i].y - skillStartRect[i].y) >= Mathf.Abs(skillEndRect[i].y - skillStartRect[i].y))
                {
                    skillCurrRect[i].y = skillEndRect[i].y;
                }
            }
        }
        #endregion
        if (hadReachEnd)
        {
            autoMove = false;
            FinishCurrSubStep(uiStep.iIndex); 
        }
    }

    #region talk step
    /// <summary>
    /// Index of the talk sub-step inside currStep, set by InitTalkStep; several finish calls pass
    /// it.
    /// </summary>
    private int iStroyIndex =0;//目前讲解进度
    private int iCurrPage;//目前讲解进度
    private int iMaxPage;//总页数
    /// <summary>
    /// Turns talk pages automatically every TALK_GUIDE_DURATION seconds, or when the player clicks
    /// one of rects 13, 15 or 17. Turning past the last page keeps the last page shown and finishes
    /// the talk sub-step. A click on rect 12, where the skip label is drawn, calls FinishTalkGuide.
    /// </summary>
    void UpdateTalk()
    {
        if (fCurStepDuration > 0f)
        {
            fCurStepDuration -= Time.deltaTime;
            if (fCurStepDuration <= 0f)
            {
                fCurStepDuration = TALK_GUIDE_DURATION;
                iCurrPage++;
                if ((iCurrPage >= iMaxPage))
                {
                    // Zero stops the countdown so the page is not turned again.
                    fCurStepDuration = 0;
                    iCurrPage--;
                    FinishCurrSubStep(iStroyIndex);
                    return;
                }
            }
        }
        if(Input.GetMouseButtonDown(0))
        {
            Vector2 mousePos = Input.mousePosition;
            mousePos.y = Screen.height - mousePos.y;
            if (guideRes.rects[13].Contains(mousePos) ||
                guideRes.rects[15].Contains(mousePos) ||
                guideRes.rects[17].Contains(mousePos))
            {
                iCurrPage++;
                if ((iCurrPage >= iMaxPage))
                {
                    iCurrPage--;
                    FinishCurrSubStep(iStroyIndex);
                    return;
                }
            }
            if (guideRes.rects[12].Contains(mousePos))
            {
                FinishTalkGuide();
            }
        }
    }
    #endregion
    #endregion

    #region 绘制剧情
    /// <summary>
    /// Draws four invisible buttons over the mask rectangles so that clicks outside
    /// canReciveInputRect are consumed. This happens only while a story runs and the mode is
    /// neither ERotation nor EOpenUI.
    /// </summary>
    public void DrawMarskWindow()
    {
        if (!isDoingStroy || uiType == GuideType.ERotation
            || uiType == GuideType.EOpenUI)
            return;

        GUI.Button(windowLeft, string.Empty, GUIStyle.none);
        GUI.Button(windowRight, string.Empty, GUIStyle.none);
        GUI.Button(windowTop, string.Empty, GUIStyle.none);
        GUI.Button(windowButtom, string.Empty, GUIStyle.none);
    }

    /// <summary>
    /// Nothing is drawn unless a story runs and the current UI step has passed its start delay.
    /// </summary>
    public void Draw()
    {
        if (!isDoingStroy)
            return;
        ShowWindow();
    }

    private void ShowWindow()
    {
        if (uiStep == null || !uiStep.isStart)
            return;

        switch (uiType)
        {
            case GuideType.ETalk:
                DrawTalk();
                break;
            case GuideType.EClickUIArea:
                DrawClickUIArea();
                break;
            case GuideType.EMoveUIArea:
                DrawMoveUIArea();
                break;
            case GuideType.EGetSkill:
                DrawGetSkill();
                break;
        }
    }

    #region click ui step
    void DrawClickUIArea()
    {
        #region UI左上角覆盖点击的图片
        // GUI.matrix is saved because ScaleAroundPivot changes it; restoring it after each scaled
        // part keeps the scaling from leaking into later GUI drawing.
        Matrix4x4 backupMatrix = GUI.matrix;
        GUIUtility.ScaleAroundPivot(new Vector2(fClickBgScale, fClickBgScale), clickBgPivot);
        GUI.DrawTexture(clickRect, clickBgTex);
        GUI.matrix = backupMatrix;
        #endregion
        #region 特效
        // The exit button and flag share the flag pulse scale.
        GUIUtility.ScaleAroundPivot(new Vector2(fFlagScale, fFlagScale), clickFlagPivot);
        #region Left Top Exit Tag
        if (fCurStepDuration <= 0f)
        {
            GUI.DrawTexture(exitFlagRect, guideRes.images[21]);
            GUI.Label(exitTagRect, "退出", CommonText.str20middleStyles[10]);
        }
        #endregion
        GUI.DrawTexture(clickFlagRect, guideRes.images[9]);
        GUI.matrix = backupMatrix;

        // The tag and its background are drawn unscaled.
        if (strTag != string.Empty)
        {
            GUI.DrawTexture(tagBgRect, guideRes.images[10]);
            GUI.Label(tagRect, strTag, CommonText.str26middleStyles[10]);
        }
        #endregion
    }
    #endregion

    #region move ui step
    /// <summary>
    /// Draws both drag areas with the step's background texture, then the tag and, once the
    /// countdown is over, the exit button. The marker is drawn last, so it sits on top.
    /// </summary>
    void DrawMoveUIArea()
    {
        GUI.DrawTexture(start_Pos, clickBgTex);
        GUI.DrawTexture(end_Pos, clickBgTex);
        if (strTag != string.Empty)
        {
            GUI.DrawTexture(tagBgRect, guideRes.images[10]);
            GUI.Label(tagRect, strTag, CommonText.str26middleStyles[10]);
        }
        #region Left Top Exit Tag
        if (fCurStepDuration <= 0f)
        {
            GUI.DrawTexture(exitFlagRect, guideRes.images[21]);
            GUI.Label(exitTagRect, "退出", CommonText.str20middleStyles[10]);
        }
        #endregion
        GUI.DrawTexture(currPos, guideRes.images[9]);
    }
    #endregion

    /// <summary>
    /// Draws the dialogue box, then picks a layout. A speaker whose name contains 将星 uses rects 4,
    /// 2 and 5 for name, portrait and text. Other speakers with a portrait use rects 16, 19 and 18.
    /// Without a portrait, a gray placeholder is drawn and rects 6 and 5 are used. The skip label
    /// shows the page seconds left, truncated toward zero.
    /// </summary>
    void DrawTalk()
    {
        GUI.DrawTexture(guideRes.rects[20], guideRes.images[20]);
        Graphics.DrawTexture10PixBorder(guideRes.rects[1], guideRes.images[1]);
        if (currTalker.strName.Contains("将星"))
        {
            GUI.Label(guideRes.rects[4], currTalker.strName, CommonText.str30leftStyles[4]);//名字

            if (currTalker.photo)//头像
            {
                GUI.DrawTexture(guideRes.rects[2], currTalker.photo);
            }

            GUI.Label(guideRes.rects[5], strCurrContents[iCurrPage], CommonText.str26upperleftStyles[10]);//文本
        }
        else
        {
            if (currTalker.photo != null)
            {
                GUI.DrawTexture(guideRes.rects[16], currTalker.photo);
                GUI.Label(guideRes.rects[19], currTalker.strName, CommonText.str30rightStyles[4]);//名字
                GUI.Label(guideRes.rects[18], strCurrContents[iCurrPage], CommonText.str26upperleftStyles[10]);//文本
            }
            else
            {
                Graphics.DrawGrayTexture(guideRes.rects[2], guideRes.images[2]);
                GUI.Label(guideRes.rects[6], currTalker.strName, CommonText.str30rightStyles[4]);//名字
                GUI.Label(guideRes.rects[5], strCurrContents[iCurrPage], CommonText.str26upperleftStyles[10]);//文本
            }
        }

        GUI.Label(guideRes.rects[12], string.Format("跳过>>>..{0}", (int)fCurStepDuration), CommonText.str26rightStyles[0]);//跳过,point时间
    }

    /// <summary>
    /// Draws each flying skill icon at its current rect, then the tag.
    /// </summary>
    void DrawGetSkill()
    {
        if (skillCurrRect == null || skillCurrRect.Length <= 0)
            return;

        for (int i = 0; i < skillCurrRect.Length; i++)
        {
            GUI.DrawTexture(skillCurrRect[i], skillTex[i]);
        }

        if (strTag != string.Empty)
        {
            GUI.DrawTexture(tagBgRect, guideRes.images[10]);
            GUI.Label(tagRect, strTag, CommonText.str26middleStyles[10]);
        }
    }
    #endregion
    #region 执行step
    //展开每个剧情的脚本数据，正式执行剧情动作
    public void DisplayStroy()
    {
        // Takes the next non-empty group, numbers its sub-steps by position and starts all of
        // them; null and empty groups are skipped. When no group is left the story ends, so a
        // story finishes here after its last group.
        while (currAllSteps.Count > 0)
        {
            currStep = currAllSteps.Dequeue();
            if (currStep == null || currStep.Count < 1)
                continue;
            isCurrStepFinish = false;
            for (int i = 0; i < currStep.Count; i++)
            {
                if (currStep[i] == null)
                    continue;
                // iIndex is how FinishCurrSubStep and the UI code point back at this sub-step.
                currStep[i].iIndex = i;
                DoStep(currStep[i]);
            }
            return;
        }
        if (currAllSteps.Count <= 0)
            ExitStroyMode();
    }
    //检测这个表示是否执行完毕
    private void CheckStepState()
    {
        // Scans the sub-steps in order and stops at the first unfinished one. If it is not waiting
        // on its start delay and is a click, get-skill, drag or ERotation step, it sets the
        // current mode. Only when every sub-step is finished does the next group start.
        isCurrStepFinish = true;

        foreach (GuideSubStep step in currStep)
        {
            isCurrStepFinish = isCurrStepFinish && step.isFinish;
            if (!step.isFinish)
            {
                if (!step.isStartDelay)//开始延迟的状态下，不处理下一条step
                {
                    if (step.type == GuideType.EClickUIArea
                        || step.type == GuideType.EGetSkill
                        || step.type == GuideType.EMoveUIArea
                        || step.type == GuideType.ERotation)
                        uiType = step.type;
                }
                break;
            }
        }
        if (isCurrStepFinish)
        {
            uiType = GuideType.ERotation;
            DisplayStroy();//执行下一个
        }
    }
    //检测ui步骤是否有interation的ui，有则隐藏战斗ui
    public bool HideFightGUI()
    {
        // The fight GUI is hidden only while a talk step is shown.
        return uiType == GuideType.ETalk;
    }
    //检测ui步骤是否需要截取输入，有则只执行此ui相关输入
    Rect canReciveInputRect;
    /// <summary>
    /// Other UI asks this before reacting to a click, and outside a story everything passes. Talk
    /// mode always blocks, and a click in the dialogue rect finishes the talk sub-step. Click mode
    /// passes only the click inside the target that finishes the step, needing two clicks within
    /// 0.3 s when the tag contains 双击. Drag mode passes clicks inside the drag area, and other
    /// modes pass everything.
    /// </summary>
    public bool CanTriggerUiEvent()
    {
        if (!isDoingStroy)
        {
            return true;
        }
        Vector2 mousePos = Input.mousePosition;
        mousePos.y = Screen.height - mousePos.y;
        switch (uiType)
        {
            case GuideType.ERotation:
                break;
            case GuideType.ETalk:
                if (canReciveInputRect.Contains(mousePos))
                {
                    FinishCurrSubStep(iStroyIndex);
                    return false;
                }
                return false;
            case GuideType.EClickUIArea:
                if (canReciveInputRect.Contains(mousePos))
                {
                    if (isDoubleClick)
                    {
                        if (Time.realtimeSinceStartup - lastClickTime <= 0.3)
                        {
                            FinishCurrSubStep(uiStep.iIndex);
                            return true;
                        }
                        // A first click, or one that comes too late, only records the time for the
                        // next.
                        lastClickTime = Time.realtimeSinceStartup;
                    }
                    else
                    {
                        FinishCurrSubStep(uiStep.iIndex);
                        return true;
                    }
                }
                return false;
            case GuideType.EMoveUIArea:
                if (canReciveInputRect.Contains(mousePos))
                {
                    return true;
                }
                return false;
        }

        return true;
    }
    //针对每个step执行具体动作
    private void DoStep(GuideSubStep step)
    {
        // Starts one sub-step; a positive start delay leaves isStart to Update. The actor is
        // looked up among the story's actors. Change-player, get-pet, get-skill and ERotation
        // steps, and every step of actor -1, run here and become uiStep. Other steps go to the
        // actor's MilitaryState, or to the current player's state for a local actor with no scene
        // object. A step whose actor is not in the list does nothing here.
        if (step == null)
            return;
        // Each step resets the mode; only the special branch sets it again.
        uiType = GuideType.ERotation;
        if (step.fStartDelay > 0)
        {
            step.fDelay = step.fStartDelay;
            step.isStartDelay = true;
            step.isStart = false;
        }
        else
        {
            step.isStart = true;
        }

        foreach (GuideActor actor in currActors)
        {
            if (actor.iActorId == step.iActor)
            {
                if (step.type == GuideType.EChangePlayer//游戏暂停剧情片段不能使用的step
                    || step.type == GuideType.EGetPet
                    || step.type == GuideType.EGetSkill
                    || step.type == GuideType.ERotation
                    || step.iActor == -1)
                {
                    uiType = step.type;
                    switch (step.type)
                    {
                        case GuideType.EChangePlayer:
                             // Changing the controlled player completes at once.
                             Control.playerManager.ChangeControlPlayerById(step.iTargetId);
                            FinishCurrSubStep(step.iIndex);
                             break;
                        case GuideType.ECameraFollow:
                            break;
                        case GuideType.EGetPet:
                            InitGetPetStep(step);
                            break;
                        case GuideType.ETalk:
                            InitTalkStep(step, actor);
                            break;
                        case GuideType.EOpenUI:
                            IGUI gui = Control.guiManager.GetGUIFromID(step.iGUI, step.strTalk, step.iIndex);
                            if (gui != null)//打开界面通知剧情执行管理器，关闭界面通知剧情执行管理器（界面的share层可以）
                                Control.guiManager.OpenGUI(gui);
                            else
                                FinishCurrSubStep(step.iIndex);
                             break;
                        case GuideType.EMoveUIArea:
                             InitMoveUIStep(step);
                             break;
                        case GuideType.EClickUIArea:
                             InitClickUIStep(step);
                             break;
                        case GuideType.EGetSkill:
                             InitGetSkillStep(step);
                             break;
                    }
                    uiStep = step;
                    return;
                }
                else
                {
                    MilitaryState state = Control.actorManager.FindActorScript(step.iActor);
                    if (state == null)
                    {
                        if (PlayerManager.IsLocalActor(step.iActor))
                        {
                            PlayerManager.CurrControlPlayerState.DisplayStroyStep(ref step);
                            return;
                        }
                        else
                        {
                            // An actor that is neither in the scene nor local cannot play its
                            // step, so the sub-step at iStroyIndex is finished instead.
                            FinishCurrSubStep(iStroyIndex);
                            return;
                        }
                    }
                    state.DisplayStroyStep(ref step);
                }
                break;
            }
        }
    }
    //执行剧情的时候，触摸屏幕时，立即完成剧情的对话步骤
    private bool isGamePause;
    /// <summary>
    /// Scans the current group from iStroyIndex, marking ERotation sub-steps finished, and runs
    /// DoStep on the first sub-step of any other type. If the group holds none, the scan continues
    /// in the next group from index 0; with no groups left, the story ends.
    /// </summary>
    public void FinishTalkGuide()
    {
        bool meet = false;
        while (currStep != null)
        {
            bool isRoot = true;
            for (int i = iStroyIndex; i < currStep.Count; i++)
            {
                if (currStep[i].type == GuideType.ERotation)
                    currStep[i].isFinish = true;
                else
                {
                    iStroyIndex = i;
                    isRoot = false;
                    break;
                }
            }
            if (isRoot)
            {
                if (currAllSteps.Count > 0)
                {
                    iStroyIndex = 0;
                    currStep = currAllSteps.Dequeue();
                }
                else
                {
                    meet = true;
                    break;
                }
            }
            else
            {
                break;
            }
        }
        // InitTalkStep disabled game input; it is restored before either branch.
        Control.inputManager.IsEnable = true;
        if (meet)
        {
            ExitStroyMode();
        }
        else
        {
            DoStep(currStep[iStroyIndex]);
        }
    }
    //外部结束某个step的接口
    public void FinishCurrSubStep(int index)
    {
        // Out-of-range indexes and a missing group are ignored, as is a sub-step already counting
        // its end delay, so repeated calls cannot restart that delay. With a positive end delay,
        // Update finishes the sub-step later; otherwise it finishes now and CheckStepState may
        // advance the story.
        if (index < 0 || currStep == null || currStep.Count <= index)
            return;
        if (currStep[index] == null || currStep[index].isEndDelay)
            return;
        if (currStep[index].fEndDelay > 0)
        {
            currStep[index].isEndDelay = true;
            currStep[index].fDelay = currStep[index].fEndDelay;
        }
        else
        {
            currStep[index].isFinish = true;
            if (currStep[index].type == GuideType.ERotation)
                Control.inputManager.IsEnable = true;
            CheckStepState();
        }
    }

    /// <summary>
    /// Sets up a talk: blocks game input, limits clicks to the dialogue rect, and splits the text
    /// into pages. Pages are found by measuring growing substrings with the text style against the
    /// width of rect 5.
    /// </summary>
    private void InitTalkStep(GuideSubStep step, GuideActor talker)
    {
        Control.inputManager.IsEnable = false;

        uiType = GuideType.ETalk;
        //可以接收的输入型控制区域
        canReciveInputRect = guideRes.rects[1];
        InitMarskWindow();

        strCurrContents.Clear();
        iMaxPage = 0;

        currTalker = talker;
        strContent = step.strTalk;
        iStroyIndex = step.iIndex;

        int temp = 0;
        int current = 0;
        float h = guideRes.rects[5].height;
        // When the slice from current up to temp reaches the box height, the text up to two
        // characters before temp becomes a page, and the next page starts there. With current 0
        // and overflow at temp 42, characters 0 to 39 form page one and page two begins at 40.
        for (; temp < strContent.Length; temp++)
        {
            string str = strContent.Substring(current, temp - current);
            float realHeight = CommonText.str26middleStyles[10].CalcHeight(new GUIContent(str), guideRes.rects[5].width);
            if (realHeight >= h)
            {
                strCurrContents.Add(strContent.Substring(current, temp - 2 - current));
                current = temp - 2;
                iMaxPage++;
            }
        }

        // Whatever follows the last break is always added as the final page, so even empty text
        // gives one page.
        strCurrContents.Add(strContent.Substring(current, temp - current));
        iMaxPage++;
        iCurrPage = 0;
        // The first page stays up for TALK_GUIDE_DURATION seconds.
        fCurStepDuration = TALK_GUIDE_DURATION;
    }
    /// <summary>
    /// Sets up a click step from the sub-step's scaled rects: tag, highlighted click area, pulsing
    /// flag and exit button. Input is then limited to the click area, and the exit button appears
    /// after UI_GUIDE_DURATION seconds.
    /// </summary>
    private void InitClickUIStep(GuideSubStep step)
    {
        tagRect = step.clickTagRect;
        strTag = step.strTag;
        clickRect = step.clickRect;

        // Catch steps aim at the current catch pet, first asking it to refresh its position; with
        // no pet the step ends at once.
        if (strTag.Contains("捕捉"))
        {
            if (PetForCatch.currPetForCatch == null)
            {
                // remove this step directly
                FinishCurrSubStep(step.iIndex);
                return;
            }
            else
            {
                PetForCatch.currPetForCatch.EnforceChangePos();
                clickRect = PetForCatch.currPetForCatch.CatchRect;
                tagRect.x = clickRect.x + clickRect.width;
                tagRect.y = clickRect.y + (clickRect.height - tagRect.height) * 0.5f;
            }
        }

        tagBgRect = tagRect;
        tagBgRect.x -= 20;
        tagBgRect.y -= 20;
        tagBgRect.width += 40;
        tagBgRect.height += 40;

        // The flag takes the size of rect 8, with its top-left corner at the click area's centre.
        clickFlagRect.width = guideRes.rects[8].width;
        clickFlagRect.height = guideRes.rects[8].height;
        clickFlagRect.x = clickRect.x + clickRect.width * 0.5f;
        clickFlagRect.y = clickRect.y + clickRect.height * 0.5f;

        // The exit button is placed from the flag position using the layout rects 9 and 21: x adds
        // rects[9].x - rects[21].x, and y adds rects[21].y - rects[9].y.
        exitFlagRect = guideRes.rects[21];
        exitFlagRect.x = clickFlagRect.x + guideRes.rects[9].x - guideRes.rects[21].x;
        exitFlagRect.y = clickFlagRect.y - guideRes.rects[9].y + guideRes.rects[21].y;
        exitTagRect = guideRes.rects[22];
        exitTagRect.x = clickFlagRect.x + guideRes.rects[9].x - guideRes.rects[21].x;
        exitTagRect.y = clickFlagRect.y - guideRes.rects[9].y + guideRes.rects[21].y;
        // If the exit label would reach the bottom edge, both exit parts are pinned to the bottom
        // of the screen, just right of the flag.
        if (exitTagRect.y >= Screen.height - exitFlagRect.height)
        {
            exitFlagRect.y = Screen.height - exitFlagRect.height;
            exitFlagRect.x = clickFlagRect.x + clickFlagRect.width;
            exitTagRect.y = Screen.height - exitTagRect.height;
            exitTagRect.x = clickFlagRect.x + clickFlagRect.width;
        }

        fFlagScaleStartTime = Time.time;
        clickBgPivot = new Vector2(clickRect.x + clickRect.width * 0.5f, clickRect.y + clickRect.height * 0.5f);
        clickFlagPivot = new Vector2(clickFlagRect.x + clickFlagRect.width * 0.5f, clickFlagRect.y + clickFlagRect.height * 0.5f);
        // The flag starts enlarged at 1.5 until the pulse in UpdateClickUIArea takes over.
        fFlagScale = 1.5f;
        // A tag containing 双击 requires a double click in CanTriggerUiEvent.
        isDoubleClick = strTag.Contains("双击");
        lastClickTime = Time.time;

        // iGUI 1 picks background image 7; any other value picks image 14.
        if (step.iGUI == 1)
        {
            clickBgTex = guideRes.images[7];
        }
        else
        {
            clickBgTex = guideRes.images[14];
        }

        canReciveInputRect = clickRect;

        fCurStepDuration = UI_GUIDE_DURATION;
        InitMarskWindow();
    }
    private bool isDoubleClick;
    private float lastClickTime;
    /// <summary>
    /// Sets up a drag step: start_Pos is the sub-step's click rect, and end_Pos is built from its
    /// start_move and end_move read as x, y, width and height. The marker demonstrates the drag
    /// from centre to centre, and input is limited to the box from start_Pos's top-left to
    /// end_Pos's bottom-right.
    /// </summary>
    private void InitMoveUIStep(GuideSubStep step)
    {  
        tagRect = step.clickTagRect;
        tagBgRect = tagRect;
        tagBgRect.x -= 20;
        tagBgRect.y -= 20;
        tagBgRect.width += 40;
        tagBgRect.height += 40;
        strTag = step.strTag;
        iMoveCount = step.iMoveCount;

        currPos = new Rect();
        currPos.width = guideRes.rects[8].width;
        currPos.height = guideRes.rects[8].height;
        start_Pos = step.clickRect;
        end_Pos = new Rect();
        end_Pos.x = step.start_move.x;
        end_Pos.y = step.start_move.y;
        end_Pos.width = step.end_move.x;
        end_Pos.height = step.end_move.y;//类型复用

        start_move = new Vector2(start_Pos.x + start_Pos.width * 0.5f, start_Pos.y + start_Pos.height * 0.5f);
        end_move = new Vector2(end_Pos.x + end_Pos.width * 0.5f, end_Pos.y + end_Pos.height * 0.5f);
        currPos.x = start_move.x;
        currPos.y = start_move.y;
        autoMove = true;

        exitFlagRect = guideRes.rects[21];
        exitFlagRect.x = start_Pos.x + guideRes.rects[9].x - guideRes.rects[21].x;
        exitFlagRect.y = start_Pos.y - guideRes.rects[9].y + guideRes.rects[21].y;
        exitTagRect = guideRes.rects[22];
        exitTagRect.x = start_Pos.x + guideRes.rects[9].x - guideRes.rects[21].x;
        exitTagRect.y = start_Pos.y - guideRes.rects[9].y + guideRes.rects[21].y;
        // For example, start_Pos at (100, 100, 80, 80) and end_Pos at (500, 300, 80, 80) give an
        // input rect of (100, 100, 480, 280).
        canReciveInputRect = new Rect(start_Pos.x, start_Pos.y, end_Pos.x 
            + end_Pos.width - start_Pos.x, 
            end_Pos.height + end_Pos.y - start_Pos.y);
        if (step.iGUI == 1)
        {
            clickBgTex = guideRes.images[7];
        }
        else
        {
            clickBgTex = guideRes.images[14];
        }
        // fSpeed is the number of seconds one sweep takes: centres 300 px apart horizontally and
        // 200 px vertically with fSpeed 2 give 150 and 100 px per second. Zero or less leaves the
        // marker at the end with no speed.
        if (step.fSpeed > 0)
        {
            Vector2 spped_2 = end_move - start_move;
            uiSpeed = new Vector2(spped_2.x / step.fSpeed, spped_2.y / step.fSpeed);//s = v * t;
        }
        else
{
            uiSpeed = Vector2.zero;
            currPos.x = end_move.x;
            currPos.y = end_move.y;  
        }

        fCurStepDuration = UI_GUIDE_DURATION;
        InitMarskWindow();
    }

    private List<int> toGetSkill;
    /// <summary>
    /// strTalk lists grants as actorId,skillId pairs joined by '|'. Skills for actor -1 or for the
    /// controlled player are collected for the flying-icon animation. Other actors receive theirs
    /// at once, and malformed pairs are skipped.
    /// </summary>
    private void InitGetSkillStep(GuideSubStep step)
    {
        string[] skills = step.strTalk.Split(new char[] { '|' });
        if (skills == null || skills.Length <= 0)
            return;
        toGetSkill = new List<int>();
        for (int i = 0; i < skills.Length; i++)
        {
            try
            {
                string[] vals = skills[i].Split(new char[] { ',' });
                if (vals == null || vals.Length < 2)
                    continue;

                int actorId = int.Parse(vals[0]);
                int skillId = int.Parse(vals[1]);

                if (actorId == -1 || actorId == PlayerManager.CurrControlPlayer.iActorId)
                {
                    toGetSkill.Add(skillId);
                }
                else
                {
                    Control.playerManager.HandleGetSkill(actorId, skillId);
                }
            }
            catch (System.Exception) { }
        }
        // With a positive fSpeed, each icon flies from the screen centre to its skill slot in
        // fSpeed seconds, and UpdateGetSkill grants the skill on arrival. Icons whose quick-skill
        // item has iState 0 or more start already at the slot. Otherwise, all skills are granted
        // now and the step ends.
        if (step.fSpeed > 0)
        {
            strTag = step.strTag;
            tagRect = step.clickTagRect;
            tagBgRect = tagRect;
            tagBgRect.x -= 20;
            tagBgRect.y -= 20;
            tagBgRect.width += 40;
            tagBgRect.height += 40;

            skillStartRect = new Rect[toGetSkill.Count];
            skillEndRect = new Rect[toGetSkill.Count];
            skillTex = new Texture2D[toGetSkill.Count];
            skillCurrRect = new Rect[toGetSkill.Count];
            skillUiSpeed = new Vector2[toGetSkill.Count];

            for (int i = 0; i < toGetSkill.Count; i++)
            {
                skillTex[i] = PlayerManager.CurrQuickSkillItems[toGetSkill[i]].texPicture;
                skillEndRect[i] = Control.fightGUI.GetSkillRect(toGetSkill[i]);
                skillStartRect[i] = new Rect();
                skillStartRect[i].width = skillEndRect[i].width;
                skillStartRect[i].height = skillEndRect[i].height;
                skillStartRect[i].x = (Screen.width - skillStartRect[i].width) * 0.5f;
                skillStartRect[i].y = (Screen.height - skillStartRect[i].height) * 0.5f;
                skillCurrRect[i] = skillStartRect[i];
                Vector2 speed_2 = new Vector2(skillEndRect[i].x - skillStartRect[i].x, skillEndRect[i].y - skillStartRect[i].y);
                skillUiSpeed[i] = new Vector2(speed_2.x / step.fSpeed, speed_2.y / step.fSpeed);//s = v * t;
                
                if (PlayerManager.CurrQuickSkillItems[toGetSkill[i]].iState >= 0)
                {
                    skillCurrRect[i] = skillEndRect[i];
                }
            }
            autoMove = true;
        }
        else
        {
            foreach (int skill in toGetSkill)
                Control.playerManager.HandleGetSkill(PlayerManager.CurrControlPlayer.iActorId, skill);
            FinishCurrSubStep(step.iIndex);
        }
    }
    /// <summary>
    /// strTalk lists pets separated by '|', and the first comma field of each entry is the pet id
    /// passed to PetGUI.SetHadPet. Unparsable entries are skipped, and then the step finishes.
    /// </summary>
    private void InitGetPetStep(GuideSubStep step)
    {
        string[] pets = step.strTalk.Split(new char[] { '|' });
        if (pets == null || pets.Length <= 0)
            return;
        for (int i = 0; i < pets.Length; i++)
        {
            try
            {
                string[] vals = pets[i].Split(new char[] { ',' });
                if (vals == null || vals.Length < 1)
                    continue;
                int petId = int.Parse(vals[0]);
                PetGUI.SetHadPet(petId, 0, true, true);

            }
            catch (System.Exception) { }
        }
        FinishCurrSubStep(step.iIndex);
    }
    //4个'挡板'控制输入漏出的区域
    private void InitMarskWindow()
    {
        // Covers everything outside canReciveInputRect with four rectangles. On a 1280x720 screen
        // with a rect at (100, 200, 300, 100): left is (0, 0, 100, 720), right (400, 0, 880, 720),
        // top (100, 0, 300, 200) and bottom (100, 300, 300, 420).
        windowLeft = new Rect(0, 0, canReciveInputRect.x, Screen.height);
        windowRight = new Rect(canReciveInputRect.x + canReciveInputRect.width, 0, Screen.width - canReciveInputRect.width - canReciveInputRect.x, Screen.height);
        windowTop = new Rect(canReciveInputRect.x, 0, canReciveInputRect.width, canReciveInputRect.y);
        windowButtom = new Rect(canReciveInputRect.x, canReciveInputRect.y + canReciveInputRect.height, canReciveInputRect.width, Screen.height - canReciveInputRect.y - canReciveInputRect.height);
    }
    #endregion
}
