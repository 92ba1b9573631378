/*
 * The EventTimer subclasses do their work in OnTimeUp: resetting the stamina timer, autosaving
 * outside instances, resetting a monster, returning the camera to the player and ending slow
 * motion. The IGUIEvent question classes answer a confirm dialog. On OK they close windows and
 * open the next one, change scene or quit; on cancel most only close the dialog. BornInfo,
 * AttackData and BaseMonster hold data. AttackData also builds a caster's BulletEffect, working
 * out each effect's two values from the caster's stats with the static ComputeEffectValue formula
 * table.
 */
using UnityEngine;

/// <summary>
/// 自动恢复体力定时器
/// </summary>
public class AutoRecTiliTimer : EventTimer
{
    public AutoRecTiliTimer(int endTime, bool isRemove = false)
        : base(endTime, isRemove)
    {
        // The end time is also written to FightGUI.timeTili, and isDonnotDel is set on the base
        // timer.
        FightGUI.timeTili = endTime;
        isDonnotDel = true;
    }

    public override void OnTimeUp()
    {
        // Expiry does no work itself; it sets endTime back to Record.REC_TILI_TIME, and what
        // happens next is up to EventTimer.
        this.endTime = Record.REC_TILI_TIME;
    }
}
/// <summary>
/// 自动保存数据定时器
/// </summary>
public class AutoSaveDataTimer : EventTimer
{
    public AutoSaveDataTimer(int endTime, bool isRemove)
        : base(endTime, isRemove)
    {
        isDonnotDel = true;
    }

    public override void OnTimeUp()
    {
        // Saving is skipped while the player is inside an instance.
        if (!PlayerManager.IsInFuben)
        {
            Control.playerManager.SaveAllPlayerData();
        }
    }
}
/// <summary>
/// 召唤怪物定时器
/// </summary>
public class BornMonsterTimer : EventTimer
{
    public int iMonsterID;

    public BornMonsterTimer(int endTime, bool isRemove, int monster)
        : base(endTime, isRemove)
    {
        iMonsterID = monster;
    }

    public override void OnTimeUp()
    {
        // Resets the monster whose id was given at construction.
        Control.monsterManager.ResetMonster(iMonsterID);
    }
}
/// <summary>
/// 购买体力询问
/// </summary>
public class BuyTiliQuestion : IGUIEvent
{
    public BuyTiliQuestion()
    {

    }

    public void ProcessOK()
    {
        // Closes the question before opening the store window.
        Control.guiManager.CloseGUI();
        Control.guiManager.OpenGUI(new StoreGUI(2, false));
    }

    public void ProcessCancel()
    {
        Control.guiManager.CloseGUI();
    }
}
/// <summary>
/// 摄像机看向定时器
/// </summary>
public class CameraLookTimer : EventTimer
{
    private float lastDis;

    public CameraLookTimer(int endTime, bool isRemove, Transform lookAt, float dis)
        : base(endTime, isRemove)
    {
        if (lookAt != null)
        {
            // The current distance is saved before the camera moves, so OnTimeUp can restore it
            // when the camera returns to the player.
            lastDis = Control.sceneManager.GetCameraDist();
            Control.sceneManager.SetCamera(lookAt, dis, lookAt.position);
            Control.sceneManager.SetTargetFlag(true);
        }
    }

    public override void OnTimeUp()
    {
        // The camera goes back to the controlled player at the saved distance, and the target flag
        // is cleared.
        Control.sceneManager.SetCamera(PlayerManager.CurrControlPlayerTrans, lastDis, PlayerManager.CurrControlPlayerTrans.position);
        Control.sceneManager.SetTargetFlag(false);
    }
}
/// <summary>
/// 副本重置询问
/// </summary>
public class FubenResetQuestion : IGUIEvent
{
    public FubenResetQuestion()
    {

    }

    public void ProcessOK()
    {
        // Only a limit fight with a selected entry costs gold; other scenes restart straight away.
        if (SceneManager.sceneData.iBigType == ESceneType.ELimiFight && LimitPromoteGUI.CurLimiFight != null)
        {
            // With too little gold, a tip is shown and the store opened, and the method returns
            // without restarting.
            if (PlayerManager.currRecord.iGold < LimitPromoteGUI.CurLimiFight.iGold)
            {
                Control.guiManager.OpenGUI(new TipsInfoGUI(ETipsType.BUY_MONEY, ETipsMode.YES, "金币不足，不能进入极限副本"));
                Control.guiManager.OpenGUI(new StoreGUI(1, false));
                return;
            }
            // The entry fee is taken and the limit-fight task counter is raised by one before the
            // scene reloads.
            Control.playerManager.ModifyMoney(-LimitPromoteGUI.CurLimiFight.iGold, false, true, "进入极限副本", EFriendlyType.IsInMaterialIntro);
            SuccessGUI.SetCurrentTaskNum(ETaskType.ELimiFight, 1, false);
        }
        // Reloads the current scene id and resets the fight timer to zero.
        Control.sceneManager.LoginScene(SceneManager.sceneData.iSceneID);
        Control.fightGUI.fFightTime = 0;
    }

    public void ProcessCancel()
    {
        Control.guiManager.CloseGUI();
    }
}
/// <summary>
/// 副本慢动作定时器
/// </summary>
public class FubenSlowMotionTimer : EventTimer
{
    public FubenSlowMotionTimer(int endTime, bool isRemove)
        : base(endTime, isRemove)
    {
        // Game time runs at 12% of real time until OnTimeUp; the start is stored as real time
        // because scaled time is slowed.
        Time.timeScale = 0.12f;
        SceneManager.isSlowMotion = true;
        SceneManager.fSlowMotionStartTime = Time.realtimeSinceStartup;
    }

    public override void OnTimeUp()
    {
        Time.timeScale = 1;
        SceneManager.isSlowMotion = false;
        SceneManager.fSlowMotionStartTime = Time.realtimeSinceStartup;
        // After a finished instance the countdown is 5 s when a catchable pet exists, and that pet
        // is also moved; otherwise it is 3 s.
        if (SceneManager.hadFinishFuben)
        {
            Control.sceneManager.IsOpenPay((int)ESceneType.ELimiFight, GuideManager.isDoingStroy);
            if (PetForCatch.currPetForCatch != null)
            {
                Control.fightGUI.FubenCountDownTime = 5f;
                PetForCatch.currPetForCatch.EnforceChangePos();
            }
            else
            {
                Control.fightGUI.FubenCountDownTime = 3f;
            }
        }
    }
}
public class IsIntoStoreQuestion : IGUIEvent
{
    public IsIntoStoreQuestion()
    {

    }

    public void ProcessOK()
    {
        // Closes the info and combine windows by id rather than the top dialog, then opens the
        // lucky store.
        Control.guiManager.CloseGUI(EGUIWindow.EUI_INFO);
        Control.guiManager.CloseGUI(EGUIWindow.EUI_COMBINEGUI);
        Control.guiManager.OpenGUI(new LuckyStoreGUI());
    }

    public void ProcessCancel()
    {
        Control.guiManager.CloseGUI();
    }
}
public class LimitFightQuestion : IGUIEvent
{
    public LimitFightQuestion()
    {

    }

    public void ProcessOK()
    {
        Control.guiManager.CloseGUI();
        Control.guiManager.OpenGUI(new LimitFightGUI());
    }

    public void ProcessCancel()
    {
        Control.guiManager.CloseGUI();
    }
}

public class StoreQuestion : IGUIEvent
{
    public StoreQuestion()
    {

    }

    public void ProcessOK()
    {
        // Only the info window is closed, on both OK and cancel.
        Control.guiManager.CloseGUI(EGUIWindow.EUI_INFO);
        Control.guiManager.OpenGUI(new PackageGUI(false, -1));
    }

    public void ProcessCancel()
    {
        Control.guiManager.CloseGUI(EGUIWindow.EUI_INFO);
    }
}
/// <summary>
/// 登陆场景询问
/// </summary>
public class LoginSceneQuestion : IGUIEvent
{
    private int iSceneId;

    public LoginSceneQuestion(int scene)
    {
        iSceneId = scene;
    }

    public void ProcessOK()
    {
        Control.sceneManager.LoginScene(iSceneId);
        Control.guiManager.CloseGUI();
    }

    public void ProcessCancel()
    {
        Control.guiManager.CloseGUI();
    }
}
/// <summary>
/// 退出游戏询问
/// </summary>
public class ExitGameQuestion : IGUIEvent
{
    /// <summary>
    /// True from construction until either button is pressed, and readable elsewhere while the exit
    /// question is showing.
    /// </summary>
    public static bool ShowExitQuestion;

    public ExitGameQuestion()
    {
        ShowExitQuestion = true;
    }

    public void ProcessOK()
    {
        ShowExitQuestion = false;
        Control.guiManager.CloseGUI();
        // The flag is cleared and the dialog closed before quitting.
        Control.QuitGame();
    }

    public void ProcessCancel()
    {
        ShowExitQuestion = false;
        Control.guiManager.CloseGUI();
    }
}
/// <summary>
/// 游戏结束提示询问框
/// </summary>
public class GameOverQuestion : IGUIEvent
{
    public GameOverQuestion()
    {

    }

    public void ProcessOK()
    {
        // OK hands off to the player manager's return to the login screen.
        Control.playerManager.BackToLogin();
    }

    public void ProcessCancel()
    {
        Control.guiManager.CloseGUI();
    }
}
/// <summary>
/// 打开商店询问
/// </summary>
public class OpenStoreQuestion : IGUIEvent
{
    public OpenStoreQuestion()
    {

    }

    public void ProcessOK()
    {
        Control.guiManager.CloseGUI();
        Control.guiManager.OpenGUI(new StoreGUI(1, false));
    }

    public void ProcessCancel()
    {
        Control.guiManager.CloseGUI();
    }
}

/// <summary>
/// 出生点信息类
/// </summary>
public class BornInfo
{
    public Vector3 pos = Vector3.zero;
    public Vector3 rot = Vector3.zero;
    public int camp;
    /// <summary>
    /// The parameterless constructor keeps speed 5, scale 1 and a zero position and rotation.
    /// </summary>
    public float speed = 5f;
    public float scale = 1f;
    public string ai_file;

    public BornInfo()
    {
    }

    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="pos">出生点的世界坐标</param>
    /// <param name="rot">出生点的初始旋转角度</param>
    /// <param name="camp">出生点的初始阵营类型</param>
    /// <param name="speed">出生点角色的默认速度系数</param>
    /// <param name="scale">出生点角色的默认缩放大小</param>
    public BornInfo(Vector3 pos, Vector3 rot, int camp, float speed, float scale, string ai_file)
    {
        this.pos = pos;
        this.rot = rot;
        this.camp = camp;
        this.speed = speed;
        this.scale = scale;
        this.ai_file = ai_file;
    }
}

/// <summary>
/// 攻击数据类
/// </summary>
public class AttackData
{
    public int iSkillId;
    public int iCastId;
    public EActorType castType;
    public CampType castCamp;
    public Skill currSkill;
    public Vector3 goalPos;
    public MilitaryState targetScript;
    public int iActionIndex;
    public float click_valid_time;
    public int iEquipPos;
    public float fColdTime;
    public byte bigType;//技能类型
    public float fAttackRange;
    public ETargetType hitType;
    public bool isTargetInAttackRange;
    public BulletEffect bulletEffect;
    public bool canBeInterrupt;

    public AttackData()
    { }

    public AttackData(Military military, SkillData skill, CampType camp)
    {
        // A null skill leaves every default. A skill the manager cannot resolve still sets the
        // ids, cooldown, camp and interrupt flag, but no range or bullet effect.
        if (skill == null)
        {
            return;
        }
        currSkill = Control.skillManager.GetSkill(skill);
        iSkillId = skill.iSkillId;
        fColdTime = skill.fColdTime;
        iCastId = military.iActorId;
        castType = military.iBigType;
        castCamp = camp;
        this.canBeInterrupt = skill.canBeInterrupt;
        if (currSkill == null)
        {
            return;
        }
        fAttackRange = currSkill.attack_dis;
        bigType = skill.bigType;
        hitType = skill.hitType;
        // The bullet carries up to three effects with their chances, and each effect's two values
        // are worked out from the caster below.
        bulletEffect = new BulletEffect();
        bulletEffect.firEffect = Control.skillManager.GetEffect(skill.iFirEffect);
        bulletEffect.secEffect = Control.skillManager.GetEffect(skill.iSecEffect);
        bulletEffect.thrEffect = Control.skillManager.GetEffect(skill.iThrEffect);
        bulletEffect.fFirEffectPro = skill.fFirEffectPro;
        bulletEffect.fSecEffectPro = skill.fSecEffectPro;
        bulletEffect.fThrEffectPro = skill.fThrEffectPro;
        //计算公式
        ComputeEffectValue(bulletEffect.firEffect, military, ref bulletEffect.fFirEffectFirAffectValue, ref bulletEffect.fFirEffectSecAffectValue);
        ComputeEffectValue(bulletEffect.secEffect, military, ref bulletEffect.fSecEffectFirAffectValue, ref bulletEffect.fSecEffectSecAffectValue);
        ComputeEffectValue(bulletEffect.thrEffect, military, ref bulletEffect.fThrEffectFirAffectValue, ref bulletEffect.fThrEffectSecAffectValue);
        bulletEffect.skillType = skill.bigType;
        // The caster's crit and damage ranges are copied into the bullet as they are at this
        // moment.
        bulletEffect.fCastCritRatio = military.fCritRatio;
        bulletEffect.fCastSkCritRatio = military.fSkCritRatio;
        bulletEffect.fCastMinCritRange = military.fMinCritHurtRange;
        bulletEffect.fCastMaxCritRange = military.fMaxCritHurtRange;
        bulletEffect.fCastMinHurtRange = military.fMinHurtRange;
        bulletEffect.fCastMaxHurtRange = military.fMaxHurtRange;
        bulletEffect.fCastSkMinCritHurtRange = military.fSkMinCritHurtRange;
        bulletEffect.fCastSkMaxCritHurtRange = military.fSkMaxCritHurtRange;
        bulletEffect.fCastSkMinHurtRange = military.fSkMinHurtRange;
        bulletEffect.fCastSkMaxHurtRange = military.fSkMaxHurtRange;
        bulletEffect.iCastRole = military.iActorId;
        bulletEffect.castType = military.iBigType;
        // Equipment extra damage and extra effects are added only when the caster is the currently
        // controlled player; the value arrays match the number of extra effects.
        if (military.iActorId == PlayerManager.CurrControlPlayer.iActorId)
        {
            bulletEffect.fExtraHurt = PlayerManager.CurrControlPlayer.EquipmentAffect(EEffectType.EExtraHurt);
            bulletEffect.extraEffect = PlayerManager.CurrControlPlayer.EquipmentAffect();
            if (bulletEffect.extraEffect != null)
            {
                bulletEffect.fExtraEffectFirAffectValue = new float[bulletEffect.extraEffect.Length];
                bulletEffect.fExtraEffectSecAffectValue = new float[bulletEffect.extraEffect.Length];
                for (int i = 0; i < bulletEffect.extraEffect.Length; i++)
                {
                    ComputeEffectValue(bulletEffect.extraEffect[i], military, ref bulletEffect.fExtraEffectFirAffectValue[i], ref bulletEffect.fExtraEffectSecAffectValue[i]);
                }
            }
        }
        // iActionIndex points at the action just before the first click-triggered one, searching
        // from the second action. E.g. actions [A, B(click), C] give 0 and B's click_valid_time;
        // with no click action it stays -1.
        iActionIndex = -1;//初始脚本的位置
        if (currSkill.actions != null && currSkill.actions.Count > 1)
        {
            for (int i = 1; i < currSkill.actions.Count; i++)
            {
                if (currSkill.actions[i].triger_mode == ActionTriggerMode.Click)
                {
                    iActionIndex = i - 1;
                    click_valid_time = currSkill.actions[i].click_valid_time;
                    break;
                }
            }
        }

    }

    protected void ComputeEffectValue(Effect ef, Military military, ref float firvalue, ref float secvalue)
    {
        // A null effect leaves both values as they were, so fresh array entries stay 0.
        if (ef == null)
        {
            return;
        }
        firvalue = ComputeEffectValue((int)ef.firFormula, ef.fFirCardinal, ef.fFirVariable, military);
        secvalue = ComputeEffectValue((int)ef.secFormula, ef.fSecCardinal, ef.fSecVariable, military);
    }

    public static float ComputeEffectValue(int formula, float bas, float change, Military militaryData)
    {
        // Formulas n and n+10, for n from 1 to 7, read the same caster stat, and the result is
        // base plus change times that stat. E.g. formula 5 with base 10, change 0.5 and attack 200
        // gives 110. Any other formula returns 0 and ignores the base.
        switch (formula)
        {
            case 1:
            case 11:
                return bas + change * militaryData.iCurrHP;
            case 2:
            case 12:
                return bas + change * militaryData.fRecoveryHP;
            case 3:
            case 13:
                return bas + change * militaryData.iMaxHP;
            case 4:
            case 14:
                return bas + change * militaryData.fDefense;
            case 5:
            case 15:
                return bas + change * militaryData.iAttack;
            case 6:
            case 16:
                return bas + change * militaryData.fCritRatio;
            case 7:
            case 17:
                return bas + change * militaryData.fMoveSpeed;
            default://默认不加减
                return 0;
        }
    }
}

/// <summary>
/// 基类怪物
/// </summary>
public class BaseMonster
{
    /// <summary>
    /// Holds monster stats and settings as public fields, with no logic of its own.
    /// </summary>
    public int iMonster;
    public int iType;
    public byte iMidType;//中类型
    public int iMinType;//小类型
    public string strName;
    public string strIcon;
    public string strModel;
    public int iLevel;
    public bool isHaveSlowMotion;

    public int iCamp;
    public int iMaxHP;
    public float fRecoveryHP;
    public float fRecoveryTime;
    public int iAttack;
    public float fAttInterval;
    public float fMoveSpeed;
    public float fDefense;
    public float fCritRatio;
    public float fMinCritHurtRange;
    public float fMaxCritHurtRange;
    public float fMinHurtRange;
    public float fMaxHurtRange;

    public float fAlert;//警戒范围
    public float fChase;//追踪范围

    public int iGold;
    public float fProbGold;

    public int iExp;

    public string strAiScript;
    public string strDrop;
    public int iDrop;
    public int[] iEvent;
    public string strDes;
    //大将技能
    public int iFirSkill;
    public int iSecSkill;
    public int iThiSkill;
    public int iFouSkill;
    public int iFifSkill;
    public int iSixSkill;
    public int iSevSkill;
    public float fScale;//怪物缩放
    public float fVisualScale;

    public int iBlindVisual;//怪物不可见buff的id
    public string strBornAction;
    public int iBornVisual;
    public Color skilColor;
    public float fRadius;
    public float fChaseSpeed;//追击的移动速度
    public int iMatrType;
    public int iDieType;
    public int iDieVisual;
    public float fDieDist;
}
