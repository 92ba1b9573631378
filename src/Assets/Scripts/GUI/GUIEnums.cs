//界面编号、界面事件与提示类型

// 界面编号（GUIDef）
public enum EGUIDepth
{
    /// <summary>
    /// Each member is a GUIDef id, so casting one to int gives that screen's id; StoreClick maps to
    /// the BuyTili screen.
    /// </summary>
    Store = GUIDef.GUI_StoreGUI,
    Pet = GUIDef.GUI_PetGUI,
    Relive = GUIDef.GUI_ReliveGUI,
    StoreClick = GUIDef.GUI_BuyTiliGUI,
    PromotePower = GUIDef.GUI_PromotePowerGUI,
    Tips = GUIDef.GUI_TipsInfoGUI,
}

public class EGUIWindow
{
    /// <summary>
    /// EStrengthen and EUI_COMBINEGUI hold the same id, so a comparison cannot tell them apart, and
    /// EPublicButton is the TipsInfoGUI id.
    /// </summary>
    public const int EStrengthen = GUIDef.GUI_StrengthenAllGUI;
    public const int EPublicButton = GUIDef.GUI_TipsInfoGUI;
    public const int EUI_INFO = GUIDef.GUI_QuestionGUI;
    public const int EUI_COMBINEGUI = GUIDef.GUI_StrengthenAllGUI;
}

public class GUIOpenIndex
{
    public const int GUI_PayGiftBag = GUIDef.GUI_PayGiftBagGUI;
}

public class GUIType
{
    /// <summary>
    /// SUCCESS equals WindowID.WindowIDSuccess, and GameGui.MAIN_INTO_GUI equals WindowIDMainInto,
    /// because all of them come from the same GUIDef constants.
    /// </summary>
    public const int RELIVEGUI = GUIDef.GUI_ReliveGUI;
    public const int FIGHT = GUIDef.GUI_PetForCatchGUI;  // ViewModelRequest.iGUI 205 makes the model a PetForCatch
    public const int PET = GUIDef.GUI_PetGUI;
    public const int SUCCESS = GUIDef.GUI_SuccessGUI;
}

public enum GameGui
{
    MAIN_INTO_GUI = GUIDef.GUI_MainIntoGUI,
    TIPS_INFO_GUI = GUIDef.GUI_TipsInfoGUI,
}

public class WindowID
{
    public const int WindowIDSuccess = GUIDef.GUI_SuccessGUI;
    public const int WindowIDMainInto = GUIDef.GUI_MainIntoGUI;
}

/// <summary>
/// No members are declared, so a value of this type can only come from default (0) or a cast.
/// </summary>
public enum GUIStatus
{
}

/// <summary>
/// This enum is empty like GUIStatus, so IGUI.DrawHintBox can only receive default or a cast value.
/// </summary>
public enum HintType
{
}

// StoreGUI 事件：1--返回,2--购买 3--选框
public enum EGUIEvent
{
    /// <summary>
    /// Later members count up from Close = 1, so Act is 2, Switch is 3, and Label1 to Act2 are 4 to
    /// 7.
    /// </summary>
    Close = 1,
    Act,
    Switch,
    Label1,
    Label2,
    Act1,
    Act2,
}

// SuccessGUI 事件
public class GUIStatusType
{
    public const int GUIStatusType1 = 1;
    public const int GUIStatusTypeType = 2;
    public const int GUIStatusTypeLoginAward = 3;
    public const int GUIStatusTypeGetAward = 4;
    public const int GUIStatusTypeSuccessAward = 5;
    public const int GUIStatusTypeGuide = 6;
    public const int GUIStatusTypeMoney = 7;
    public const int GUIStatusTypeTili = 8;
    public const int GUIStatusTypePayOne = 9;
    public const int GUIStatusTypePayTwo = 10;
    public const int GUIStatusSelectHeroBg = 100;  // events below 101 click, as on the other screens
}

// PetGUI 事件
public enum UIEvent
{
    /// <summary>
    /// Values are implicit and start at 0, so CLOSE is 0, SELECT_PET is 7 and GOTO_STORE is 16;
    /// reordering the members changes those values.
    /// </summary>
    CLOSE,
    PETGUI_MALL1,
    PETGUI_MALL2,
    PET_PAY_1,
    PET_PAY_2,
    PETGUI_TIPS,
    UN_SELECT_PET,
    SELECT_PET,
    NEW_HERO_SELECT,
    SCROLLBAR_LEVEL,
    LEVEL,
    BUY_HERO,
    ACTIVE_HERO1,
    ACTIVE_HERO2,
    GOTO_PVE_MAIN,
    ACTIVE_HERO,
    GOTO_STORE,
}

// FightGUI 事件
public class StaticValue
{
    public const int FIGHT_TOUCH = 1;
    public const int GUIDE_SCREEN = 2;
    public const int FIGHT_USESKILL = 3;
    public const int FIGHT_MEDICINE = 4;
    public const int FIGHT_EXIT = 5;
    public const int COMMON_TILI = 6;
    public const int COMMON_TILI_1 = 7;
    public const int COMMON_BUYLIMIT_1 = 8;
    public const int COMMON_BUYLIMIT_2 = 9;
    public const int MAIN_LUCKYBOX1 = 10;
    public const int COMMON_CROSSPAYQUIT = 11;
    public const int MAIN_PET = 12;
    public const int MAIN_STORE = 13;
    public const int MAIN_TOCROSS = 14;
    public const int MAIN_TO_OTHER = 15;
    public const int COMMON_TO_EXCHANGE = 16;
    public const int MAIN_PRESENT = 17;
    public const int FIGHT_PAUSE = 18;
    public const int TYPE_PARTNER_CLICK_POINT = 19;
    public const int TYPE_PARTNER_CLICK_MEDICINE = 20;
    public const int FIGHT_AI = 21;
    public const int COMMON_PLAYER_CHANGE_DEATH = 22;
    public const int COMMON_PLAYER_CHANGE = 23;
    public const int MAIN_RSTORE = 24;
    public const int MAIN_LUCKYBOX = 25;
    public const int FIGHT_PETRELIVE = 26;
    // seconds a TipsInfoGUI toast stays
    public const int TIPS_MSGBOX = 2;
    /// <summary>
    /// TIPS_MSGBOX and TIPS_INFO reuse 2 and 1, the values of GUIDE_SCREEN and FIGHT_TOUCH, so they
    /// cannot be told apart from those events by value.
    /// </summary>
    public const int TIPS_INFO = 1;
}

// MainIntoGUI 的布局编号与事件
public enum MainIntoGUIRes
{
    /// <summary>
    /// Members take consecutive values from 0 in declaration order (DI_TU is 5, BUTTON20 is 61), so
    /// inserting or moving a member renumbers every member after it.
    /// </summary>
    NORMAL_WUPIN,
    NORMAL_FONT_KUANG,
    NORMAL_FONT_KUANG0,
    NORMAL_STAR_KUANG,
    NORMAL_STAR_KUANG0,
    DI_TU,
    DITU_USE,
    DI_TU1,
    DITU_USE0,
    BUTTON5,
    KUANG_GUANG,
    NORMAL_STAR,
    NORMAL_STARSMALL,
    NORMAL_STAR_SMALL,
    STAR_BIG,
    NORMAL_LIGHT_QUAN,
    NORMAL_LIGHT_QUAN0,
    STAR_LIGHT,
    GOLD_KUANG,
    TI_XIAOKUANG,
    GOLD_ICON,
    GOLD_ICON99,
    ADD_GOLD,
    BUTTON10,
    MONEY,
    TILI_KUANG,
    TI_ICON,
    TILI_ICON,
    ADD_TI,
    BUTTON11,
    TILI,
    TILI_TIME,
    ZHANG_KUANG,
    STAR,
    SMALL_STAR,
    TUIJIAN_INFO,
    INFO,
    PAY_BAG2,
    BUTTON21,
    PAY_BAG1,
    BUTTON13,
    LIMIT_FUBEN0,
    BUTTON18,
    LIMIT_FUBEN,
    LIMIT_FU,
    BTN_ADD_POWER,
    BUTTON9,
    BTN_BOVER,
    BTN_BOVER_BIAOZHI,
    BUTTON1,
    BIAOTI_KUANG,
    STAR1,
    BIAOTI_KUANG_TEXT,
    BUTTON3,
    BUTTON3_USE,
    BUTTON4,
    BUTTON4_USE,
    BUTTON12,
    BUTTON16,
    BUTTON17,
    BUTTON19,
    BUTTON20,
}

// FightGUI 布局中连击数字的编号（与 DoubleHitNumberMsg 相同）
public enum ERects
{
    /// <summary>
    /// The explicit numbers select entries by index; EImages repeats 10 and 20 but has no 19.
    /// </summary>
    Resource_10 = 10,
    Resource_19 = 19,
    Resource_20 = 20,
}

public enum EImages
{
    Resource_10 = 10,
    Resource_20 = 20,
}

// CommonText.textColors 的下标
public enum SkillText
{
    COLOR_WHITE = 0,
    /// <summary>
    /// CENTER_MIDDLE shares 0 with COLOR_WHITE, so both select the same entry and ToString on 0 may
    /// return either name.
    /// </summary>
    CENTER_MIDDLE = 0,
    COLOR_BROWN = 4,
    COLOR_GOLD = 5,
    COLOR_WHITE_RED = 6,
}

public enum EColorType
{
    ERed = 7,
}

// SuccessGUI 页签：0-每日登陆 1-每日任务 2-成就界面
public enum ETabType
{
    ELogin,
    ETask,
    ESuccess,
}

// TipsInfoGUI(type, time, content)：type 1 为文字提示，time 为秒（小于1时为3秒）
public enum TipsInfoType
{
    /// <summary>
    /// NotInCombat, ETipsType.BUY_MONEY and EClassType.EType all equal TipsInfoGUI.TYPE_STRING.
    /// </summary>
    NotInCombat = TipsInfoGUI.TYPE_STRING,
}

public enum TipsLocation
{
    center,
    top,
}

public class ETipsType
{
    public const int BUY_MONEY = TipsInfoGUI.TYPE_STRING;
}

public class ETipsMode
{
    public const int YES = 0;
}

public class EClassType
{
    public const int EType = TipsInfoGUI.TYPE_STRING;
}

public class EUpChange
{
    public const int EExpChange = 0;
}

public enum SlideType
{
    UpDown,
}

public enum ViewMode
{
    ViewPortMode,
    RenderBufferMode,
}
