/*
 * Holds the data types the game passes between its managers. These cover the controllable player
 * with its equipment and quick-bar skills, skill and level rows, local save keys and stamina,
 * scene and spawn data, serializable asset references, store and achievement rows, and the spawn
 * requests that set up a loaded character. Player fills its quick bar through InitSkill, which
 * reads the skill manager and the icon loader, and its equipment effects are rolled at random on
 * every call. Scene hands out spawn points through one shared counter, so GetBornPos must run
 * before GetBornDir for the same actor. The BornSync request subclasses finish a spawn in
 * OnCharacterLoad: they name and tag the loaded object, attach and initialise its state component,
 * and register it with the actor, camera or guide managers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Player : Military
{
    /// <summary>
    /// EQUIP_COUNT sizes both dressEquipment and equipmentVisual, so changing it resizes both
    /// arrays together.
    /// </summary>
    public const int EQUIP_COUNT=4; //装备数量
    /// <summary>
    /// SKILL_COUNT sizes skillItems, and InitSkill ignores any index at or beyond it.
    /// </summary>
    public const int SKILL_COUNT = 5;  //快捷技能个数
    public string strPhoto=string.Empty;
    /// <summary>
    /// Display copies of the combat stats. They change only when ModifyShowData runs, so they can
    /// lag behind the base stats.
    /// </summary>
    public int iShowMaxHP;
    public float fShowRecoveryHP;
    public int iShowAttack;
    public float fShowDefense;
    /// <summary>
    /// Backing field for EuqipTotalScore; writing it directly skips the player manager notification
    /// that the property setter sends.
    /// </summary>
    int iEuqipTotalScore;
    /// <summary>
    /// One entry per equipment slot; the constructor sets every entry to -1.
    /// </summary>
    public int[] dressEquipment;
    public int iCurExperience;  //当前角色等级
    public int iUpdateExperience;  //升到下一级经验需求
    public string strBaseSkinTex;
    public string strSkinTex;  //模型

    public EPlayerStatus iStatus;  //潜能状态
    public byte bGetNeedType;  //道具类型 金币、体力
    public int iGetNeedValue;   //道具值
    public bool isInBattle;
    #region sync
    public bool isControlActor;
    public float fScale;
    public Vector3 dir;
    #endregion
   
    int iLevel;  //角色等级
    /// <summary>
    /// The setter also writes the static PlayerManager.CurrLevel, so that value follows the last
    /// level assigned to any Player instance.
    /// </summary>
    public int Level{
        get {return iLevel;}
        set { iLevel = value;
            PlayerManager.CurrLevel = value;
        }
    }
    //当前快捷栏选择技能
    public QuickItems[] skillItems;
    //装备展示信息
    public EquipmentVisual[] equipmentVisual;
    #region init player data
    public string strInitProp;  //玩家初始化角色属性
    public string strInitEquip;   //初始化玩家装备
    public string strInitScene;  //出生场景及出生位置
    #endregion
    #region Model parameter
    public GameObject model;  //模型
    public Transform trans;
    #endregion

    public PlayerState script;
    #region
    /// <summary>
    /// Allocates the fixed-size slot arrays up front so index-based code never meets a null array;
    /// the skill and visual entries themselves stay null until filled.
    /// </summary>
    public Player()
    {
        dressEquipment = new int[EQUIP_COUNT];
        // The -1 fill is explicit because a new int array starts at 0.
        for (int i = 0; i < dressEquipment.Length; i++)
            dressEquipment[i] = -1;
        skillItems = new QuickItems[SKILL_COUNT];
        equipmentVisual = new EquipmentVisual[EQUIP_COUNT];
        iBigType = EActorType.EPlayer;
        iStatus = EPlayerStatus.ENotHad;
    }
    #endregion
    /// <summary>
    /// Copies the current base stats into the iShow fields; call it after the stats change and
    /// before anything reads the display values.
    /// </summary>
    public void ModifyShowData()
    {
        iShowMaxHP = iMaxHP;
        fShowRecoveryHP = fRecoveryHP;
        fShowDefense = fDefense;
        iShowAttack = iAttack;
    }
    /// <summary>
    /// Builds one quick-bar entry from a comma-separated text "skillId,state[,openTag]". For
    /// example, "1001,0,lv5" gives base and target skill 1001, state 0 and open tag "lv5", while
    /// "1001,0" leaves the tag empty.
    /// </summary>
    public void InitSkill(int index, string skillinfo)
    {
        // A null string or an index past the end leaves the slot unchanged rather than throwing.
        if (index >= skillItems.Length || skillinfo == null)
            return;
        string[] strs = skillinfo.Split(',');
        // Fewer than two fields also returns before the slot is replaced, so any earlier entry at
        // that index survives.
        if (strs.Length < 2)
        {
            return;
        }
        skillItems[index] = new QuickItems();
        // int.Parse and short.Parse throw a FormatException on non-numeric fields, and this method
        // does not catch it.
        skillItems[index].iBaseSkillID = int.Parse(strs[0]);
        // The target starts equal to the base id; GetTargetSkill below receives the entry by ref
        // and can change it.
        skillItems[index].iTargetSkill = int.Parse(strs[0]);
        skillItems[index].iCurrLevel = 0;
        skillItems[index].iState = short.Parse(strs[1]);
        skillItems[index].strOpenTag = string.Empty;
        if(strs.Length > 2)
            skillItems[index].strOpenTag = strs[2];
        // Name, icon and description come only from the skill table; if GetSkillData returns null
        // they stay null, and strIcon is still passed to Resource.GetIcon.
        SkillData skilldata = Control.skillManager.GetSkillData(skillItems[index].iBaseSkillID);
        if (skilldata != null)
        {
            skillItems[index].strName = skilldata.strName;           
            skillItems[index].strIcon = skilldata.strIcon;
            skillItems[index].strDes = skilldata.strDes;
            // A bigType below 2 marks a normal skill, the same test the QuickItems(SkillData)
            // constructor uses.
            skillItems[index].isNormalSkill = skilldata.bigType < 2;
        }
        Control.skillManager.GetTargetSkill(ref skillItems[index]);
        // The 60 by 60 icon and its gray copy are made after GetTargetSkill, so any change it
        // makes to strIcon is picked up.
        skillItems[index].texPicture = Resource.GetIcon(skillItems[index].strIcon, 60, 60, false, false);
        skillItems[index].grayTexPicture = Utils.Color2Gray(skillItems[index].texPicture);
    }
    #region
    /// <summary>
    /// 获取当前装备总评分
    /// </summary>
    public int EuqipTotalScore
    {
        get { return iEuqipTotalScore; }
        // Every assignment, even of an unchanged value, calls ModifyTotalScore on the player
        // manager.
        set {
            iEuqipTotalScore = value;
            Control.playerManager.ModifyTotalScore();
        }
    }

    /// <summary>
    /// 计算装备带来的效果
    /// </summary>
    public Effect[] EquipmentAffect() {
        // Rolls each equipped item on its own. An effect whose type sorts before EHpUp is added
        // when Random.value falls below fEffectPro, so a probability of 0.25 triggers on about a
        // quarter of calls. Each call rolls again, so two calls can return different arrays.
        List<Effect> affects = new List<Effect>();
        if (equipmentVisual != null) {
            foreach (EquipmentVisual equip in equipmentVisual) {
                if (equip != null && equip.effect != null && equip.effect.type < EEffectType.EHpUp) {
                    if (UnityEngine.Random.value<equip.fEffectPro)  {
                        affects.Add(equip.effect);        //触发的技能效果
                    }
                }
            }
        }
        // Returns an empty array, not null, when nothing triggers or equipmentVisual is null.
        return affects.ToArray();
    }

    /// <summary>
    /// 当前装备增加技能强化
    /// </summary>
    public float EquipmentAffect(EEffectType type) {
        // Sums fFirCardinal over the items whose effect matches type, each gated by its own roll
        // using <=. For example, two matching items of 0.1 and 0.2, both with probability 1, give
        // 0.3.
        float total = 0;
        if (equipmentVisual != null) {
            foreach (EquipmentVisual equip in equipmentVisual) {
                if (equip != null && equip.effect != null) {
                    if (equip.effect.type == type) {
                        if (UnityEngine.Random.value <=equip.fEffectPro)
                            total += equip.effect.fFirCardinal;
                    }
                }
            }
            // Negative sums are floored at 0, so a negative cardinal can cancel positive ones but
            // never makes the result negative; 0.2 and -0.5 give 0.
            if (total < 0) total = 0;
        }
        return total;
    }
    #endregion
}
/// <summary>
/// Base stats for one actor at one level; only the attack range, alert range and chase radius have
/// non-zero defaults.
/// </summary>
public class PlayerLevelData
{
    public int iActorId;
    public int iLevel;
    public int iBaseMaxHP;
    public float fBaseMoveSpeed;
    public float fBaseRecoveryHP;
    public float fBaseRecoveryTime;
    public int iBaseAttack;
    public float fBaseDefense;
    public float fBaseCritRatio;
    public float fBaseSkCritRatio;
    public float fBaseMinCritHurtRange;
    public float fBaseMaxCritHurtRange;
    public float fBaseMinHurtRange;
    public float fBaseMaxHurtRange;
    public float fBaseSkMinCritHurtRange;
    public float fBaseSkMaxCritHurtRange;
    public float fBaseSkMinHurtRange;
    public float fBaseSkMaxHurtRange;
    public float fBaseAttackInterval;
    public float fBaseAttackRange = 3f;
    public float fBaseAlertRange = 6f;
    public float fBaseChaseSpeed;
    public float fBaseChaseRadius = 250f;   //追踪范围
    public int iUpdateExperience;
}
public class PlayerSkills
{
    /// <summary>
    /// Starts at -1 rather than 0.
    /// </summary>
    public int iSkillId = -1;
    public int iFrom;     //0是英雄技能，1是怪物技能
    public int iBigType;
    public int iSecondType;
    public string strName;
    public Texture2D texPicture;
    public string strPictureName = string.Empty;
    public string strAnimation;
    public int iLevel;
    public int iCurExp;
    public int iUpdateExp;
    public string strDes;
}
/// <summary>
/// 弹出消息
/// </summary>
public class PromptMsg
{
    public const int STATE_DELAY = 0;
    public const int STATE_DRAW = 1;
    public const int STATE_OVER = 2;
    public const int STATE_DELAY_END = 3;
    public const int STATE_WAIT=4;     //消息等待状态
    protected const float ALL_UP_DIS = 88f;
    protected const float ALL_UP_TIME = 1f;
    /// <summary>
    /// Holds one of the STATE_ constants; the base class never changes it.
    /// </summary>
    public int state;
    public EMsgType msgType;

    protected Rect rPos;
    protected float fStartY;
    protected float fStartX;
    protected float fStartTime;
    protected float fDelay;
    protected float fDuration;
    protected float iScaleSize = 1f;
    /// <summary>
    /// Virtual hooks: the base Action returns -1 and the base Draw draws nothing.
    /// </summary>
    public virtual int Action() { return -1; }
    public virtual void Draw() { }
    /// <summary>
    /// Write-only, and the value is subtracted: assigning PosY = 20 when fStartY is 300 leaves 280.
    /// </summary>
    public float PosY { set { fStartY -= value; } }
    /// <summary>
    /// The y of rPos plus its height.
    /// </summary>
    public float Bottom { get { return rPos.y + rPos.height; } }

    /// <summary>
    /// The base returns an empty Rect and ignores both arguments.
    /// </summary>
    public virtual Rect CalculatePos(Rect nameRect, float height=0) {
        return new Rect();
    }

}
#region skill
public class QuickItems : BaseObject
{
    public int iBaseSkillID;  //技能ID
    public int iTargetSkill; //目标技能
    public int iCurrLevel;    //当前等级
    public int iNextLevel;  //下一级
    public int iMaxLevel;  //最大等级
    public Texture2D texPicture; //技能图片
    public string strIcon;       //技能图片
    public string strDes;
    public string strName;   //名字
    public string strNextDes;
    public int iNexNeedGold;   //金币    
    public int iPosition;   //位置
    public bool isNormalSkill;
    public string strOpenTag;   //解锁提示
    public int iState;    //0-开启 1-开启未解锁 2-未开启
       
    public float fProgress;
    public float fColdTime;
    public Texture grayTexPicture; //灰色

    public QuickItems() { }
    /// <summary>
    /// Copies the display fields from a skill row, and a null row leaves an empty item. Unlike
    /// Player.InitSkill, it sets no level, state or target skill.
    /// </summary>
    public QuickItems(SkillData sk)
    {
        if (sk == null)
            return;
        strName = sk.strName;
        strDes = sk.strDes;
        strIcon = sk.strIcon;
        iBaseSkillID = sk.iSkillId;
        isNormalSkill = sk.bigType < 2;
    }
}
/// <summary>
/// 每个技能当前等级需要升级数据
/// </summary>
public class SkillStrenData
{
    public int iSkillId;
    public int iTargetSkillID;
    public int iNeedGold;
    public int iLevel;
    public string strDes;
    public int iMaxLevel;
}
public class SkillState
{
    public int iSkillId;
    public int iCurrLevel;
    public int iState;
    public string strOpenTag;
    public int iActror;
    public int iIndex;
}
#endregion
#region record
public class Record
{
    // 单机
    public const string SAVE_SKILL_DATA = "skill_state";     //技能
    public const string SAVE_PROPS_DATA = "props_state";      //道具
    public const string SAVE_GUIDE_DATA = "guide_state";      //指引
    public const string SAVE_CROSSING_DATA = "crossing_state";  //副本
    public const string SAVE_PLAYERATTR_DATA = "playerattr_state";   //角色收集属性
    public const string SAVE_PET_DATA = "pet_state";     //宠物
    public const string SAVE_CURR_MONEY = "curr_money_value";   // 当前金币
    public const string SAVE_USED_MONEY = "used_money_value";   // 功能金币
    public const string SAVE_TILI_DATA = "tili_value";    //体力
    public const string SAVE_EXITTIME_DATA = "exit_time";  //上一次退出时间
    public const string SAVE_FINISH_GUIDE_FUBEN = "finish_guide_fuben";
    public const string SAVE_HAD_PACKAGE_COUNT = "package_num"; //玩家已有背包格子数

    public const int TILI_MAX_LIMIT = 150;  //体力上限
    public const int REC_TILI_HALF_HOUR = 5;  //每半小时恢复体力点
    public const int REC_MAX_TILI_TIME = 1800;  //减到最大值后

    /// <summary>
    /// MAX_TILI is static and can be changed, so a new value applies to every Record, and
    /// ModifyTili clamps against whatever value it holds at that moment.
    /// </summary>
    public static int MAX_TILI = 50; //体力基础值
    /// <summary>
    /// Loaded into FightGUI.timeTili by ModifyTili when stamina first drops from the maximum.
    /// </summary>
    public static int REC_TILI_TIME = 1800;  //恢复所需时间

    // 存储类别
    public const string SAVE_MAX_TILI = "max_tili";
    public const string SAVE_TASK = "Task";
    public const string SAVE_TASK_PROGRESS = "TaskProgress";
    public const string SAVE_SUCCESS = "Success";
    public const string SAVE_SUCCESS_PROGRESS = "SuccessProgress";
    public const string SAVE_STORE = "Store";
    public const string SAVE_PAGGiftBag = "PagGiftBag";
    public const string SAVE_HAD_GET_LOGIN_AWARD = "HadGetLoginAward"; //登陆奖励
    public const string SAVE_DAYLOGIN = "DayLogin";　　　　// 最后登陆时间
    public const string SAVE_REMEMBERDAY = "RememberDay"; // 记下 是 签到的 第几天
    public const string SAVE_REMEMBERISFIRST = "RememberIsFirst"; //记住是不是 第一次登陆
    public const string SAVE_LoginIsGet = "LoginIsGet";//签到是否领取

    public const string SAVE_REMTILI_TIME = "RemTiliTime";   //当体力到达最大值后 用而记录这个时间 体力达不到最大值后又清空体力恢复时间
    public const string SAVE_BUY_CUSTOMS = "buy_customs";   //记录 每个副本 购买 次数

    public const string SAVE_NOBUY_CUSTOMS = "noBuy_customs";   //记录 每个副本 没有购买 次数
    public const string SAVE_REC_TIME = "recover_time";     //恢复时间 玩家每半小时  加5体力值
    public const string SAVE_PAY_TIME = "pay_oneday";      //玩家 每个 充值时间 只记录 单档 商品 一天 充一次
    public const string SAVE_PAY_COUNT = "pay_count";     //当玩家  用 一个档次的 商品  超过 一定的次数 会弹出 其他商品  ，次数存在这 些信息对应 活动表的 Number 字段
    public const string SAVE_LUCKY_COUNT = "luckyStore_count"; //采集 运砖 的日志数据
    public const string SAVE_LUCKY_CONTENT = "luckyStore_content";    //采集 运砖 类 充值内容 
    public const string SAVE_FIRST_ONECROSS = "first_onecross";  //是否通过首关
    public const string SAVE_END_CROSS = "end_cross";   //一进场景结束时 压入次数
    public const string SAVE_LIMITFIGHT = "limit_figh";   //服务器同步  战力进度条
    public const string SAVE_KILLBOSS = "kill_boss";      //服务器  地图boss 被杀时 同步状态

    /// <summary>
    /// Starts at 50, equal to the initial MAX_TILI.
    /// </summary>
    private int iCurrTili = 50; //当前体力
    public int iMaxGold = 999999999;
    public int iGold;  //当前金币
    public int iUsedGold;  //功能金币   
    public string strLastExitTime;  // 上次退出时间
    public int iHadPackageCount;
    public bool hadFinishGuideFuben;
    public Dictionary<EAuxiliary, float> allAuxiliary;
    
    public void Clear() { }
    public Record()
    {
        allAuxiliary = new Dictionary<EAuxiliary, float>();
    }

    /// <summary>
    /// The setter stores any value without clamping; ModifyTili is the bounded way to change
    /// stamina.
    /// </summary>
    public int CurrTili
    {
        get { return iCurrTili; }
        set { iCurrTili = value; }
    }

    /// <summary>
    /// 体力改变
    /// </summary>
    public void ModifyTili(int value, bool tips = false)
    {
        // Only a drop that starts at exactly the maximum resets the recovery timer. At 50 of 50,
        // spending 10 resets it; spending 5 more at 40 does not.
        if (iCurrTili == MAX_TILI && value<0)
        {
            FightGUI.timeTili = REC_TILI_TIME;
        }
        iCurrTili += value;
        // For example, 45 plus 10 with MAX_TILI 50 gives 50, and 3 minus 10 gives 0.
        iCurrTili =  Mathf.Clamp(iCurrTili,0,MAX_TILI);
        if (tips)
        {
            // The tip shows the requested value, not the change left after clamping.
            Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, string.Format("体力 +{0}", value)));
        }
    }
    /// <summary>
    /// 收集属性信息
    /// </summary>
    public void InitAttr(int temaple, int num)
    {
        // Only negative template values are handled, each compared with an EGameAttribute member
        // cast to int; non-negative values do nothing.
        if (temaple < 0)
        {
            switch (temaple)
            {
                // Each case only raises the stored value: iGold of 100 stays 100 for num 80 and
                // becomes 150 for num 150. Stamina set here is not clamped to MAX_TILI.
                case (int)EGameAttribute.EGold: if (iGold < num) iGold = num; break;
                case (int)EGameAttribute.EStrengthTili:
                    if (iCurrTili < num) iCurrTili = num; break;
                case (int)EGameAttribute.ERucksakePackage:
                    if (iHadPackageCount < num) iHadPackageCount = num;
                    break;
            }
            return;
        }
    }

    #region 记录辅助属性
    /// <summary>
    /// 辅助属性记录
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public void ModifyAuxiliary(EAuxiliary type, float value)
    {
        // Overwrites any earlier value for the same type instead of adding to it.
        if (allAuxiliary.ContainsKey(type))
            allAuxiliary[type] = value;
        else
            allAuxiliary.Add(type, value);
    }
    /// <summary>
    /// 获取辅助属性
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetAuxiliary(EAuxiliary type)
    {
        // A missing type reads as 0, the same as a stored 0.
        if (allAuxiliary.ContainsKey(type)) return allAuxiliary[type];
        return 0;
    }
    #endregion
}
#endregion
/// <summary>
/// 游戏中角色对象
/// </summary>
public class Role : BaseObject
{
    public int iRoleID;
    public string strName=string.Empty;
    public string strModel;  //模型路径
    public string strDes;    //简介
    public float fScale;      //缩放尺寸
    public Vector3 dir;
    public Vector3 pos;

    public int iLevel;
    public string strPhoto = string.Empty;  //头像路径

    public string strFirSkill;
    public string strSecSkill;
    public string strThrSkill;
    public string strFouSkill;
    public string strFifSkill;
    #region init player data
    public string strInitProp;  //玩家初始化角色属性id
    public string strInitEquip;   //初始化玩家装备
    public string strInitScene;  //初始化玩家场景
    #endregion
}
/// <summary>
/// 游戏关卡场景数据类型
/// </summary>
public class Scene
{
    public int iSceneID;
    public int iBigType;
    public int iSmallType;
    public int iLevelNeed;
    public int iFont;
    public int iChapter;
    public string strName;
    public string strResource;
    public string strIcon;
    public string strBgMusic;   //背景音乐
    public string strSpMusic;  //动画音效
    public byte musicMode;
    public float fMusicInterval;
    public float fWidth;  //地图长度
    public float fHeight;   //地图宽度    
    //参数
    public float fCameraAngle;  //旋转角度
    public float fCameraDist;     //水平方向距离
    public float fCameraHeight;
    public float fAbsoHeight;

    #region Add camera effect
    /// <summary>
    /// Defaults used until SetCameraEffect parses a scene value.
    /// </summary>
    public float fCameraThreshhold=0.3f;
    public float fCameraIntensity=0.41f;
    public float fCameraBlurSize=2f;
    #endregion
    public int iStartPartition;
    public int iEndPartition;
    public int iCurrPartition;
    public Vector3 bornPos;
    public Vector3 bornDir;
    public Vector3[] bornPosXY; //人物出生坐标
    public Vector3[] bornDirXY; //人物出生朝向
    public string strDes;
    public List<EventSyncState> events = null;
    public bool isAScene=false;
    public int iNeedTili;
    public int iNeedPower;

    /// <summary>
    /// Shared by GetBornPos and GetBornDir and never reset in this class, so reusing a Scene
    /// continues from the last spawn point handed out.
    /// </summary>
    public int iCurrBornPosIndex; //当前出生点位置
    public int iLimiIndex;  //循环副本循环次数
    public List<int> loginTips;
    public List<int> logoutTips;
    /// <summary>
    /// Returns the origin when there are no points. With one point, or for the controlled actor, it
    /// returns point 0. Otherwise it hands out points in order: with three points and the counter
    /// at 0, calls return points 0, 1 and 2, then the origin once the counter reaches 3.
    /// </summary>
    public Vector3 GetBornPos(bool isCurrControl)
    {
        if (bornPosXY == null || bornPosXY.Length < 1)
        {
            return Vector3.zero;
        }
        if (bornPosXY.Length < 2 || isCurrControl)
            return bornPosXY[0];
        else
        {
            // The post-increment returns the current point before advancing, so the counter ends
            // one past the point just used.
            if (bornPosXY.Length > iCurrBornPosIndex)
                return bornPosXY[iCurrBornPosIndex++];
            else
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Works like GetBornPos but does not advance the counter. For other actors it reads the
    /// direction at counter minus 1, so it must follow GetBornPos for the same actor: after
    /// GetBornPos returned point 1 the counter is 2, and this returns direction 1.
    /// </summary>
    public Vector3 GetBornDir(bool isCurrControl)
    {
        if (bornDirXY == null || bornDirXY.Length < 1)
        {
            return Vector3.zero;
        }
        if (bornDirXY.Length < 2 || isCurrControl)
            return bornDirXY[0];
        else
        {
            int index = iCurrBornPosIndex - 1;
            if (bornDirXY.Length > index)
                return bornDirXY[index];
            else
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Expects "threshold|intensity|blur", for example "0.3|0.41|2". Extra fields are ignored, and
    /// fewer than three leave all three values as they were.
    /// </summary>
    public void SetCameraEffect(string effect)
    {
        if (effect == null) return;
        string[] del = effect.Split('|');
        if (del.Length > 2)
        {
            // A parse error stops at the failing field: fields parsed before it keep their new
            // values, and later ones keep the old.
            try
            {
                fCameraThreshhold = float.Parse(del[0]);
                fCameraIntensity = float.Parse(del[1]);
                fCameraBlurSize = float.Parse(del[2]);
            }
            catch (Exception) { }
        }
    }

    #region Event
    /// <summary>
    /// Builds a new list from EventSyncState.Clone of each entry, so the returned list is separate
    /// from events; returns null when events is null.
    /// </summary>
    public List<EventSyncState> GetEvents()
    {
        if (events == null)
            return null;
        List<EventSyncState> list = new List<EventSyncState>();
        foreach (EventSyncState e in events)
        {
            list.Add(EventSyncState.Clone(e));
        }
        return list;
    }
    #endregion
}
public class SceneMonster
{
    public int iMonster;   //怪物索引
    public string strName;
    public int iTemplateId;
    public int iPartition;  //怪物分组
    public int iSerialNumber;  //怪物组内索引
    public Vector3 bornPos;    //怪物出生坐标
    public Vector3 dir;   //怪物出生朝向
    public string strEvent;
    public string strAiScript;   //行为脚本
    public string strPatrol;   //巡逻路径
    public int iRefreshTime;    //刷新步数
    public float iRefreshInter;   //刷新间隔
    public bool isPartitionBoss;  //是否分组的boss
}
#region mono
[System.Serializable]
public class GameObjectAssetReference
{
	public bool is_loaded = false;
	public Rect rect;
    public GameObject gameObject;
	public bool is_static;
	public MeshReference mesh_ref;
	public SkinnedMeshReference shinnedMesh_ref;
	public List<AudioReference> audio_refs;
	public List<MeshColliderReference> meshCollider_refs;
	public List<MaterialReference> sharedMaterial_refs;
}

[System.Serializable]
public class MeshReference
{
	public MeshFilter filter;
	public string asset_name;
	public Mesh mesh;
	
	/// <summary>
	/// Drops both the held mesh and the filter's sharedMesh; Unity's bool test skips the filter
	/// when it is missing or destroyed.
	/// </summary>
	public void Clear()
	{
		mesh = null;
		if(filter)
		{
			filter.sharedMesh = null;
		}
	}
}

[System.Serializable]
public class MeshColliderReference
{
	public MeshCollider collider;
	public string asset_name;
	public Mesh mesh;
	
	public void Clear()
	{
		// Same pattern as MeshReference.Clear, applied to the collider's shared mesh.
		mesh = null;
		if(collider)
		{
			collider.sharedMesh = null;
		}
	}
}

[System.Serializable]
public class SkinnedMeshReference
{
	public SkinnedMeshRenderer renderer;
	public string asset_name;
	public Mesh mesh;
	
	public void Clear()
	{
		// Same pattern again, for the skinned renderer's shared mesh.
		mesh = null;
		if(renderer)
		{
			renderer.sharedMesh = null;
		}
	}
}

[System.Serializable]
public class MaterialReference
{
	public Renderer renderer;
	public string asset_name;
	public Material material;
	public List<Texture> textures;
	public List<string> textures_asset;
	public List<string> textures_propertie;
	public string shader;
	/// <summary>
	/// Keeps three parallel lists aligned, so one index across textures_propertie, textures and
	/// textures_asset describes one binding; each list is created on first add.
	/// </summary>
	public void AddTexture(string propertie, Texture texture, string asset)
	{
		if(textures_propertie == null) textures_propertie = new List<string>();
		if(textures == null) textures = new List<Texture>();
		if(textures_asset == null) textures_asset = new List<string>();
		textures_propertie.Add(propertie);
		textures.Add(texture);
		textures_asset.Add(asset);
	}
	
	public void ClearAssetReference()
	{
		// Empties only textures and drops material; the property and asset-name lists keep their
		// entries.
		if(textures != null)
		{
			textures.Clear();
		}
		material = null;
	}
}

[System.Serializable]
public class TerrainReference
{
	public Terrain terrain;
	public List<TerrainTexture> textures = new List<TerrainTexture>();
	public List<TerrainDetails> details = new List<TerrainDetails>();
	public Texture2D alpha_map;
}
[System.Serializable]
public class TerrainTexture
{
	public Texture normalMap;
	public string normalMap_asset;	
	public Texture texture;
	public string texture_asset;
	public Vector2 tileOffset;
	public Vector2 tileSize;
}
[System.Serializable]
public class TerrainDetails
{
	// Bend factor.
	public float bendFactor;
	
	// Height color.
	public Color dryColor;
	public Color healthyColor;
	
	// Height.
	public float maxHeight;
	public float maxWidth;
	public float minHeight;
	public float minWidth;
	
	public float noiseSpread;
	
	public GameObject prototype;
	public string prototype_asset;
	public Texture2D prototypeTexture;
	public string prototypeTexture_asset;
	
	public DetailRenderMode renderMode;
	
	public bool usePrototypeMesh;
	
	
	// Constructor.
	public TerrainDetails(DetailPrototype source)
	{
		// Copies every value field of the prototype; the _asset name fields are not filled here.
		this.bendFactor = source.bendFactor;
		
		this.dryColor = source.dryColor;
		this.healthyColor = source.healthyColor;
		
		this.maxHeight = source.maxHeight;
		this.maxWidth = source.maxWidth;
		this.minHeight = source.minHeight;
		this.minWidth = source.minWidth;
		
		this.noiseSpread = source.noiseSpread;
		
		this.prototype = source.prototype;
		this.prototypeTexture = source.prototypeTexture;
		
		this.renderMode = source.renderMode;
		
		this.usePrototypeMesh = source.usePrototypeMesh;
	}
	
	
	/// <summary>
	/// Builds a new DetailPrototype from the stored fields, the reverse of the constructor; a null
	/// source throws on the first field read.
	/// </summary>
	public static DetailPrototype ToDetailPrototype(TerrainDetails source)
	{
		DetailPrototype destination = new DetailPrototype();
		
		destination.bendFactor = source.bendFactor;
		
		destination.dryColor = source.dryColor;
		destination.healthyColor = source.healthyColor;
		
		destination.maxHeight = source.maxHeight;
		destination.maxWidth = source.maxWidth;
		destination.minHeight = source.minHeight;
		destination.minWidth = source.minWidth;
		
		destination.noiseSpread = source.noiseSpread;
		
		destination.prototype = source.prototype;
		destination.prototypeTexture = source.prototypeTexture;
		
		destination.renderMode = source.renderMode;
		
		destination.usePrototypeMesh = source.usePrototypeMesh;
		
		return destination;
	}
}
[System.Serializable]
public class AudioReference
{
	public AudioSource source;
	public string asset_name;
	public AudioClip clip;
	
	public void Clear()
	{
		// Clears the held clip and, when the source still exists, the source's clip too.
		clip = null;
		if(source)
		{
			source.clip = null;
		}
	}
}
#endregion
/// <summary>
/// 商品数据
/// </summary>
public class StoreData
{
    public int id;
    public int iPayId;     //商品支付类型
    public EStoreBigType iBigClass;   //语音 星钻 蒲公英  月卡 周卡
    public int iType;    //类型
    public string strName;  //名称
    public string strContent;    //描述
    public int strIcon;   //图片
    public Texture2D icon;  //图标
    public string strBgIcon;  //背景
    public Texture2D bgIcon;  //背景图标
    public int iContentFormat;    //描述类型
    public string strValue;   //数值
    public string strDes;     //描述
    public int glod;    //赠送金币
    public string strGlod;     //赠送金币信息
    public bool isGlod;   //是否赠送
    public bool isOne;   //是否赠送
    public string strServiceInfo;    //客服 qq
    public int iCurrBuyTime;    //当前购买的次数
    public PayContent[] pay;
    public string money1;   //原价
    public string money2;    //现价
    public EPayType number;   //单 多商品
    public int iRelation;  //返利关系
    public bool isFree;  //是否免费
}
/// <summary>
/// 强化概率
/// </summary>
public class StrengthenRate
{
    public int iStrengthenLevel;
    public int iType;
    public int iCostLevel;
    public int iCost;
    public float fProbability;
}
/// <summary>
/// 各种血量进度条属性
/// </summary>
public class StrideProInfo
{
    public EActorType iActorType;
    public float fCurrHpRatio;  //不同对象比率值  默认是血量百分比
    public byte compType;  //-1小于范围 0 等于范围 1大于范围  -1 -2小于范围  2-1 大于范围
    public float fMinRatio;   //范围值
    public float fMaxRatio;
    public float fRamdom; //随机触发
}
public class StringHolder : ScriptableObject
{
	public string[] content;
}
/// <summary>
/// 成就数据
/// </summary>
public class SuccessData
{
    public int id;
    public int type;
    public string strName;
    public string strContent;
    public string iFinishId; //完成id
    public int iContentNumber;      //内容次数
    public string strAward;      //奖励
    public string strToIntAward;
    public int iOrder;       //排序
    public bool isSuccess;  //是否成就
}
#region sync data
public class SyncState
{
    public enum SyncDataType
    {
        Born,
        Die,
        DestroySelf,
        Revival,
        Interrupt,
        NPC,
        Move,
        Action,
        Attack,
        SkillMove,
    }
    public SyncDataType type;
    public bool isload;
    public int iStroyIndex;  
    /// <summary>
    /// Leaves type at its default, Born, the first enum member.
    /// </summary>
    public SyncState()
    {
        isload = false;
    }
    public SyncState(SyncDataType syncType)
    {
        type = syncType;
    }
}
public class BornSync : SyncState
{
    public int iActorId;
    public string strName;
    public string strModelName;
    public EActorType bigType;
    public byte smallType;
    public List<string> strElements;
    public List<string> strAnimations;
    public Vector3 bornDir;
    public Vector3 bornPos;
    public Vector3 scale;
    public string strIcon;
    public bool isStroyActor;

    public BornSync() { }
    /// <summary>
    /// The base hook does nothing; the request subclasses here override it to set up the loaded
    /// object.
    /// </summary>
    public virtual void OnCharacterLoad(GameObject character) { }
}

public class MilitaryRequest : BornSync
{
    public int iLevel;
    public int iCurrHp;
    public int iMaxHp;
    public float fSpeed;
    public float fRecoveryHP;
    public float fRecoveryTime;
    public int iAttack;
    public float fAttInterval;
    public float fAttRange = 3f;
    public float fDefense;
    public float fCritRatio;
    public float fMinCritHurtRange;
    public float fMaxCritHurtRange;
    public float fMinHurtRange;
    public float fMaxHurtRange;
    public float fAlert;
    public byte iCamp;
    public float fFigure = 0.5f;
    public int[] skills;
}
public class PlayerRequest : MilitaryRequest
{
    /// <summary>
    /// Names, tags and dresses the loaded player, then branches on PlayerManager.IsInFuben. Outside
    /// it, the model is shown idle and stored as a display model; inside it, a PlayerState is
    /// attached and initialised from this request. FinishLoadLocalPlayer runs at the end either
    /// way.
    /// </summary>
    public override void OnCharacterLoad(GameObject player)
    {
        player.name = strName;
        PlayerManager.playerGameObject = player;
        player.tag = "Player";
        // Equipment visuals are applied before the branch, so both kinds of model carry them.
        Control.playerManager.SetPlayerEquipmentVisual(iActorId, player);
        if (!PlayerManager.IsInFuben)
        {
            Utils.ChangeActorSkinShader(player);
            Utils.PlayAniamtion(player, "daiji1");
            // Rotate turns by bornDir in Euler degrees relative to the prefab's current rotation;
            // it does not set an absolute rotation.
            player.transform.Rotate(bornDir.x, bornDir.y, bornDir.z);
            Control.playerManager.SetPlayerModel(iActorId, player);

            // Only the locally controlled player becomes the camera target and is passed to
            // SceneInfo.SetScene.
            if (iActorId == PlayerManager.CurrControlPlayer.iActorId)
            {
                Control.sceneManager.mainCameraScript.SetTarget(player.transform,false);
                SceneInfo info = GameObject.FindObjectOfType(typeof(SceneInfo)) as SceneInfo;
                if (info)
                {
                    info.SetScene(player.transform, SceneLoadMode.Once, 25f);
                }
            }
        }
        else
        {
            if (player.animation != null)
            {
                // AlwaysAnimate keeps the animation running while the renderer is off screen.
                player.animation.cullingType = AnimationCullingType.AlwaysAnimate;
            }
            // Reuses an existing PlayerState if the prefab has one, so the component is never
            // added twice.
            PlayerState script = player.GetComponent<PlayerState>();
            if (script == null)
            {
                script = player.AddComponent<PlayerState>();
            }
            script.InitData(this);
            // The controlled player gets the joystick, and the camera's X angle is set from the
            // spawn yaw before the camera targets it.
            if (iActorId == PlayerManager.CurrControlPlayer.iActorId)
            {
                Control.inputManager.SetJoystickObject(true);
                player.transform.Rotate(bornDir.x, bornDir.y, bornDir.z);
                Control.sceneManager.mainCameraScript.SetXAngle(bornDir.y);
                Control.sceneManager.mainCameraScript.SetTarget(player.transform,true);
                SceneInfo info = GameObject.FindObjectOfType(typeof(SceneInfo)) as SceneInfo;
                if (info)
                {
                    info.SetScene(player.transform, SceneLoadMode.Once, 25f);
                }
            }
            else
            {
                // Other players in the fuben are loaded but left inactive.
                player.SetActive(false);
            }
        }

        // Runs for every player in both branches, controlled or not.
        Control.assetManager.FinishLoadLocalPlayer();
    }
}

public class MonsterRequest : MilitaryRequest
{
    public int iTemplateId;
    public int goalId;
    public int eventID;
    public int serialNumber;
    public float deathDis;
    public Color skinColor = Color.white;
    public int blindVisual;
    public float visualScale = 1f;
    public bool isHaveSlowMotion;
    public bool isBrush;
    public long lBrushCast;
    public long lBrushTarget;
    public string bornAction;
    public int iBornVisual;
    public int iDeathType;
    public int iDeathVisual;
    public bool isInvisible;
    public float fDelay;
    public int materialType;
    public int hitVisual;
    public int damageVisual;
    public int warnVisual;
    public int succedVisual;
    public int partition;
    public float chaseSpeed;

    #region bind AI
    public string strEvent;
    public string strAi;
    public string strPatrol;
    public float chaseRadius = 0;  //追踪半径
    #endregion

    /// <summary>
    /// Adds a CharacterController with a warning if the model lacks one, then names, tags, scales
    /// and initialises a MonsterState. It tints the skinned meshes, registers the actor and sets
    /// its facing.
    /// </summary>
    public override void OnCharacterLoad(GameObject monster)
    {
        CharacterController cc = monster.GetComponent<CharacterController>();
        if (cc == null)
        {
            cc = monster.AddComponent<CharacterController>();
            Debuger.LogWarning("NOT EXIST Character " + strModelName);
        }
        monster.name = strName;
        monster.tag = "Monster";
        Control.skillManager.AddVisualEffect(blindVisual, monster.transform, -1,visualScale);
        // The uniform zoom uses scale.x only; the y and z of scale are not read here.
        Utils.ZoomGameObject(monster.transform, scale.x);
        MonsterState script = monster.GetComponent<MonsterState>();
        if (script == null)
        {
            script = monster.AddComponent<MonsterState>();
        }
        script.InitData(this);
        SkinnedMeshRenderer[] smftArray = monster.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (smftArray != null)
        {
            foreach (SkinnedMeshRenderer smft in smftArray)
            {
                // Reading .material gives each renderer its own material instance, so the tint
                // changes only this monster.
                smft.material.SetColor("_MainColor",  skinColor);
            }
        }

        // Dictionary.Add throws if iActorId is already present, so each actor id must be loaded
        // once.
        ActorManager.allActor.Add(iActorId, monster);
        ActorManager.allActorScript.Add(iActorId, script);
        // A brushed spawn chooses its facing in order: the caster's rotation if the caster is
        // loaded, else facing the target, else bornDir. It then plays the born visual and
        // bornAction.
        if (isBrush)
        {
            if (ActorManager.allActor.ContainsKey(lBrushCast))
            {
                monster.transform.rotation = ActorManager.allActor[lBrushCast].transform.rotation;
            }
            else if (ActorManager.allActor.ContainsKey(lBrushTarget))
            {
                // Copying the monster's own y into the look point stops LookAt from pitching the
                // model up or down.
                Vector3 obj = ActorManager.allActor[lBrushTarget].transform.position;
                obj.y = monster.transform.position.y;
                monster.transform.LookAt(obj);
            }
            else
            {
                // The rotation is set absolutely from bornDir, unlike the player's relative
                // Rotate.
                Quaternion q = Quaternion.identity;
                q.eulerAngles = new Vector3(bornDir.x, bornDir.y, bornDir.z);
                monster.transform.rotation = q;
            }
            Control.skillManager.AddVisualEffect(iBornVisual, monster.transform, -1, visualScale);
            script.PlayAnimation(bornAction, 0f, false, 1, 0);
        }
        else
        {
            Quaternion q = Quaternion.identity;
            q.eulerAngles = new Vector3(bornDir.x, bornDir.y, bornDir.z);
            monster.transform.rotation = q;
        }
        // Only small types 0 to 3 are registered with their partition.
        if (smallType <= 3)
        {
            Control.actorManager.RegisterMonster(iActorId, partition);
        }
        // Story actors report to the guide manager after they are registered and oriented.
        if (isStroyActor)
        {
            Control.guideManager.FinishLoadActor(iActorId, script);
        }
    }
}
public class PetRequest : MonsterRequest
{
    public string strTimidAI;
    public string strBraveAI;
    public byte bCurrAiType;
    public bool isTryUse=false;

    /// <summary>
    /// Unlike MonsterRequest, a missing CharacterController ends the setup here, leaving the object
    /// unnamed, uninitialised and unregistered.
    /// </summary>
    public override void OnCharacterLoad(GameObject daemon)
    {
        CharacterController cc = daemon.GetComponent<CharacterController>();
        if (cc == null)
        {
            Debuger.LogWarning("NOT EXIST " + strModelName);
            return;
        }
        daemon.name = strName;
        daemon.tag = "Daemon";
        Utils.ZoomGameObject(daemon.transform, scale.x);
        PartnerState script = daemon.GetComponent<PartnerState>();
        if (script == null)
        {
            script = daemon.AddComponent<PartnerState>();
        }
        script.InitData(this);
        SkinnedMeshRenderer[] smftArray = daemon.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (smftArray != null)
        {
            foreach (SkinnedMeshRenderer smft in smftArray)
            {
                // Sets material.color instead of the _MainColor property used for monsters.
                smft.material.color = skinColor;
            }
        }
        // The born visual plays for every pet, not only brushed ones, and no rotation or partition
        // registration is done.
        Control.skillManager.AddVisualEffect(iBornVisual, daemon.transform, -1, visualScale);
        // The same rule applies as for monsters: Add throws on an actor id that is already
        // registered.
        ActorManager.allActor.Add(iActorId, daemon);
        ActorManager.allActorScript.Add(iActorId, script);
        if (isStroyActor)
        {
            Control.guideManager.FinishLoadActor(iActorId, script);
        }
    }
}
#endregion
