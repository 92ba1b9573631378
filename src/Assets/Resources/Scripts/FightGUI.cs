/*
 * Draws and handles input for the game's HUD in two modes, chosen by PlayerManager.IsInFuben.
 * Outside a dungeon it shows the main-scene menu (gold, tili, ad and shop buttons, a pulsing
 * button, touch areas that move the centred character). Inside one it shows HP and experience
 * bars, five skill buttons, partner strips, a medicine button and the next-role portrait. Update
 * and FubenUpdate run the per-frame timers and button input, and Draw paints the IMGUI pass. All
 * clicks go through GUIEvent, which filters them and then opens other GUIs or triggers actions.
 * Cooldowns live in nested SkillMark objects whose material masks icons. Init, called by the
 * constructor, must run before anything else.
 */
using UnityEngine;
/// <summary>
/// 战斗中的界面
/// </summary>
public class FightGUI : MonoBehaviour
{
    const int MAX_PARTNER = 5;
    /// <summary>
    /// Hint text shown after a locked skill is tapped; GUIEvent builds it and Draw paints it only
    /// while showGetSkillDes is true.
    /// </summary>
    string strGetSkill = string.Empty;
    bool showGetSkillDes;		//是否显示获取技能的描述
    /// <summary>
    /// Seconds the locked-skill hint stays up; FubenUpdate counts fShowGetSkillTime down from this
    /// value and hides the hint once it drops below zero.
    /// </summary>
    const float SHOW_GET_SKILL_TIME = 0.5f;
    float fShowGetSkillTime;
    /// <summary>
    /// Holds the show, focus and filterEvent flags read by Draw and GUIEvent.
    /// </summary>
    GuiData gdata;	//资源数据
    /// <summary>
    /// guiRes supplies the in-dungeon layout and mainRes the main-scene layout; every index used
    /// with them is a slot in that resource's rect and image tables, so a layout change means
    /// changing the indexes.
    /// </summary>
    GUIResource guiRes;
    GUIResource mainRes;
    GUIStyle pauseStyle;
    Rect mainRect;

    /// <summary>
    /// 队友的信息
    /// </summary>
    GUIStyle memberClickStyle;	//队友切换控件
    /// <summary>
    /// One rect per partner slot; Init copies a single template rect into each entry and shifts it
    /// sideways by the slot spacing.
    /// </summary>
    Rect[] memberIconRects;
    Rect[] memberHpRects;
    Rect[] memberHpBGRects;
    Rect[] memberAIRects;
    Rect[] memberAIBGRects;


    #region 以前的收费
    /// <summary>
    /// 技能按钮
    /// </summary>
    int clickSkillLevel;			//技能达到等级
    /// <summary>
    /// Index of the clicked skill slot (0 to 4), not a skill table id; GUIEvent uses it to index
    /// CurrQuickSkillItems and to call DischargeSkill.
    /// </summary>
    int clickSkillID;				//技能ID
    Texture2D texSkillCool;			//技能冷却图片
    Button[] skill_buttons;			//1-5技能按钮
    Rect[] skillButtonRects;
    Rect[] skillIconRects;

    /// <summary>
    /// One cooldown mark per skill slot; a null entry means that slot has no cooldown running and
    /// can be used.
    /// </summary>
    SkillMark[] skillMarks;		//技能冷却
    /// <summary>
    /// Only its material is used, to mask every skill icon while EnabeAttack is false.
    /// </summary>
    SkillMark enableAttackMark;	//无法战斗遮罩
    /// <summary>
    /// Elapsed dungeon seconds, or -1 when not counting; FubenUpdate adds frame time to it until
    /// the dungeon is finished, and the value is handed to FubenAwardGUI.
    /// </summary>
    public float fFightTime = -1;//副本战斗时间
    /// <summary>
    /// Its id is passed to PayGiftBagGUI when the COMMON_CROSSPAYQUIT button is pressed.
    /// </summary>
    public static StoreData pai;//玻璃门数据

    /// <summary>
    /// When false, DrawSkillAndOperateButton draws all five slots masked and skips the normal
    /// per-slot state.
    /// </summary>
    public bool EnabeAttack = true;			//真正的镜头拉动，无法战斗的时候为假
    #endregion

    /// <summary>
    /// Set through IsDeathWarning; while true, DrawFightUI flashes deathWarning over the whole
    /// screen.
    /// </summary>
    bool isCloseToDeath;		//濒死状态
    Texture2D deathWarning;		//濒死状态

    /// <summary>
    /// battleNumber is only freed or cleared here; doubleNumber is created lazily by the first hit,
    /// crit or slot-0 skill and drawn every frame once it exists.
    /// </summary>
    BattleNumberMsg battleNumber;  //战斗数值消息
    DoubleHitNumberMsg doubleNumber;
    /// <summary>
    /// Seconds left before the dungeon closes; any positive value means the countdown is running
    /// and its label is drawn.
    /// </summary>
    float fFubenCountDownTime; //副本下计时
    #region 医疗药剂
    /// <summary>
    /// Medicine button; FubenUpdate reads its clicks and DrawMedicineBtn paints it.
    /// </summary>
    Button medicineButton_1;  //药剂按钮	 不需要药的情况
    Rect[] medicineBtnRects;

    /// <summary>
    /// Cooldown masks for the HP and MP potions, created on first use by ColdMedicine;
    /// coldChangePlayerMarks only lends its material to the role-change portrait.
    /// </summary>
    SkillMark coldHPMarks;
    SkillMark coldMPMarks;
    SkillMark coldChangePlayerMarks;

    /// <summary>
    /// Entry 0 holds the rect for the HP potion stack count.
    /// </summary>
    Rect[] medicineNumRects;  //药剂数
    /// <summary>
    /// Index into PlayerManager.partners, not the packed drawing slot; DrawPartnerHP stores it
    /// before raising a partner event, and GUIEvent bounds-checks it before use.
    /// </summary>
    int iClickPartnerIndex;   //点击的宠物
    Texture2D hpMedicineTex;  //生命血瓶贴图

    #endregion

    #region 镜头拉近拉远
    //方向按钮
    Rect touchRect;
    /// <summary>
    /// Side touch areas in the main scene; left selects character index 1 and right index 0 via
    /// clickModel.
    /// </summary>
    Rect leftRect;
    Rect rightRect;
    /// <summary>
    /// Index of the character standing at the centre spawn point in the main scene; static, so
    /// every instance shares it.
    /// </summary>
    public static int iMiddle;
    /// <summary>
    /// Target centre index picked by a side touch; GUIDE_SCREEN applies it only when it differs
    /// from iMiddle.
    /// </summary>
    int clickModel;
    /// <summary>
    /// Icons and ids for the two ad buttons in the main scene and the PayGiftBagGUI each one opens.
    /// </summary>
    public static PayUIData pay1;
    public static PayUIData pay2;

    #endregion

    /// <summary>
    /// Gates both the pause button and skill use in GUIEvent.
    /// </summary>
    public static bool isCanPause = true;
    public static int ReliveNum = 3;
    Texture2D nextRolePhoto;
    /// <summary>
    /// Seconds until the next automatic tili refill; Update counts it down while tili is below
    /// Record.MAX_TILI.
    /// </summary>
    public static float timeTili;

    #region 福利
    /// <summary>
    /// currPivot is the centre of mainRes rect 15, and currScale pulses between about fMinScale and
    /// 1 at fSpeed per second; isShrinking gives the direction.
    /// </summary>
    Vector2 currPivot;
    Vector2 currScale;
    public float fSpeed = 0.25f;
    public float fMinScale = 0.8f;
    bool isShrinking;
    /// <summary>
    /// Whether the achievement button gets its rotating highlight; Init decides this once.
    /// </summary>
    public static bool isShowSuceess;
    #endregion
    /// <summary>
    /// The constructor builds every rect, button and mark through Init, so all other members can
    /// rely on them existing.
    /// </summary>
    public FightGUI()
    {
        Init();
    }
    public static Texture2D petHeadImage;
    /// <summary>
    /// Passing true loads the shared static pet head texture and false unloads and nulls it, so
    /// calls must be paired and nothing should draw petHeadImage after an unload.
    /// </summary>
    public static void LoadPetHeadImageTexture(bool load)
    {
        if (load)
        {
            petHeadImage = (Texture2D)Resources.Load("UI/Pet", typeof(Texture2D));
        }
        else
        {
            Resources.UnloadAsset(petHeadImage);
            petHeadImage = null;
        }
    }


    /// <summary>
    /// Draw and DrawBossHP return at once while isShow is false, so Open and Close show and hide
    /// the whole HUD.
    /// </summary>
    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        gdata.isShow = false;
    }

    /// <summary>
    /// Builds every layout rect, button, style, texture and cooldown mark from the two GUIResource
    /// tables. Resource indexes are hard-wired to slots, so their order matters.
    /// </summary>
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.x = 0;
        gdata.y = 0;
        gdata.width = Screen.width;
        gdata.height = Screen.height;
        gdata.id = 52;
        guiRes = new GUIResource("FightGUI");
        mainRes = new GUIResource("MainGUI");
        mainRect = new Rect(0, 0, Screen.width, Screen.height);
        iMiddle = 0;

        #region touch
        // Touch rects come from the main-scene layout because they are only tested outside
        // dungeons.
        touchRect = mainRes.rects[23];
        leftRect = mainRes.rects[21];
        rightRect = mainRes.rects[36];
        #endregion

        #region 技能
        // Slot order does not follow resource order: slot 0 uses rect 28, slot 1 rect 27, and so
        // on. Skill button rects pair with these by slot index.
        skillIconRects = new Rect[5];
        skillIconRects[0] = guiRes.rects[28];
        skillIconRects[1] = guiRes.rects[27];
        skillIconRects[2] = guiRes.rects[31];
        skillIconRects[3] = guiRes.rects[34];
        skillIconRects[4] = guiRes.rects[32];

        skillButtonRects = new Rect[5];
        skillButtonRects[0] = guiRes.rects[64];
        skillButtonRects[1] = guiRes.rects[66];
        skillButtonRects[2] = guiRes.rects[65];
        skillButtonRects[3] = guiRes.rects[67];
        skillButtonRects[4] = guiRes.rects[68];

        // Slot 0 gets the common texture for both states plus an extra true argument; slots 1 to 4
        // and the medicine button share the skill textures.
        Texture2D normalButtonTex = (Texture2D)Resources.Load("UI/common_down1", typeof(Texture2D));
        Texture2D nullTex = (Texture2D)Resources.Load("UI/", typeof(Texture2D));
        Texture2D attack_normalButtonTex = (Texture2D)Resources.Load("UI/skill_down1", typeof(Texture2D));
        Texture2D attack_keydownButtonTex = (Texture2D)Resources.Load("UI/skill_down", typeof(Texture2D));
        skill_buttons = new Button[5];
        skill_buttons[0] = new Button(0, normalButtonTex, normalButtonTex, true);
        skill_buttons[1] = new Button(0, attack_normalButtonTex, attack_keydownButtonTex);
        skill_buttons[2] = new Button(0, attack_normalButtonTex, attack_keydownButtonTex);
        skill_buttons[3] = new Button(0, attack_normalButtonTex, attack_keydownButtonTex);
        skill_buttons[4] = new Button(0, attack_normalButtonTex, attack_keydownButtonTex);
        medicineButton_1 = new Button(0, attack_normalButtonTex, attack_keydownButtonTex);

        medicineBtnRects = new Rect[1];
        medicineBtnRects[0] = guiRes.rects[21];

        medicineNumRects = new Rect[2];
        medicineNumRects[0] = guiRes.rects[24];
        // Nulling these locals only drops the method's own references; the textures handed to the
        // Button constructors are not unloaded here.
        normalButtonTex = null;
        nullTex = null;
        attack_normalButtonTex = null;
        attack_keydownButtonTex = null;
        #endregion
        pauseStyle = new GUIStyle();
        pauseStyle.normal.background = (Texture2D)Resources.Load("UI/zanting", typeof(Texture2D));
        pauseStyle.active.background = (Texture2D)Resources.Load("UI/zantingzhuangtai", typeof(Texture2D));

        #region 队伍的生命条
        memberIconRects = new Rect[5];
        memberHpRects = new Rect[5];
        memberAIRects = new Rect[5];
        memberHpBGRects = new Rect[5];
        memberAIBGRects = new Rect[5];
        // Slot spacing is the x gap between two template rects. For example, if rect 37 sits at
        // x=100 and rect 43 at x=180, slot 2's icon lands at 100 + 2×80 = 260.
        float xSpace = guiRes.rects[43].x - guiRes.rects[37].x;

        // Rect is a struct, so each assignment copies the template and shifting x never alters
        // guiRes.rects itself.
        for (int i = 0; i < memberIconRects.Length; i++)
        {
            memberIconRects[i] = guiRes.rects[37];
            memberHpRects[i] = guiRes.rects[39];
            memberAIRects[i] = guiRes.rects[41];
            memberAIBGRects[i] = guiRes.rects[36];
            memberHpBGRects[i] = guiRes.rects[38];

            memberHpBGRects[i].x += i * xSpace;
            memberAIBGRects[i].x += i * xSpace;
            memberIconRects[i].x += i * xSpace;
            memberHpRects[i].x += i * xSpace;
            memberAIRects[i].x += i * xSpace;
        }
        memberClickStyle = new GUIStyle();
        memberClickStyle.normal.background = (Texture2D)Resources.Load("UI/chongwufub", typeof(Texture2D));
        memberClickStyle.font = CommonFont.commonFont;
        memberClickStyle.fontSize = CommonFont.Size28;
        memberClickStyle.alignment = TextAnchor.MiddleCenter;
        memberClickStyle.active.background = (Texture2D)Resources.Load("UI/chongwufub", typeof(Texture2D));
        #endregion

        #region 跳数字
        texSkillCool = (Texture2D)Resources.Load("UI/sys_lengque_009", typeof(Texture2D));
        #endregion

        #region 濒死警告
        deathWarning = (Texture2D)Resources.Load("UI/sys_fuben_jiaobao", typeof(Texture2D));
        #endregion

        #region 医疗药剂
        hpMedicineTex = (Texture2D)Resources.Load("UI/hongyao", typeof(Texture2D));
        #endregion
        // Constructed with duration 1 so it starts in the cooling state; only its material is
        // used, as a mask.
        coldChangePlayerMarks = new SkillMark(1, 0);
        // All skill entries start null, meaning every slot is ready.
        skillMarks = new SkillMark[5];
        enableAttackMark = new SkillMark(1, 0);

        // The scale starts at 1 with isShrinking false. The first Update therefore grows it
        // slightly, sees x >= 1 and flips to shrinking.
        currScale = new Vector2(1f, 1f);
        currPivot = new Vector2();
        // Pivot is the centre of rect 15, so the pulsing texture scales about its own middle.
        currPivot.x = mainRes.rects[15].x + (mainRes.rects[15].width * 0.5f);
        currPivot.y = mainRes.rects[15].y + (mainRes.rects[15].height * 0.5f);
        // The highlight is on if either SuccessGUI check reports something new or the stored
        // "LoginIsGet" value is -1. It is not recomputed after Init.
        if (SuccessGUI.IsHaveNewGetSuccess() || SuccessGUI.IsHaveNewGet() ||PlayerPrefs.GetInt("LoginIsGet") == -1)
            isShowSuceess = true;
        else
            isShowSuceess = false;
    }

    /// <summary>
    /// Unloads textures that Init loaded and frees the skill buttons and number messages. gdata
    /// becomes null, so Draw and GUIEvent must not run afterwards.
    /// </summary>
    private void Free()
    {
        Resources.UnloadAsset(deathWarning);
        gdata = null;
        skillButtonRects = null;
        Resources.UnloadAsset(pauseStyle.normal.background);
        Resources.UnloadAsset(pauseStyle.active.background);
        Resources.UnloadAsset(memberClickStyle.normal.background);
        Resources.UnloadAsset(memberClickStyle.active.background);
        Resources.UnloadAsset(hpMedicineTex);
        for (int i = 0; i < skill_buttons.Length; i++)
        {
            skill_buttons[i].Free();
            skill_buttons[i] = null;
        }
        Resources.UnloadAsset(texSkillCool);
        texSkillCool = null;
        Resources.UnloadAsset(deathWarning);
        deathWarning = null;
        if (battleNumber != null)
        {
            battleNumber.Free();
        }
        if (doubleNumber != null)
        {
            doubleNumber.Free();
        }
    }

    /// <summary>
    /// Unity calls this message on quit; it is the only caller of Free in this class.
    /// </summary>
    void OnApplicationQuit()
    {
        Free();
    }

    /// <summary>
    /// Runs the tili refill timer in every game state, then returns unless in the game loop.
    /// Outside a dungeon it pulses the scale and tests touch areas only while no other GUI is open;
    /// inside a dungeon it hands off to FubenUpdate.
    /// </summary>
    public void Update()
    {
        if (PlayerManager.currRecord != null)
        {
            // The countdown only advances while tili is below its maximum. The refill branch below
            // fires whenever timeTili has reached zero or less, even at full tili.
            if (timeTili > 0 && Record.MAX_TILI > PlayerManager.currRecord.CurrTili)
            {
                timeTili -= Time.deltaTime;
                Mathf.Clamp(timeTili, 0f, timeTili);
            }
            else if (timeTili <= 0)
            {
                // The old timer is removed before the new one is added so only one
                // AutoRecTiliTimer is registered. The new tili total is saved to PlayerPrefs as
                // "tili_value".
                Control.eventTimerManager.Del(PlayerManager.autoTili);
                PlayerManager.currRecord.ModifyTili(5, false);
                Control.eventTimerManager.Add(PlayerManager.autoTili = new AutoRecTiliTimer(Record.REC_TILI_TIME));
                PlayerPrefs.SetInt("tili_value", PlayerManager.currRecord.CurrTili);
            }

        }
        // Everything below, including touch handling and dungeon timers, is skipped outside
        // STATUS_GAMELOOP.
        if (Control.iGameStatus != Control.STATUS_GAMELOOP) return;
        ///打怪旋转镜头用
        Graphics.UpdateRotateAroundTime();




        if (!PlayerManager.IsInFuben)
        {
            if (!Control.guiManager.IsHaveOpenGUI())
            {
                #region 福利
                // With the defaults fSpeed 0.25 and fMinScale 0.8, shrinking from 1 to 0.8 takes
                // about 0.8 s. The else branch then grows it back and sets isShrinking again once
                // it reaches 1.
                if (currScale.x >= fMinScale && isShrinking)
                {
                    currScale.x -= Time.deltaTime * fSpeed;
                    currScale.y -= Time.deltaTime * fSpeed;
                }
                else
                {
                    currScale.x += Time.deltaTime * fSpeed;
                    currScale.y += Time.deltaTime * fSpeed;
                    isShrinking = false;
                    if (currScale.x >= 1f)
                    {
                        isShrinking = true;
                    }

                }
                #endregion
                // Computed every frame, but only used when a press starts this frame.
                Vector2 clickPos = Control.inputManager.GetTruePosition();

                #region touch 切换视角
                // Rects are tested in order, so if they overlap, touchRect wins over the side
                // arrows.
                if (Control.inputManager.GetMouseButtonDown(0))
                {
                    if (touchRect.Contains(clickPos))
                    {
                        GUIEvent(StaticValue.FIGHT_TOUCH);
                    }
                    else if (leftRect.Contains(clickPos))
                    {
                        // Side arrows are ignored while a story guide is running.
                        if (!GuideManager.isDoingStroy)
                        {
                            clickModel = 1;
                            GUIEvent(StaticValue.GUIDE_SCREEN);
                        }
                    }
                    else if (rightRect.Contains(clickPos))
                    {
                        if (!GuideManager.isDoingStroy)
                        {
                            clickModel = 0;
                            GUIEvent(StaticValue.GUIDE_SCREEN);
                        }
                    }
                }
                #endregion
            }
        }
        else
        {
            FubenUpdate();
        }
    }
    /// <summary>
    /// 视点的切换
    /// </summary>
    public void ShowModel(bool isModel = true)
    {
        if (PlayerManager.CurrPlayers == null)
            return;
        if (!isModel)
        {
            iMiddle = PlayerManager.iCurrPlayerIndex;
        }
        else
        {
            Control.playerManager.SetCurrPlayer(iMiddle);
        }

        for (int i = 0; i < PlayerManager.CurrPlayers.Length; i++)
        {
            if (iMiddle == i && PlayerManager.CurrPlayers[i].model != null)
            {
                PlayerManager.CurrPlayers[i].model.transform.position = Control.sceneManager.allScenesData[MainIntoGUI.MAIN_SCENE].bornPosXY[0];
                PlayerManager.CurrPlayers[i].model.transform.rotation = Quaternion.Euler(Control.sceneManager.allScenesData[MainIntoGUI.MAIN_SCENE].bornDirXY[0]);
            }
            else if (i > iMiddle && i - iMiddle == 1 && PlayerManager.CurrPlayers[i].model != null)
            {
                // Returning here ends the whole loop, so any later players are left where they
                // were.
                if (Control.sceneManager.allScenesData[MainIntoGUI.MAIN_SCENE].bornPosXY.Length < 2) return;// 镜头未调整。
                PlayerManager.CurrPlayers[i].model.transform.position = Control.sceneManager.allScenesData[MainIntoGUI.MAIN_SCENE].bornPosXY[1];
                PlayerManager.CurrPlayers[i].model.transform.rotation = Quaternion.Euler(Control.sceneManager.allScenesData[MainIntoGUI.MAIN_SCENE].bornDirXY[1]);
            }
            else if (i < iMiddle && iMiddle - i == 1 && PlayerManager.CurrPlayers[i].model != null)
            {
                if (Control.sceneManager.allScenesData[MainIntoGUI.MAIN_SCENE].bornPosXY.Length < 3) return;// 镜头未调整。
                PlayerManager.CurrPlayers[i].model.transform.position = Control.sceneManager.allScenesData[MainIntoGUI.MAIN_SCENE].bornPosXY[2];
                PlayerManager.CurrPlayers[i].model.transform.rotation = Quaternion.Euler(Control.sceneManager.allScenesData[MainIntoGUI.MAIN_SCENE].bornDirXY[2]);
            }
        }
    }
    /// <summary>
    /// Reads skill and medicine clicks first, even while paused. Then, unless Control.Pause is set,
    /// it advances cooldown marks (only when no story guide runs) and the hint timer. While a pet
    /// is being caught it stops before the countdown and fight timer.
    /// </summary>
    private void FubenUpdate()
    {
        for (int i = 0; i < skill_buttons.Length; i++)
        {
            // A true return from Button.Update is treated as a press. The skill event is only
            // raised when the slot has no running cooldown, which prevents repeat casts.
            if (skill_buttons[i].Update(skillButtonRects[i]))
            {
                SceneManager.isTouchGUIButton = true;
                if ((skillMarks[i] == null || !skillMarks[i].isColdDown))
                {
                    clickSkillLevel = PlayerManager.CurrQuickSkillItems[i].iState;
                    clickSkillID = i;
                    GUIEvent(StaticValue.FIGHT_USESKILL);
                }

            }
        }
        #region 生命药剂
        if (medicineButton_1.Update(medicineBtnRects[0]))
        {
            SceneManager.isTouchGUIButton = true;
            GUIEvent(StaticValue.FIGHT_MEDICINE);
        }
        #endregion

        #region 双击
        if (doubleNumber != null)
        {
            doubleNumber.Action();
        }
        #endregion
        #region 技能冷却避免重复点击
        // Pausing freezes cooldowns, the hint timer, the dungeon countdown and the fight timer
        // together.
        if (Control.Pause) return;
        if (!GuideManager.isDoingStroy)
        {
            for (int i = 0; i < skillMarks.Length; i++)
            {
                if (skillMarks[i] != null)
                {
                    skillMarks[i].Update();
                }
            }
        }
        #endregion

        if (showGetSkillDes)
        {
            fShowGetSkillTime -= Time.deltaTime;
            if (fShowGetSkillTime < 0)
            {
                showGetSkillDes = false;
            }
        }

        if (PetForCatch.currPetForCatch != null)
            if (PetForCatch.currPetForCatch.IsCatching)
                return;
        #region 副本倒计时
        // The award GUI opens on the frame the value crosses below zero. For example, 0.01 minus a
        // 0.016 s frame gives -0.006 and opens it. After that the value stays negative, so the
        // branch does not re-enter; the FindGUI check also guards against a duplicate.
        if (fFubenCountDownTime > 0)
        {
            fFubenCountDownTime -= Time.deltaTime;
            if (fFubenCountDownTime < 0)
            {//重复判断
                if (Control.guiManager.FindGUI(54) == null)
                {
                    Control.guiManager.OpenGUI(new FubenAwardGUI(fFightTime, SceneManager.sceneData.iSceneID));
                }
            }
        }
        #endregion = 副本倒计时
        // Counts up only after something sets fFightTime to a value other than -1, and stops once
        // the dungeon is marked finished.
        if (fFightTime != -1 && !SceneManager.hadFinishFuben)
        {
            fFightTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Write-only; any positive value starts the countdown that FubenUpdate runs and DrawFightUI
    /// labels.
    /// </summary>
    public float FubenCountDownTime
    {
        set
        {
            fFubenCountDownTime = value;
        }
    }

    /// <summary>
    /// Paints inside a full-screen group. It draws the scene menu or the fight HUD plus the skill
    /// hint, and drops this GUI's focus whenever another GUI is current during a dungeon.
    /// </summary>
    public void Draw()
    {
        if (!gdata.isShow) return;
        if (Control.guideManager.HideFightGUI()) return;
        GUI.BeginGroup(mainRect);

        if (!PlayerManager.IsInFuben)
        {
            DrawSceneUI();
        }
        else
        {
            DrawFightUI();
            if (showGetSkillDes)
            {
                Graphics.DrawTexture10PixBorder(guiRes.rects[60], guiRes.images[60]);
                GUI.Label(guiRes.rects[84], strGetSkill, CommonText.str28middleStyles[10]);
            }
            IGUI openGUI = Control.guiManager.GetCurrentGUI();
            if (openGUI != null)
            {
                SetFoucs(false);
            }
        }
        GUI.EndGroup();
    }

    /// <summary>
    /// Draws nothing while another GUI is open. An ad button click returns mid-draw, so the
    /// remaining controls are skipped for that frame.
    /// </summary>
    private void DrawSceneUI()
    {
        if (Control.guiManager.IsHaveOpenGUI())
        {
            return;
        }
        GUI.DrawTexture(mainRes.rects[2], mainRes.images[2]);
        if (GUI.Button(mainRes.rects[3], string.Empty, CommonStyle.returnButtonStyle))
        {
            GUIEvent(StaticValue.FIGHT_EXIT);
        }//返回
        GUI.DrawTexture(mainRes.rects[4], mainRes.images[4]);
        GUI.DrawTexture(mainRes.rects[5], mainRes.images[5]);
        if (GUI.Button(mainRes.rects[6], string.Empty, CommonStyle.addButtonStyle))
        {
            GUIEvent(StaticValue.COMMON_TILI);
        }//加体力
        GUI.DrawTexture(mainRes.rects[7], mainRes.images[4]);
        if (GUI.Button(mainRes.rects[9], string.Empty, CommonStyle.addButtonStyle))
        {
            GUIEvent(StaticValue.COMMON_TILI_1);
        }//加金币
        GUI.DrawTexture(mainRes.rects[8], mainRes.images[8]);
        // Gold and current/maximum tili; the refill countdown below is shown only while tili is
        // under the maximum.
        GUI.Label(mainRes.rects[10], PlayerManager.currRecord.iGold + "", CommonText.str24middleStyles[5]);
        GUI.Label(mainRes.rects[11], PlayerManager.currRecord.CurrTili + "/" + Record.MAX_TILI, CommonText.str24middleStyles[0]);


        #region 倒计时
        if (Record.MAX_TILI > PlayerManager.currRecord.CurrTili)
        {
            GUI.Label(mainRes.rects[43], string.Format("({0})", Utils.GetTimeFormat(timeTili)), CommonText.str22middleStyles[9]);
        }
        #endregion
        #region 三个广告
        if (pay1 != null)
        {
            if (pay1.icon != null)
            {
                GUI.DrawTexture(mainRes.rects[12], pay1.icon);
                if (GUI.Button(mainRes.rects[12], string.Empty, GUIStyle.none))
                {
                    GUIEvent(StaticValue.COMMON_BUYLIMIT_1);
                    return;
                }
                Graphics.DrawRotateAroundTexture(mainRes.rects[12], CommonTexture.rotateImage2);
            }
            if (pay2.icon != null)
            {
                GUI.DrawTexture(mainRes.rects[13], pay2.icon);
                if (GUI.Button(mainRes.rects[13], string.Empty, GUIStyle.none))
                {
                    GUIEvent(StaticValue.COMMON_BUYLIMIT_2);
                    return;
                }
                Graphics.DrawRotateAroundTexture(mainRes.rects[13], CommonTexture.rotateImage1);
            }
        }
        #endregion
        if (GUI.Button(mainRes.rects[30], string.Empty, CommonStyle.selectFrameCircle))
        {
            GUIEvent(StaticValue.MAIN_LUCKYBOX1);
        }//转转宝箱
        GUI.DrawTexture(mainRes.rects[14], mainRes.images[14]);//玻璃门背景
        if (GUI.Button(mainRes.rects[15], string.Empty, CommonStyle.selectFrameCircle))
        {
            GUIEvent(StaticValue.COMMON_CROSSPAYQUIT);
        }

        #region 玻璃门
        // The matrix is saved and restored so only this texture is scaled. The button at the same
        // rect is drawn before the scaling, so its hit area stays fixed while the picture pulses.
        Matrix4x4 oldMatrix = GUI.matrix;

        GUIUtility.ScaleAroundPivot(currScale, currPivot);
        GUI.DrawTexture(mainRes.rects[15], mainRes.images[15]);
        GUI.matrix = oldMatrix;
        #endregion

        if (PetGUI.isGetNewPet)
        {
            Graphics.DrawRotateAroundTexture(mainRes.rects[31], mainRes.images[29]);
        }
        if (GUI.Button(mainRes.rects[31], string.Empty, CommonStyle.selectFrameCircle))
        {
            GUIEvent(StaticValue.MAIN_PET);
        }//宠物

        GUI.DrawTexture(mainRes.rects[17], mainRes.images[17]);//宠物背景暗一点
        if (GUI.Button(mainRes.rects[32], string.Empty, CommonStyle.selectFrameCircle))
        {
            GUIEvent(StaticValue.MAIN_STORE);
        }//药店

        GUI.DrawTexture(mainRes.rects[18], mainRes.images[18]);
        if (MainIntoGUI.isOpenNewCross)
        {//冲关新开副本时会出现特效
            Graphics.DrawRotateAroundTexture(mainRes.rects[33], mainRes.images[29]);
        }
        if (GUI.Button(mainRes.rects[33], string.Empty, CommonStyle.selectFrameCircle))
        {
            GUIEvent(StaticValue.MAIN_TOCROSS);
        }
        GUI.DrawTexture(mainRes.rects[19], mainRes.images[19]);//荒野背景暗一点
        // GUI.Button runs first so the button is always drawn; the story-guide check only blocks
        // the event.
        if (GUI.Button(mainRes.rects[22], string.Empty, CommonStyle.huangjuangStyle) && !GuideManager.isDoingStroy)
        {
            GUIEvent(StaticValue.MAIN_TO_OTHER);
        }//荒野
        if (GUI.Button(mainRes.rects[35], string.Empty, CommonStyle.selectFrameCircle))
        {
            GUIEvent(StaticValue.COMMON_TO_EXCHANGE);
        }
        GUI.DrawTexture(mainRes.rects[16], mainRes.images[16]);//打折促销背景暗一点额
        if (isShowSuceess)
        {//成就完成时会出现特效
            Graphics.DrawRotateAroundTexture(mainRes.rects[29], mainRes.images[29]);

        }
        if (GUI.Button(mainRes.rects[29], string.Empty, CommonStyle.selectFrameCircle))
        {
            GUIEvent(StaticValue.MAIN_PRESENT);
        }


        GUI.DrawTexture(mainRes.rects[24], mainRes.images[24]);
    }

    /// <summary>
    /// Draws the fight HUD. The pause button is hidden in the guide dungeon or when isCanPause is
    /// false. Pressing it returns early and skips the rest of the HUD for that frame.
    /// </summary>
    private void DrawFightUI()
    {
        GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);
        GUI.DrawTexture(guiRes.rects[6], guiRes.images[6]);

        GUI.Label(guiRes.rects[12], PlayerManager.currRecord.iGold.ToString(), CommonText.str20middleStyles[5]);
        if (SceneManager.sceneData.iSceneID != MainIntoGUI.GUIDE_FUBEN && isCanPause && GUI.Button(guiRes.rects[9], string.Empty, pauseStyle))
        {
            GUIEvent(StaticValue.FIGHT_PAUSE);
            return;
        }
        ///副本倒计时
        if (fFubenCountDownTime > 0)
        {
            // Seconds are truncated for display, so 4.7 s shows as 4.
            GUI.Label(guiRes.rects[69], string.Format("你将在<color={1}>{0}</color>秒后离开该副本!!", (int)fFubenCountDownTime, "blue"), CommonText.str28middleStyles[0]);
        }



        // HP/experience, skills, partners, medicine, role change, death flash and hit numbers are
        // drawn in this order, so later items paint over earlier ones.
        DrawPlayerHPMP();
        DrawSkillAndOperateButton(PlayerManager.CurrQuickSkillItems);

        DrawPartnerHP(PlayerManager.partners);
        #region 医疗药剂    
        DrawMedicineBtn();
        #endregion
        //换角色按钮
        DrawChangeRole(PlayerManager.CurrPlayers);
        if (isCloseToDeath)
        {
            if (deathWarning != null)
            {
                // The warning is visible for the first 300 ms of every system second, giving a
                // flash.
                if (Utils.GetSystemMillisecond() % 1000 < 300)
                    GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), deathWarning);
            }
        }
        if (doubleNumber != null)
        {
            doubleNumber.Draw();
        }

    }

    /// <summary>
    /// The clip group's width is the full bar width times curHP/totalHP, and the texture inside is
    /// drawn at full width so it is cropped rather than stretched. For example, 250 of 1000 shows a
    /// quarter of the bar.
    /// </summary>
    public void DrawBossHP(float curHP, float totalHP, string name)
    {
        if (!gdata.isShow) return;

        GUI.DrawTexture(guiRes.rects[61], guiRes.images[61]);
        GUI.BeginGroup(new Rect(guiRes.rects[62].x, guiRes.rects[62].y, guiRes.rects[62].width * (curHP / totalHP), guiRes.rects[62].height));
        GUI.DrawTexture(new Rect(0f, 0f, guiRes.rects[62].width, guiRes.rects[62].height), guiRes.images[62]);
        GUI.EndGroup();
        GUI.Label(guiRes.rects[63], name, CommonText.str16leftStyles[0]);
    }



    /// <summary>
    /// 显示队伍的HP和被攻击次数
    /// </summary>
    /// <param name="pets">参加战斗的宠物数量</param>
    private void DrawPartnerHP(System.Collections.Generic.List<PartnerState> pets)
    {
        // Draws partners in order, skipping null entries. n counts only drawn partners so slots
        // pack leftwards, while i stays the real partners index for events. Up to five slot rects
        // exist.
        if (pets == null || pets.Count < 1) return;
        int n = 0;

        for (int i = 0; i < pets.Count; i++)
        {
            if (pets[i] == null) continue;

            GUI.DrawTexture(memberHpBGRects[n], guiRes.images[38]);
            float value = 0f;
            // The bar fraction is CurrHp over MaxHp as float, for example 30/120 = 0.25. A zero on
            // either side leaves an empty bar.
            if (pets[i].CurrHp != 0 && pets[i].MaxHp != 0)
                value = pets[i].CurrHp / (float)pets[i].MaxHp;

            GUI.DrawTexture(new Rect(memberHpRects[n].x, memberHpRects[n].y, memberHpRects[n].width * value, memberHpRects[n].height),
                guiRes.images[39]);

            // A dead partner's portrait raises the revive event and is painted gray with a revive
            // caption after the button, so the caption sits on top. A living partner's portrait
            // raises the medicine event.
            if (pets[i].IsDead)
            {
                if (GUI.Button(memberIconRects[n], string.Empty, memberClickStyle))
                {
                    iClickPartnerIndex = i;
                    GUIEvent(StaticValue.TYPE_PARTNER_CLICK_POINT);
                }
                Graphics.DrawGrayTexture(memberIconRects[n], pets[i].TexPhoto);
                Graphics.DrawStrokeTxt(memberIconRects[n],
                    "\n复活", CommonText.str24middleStyles[9], CommonText.str22middleStyles[0]);
            }
            else
            {
                if (GUI.Button(memberIconRects[n], string.Empty, memberClickStyle))
                {
                    iClickPartnerIndex = i;
                    GUIEvent(StaticValue.TYPE_PARTNER_CLICK_MEDICINE);
                }
                if (pets[i].TexPhoto != null)
                {
                    GUI.DrawTexture(memberIconRects[n], pets[i].TexPhoto);
                }
            }
            //AI模式
            GUI.DrawTexture(memberAIBGRects[n], guiRes.images[36]);
            GUI.Label(memberAIRects[n], pets[i].CurrAiType, CommonText.str20middleStyles[0]);
            // An invisible button over the AI label lets a tap cycle that partner's AI type.
            if (GUI.Button(memberAIRects[n], string.Empty, GUIStyle.none))
            {
                iClickPartnerIndex = i;
                GUIEvent(StaticValue.FIGHT_AI);
            }
            n++;
        }
    }



    /// <summary>
    /// Shows the portrait of the next player, wrapping to 0 past the end: with three players and
    /// current index 2, it shows player 0. Nothing is drawn unless that player's script exists.
    /// </summary>
    private void DrawChangeRole(Player[] player)
    {

        if (player == null) return;
        int tmp = PlayerManager.iCurrPlayerIndex;
        if ((++tmp) == player.Length)
        {
            tmp = 0;
        }
        nextRolePhoto = player[tmp].texPhoto;

        if (player[tmp].script != null)
        {

            GUI.DrawTexture(guiRes.rects[25], guiRes.images[25]);
            // A dead next player raises the death-change event, which opens ReliveGUI, instead of
            // the normal switch.
            if (player[tmp].script.IsDead)
            {//待机和死亡的时候不需要冷却
                if (nextRolePhoto != null)
                {
                    GUI.DrawTexture(guiRes.rects[5], nextRolePhoto);
                }
                if (GUI.Button(guiRes.rects[5], string.Empty, GUIStyle.none))
                {
                    GUIEvent(StaticValue.COMMON_PLAYER_CHANGE_DEATH);
                }

            }
            else
            {
                // When switching is not allowed, the portrait is drawn through the cooldown mask.
                // The button's result is discarded, so taps there do nothing.
                if (PlayerManager.CurrControlPlayerState.CanChangePlayer)
                {//速度为零的时候，没有拉动
                    if (nextRolePhoto != null)
                    {
                        GUI.DrawTexture(guiRes.rects[5], nextRolePhoto);
                    }

                    if (GUI.Button(guiRes.rects[5], string.Empty, GUIStyle.none))
                    {
                        GUIEvent(StaticValue.COMMON_PLAYER_CHANGE);
                    }
                }
                else
                {
                    if (nextRolePhoto != null)
                    {
                        UnityEngine.Graphics.DrawTexture(guiRes.rects[5], nextRolePhoto, coldChangePlayerMarks.markMaterial);
                    }
                    GUI.Button(guiRes.rects[5], string.Empty, GUIStyle.none);

                }
            }


        }


    }


    /// <summary>
    /// Shown only while an HP_BUFF exists. When the HP cooldown is running, the potion is drawn
    /// through its mask over the button rect; otherwise it is drawn plainly into rect 23. The stack
    /// count goes on top.
    /// </summary>
    private void DrawMedicineBtn()
    {
        /*	医疗药剂的血药剂显示*/
        if (PropsManager.HP_BUFF != null)
        {
            GUI.DrawTexture(medicineBtnRects[0], guiRes.images[22]);
            if (coldHPMarks != null && coldHPMarks.isColdDown)
            {
                UnityEngine.Graphics.DrawTexture(medicineBtnRects[0], hpMedicineTex, coldHPMarks.markMaterial);
                medicineButton_1.Draw(medicineBtnRects[0], string.Empty);
            }
            else
            {
                GUI.DrawTexture(guiRes.rects[23], hpMedicineTex);
                medicineButton_1.Draw(medicineBtnRects[0], string.Empty);
            }
            GUI.DrawTexture(medicineBtnRects[0], guiRes.images[27]);
            GUI.Label(medicineNumRects[0], PropsManager.HP_BUFF.iCurStack + "", CommonText.str24middleStyles[0]);
        }
    }


    public GuiData GetGUIData()
    {
        return gdata;
    }

    /// <summary>
    /// Returns the constant 1.
    /// </summary>
    public int CurrentClickButton()
    {
        return 1;
    }

    /// <summary>
    /// Runs several checks in order. A non -1 filterEvent drops every other event. The guide
    /// dungeon blocks player changes and screen switching until the change-player guide is done,
    /// and the guide manager can veto any event. The status type and click sound (skipped for skill
    /// use) come before the open-GUI check, so they happen even when the event is then dropped.
    /// </summary>
    public void GUIEvent(int eventType)
    {
        if (gdata.filterEvent != -1 && gdata.filterEvent != eventType) return;
        //新手副本中不能换角色
        if (eventType == StaticValue.COMMON_PLAYER_CHANGE || eventType == StaticValue.GUIDE_SCREEN)
        {
            if (SceneManager.sceneData.iSceneID == MainIntoGUI.GUIDE_FUBEN && !GuideManager.hadGuideChangePlayer)
            {
                return;
            }
        }

        //镜头调整的引导
        if (!Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }
        Control.guiManager.currentGUIStatusType = eventType;
        if (eventType != StaticValue.FIGHT_USESKILL)
        {
            Control.audioManager.PlayUISound("ui/anjian", false);
        }
        if (Control.guiManager.IsHaveOpenGUI()) { return; }

        SceneManager.isTouchGUIButton = true;
        switch (eventType)
        {
            case StaticValue.FIGHT_EXIT:
                DeviceInterface.ExitSDK();
                break;
            case StaticValue.FIGHT_PAUSE:
                Control.guiManager.OpenGUI(new PauseGUI());
                break;
            case StaticValue.MAIN_RSTORE:
                Control.guiManager.OpenGUI(new StoreGUI(1));
                break;
            // A negative level means locked. For -2, each of the two store skills whose role
            // matches the controlled actor opens its own gift offer. Other negative values show
            // the skill's open tag for 0.5 s. Slot 0 also plays the double-hit attack effect
            // before the skill is cast.
            case StaticValue.FIGHT_USESKILL:
                if (!isCanPause)
                {
                    return;
                }
                if (clickSkillLevel < 0)
                {
                    if (clickSkillLevel == -2)//座驾技能
                    {
                        int result = StoreGUI.GetSkillRoleId(StoreGUI.skillFirst, true);
                        if (result == PlayerManager.CurrControlPlayer.iActorId)
                        {
                            Control.guiManager.OpenGUI(new PayGiftBagGUI("战斗界面", StoreGUI.skillFirst.id));
                        }
                        result = StoreGUI.GetSkillRoleId(StoreGUI.skillSecond, true);
                        if (result == PlayerManager.CurrControlPlayer.iActorId)
                        {
                            Control.guiManager.OpenGUI(new PayGiftBagGUI("战斗界面", StoreGUI.skillSecond.id));
                        }
                    }
                    else
                    {
                        strGetSkill = PlayerManager.CurrQuickSkillItems[clickSkillID].strOpenTag + "开启";
                        if (strGetSkill != null && strGetSkill != string.Empty)
                        {
                            showGetSkillDes = true;
                            fShowGetSkillTime = SHOW_GET_SKILL_TIME;
                        }
                    }
                    return;
                }

                if (clickSkillID == 0)
                {
                    if (doubleNumber == null)
                    {//解决会出现中断
                        doubleNumber = new DoubleHitNumberMsg(0, guiRes);
                    }
                    doubleNumber.AttackEffects();
                }
                PlayerManager.CurrControlPlayerState.DischargeSkill(clickSkillID);

                break;
            case StaticValue.MAIN_TOCROSS:
                Control.guiManager.OpenGUI(new MainIntoGUI());
                break;
            // Raised by the player portrait in the fight HUD. It is ignored in the guide dungeon
            // and shows a tip until "first_onecross" is at least 1; after that it opens the
            // package for an owned player or the role viewer otherwise.
            case StaticValue.MAIN_LUCKYBOX:
                if (SceneManager.sceneData.iSceneID == MainIntoGUI.GUIDE_FUBEN)
                {
                    break;
                }
                if (PlayerPrefs.GetInt("first_onecross") < 1)
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI(1, StaticValue.TIPS_MSGBOX, "1-2后再开启该功能"));
                }
                else
                {
                    if (PlayerManager.CurrControlPlayer.iStatus == EPlayerStatus.EHad)
                        Control.guiManager.OpenGUI(new PackageGUI(true));
                    else
                        Control.guiManager.OpenGUI(new RoleShowGUI(PlayerManager.CurrPlayers[iMiddle], true, 0));

                }
                break;
            case StaticValue.MAIN_TO_OTHER:
                Control.guiManager.OpenGUI(new RoleShowGUI(PlayerManager.CurrPlayers[iMiddle], true, 1));
                break;
            case StaticValue.COMMON_TO_EXCHANGE://兑换码
                Control.guiManager.OpenGUI(new ExchangeGUI());
                break;
            case StaticValue.MAIN_LUCKYBOX1:
                Control.guiManager.OpenGUI(new LuckyStoreGUI());
                break;
            case StaticValue.COMMON_CROSSPAYQUIT:
                Control.guiManager.OpenGUI(new PayGiftBagGUI("主界面", pai.id));
                break;
            case StaticValue.MAIN_PRESENT:
                Control.guiManager.OpenGUI(new SuccessGUI(2));
                break;
            case StaticValue.MAIN_PET:
                Control.guiManager.OpenGUI(PetGUI.Instance());
                break;
            case StaticValue.MAIN_STORE:
                Control.guiManager.OpenGUI(new StoreGUI());
                break;
            case StaticValue.COMMON_TILI:
                Control.guiManager.OpenGUI(new StoreGUI(1));
                break;
            case StaticValue.COMMON_TILI_1:
                Control.guiManager.OpenGUI(new StoreGUI(2));
                break;
            case StaticValue.COMMON_BUYLIMIT_1:
                Control.guiManager.OpenGUI(new PayGiftBagGUI("主界面", pay1.id));
                break;
            case StaticValue.COMMON_BUYLIMIT_2:
                Control.guiManager.OpenGUI(new PayGiftBagGUI("主界面", pay2.id));
                break;
            // When UseBuffProp returns false, the HP-full tip is shown instead.
            case StaticValue.FIGHT_MEDICINE://医疗药剂
                if (!Control.propsManager.UseBuffProp(0, PlayerManager.CurrControlPlayerState, 1, true))
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI(1, StaticValue.TIPS_INFO, "当前生命值为最大值!"));
                    return;
                }
                break;
            // With no LP_BUFF stock it opens the revive GUI for the clicked partner; otherwise it
            // tells the player to tap the portrait.
            case StaticValue.FIGHT_PETRELIVE:
                if (PropsManager.LP_BUFF.iCurStack <= 0)
                {
                    Control.guiManager.OpenGUI(new RelivePetGUI(0, PlayerManager.partners[iClickPartnerIndex]));
                    return;
                }
                Control.guiManager.OpenGUI(new TipsInfoGUI(1, StaticValue.TIPS_INFO, "请直接点击宠物头像进行复活!"));
                break;
            case StaticValue.TYPE_PARTNER_CLICK_MEDICINE:
                // Index is checked against the current list because partners may have changed
                // since the click was recorded.
                if (iClickPartnerIndex < PlayerManager.partners.Count && iClickPartnerIndex >= 0)
                {
                    Control.propsManager.UseBuffProp(0, PlayerManager.partners[iClickPartnerIndex], 1, false);
                }
                break;
            case StaticValue.TYPE_PARTNER_CLICK_POINT:
                if (iClickPartnerIndex < PlayerManager.partners.Count && iClickPartnerIndex >= 0)
                {
                    Control.guiManager.OpenGUI(new RelivePetGUI(0, PlayerManager.partners[iClickPartnerIndex]));
                }
                break;
            case StaticValue.FIGHT_AI:
                if (iClickPartnerIndex < PlayerManager.partners.Count && iClickPartnerIndex >= 0)
                {
                    PlayerManager.partners[iClickPartnerIndex].ModifyAiType();
                }
                break;
            // Finds the next player with wrap-around. An unowned one opens a purchase offer, or a
            // tip when pay is closed; an owned one is switched to via
            // ChangeControlPlayerByIndex(-1).
            case StaticValue.COMMON_PLAYER_CHANGE:
                int temp = PlayerManager.iCurrPlayerIndex;
                if ((++temp) == PlayerManager.CurrPlayers.Length)
                {
                    temp = 0;
                }
                if (PlayerManager.CurrPlayers[temp].iStatus == EPlayerStatus.ENot)
                {
                    if (!Config.IsClosePay)
                    {
                        Control.guiManager.OpenGUI(new PayGiftBagGUI("战斗界面", StoreGUI.buyNewRole.id));
                    }
                    else
                    {
                        Control.guiManager.OpenGUI(new TipsInfoGUI(1, StaticValue.TIPS_MSGBOX, "通关1-2后才开启该功能"));
                    }
                }
                else
                {
                    Control.playerManager.ChangeControlPlayerByIndex(-1);
                }
                break;
            case StaticValue.COMMON_PLAYER_CHANGE_DEATH:
                int tempIndex = PlayerManager.iCurrPlayerIndex;
                if ((++tempIndex) == PlayerManager.CurrPlayers.Length)
                {
                    tempIndex = 0;
                }
                Control.guiManager.OpenGUI(new ReliveGUI(tempIndex, true));
                break;
            // An unowned centre character opens the role viewer. An owned one opens the package
            // for iMiddle unless FindGUI(55) already returns one.
            case StaticValue.FIGHT_TOUCH:
                Control.audioManager.PlayUISound("ui/anjian", false);
                if (PlayerManager.CurrPlayers[iMiddle].iStatus == EPlayerStatus.ENot)
                {
                    Control.guiManager.OpenGUI(new RoleShowGUI(PlayerManager.CurrPlayers[iMiddle], false, 0, iMiddle));
                }
                else
                {
                    PackageGUI package = (PackageGUI)Control.guiManager.FindGUI(55);
                    if (package == null)
                    {
                        Control.guiManager.OpenGUI(new PackageGUI(true, iMiddle));
                    }
                }
                break;
            // ShowModel runs only when the chosen index actually changes, so repeated taps on the
            // same side do nothing.
            case StaticValue.GUIDE_SCREEN:
                if (clickModel != iMiddle)
                {
                    iMiddle = clickModel;
                    ShowModel(true);
                }
                break;
        }
    }


    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    /// <summary>
    /// HP and experience bars clip their textures the same way as the boss bar. Casting to float
    /// avoids integer division: for example, 450 of 600 HP fills three quarters.
    /// </summary>
    private void DrawPlayerHPMP()
    {
        GUI.BeginGroup(new Rect(guiRes.rects[57].x, guiRes.rects[57].y, guiRes.rects[57].width * ((float)PlayerManager.CurrControlPlayer.iCurrHP / (float)PlayerManager.CurrControlPlayer.iMaxHP), guiRes.rects[57].height));
        GUI.DrawTexture(new Rect(0f, 0f, guiRes.rects[57].width, guiRes.rects[57].height), guiRes.images[57]);
        GUI.EndGroup();
        GUI.BeginGroup(new Rect(guiRes.rects[58].x, guiRes.rects[58].y, guiRes.rects[58].width * ((float)PlayerManager.CurrControlPlayer.iCurExperience / (float)PlayerManager.CurrControlPlayer.iUpdateExperience), guiRes.rects[58].height));
        GUI.DrawTexture(new Rect(0f, 0f, guiRes.rects[58].width, guiRes.rects[58].height), guiRes.images[58]);
        GUI.EndGroup();

        if (PlayerManager.CurrControlPlayer.texPhoto != null)
        {
            GUI.DrawTexture(guiRes.rects[26], PlayerManager.CurrControlPlayer.texPhoto);
            if (GUI.Button(guiRes.rects[26], string.Empty, GUIStyle.none))
            {
                // Tapping the controlled player's portrait raises MAIN_LUCKYBOX, handled in
                // GUIEvent.
                GUIEvent(StaticValue.MAIN_LUCKYBOX);
            }
        }
        GUI.Label(guiRes.rects[7], string.Format("Lv.<color={1}>{0}</color>", PlayerManager.CurrControlPlayer.Level,
            Utils.ColorToHex(CommonText.textColors[4])), CommonText.str20middleStyles[0]);
    }

    /// <summary>
    /// In the disabled-attack path, items are indexed for all five slots without a length check, so
    /// quickSkillItems needs at least five entries there. Otherwise it stops at the array's end.
    /// </summary>
    private void DrawSkillAndOperateButton(QuickItems[] quickSkillItems)
    {
        if (!EnabeAttack)
        {
            for (int i = 0; i < skillButtonRects.Length; i++)
            {
                skill_buttons[i].Draw(skillButtonRects[i]);
                GUI.DrawTexture(skillIconRects[i], guiRes.images[27]);
                if (quickSkillItems[i].texPicture != null)
                {
                    UnityEngine.Graphics.DrawTexture(skillIconRects[i], quickSkillItems[i].texPicture, enableAttackMark.markMaterial);
                }
            }
            return;
        }


        for (int i = 0; i < skillButtonRects.Length; i++)
        {
            if (i >= quickSkillItems.Length) break;
            // An iState of -1 is drawn with two overlay layers, images 27 and 35, on top of the
            // icon.
            if (quickSkillItems[i].iState == -1)
            {
                skill_buttons[i].Draw(skillButtonRects[i]);
                GUI.DrawTexture(skillIconRects[i], guiRes.images[22]);
                GUI.DrawTexture(skillIconRects[i], quickSkillItems[i].texPicture);
                GUI.DrawTexture(skillIconRects[i], guiRes.images[27]);
                GUI.DrawTexture(skillIconRects[i], guiRes.images[35]);
            }
            else
            {
                GUI.DrawTexture(skillIconRects[i], guiRes.images[22]);
                skill_buttons[i].Draw(skillButtonRects[i]);
                // A cooling slot draws its gray picture through the mark's material, so the
                // shader's progress shows how much cooldown remains.
                if ((skillMarks[i] == null || !skillMarks[i].isColdDown))
                {
                    if (quickSkillItems[i].texPicture != null)
                    {
                        GUI.DrawTexture(skillIconRects[i], quickSkillItems[i].texPicture);
                    }
                }
                else
                {
                    if (quickSkillItems[i].texPicture != null)
                    {
                        UnityEngine.Graphics.DrawTexture(skillIconRects[i], quickSkillItems[i].grayTexPicture, skillMarks[i].markMaterial);
                    }

                }
                GUI.DrawTexture(skillIconRects[i], guiRes.images[27]);
            }
        }
    }
    /// <summary>
    /// A value of -1 clears both number messages. Any other value creates or updates the double-hit
    /// counter, and at 100 or more it also reports progress to the EDoubleHit task.
    /// </summary>
    public void ModifyBattleNumber(int value)
    {
        if (value == -1)
        {
            battleNumber = null;
            doubleNumber = null;
        }
        else
        {
            if (doubleNumber == null)
            {
                doubleNumber = new DoubleHitNumberMsg(value, guiRes);
            }
            else
            {
                doubleNumber.ModifyValue(value);
            }
            if (value >= 100)
            {
                SuccessGUI.SetCurrentTaskNum(ETaskType.EDoubleHit, value);
            }
        }
    }
    /// <summary>
    /// Creates the double-hit message on demand so a crit can be shown before any hit count exists.
    /// </summary>
    public void DrawCritHit()
    {
        if (doubleNumber == null)
        {
            doubleNumber = new DoubleHitNumberMsg(0, guiRes);
        }
        doubleNumber.DrawCritHit();

    }

    public bool IsDeathWarning
    {
        set
        {
            isCloseToDeath = value;
        }
    }

    /// <summary>
    /// A time of zero or less is ignored, and type 3 does nothing. Type 4 drives the MP mark and
    /// type 5 the HP mark; the first use creates a black-tinted mark and later uses restart it.
    /// </summary>
    void ColdMedicine(int iType, float time)
    {
        if (time <= 0) return;
        if (iType == 3)
        {
            return;
        }
        else if (iType == 4)	//蓝药
        {
            if (coldMPMarks == null)
            {
                coldMPMarks = new SkillMark(time, 0);
                coldMPMarks.SetMarkColor(Color.black);
            }
            else
            {
                coldMPMarks.SetColdTime(time);
            }
        }
        else if (iType == 5)	//红药
        {
            if (coldHPMarks == null)
            {
                coldHPMarks = new SkillMark(time, 0);
                coldHPMarks.SetMarkColor(Color.black);
            }
            else
            {
                coldHPMarks.SetColdTime(time);
            }
        }
    }

    /// <summary>
    /// Clearing every mark makes all five slots usable immediately.
    /// </summary>
    public void ResetSkillCold()
    {
        for (int i = 0; i < skillMarks.Length; i++)
        {
            skillMarks[i] = null;
        }
    }
    /// <summary>
    /// Indexes 1 to 4 return their own rect; 0, negatives and out-of-range values all fall back to
    /// slot 0.
    /// </summary>
    public Rect GetSkillRect(int index)
    {
        if (index > 0 && index < skillButtonRects.Length)
        {
            return skillButtonRects[index];
        }
        return skillButtonRects[0];
    }
    /// <summary>
    /// Writes -1/-1 for idle slots, and elapsed seconds plus duration for cooling ones.
    /// ResetSkillColdTime reads this back so cooldowns can carry across.
    /// </summary>
    public void GetSkillSurColdTime(ref QuickItems[] items)
    {
        if (items == null) return;
        for (int i = 0; i < skillMarks.Length; i++)
        {
            if (i >= items.Length) break;
            if (items[i] == null) continue;
            if (skillMarks[i] == null || !skillMarks[i].isColdDown)
            {
                items[i].fProgress = -1;
                items[i].fColdTime = -1;
            }
            else
            {
                items[i].fProgress = skillMarks[i].Progress();
                items[i].fColdTime = skillMarks[i].ColdTime();
            }
        }
    }

    /// <summary>
    /// Restores marks from saved items. A null item or fColdTime of zero or less, including the -1
    /// written above, clears the slot. For example, fColdTime 8 with fProgress 3 resumes with 5 s
    /// left.
    /// </summary>
    public void ResetSkillColdTime(QuickItems[] quick)
    {
        if (quick == null) return;
        for (int i = 0; i < quick.Length; i++)
        {
            if (i >= skillMarks.Length) break;
            if (quick[i] == null || quick[i].fColdTime <= 0)
            {
                skillMarks[i] = null;
            }
            else if (skillMarks[i] == null)
            {
                skillMarks[i] = new SkillMark(quick[i].fColdTime, quick[i].fProgress);
            }
            else
            {
                skillMarks[i].SetColdTime(quick[i].fColdTime, quick[i].fProgress);
            }
        }
    }

    /// <summary>
    /// The duration is scaled by 1 plus the ExtraSkillCold auxiliary value: 10 s with 0.2 becomes
    /// 12 s. An out-of-range pos is ignored.
    /// </summary>
    public void ColdSkill(int pos, float duration)
    {
        if (duration <= 0) return;
        float skillCold = PlayerManager.currRecord.GetAuxiliary(EAuxiliary.ExtraSkillCold);
        duration *= (1 + skillCold);
        if (pos >= 0 && pos < skillMarks.Length)
        {
            if (skillMarks[pos] == null)
            {
                skillMarks[pos] = new SkillMark(duration, 0);
            }
            else
            {
                skillMarks[pos].SetColdTime(duration);
            }
        }
    }




    /// <summary>
    /// Per-slot cooldown timer. fProgress holds elapsed seconds, and the fraction elapsed/duration
    /// is written to the material's _Progress until it reaches 1.
    /// </summary>
    class SkillMark
    {
        float fDuration;
        float fProgress;
        /// <summary>
        /// 冷却开关
        /// </summary>
        public bool isColdDown;
        public Material markMaterial;
        /// <summary>
        /// Original duration from construction, used by Reset to restart the same cooldown.
        /// </summary>
        float fLastColdTime;
        /// <summary>
        /// Each mark creates its own material, so marks can show different progress at once. A
        /// duration of zero or less leaves it idle.
        /// </summary>
        public SkillMark(float duration, float progress = 0)
        {
            fDuration = duration;
            markMaterial = new Material(Shader.Find("TalraLia/UI Effect/CircleMask"));
            if (fDuration > 0)
            {
                isColdDown = true;
                fProgress = progress;
                fLastColdTime = duration;
            }
        }

        /// <summary>
        /// For example, with duration 4, two seconds of updates give _Progress 0.5; at 1 or more
        /// the cooldown ends.
        /// </summary>
        public void Update()
        {
            if (isColdDown)
            {
                fProgress += Time.deltaTime;
                float percent = fProgress / fDuration;
                markMaterial.SetFloat("_Progress", percent);
                if (percent >= 1)
                {
                    isColdDown = false;
                }
            }
        }

        public void SetMarkColor(Color color)
        {
            if (markMaterial != null)
            {
                markMaterial.SetColor("_Color", color);
            }
        }


        /// <summary>
        /// Restarts the cooldown with the given elapsed seconds. _Progress is zeroed immediately
        /// and corrected on the next Update; a duration of zero or less leaves the running state
        /// unchanged.
        /// </summary>
        public void SetColdTime(float duration, float progress = 0)
        {
            fDuration = duration;
            if (fDuration > 0)
            {
                isColdDown = true;
                fProgress = progress;
                markMaterial.SetFloat("_Progress", 0);
            }
        }
        /// <summary>
        /// 进度保存
        /// </summary>
        /// <returns></returns>
        public float Progress()
        {
            // Returns elapsed seconds, not a fraction.
            return fProgress;
        }
        public float ColdTime()
        {
            return fDuration;
        }

        /// <summary>
        /// Restarts from fLastColdTime, but only while a cooldown is running.
        /// </summary>
        public void Reset()
        {
            if (isColdDown)
            {
                SetColdTime(fLastColdTime);
            }
        }
    }
}
