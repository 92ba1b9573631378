//物品、装备、商城、任务与成就的类型

// RoleShowGUI writes (EquipmentPosition)equip.iPosition into an EEquipmentPos: one type under two names
global using EquipmentPosition = EEquipmentPos;

// buff 类中类型：0=血药，1=真气，2=宠物碎片，3=装备碎片 (PropsManager.PROP_*)
public enum BuffType
{
    hp = PropsManager.PROP_BUFF_REC_HP,
    lp = PropsManager.PROP_BUFF_RELIVE,
    PetDebris = PropsManager.PROP_Pet_Debris,
    EquipDebris = PropsManager.PROP_Equip_Debris,
}

public enum EPBType
{
    EPetDebris = PropsManager.PROP_Pet_Debris,
}

public enum EPropert
{
    Pet_Debris = PropsManager.PROP_Pet_Debris,
}

public enum CheckType
{
    drawRolls = PropsManager.PROP_Draw_Rolls,
}

// 物品大类型：1装备（其它界面直接比较 1），4权限类
public enum PackagePropsType
{
    EQUIP = 1,
    BUFF,
    CHECKS = 4,
}

public enum PropType
{
    EQUIPMENT = (int)PackagePropsType.EQUIP,
}

public enum FromWhereType
{
    package = Config.PROPS_ORIGIN_PACKAGE,
}

// RelivePetGUI index: 0 pet revival, 1 potions
public enum ReliveType
{
    lp = 0,
    hp = 1,
}

public enum MilitaryType
{
    prop,
    monster,
    pet,
    stroy,
    gold,
}

// Player.EQUIP_COUNT slots, drop models qingtongjian, yifu, jiezi, xiangyun
public enum EEquipmentPos
{
    EWeapon = 0,
    EChothes = 1,
    EShoes = 3,
    EEND = Player.EQUIP_COUNT,
}

public enum EStoreBigType
{
    Store,
    PayBag,
}

// iContentFormat: StoreGUI tests 1 (items) and 7 (potions), TryGUI 1 equipment, 2 pet, 4 role
public enum EStoreFormat
{
    Wupin = 1,
    Pet,
    Other,
    Role,
    SuccessBuy,
    SuccessPet,
    Buff,
}

public enum EStoreValueType
{
    SkillCooling,
    HPRecover,
    DoubleEquip,
    PetBattle,
    DoubleExperience,
    RoleLevel,
    Tili,
    TiliRecover,
    Experience,
    Skill = -11,  // StoreGUI.GetSkillRoleId reads "-11,actor|skill"
}

public enum EPayType
{
    SuperPet = 1,  // 0: an ordinary row
    HaoHuaBag,
    SkillFirst,
    TaleEquip,
    TalePet,
    BuyRole,
    SkillSecond,
    RoleRelive,
    SuperAware,
    HP_Blood,
    Pet_Relive,
    Tili,
}

public enum MoneyType
{
    Gold = 1,  // passed as ModifyMoney's count, where other callers pass 1
}

public class EFriendlyType
{
    public const int IsInMaterialIntro = 1;  // ModifyMoney's count
}

// index of SuccessGUI.curValue[12]; rows of table type t are value t-1
public enum ESuccessType
{
    ERecharge,
    EKillEnemy,
    EHaveGold,
    ERoleLevel,
    EBattlePet,
    EStrongEquip,
    ERoleRelive,
    EFinishChapter,
    EKillBoss,  // 8: rows of type 9 hold the bosses
    EPower,
    ESkillLevel,
    EALl,
}

// index of SuccessGUI.currentHave[9] and row of ti_meitian_renwu; the track button sends 4 to pets, 5 to the limited stages, 6 to the bag
public enum ETaskType
{
    EPassCross,
    EKillEnemy,
    EOpenCross,
    EUpdatLevel,
    EStrongPet,
    ELimiFight,
    EStrongEquip,
    EDoubleHit,
    EAllTask,
}

public enum EFailType
{
    Auxiliary,
    GiftBag,
}

public enum ERobotbyte
{
    HuanYueYing,
    ZhouYu,
}

public class EGameResourceType
{
    public const int Texture2D = Config.RES_TEXTURE;
    public const int Gameobj = Config.RES_PREFAB;
}
