/*
 * Names the sound asset paths used by the UI as string constants and gathers seven of them into
 * the UISounds array.
 */
using UnityEngine;

public static class CommonSound {
	
	public const string UI_BUTTON				= "ui/anjian";				// 按钮
	public const string UI_ENTER				= "ui/sg_yx_jinru";         //进入游戏

	public const string UI_SUCCESSED0			= "ui/shengjichenggong2";	//合成成功
	public const string UI_FAILED0				= "ui/sg_yx_shibai";        //合成失败
    
	public const string UI_MESSAGE				= "ui/sg_yx_xinxi";         //弹出信息
	public const string UI_GET_GOLD				= "ui/huodejinbi5";         

	public const string UI_SHAIZI				= "ui/sg_yx_shaizi";        //开启骰子界面

	public const string UI_CLEARANCE            = "ui/tongguan";            //渡劫副本通关
	public const string UI_LOGIN_MUSIC          = "ui/sg_yy_denglujiemian"; //登录界面音乐
	public const string UI_ROLE_MUSIC           = "ui/sg_yy_denglujiemian"; //选择角色界面背景音乐



    /// <summary>
    /// UISounds leaves out the clearance sound and both music entries; the login and role-selection
    /// music constants resolve to the same asset path.
    /// </summary>
    public static string[] UISounds = new string[]{
		UI_BUTTON, 
		UI_ENTER, 
		UI_SUCCESSED0, 
		UI_FAILED0, 
		UI_MESSAGE, 
		UI_GET_GOLD,
		UI_SHAIZI
	};
}
