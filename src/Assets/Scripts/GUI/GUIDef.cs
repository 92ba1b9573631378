/*
 * Holds the integer id for each game screen. A screen stores its id in GuiData.id, and code closes
 * a screen by passing that id to the GUI manager, as FightReadyGUI and FubenAwardGUI do. The
 * values fall in blocks: 1 to 11, 51 to 59, 101 to 104, 151 to 153, 201 to 206, 251 to 266, and
 * 300.
 */
using UnityEngine;

//GUI栈
public class GUIDef
{
    public const int GUI_QuestionGUI = 1;                   //提示框
    public const int GUI_ShowInfoGUI = 2;                   //tips
    public const int GUI_PauseGUI = 3;                      //暂停界面
    /// <summary>
    /// FubenAwardGUI closes the screen with this id on every button event, before handling the
    /// event itself.
    /// </summary>
    public const int GUI_TipsInfoGUI = 4;                   //tips2
    public const int GUI_ShowDesGUI = 5;                    //剧情剧本
    public const int GUI_NewPlayerGuideGUI = 6;             //新手引导界面
    public const int GUI_StroyModelGUI = 7;                 //剧情模式
    /// <summary>
    /// Given to FightReadyGUI's data in its Init; its Action closes the panel by this id when it is
    /// not the static instance.
    /// </summary>
    public const int GUI_FightReadyGUI = 8;                 //战斗准备界面
    public const int GUI_GetPropsTipsGUI = 9;               //道具提示tips
    public const int GUI_WaitForReqGUI = 10;                //服务器通信中..界面
    public const int GUI_UsePropsGUI = 11;                  //道具使用提示界面

    public const int GUI_UserLoginGUI = 51;                 //登陆界面
    public const int GUI_FightGUI = 52;                     //战斗界面
    public const int GUI_ReliveGUI = 53;                    //复活界面

    /// <summary>
    /// Id of FubenAwardGUI, which closes itself by this id when returning from a challenge win.
    /// </summary>
    public const int GUI_FubenAwardGUI = 54;                //战斗胜利界面
    public const int GUI_PackageGUI = 55;                   //背包
    public const int GUI_WuPingSellGUI = 56;                //客栈-卖物品
    public const int GUI_TryGUI = 57;                       //试炼
    public const int GUI_RoleShowGUI = 58;                  //角色展示

    public const int GUI_TurnCardGUI = 59;//翻牌界面


    public const int GUI_RelivePetGUI = 58;                 //龙神复活界面

    public const int GUI_MinimapGUI = 101;					// 小地图
    public const int GUI_WorldmapGUI = 102;					// 世界地图
    /// <summary>
    /// Declared static rather than const, so its value can change at run time and it cannot be used
    /// as a case label or a default parameter value.
    /// </summary>
    public static int GUI_AreamapGUI = 103;					// 区域地图
    public const int GUI_ChoseFubenGUI = 104;				// 选择副本

    public const int GUI_ChatMainGUI = 151;					//主界面聊天
    public const int GUI_GuideGUI = 152;					//指引界面
    public const int GUI_GameStoryGUI = 153;				//剧情对白界面

    public const int GUI_PetGUI = 201;						//龙神
    public const int GUI_ChangeDaemonNameGUI = 202;			//修改龙神名字
    public const int GUI_EmbattleGUI = 203;					//队伍编辑界面
    public const int GUI_GetNewPetGUI = 204;				//获得新龙神
    public const int GUI_PetForCatchGUI = 205;				//捕捉饲养龙神
    public const int GUI_CatchPetGUI = 206;                 //捕捉界面，新龙神tips

    public const int GUI_SuccessGUI = 251;					// 成就系统界面
    public const int GUI_AnnoumcementGUI = 252;				// 公告
    public const int GUI_DayLoginGUI = 253;					// 登录有礼
    public const int GUI_StoreGUI = 254;					// 充值
    public const int GUI_BuyTiliGUI = 255;					// 购买体力
    public const int GUI_PromotePowerGUI = 256;				// 行动力不足提示界面
    public const int GUI_PayGiftBagGUI = 257;				// 充值后的礼品界面
    public const int GUI_MainIntoGUI = 258;                 // 主界面
    public const int GUI_FightFailGUI = 259;                // 战斗失败
    public const int GUI_LimitFight = 260;                  // 限时副本
    public const int GUI_OpenPlotGUI = 261;                 //开场剧情
    public const int GUI_ExchangeGUI = 262;                 //兑换界面
    public const int GUI_LimitPromoteGUI = 263;             //限时活动召集图
    public const int GUI_StrengthenAllGUI = 264;            //强化界面

 
    public const int GUI_LuckyStoreGUI = 265;             //返利商店界面


    public const int GUI_StrongSuccessGUI = 266;         //龙窟挑战胜利界面
    public const int GUI_AthleticsMainGUI = 300;            //竞技场
}
