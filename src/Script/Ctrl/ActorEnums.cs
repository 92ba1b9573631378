//角色、状态、战斗属性与剧情的类型

// StateMachine folds values above 10 by /100 (the kind) and IsCanMoveInCurrState by /10 (odd = busy, no move)
public enum EStatus
{
    EBase = 0,
    EStay = EBase,  // idle: IdleStatus has type EBase
    EAttack = 1,
    EMove = 2,
    EHit = 3,
    EGlobal = 4,
    EDie = 5,
    EAction = 7,
    ERotation = 9,
    EPursue = 201,  // AI moves are kinds of EMove
    EWander,
    EFollow,
    EPatrol,
    EDodge,
    EEscape,
    EForhelp,
    EForProtest,
    EDestroy = 6,  // own value: the HitStatus guard (state.CurrState == EDestroy) holds; only monsters reach it
}

public enum EActorType
{
    EPlayer,
    PLAYER = EPlayer,
    EPartner,
    EEvent,
    EViewModel,
    EMonster,  // last: EMonster + small type 1..4 keys the stride data
}

// far apart: BulletTarget.Team takes camps with the same value / 100000 as one team
public enum CampType
{
    Player = 0,
    Monster = 100000,
}

public enum ETargetType
{
    EAllAndSelf,
    EEnemy,
    EFriendAndSelf,
}

// 释放类型（被动，主动）
public enum EReleaseType
{
    ENotRelease,
}

public enum ESkillType2
{
    EVulnerable,
}

// the hit-point attributes are 0..2 (MilitaryState tests < 3)
public enum EMiliAttr
{
    ECurHP,
    EMaxHP,
    ERecHP,
    EAttack,
    EDefense,
    EAttInter,
    EVelocity,
    ECritRatio,
    ECritHurtRange,
    EHurtRange,
    EVelAddition,
    EVelReduction,
}

// the effects of a hit come before EHpUp (Player: type < EHpUp), the equipment ones from EHpUp on
public enum EEffectType
{
    EHurt,
    ECure,
    EHurtBuff,
    ECureBuff,
    EDeBuff,
    EGainBuff,
    EHpUp,
    EExtraHurt,
    EReduceSkillCold,
}

public enum EFormulaType
{
    EBEGIN = 10,  // formulas 1..7 use the caster, 11..17 the target (AttackData.ComputeEffectValue)
}

// Mechanic bits that stop the actor
public enum EMechanicType : byte
{
    EMove = Mechanic.MECHANIC_DINGSHEN,
    EPark = Mechanic.MECHANIC_JIAOXIE,
    EControl = Mechanic.MECHANIC_HUNSHUI,
    EDie = 128,
}

public enum ECombatColor
{
    EGREEN,
    EYELLOW,
    ERED,
}

public enum EDieType
{
    Chain,
}

public enum EBehaviorNodeType
{
    Root,
    Select,
    SelectRandom,
    SelectWeight,
    Sequence,
    SequenceRandom,
    Parallel,
    ParallelAllTrue,
    ParallelWeight,
    Decorate,
    Action,
}

public enum EPlayerStatus
{
    EHad,
    ENotHad,
    ENot = ENotHad,
    ETry,
}

public enum EAuxiliary
{
    ExtraRecHpRatio,
    ExtraBattlePet,
    ExtraDropPro,
    ExtraExpRatio,
    ExtraSkillCold,
}

// negative prop ids of strInitProp, numbered as the reward codes (-1 gold, -3 stamina)
public class EGameAttribute
{
    public const int EGold = -1;
    public const int EStrengthTili = -3;
    public const int ERucksakePackage = -4;
}

public enum EMsgType
{
    ENormal,
    ECombat,
}

// PromptMsg states
public enum EMsgState
{
    Delay = PromptMsg.STATE_DELAY,
    Draw = PromptMsg.STATE_DRAW,
    Free = PromptMsg.STATE_OVER,
    Redo = PromptMsg.STATE_DELAY_END,
}

public enum LifeState
{
    eStart = PromptMsg.STATE_DELAY,
    eShow = PromptMsg.STATE_DRAW,
    eDlete = PromptMsg.STATE_OVER,
    eModify = PromptMsg.STATE_DELAY_END,
    eEnd = PromptMsg.STATE_WAIT,
}

public enum EPosition
{
    EHead,
    ECenter,
    EChest,
    ERightHand,
    ELeftHand,
    ENameCube,
    ENeck,
    ERightFeet,
    ELeftFeet,
    EHeadNub,
}

public enum EAssetType
{
    ENormal,
    ECommon,
}

public enum EEventType
{
    ESignpost,
    EDoor,
    ERelife,
    EConvoy,
    ECollect,
    EOpenBox,
    EBornMonster,
    EPortal,
    EStroy,
    EMonsterWall,
}

public class ESceneType
{
    public const int ELimiFight = 3;  // 限时副本 (MainIntoGUI, PauseGUI)
}

public enum GuideType
{
    ERotation,
    EClickUIArea,
    EMoveUIArea,
    EGetSkill,
    ETalk,
    EOpenUI,
    EChangePlayer,
    EGetPet,
    ECameraFollow,
    EMove,
    EAction,
}

// Statistics.OnMission: 1 begin, 2 completed
public class MissionEvent
{
    public const int BEGIN = 1;
    public const int FINISH = 2;
}
