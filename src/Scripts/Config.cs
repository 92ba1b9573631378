/*
 * Holds game-wide tuning constants, layer indices, build strings and mutable static switches. It
 * also has helpers that save audio, camera-angle and name-display choices in PlayerPrefs as 1 or
 * 0. Each Get method reads its key and falls back to a fixed default when the key is absent; for
 * sound, music, effects and angle it also caches the stored value in the matching static field.
 * SetVisualAngle turns the stored lock flag into a camera angle. InitSystem reads the screen and
 * graphics device, then sets GUI letterboxing, the shadow flag and ExchangeGUI's audio flags.
 */
using System;
using UnityEngine;

public class Config
{
	//战斗识别的间隔时间
	public const float BATTLE_INTER = 10f; 
	//角色隐藏距离
	public static Vector3 INIT_POS = new Vector3(56.3f,-13f,129.4f);
	public const float ROLE_HIDE_DISTANCE = 25f; 
	//慢动作
	public const int SLOW_MOTION_TIME = 2;
	public const float SLOW_MOTION_VALUE = 0.25f;
	public const float SLOW_MOTION_DIS = 3f;
	//visible enum
	public const int VISIBLE_NOT_ENFORCE = 0;
	public const int VISIBLE_ENFORCE_TRUE = 1;
	public const int VISIBLE_ENFORCE_FALSE = 2;
	//target type
	public const int TARGET_FRIEND = 10;
	public const int TARGET_ENEMY = 20;
	//event state
	public const int EVENT_STATE_CLOSE = 0;
	public const int EVENT_STATE_OPEN = 1;
	/// <summary>
	/// Values repeat across groups (1 is both an open event state and a roam mode), so compare them
	/// only within one group.
	/// </summary>
	public const int ROAM_BATTLE_BEGIN = 1;
	public const int ROAM_AROUND_ACTOR = 2;
	public const int VISUAL_COMMON = 0;
	public const int VISUAL_PERSONAL = 1;
	public const int VISUAL_OTHER = 2;
	//checkpoint props origin
	public const int PROPS_ORIGIN_PACKAGE = 1;
	public const int PROPS_ORIGIN_EQUIP = 2;
	//resource type tag
	public const int RES_TEXTURE = 10;
	public const int RES_PREFAB = 20;
	
	public const float INIT_MOVE_SPEED = 5f; //初始导航速度
	public const int INIT_SCENE = 1001; //初始开启关卡ID
	public const int INIT_PLAYER_ID = 60000006;
	public const int ROLE_RELIVE_COUNT = 3; //角色复活等待时间
	public const int MAX_ROLE_COUNT = 3; //最大玩家人数
	public const int AUTO_SAVE = 600; //数据保存时间间隔
	public const int MONSTER_BORN_INTERVAL = 20; //关卡怪刷新间隔
	public const string DEFAULT_AI = "brave.ai"; //默认行为
	public const float TIMING_RECOVERY_TIME = 1f; //生命自动回复时间间隔
	public const int MAX_PROMPT = 5; //提醒列表个数
	
	// test
	public static bool isDebugLog = false;
	
	public static bool isSound = true;
	public static bool isMusic = true;
	public static bool isSoundEffect = true;
	public static bool isVisualAngle = true; 
	public static bool isShowPlayerName = true;
	public static bool isShowNPCName = true;
	public static bool isShowMonsterName = false;
	public static bool isShowOtherPlayerName = true;
	public static bool isCastShadow = false;
	public static bool ShowDebugHUD = false;
	public static bool ShowDynamicShadow = false;
	
	public static float REQUEST_ATTACK_ANGLE = 30f;     //镜头30度范围内
	public static float CLOSE_ATTACK_CORRECTION_ANGLE = 60f;     //近战自动转向角度60度
	public static float FAR_ATTACK_CORRECTION_ANGLE = 120f;		//法师120度见弧度按范围矫正
	public static float CAMERA_DIS_WITH_TARGET = 18f;
	public const float UI_HIDE_DIS = 15f; //UI隐藏距离
	
	public const float ACTIVE_DIS = 2f;   //活动范围
	public const float ACTIVE_ANGLE = 45f; //镜头角度
	public const float ALERT_RADIUS = 15f; //怪物警戒半径
	public const int MAX_PET = 4;
	public const int MAX_FIGHTING_PLAYER = 3;
	public const int MIN_FIGHTING_MONSTER = 3;
	public const int MAX_FIGHTING_MONSTER = 5;
	public const int DEFAULT_ROAM_TIME = 3;
	public const int DEFAULT_ROAM_HEIGHT = 5;
	public const float FIGHTING_ALERT = 1000f;   //战斗中，战斗点连线不穿过山体
	public const float AUTO_FIND_ENEMY = 0.33f;
	public const int TRY_AROUND_POS = 6; //贴目标角色的可站点尝试次数
	public const int NPC_ID = 1600000000;
	public const int MONSTER_ID = 1500000000;
	public static bool IsClosePay = true;
	public static int PACKAGE_SIZE = 60; //背包容量
	public static int PACKAGE_PAGE = 5; //背包页数
	public static bool isDisableShowName = false;
	/// <summary>
	/// Unity layer indices, valid from 0 to 31; 31 is the last layer.
	/// </summary>
	public static int LAYER_PLAYER = 8;
	public static int LAYER_PARTNER = 9;
	public static int LAYER_MONSTER = 10;
	public static int LAYER_DROP = 13;
	public static int LAYER_EVENT = 11;
	public static int LAYER_MODELUI = 31;

	/// <summary>
	/// Default only; InitSystem replaces it with the real width over height.
	/// </summary>
	public static float screenRatio = 1.6f;
	public static int frameRate = 30;
	
	public static string ver = "1.0.0";
	public static string resourceVer = "1";
	public static string buildTime = "201508282000";
	public static string CHANNEL_ID;
	public static string CHANNEL_NAME;

	public static bool enableUpdate; 
	public static bool enableInstall;
	public static bool enablePay;
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	//get music or sound value
	public static bool GetIsSound()
	{
		if(PlayerPrefs.HasKey("sound"))
		{
			if(PlayerPrefs.GetInt("sound") == 1)
			{
				return isSound = true;
			}
			return isSound = false;
		}
		return true;
	}
	
	/// <summary>
	/// Only writes the preference: isSound is refreshed on the next GetIsSound call, and no audio
	/// reload is triggered here.
	/// </summary>
	public static void SetIsSound(bool ok)
	{
		PlayerPrefs.SetInt( "sound" , ok ? 1 : 0 );
	}
	
	public static bool GetIsMusic()
	{
		if(PlayerPrefs.HasKey("music"))
		{
			if(PlayerPrefs.GetInt("music") == 1)
			{
				return isMusic = true;
			}
			return isMusic = false;
		}
		return true;
	}
	
	public static void SetIsMusic(bool ok)
	{
		PlayerPrefs.SetInt( "music" , ok ? 1 : 0 );
		// Called after the write, so whatever it reads from preferences already holds the new
		// setting.
		Control.audioManager.LoadSoundValue();
	}
	
	public static bool GetIsSoundEffect()
	{
		if(PlayerPrefs.HasKey("soundeffect"))
		{
			if(PlayerPrefs.GetInt("soundeffect") == 1)
			{
				return isSoundEffect = true;
			}
			return isSoundEffect = false;
		}
		return true;
	}
	
	public static void SetIsSoundEffect(bool ok)
	{
		PlayerPrefs.SetInt( "soundeffect" , ok ? 1 : 0 );
		Control.audioManager.LoadSoundValue();
	}
	
	public static bool GetIsLockedVisualAngle()
	{
		if(PlayerPrefs.HasKey("lockedVisualAngle"))
		{
			if(PlayerPrefs.GetInt("lockedVisualAngle") == 1)
			{
				return isVisualAngle = true;
			}
			return isVisualAngle = false;
		}
		// Unlike the audio flags, a missing key means unlocked.
		return false;
	}
	
	public static void SetIsLockedVisualAngle(bool ok)
	{
		PlayerPrefs.SetInt( "lockedVisualAngle" , ok ? 1 : 0 );
	}
	
	/// <summary>
	/// Not cached in any field; every call reads PlayerPrefs, with true as the default.
	/// </summary>
	public static bool GetIsShowNames()
	{
		if(PlayerPrefs.HasKey("shownames"))
		{
			if(PlayerPrefs.GetInt("shownames") == 1)
			{
				return true;
			}
			return false;
		}
		return true;
	}
	
	public static void SetIsShowNames(bool ok)
	{
		PlayerPrefs.SetInt( "shownames" , ok ? 1 : 0 );
	}
	
	/// <summary>
	/// Locked gives angle 0 and unlocked gives ACTIVE_ANGLE (45); nothing happens while the scene
	/// has no camera script.
	/// </summary>
	public static void SetVisualAngle()
	{
		bool ok = Config.GetIsLockedVisualAngle();
		if (!ok)
		{
			if (Control.sceneManager.mainCameraScript)
			{
				Control.sceneManager.mainCameraScript.SetAngle(Config.ACTIVE_ANGLE);
			}
		}
		else 
		{
			if (Control.sceneManager.mainCameraScript)
			{
				Control.sceneManager.mainCameraScript.SetAngle(0);
			}
		}
	}

	public static void InitSystem()
	{
			var w = Screen.width;
			var h = Screen.height;
			// The cast avoids integer division: 1024 by 768 gives 1.333 rather than 1.
			screenRatio = (float)w / h;
			// Ratios up to 1.5 (4:3, 3:2) get a centered 15:9 GUI area at 95 percent of the screen
			// width.
			if (screenRatio <= 1.5f)
			{
				GUIManager.is43Screen = true;
				// Integer math: at 1024x768, 1024*5/100 is 51, so width is 973, height 583.8, and
				// the offsets are 25.5 and 92.1.
				GUIManager.guiWidth = Screen.width - Screen.width * 5/100;
				GUIManager.guiHeight = GUIManager.guiWidth/15f*9f;
				GUIManager.ox = (Screen.width-GUIManager.guiWidth)/2f;
				GUIManager.oy = (Screen.height-GUIManager.guiHeight)/2f;
			}
		// Shadows are enabled when supported, except on devices whose lowercased name contains the
		// checked substring.
		if(SystemInfo.supportsShadows)
		{
			isCastShadow = true;
			var name = SystemInfo.graphicsDeviceName.ToLower();
			if(name.Contains("tegra"))
				isCastShadow = false;
		}
		// Copies the stored music and effect flags into ExchangeGUI at start-up.
		ExchangeGUI.isMuise = GetIsMusic();
		ExchangeGUI.isSound = GetIsSoundEffect();
	}
}
