/*
 * One persistent component drives startup and scene switching through the integer iGameStatus,
 * which Update checks each frame. The first frame runs LoadStart, which fills the static manager
 * fields and moves to STATUS_INIT2. From there the game either installs, checks the version
 * (FinishUpdate ends that path) or goes straight to login. DrawUI draws the screen for the current
 * status. A scene change runs SetLoadingScene, then Update loads the "Null" scene,
 * OnLevelWasLoaded starts LoadSceneFromWWW, and OnSceneWasLoaded finishes the switch; static data
 * is loaded by FinishWriteRes from the start button.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class Control : MonoBehaviour
{

    //////////////
    ////////////// 各种主要系统管理类
    public static InstallManager installManager;
    /// <summary>
    /// These statics are all assigned in LoadStart, so they are null until the STATUS_INIT frame
    /// has run; static members such as the Pause setter or FinishUpdate depend on that having
    /// happened.
    /// </summary>
    public static UpdateManager updateManager;
    public static AssetManager assetManager;
    public static ActorManager actorManager;
    public static SkillManager skillManager;
    public static SceneManager sceneManager;
    public static MonsterManager monsterManager;
    public static PlayerManager playerManager;
    public static AudioManager audioManager;
    public static CameraAnimationManager cameraAnimationManager;
    public static GUIManager guiManager;
    public static InputManager inputManager;
    public static EquipmentManager equipmentManager;
    public static PropsManager propsManager;
    public static ShowFps fps;
    public static FightGUI fightGUI;
    public static EventTimerManager eventTimerManager;
    public static PackageManager packageManager;
    public static BehaviorTreeManager behaviorTreeManager;
    public static GuideManager guideManager;
    public static BufferManager bufferManager;
    public static GameStoryManager gameStoryManager;
    public static NetManager netManager;

    /// <summary>
    /// Carries GUIManager and ShowFps, apart from the Control object that the other component
    /// managers are added to.
    /// </summary>
    public static GameObject guiManagerGameObject;

    /////
    ///// 游戏状态控制
    ///// 
    public static int iGameStatus = STATUS_INIT;
    /// <summary>
    /// Written only by SetLoadingScene, which stores the status that was active before loading
    /// began.
    /// </summary>
    public static int iLastGameStatus = 0;
    /// <summary>
    /// Update and DrawUI compare statuses only with ==. The startup flow uses 10 to 70, and install
    /// and version checking use 100 to 102.
    /// </summary>
    public static int STATUS_INIT = 10;
    public static int STATUS_INIT2 = 11;
    public static int STATUS_LOGO = 20;
    public static int STATUS_LOGIN = 30;
    public static int STATUS_CREATE_CHAR = 40;
    public static int STATUS_START_LOAD = 50;
    public static int STATUS_LOADING_DATA = 60;
    public static int STATUS_GAMELOOP = 70;
    public static int STATUS_INSTALL = 100;
    public static int STATUS_CHECKVER = 101;
    public static int STATUS_UPDATEVER = 102;

    /// <summary>
    /// SetLoadingScene stores one of these in iLoadType. In Update only LOADTYPE_SCENE changes
    /// behaviour, by loading the Null scene first.
    /// </summary>
    public static int LOADTYPE_SCENE = 1;
    public static int LOADTYPE_PLAYER = 2;
    public static int LOADTYPE_ACTOR = 3;
    public static int LOADTYPE_CREATE_ACTOR = 4;
    public       int iLoadType;
    /// <summary>
    /// FinishWriteRes uses this to choose between creating a new record and InitGame(true) on an
    /// existing one.
    /// </summary>
    public static bool isHadRecord = false;
    /// <summary>
    /// Set only when every loader in LoadAllStaticDataFromDat succeeds. After a failure, the next
    /// start press runs the whole chain again.
    /// </summary>
    private static bool isHadAllStaticData = false;






    /// <summary>
    /// Only pausing is forwarded to actorManager. Setting false just clears the flag, and setting
    /// true before LoadStart has run would hit a null actorManager.
    /// </summary>
    public static bool Pause
    {
        get { return isPause; }
        set
        {
            isPause = value;
            if (isPause)
                actorManager.EnforceGamePause();
        }
    }
    /// <summary>
    /// Links LoadNullScene to OnLevelWasLoaded. The real scene loaded later by LoadLevelAsync also
    /// fires OnLevelWasLoaded, but the flag is false by then, so the bundle coroutine is not
    /// started twice.
    /// </summary>
    private bool isLoadNullScene = false;

    private GUIStyle startButton;
    private GUIStyle settingButton;

    /// <summary>
    /// DrawUI reads this for the progress bar until current_scene_info is found. It is null while
    /// the Null scene loads, so no bar is drawn then.
    /// </summary>
    private static AsyncOperation async_operation = null;
    /// <summary>
    /// Found once the loaded scene is active; when it is non-null, DrawUI takes progress from it
    /// instead of async_operation.
    /// </summary>
    public static SceneInfo current_scene_info = null;
    private static bool isPause = false;
    /// <summary>
    /// Records the moment the app was paused and is passed to HandleTimeTili when it resumes.
    /// </summary>
    private static DateTime time = new DateTime();

    /// <summary>
    /// OnApplicationQuit subtracts this from the current real time to report session length in
    /// seconds.
    /// </summary>
    private static float startTime;
    private bool isShowGUI = false;



    void Awake()
    {
        // Keeps this object, and every manager component added to it, alive through the
        // Application.LoadLevel calls, including the Null scene.
        DontDestroyOnLoad(this);
        Application.runInBackground = true; // 后台运行，AsyncOperation正常工作
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 30;

        // The Update state machine starts here, so the first Update call runs LoadStart.
        iGameStatus = STATUS_INIT;

        startButton = new GUIStyle();
        startButton.normal.background = Resources.Load("UI/kaishiyouxi", typeof(Texture2D)) as Texture2D;
        startButton.active.background = Resources.Load("UI/kaishiyouxizhuangtai", typeof(Texture2D)) as Texture2D;

        settingButton = new GUIStyle();
        settingButton.normal.background = Resources.Load("UI/shezhianniu", typeof(Texture2D)) as Texture2D;
        settingButton.active.background = Resources.Load("UI/shezhianniu", typeof(Texture2D)) as Texture2D;
    }

    /// <summary>
    /// Runs once, from the STATUS_INIT branch of Update, and ends by setting STATUS_INIT2 so it is
    /// not repeated on later frames.
    /// </summary>
    private void LoadStart()
    {
        startTime = Time.realtimeSinceStartup;      //启动游戏的时间

        netManager = new NetManager();              //刚开始读取log

        Resource.CheckDir();

        Resource.ReadConfig();

        Statistics.OnStart();              //百度SDK
        Statistics.SetAccount(Statistics.GetDeviceID(), "danji", "danji");

        // The 1280x720 reference is the coordinate space for the scaled rectangles in DrawUI; the
        // start button at 485,547 is multiplied by Utils.scaleX and scaleY.
        Utils.InitScreenScale(1280, 720);
        Utils.InitImageScale();

        Config.InitSystem();

        if (Config.isDebugLog)
        {
            UnityGuiConsole con = gameObject.AddComponent<UnityGuiConsole>();
        }

        guiManagerGameObject = new GameObject("GUIManager");
       
        // 实例化各种管理类
        guiManager = guiManagerGameObject.AddComponent<GUIManager>();
        // Passes this Control back to GUIManager, as sceneManager.SetControlObject does below.
        guiManager.SetControlObject(this);
        actorManager = gameObject.AddComponent<ActorManager>();
        sceneManager = gameObject.AddComponent<SceneManager>();
        inputManager = gameObject.AddComponent<InputManager>();
        audioManager = gameObject.AddComponent<AudioManager>();
        assetManager = gameObject.AddComponent<AssetManager>();
        sceneManager.SetControlObject(this);
        fightGUI = gameObject.AddComponent<FightGUI>();
        fightGUI.Open();
        gameObject.AddComponent<EffectManager>();       
        gameObject.AddComponent<BulletManager>();      
        eventTimerManager = gameObject.AddComponent<EventTimerManager>();
        fps = guiManagerGameObject.AddComponent<ShowFps>();
        fps.IsShowFPS = true;

        installManager = gameObject.AddComponent<InstallManager>();
        updateManager = gameObject.AddComponent<UpdateManager>();
        
        cameraAnimationManager = gameObject.AddComponent<CameraAnimationManager>();
        

        // These managers are plain objects created with new rather than components, so their
        // lifetime rests only on the static fields.
        playerManager = new PlayerManager();
        skillManager = gameObject.AddComponent<SkillManager>();
        monsterManager = new MonsterManager();
        packageManager = new PackageManager();

        equipmentManager = new EquipmentManager();
        propsManager = new PropsManager();
        gameStoryManager = new GameStoryManager();
        behaviorTreeManager = new BehaviorTreeManager();
        guideManager = gameObject.AddComponent<GuideManager>();

        bufferManager = gameObject.AddComponent<BufferManager>();

        // Collision rules and shared textures are set up before STATUS_INIT2, so they are ready
        // before install, update or login begins.
        SetLayerCollision();

        LoadTexResource();

        iGameStatus = STATUS_INIT2;
    }

    private void LoadTexResource()
    {
        CommonTexture.LoadCommonTexture(true);
        Resource.LoadNumberTexture(true);
        Resource.LoadHandTexture(true);
        Resource.LoadMilitaryTexture(true);
        Resource.tipsRes = new GUIResource("LoadingGUI", true, -1, -1);
    }

    /// <summary>
    /// Turns off contacts within the player, partner and monster layers and between player and
    /// partner and between partner and monster. Player and monster layers still collide with each
    /// other.
    /// </summary>
    private void SetLayerCollision()
    {
        Physics.IgnoreLayerCollision(Config.LAYER_PLAYER, Config.LAYER_PLAYER);
        Physics.IgnoreLayerCollision(Config.LAYER_PARTNER, Config.LAYER_PARTNER);
        Physics.IgnoreLayerCollision(Config.LAYER_MONSTER, Config.LAYER_MONSTER);

        Physics.IgnoreLayerCollision(Config.LAYER_PLAYER, Config.LAYER_PARTNER);
        Physics.IgnoreLayerCollision(Config.LAYER_PARTNER, Config.LAYER_MONSTER);

        // Layer 1 is also excluded from itself and from layers 8 through 12.
        Physics.IgnoreLayerCollision(1, 1);
        Physics.IgnoreLayerCollision(1, 9);
        Physics.IgnoreLayerCollision(1, 10);
        Physics.IgnoreLayerCollision(1, 12);
        Physics.IgnoreLayerCollision(1, 11);
        Physics.IgnoreLayerCollision(1, 8);
    }

    void Update()
    {
        ////////////////
        //////////////// 游戏的几个启动状态 
        if (Time.frameCount % 30 == 0)
        {
            // At the 30 frames per second set in Awake, this forces a full collection about once a
            // second.
            GC.Collect();
        }
        if (iGameStatus == STATUS_INIT)//启动状态
        {
            LoadStart();
        }
        else if (iGameStatus == STATUS_INIT2)
        {
            // Becomes false when installation has to run, so this frame does not go on to the
            // version check; STATUS_INSTALL waits for the install to finish instead.
            bool canNext = true;

            if (Config.enableInstall)
            {
                if (!installManager.Install())
                {
                    canNext = false;
                    iGameStatus = STATUS_INSTALL;
                }
            }

            if (canNext)
            {
                // The version check runs only when updating is enabled and the device has a
                // network connection. Otherwise the game goes straight to login using the local
                // asset directory.
                if (Config.enableUpdate && DeviceInterface.GetNetworkConnect())
                {
                    iGameStatus = STATUS_CHECKVER;
                    updateManager.ConnectServer(this);					
                }
                else
                {
                    // Uses the same three steps as FinishUpdate and the install-finished branch
                    // below.
                    iGameStatus = STATUS_LOGIN;
                    assetManager.SetAssetDir(Resource.S_DIR);
                    audioManager.LoadUISounds(CommonSound.UISounds);
                }
            }
        }
        else if (iGameStatus == STATUS_INSTALL)
        {
            // Polled every frame until the install reports STATUS_FINISH, then takes the same
            // version-check-or-login choice as STATUS_INIT2.
            if (installManager.GetStatus() == InstallManager.STATUS_FINISH)
            {                
                if (Config.enableUpdate && DeviceInterface.GetNetworkConnect())
                {
                    iGameStatus = STATUS_CHECKVER;
                    updateManager.ConnectServer(this);
                }
                else
                {
                    iGameStatus = STATUS_LOGIN;
                    assetManager.SetAssetDir(Resource.S_DIR);
                    audioManager.LoadUISounds(CommonSound.UISounds);
                }
            }
        }
        ////////////// 
        ////////////// 切换场景
        else if (iGameStatus == STATUS_START_LOAD)
        {			
            // Other load types skip the Null scene and go straight to STATUS_LOADING_DATA.
            if (iLoadType == LOADTYPE_SCENE)
                LoadNullScene();
            iGameStatus = STATUS_LOADING_DATA;
        }

        // The Android back key calls ExitSDK only when input is enabled and no install, version
        // check or update is running.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)
            && Control.iGameStatus != Control.STATUS_INSTALL 
            && Control.iGameStatus != Control.STATUS_UPDATEVER 
            && Control.iGameStatus != Control.STATUS_CHECKVER
            && Control.inputManager.IsEnable)
        {
            
            DeviceInterface.ExitSDK(); 	
			
        }
    }

    /// <summary>
    /// 游戏画面显示
    /// </summary>
    public void DrawUI()
    {
        if (iGameStatus == STATUS_START_LOAD
            || iGameStatus == STATUS_LOADING_DATA)
        {
            // Index 5 of tipsRes is the loading background, and index 4 is the area for the tip
            // text.
            GUI.DrawTexture(Resource.tipsRes.rects[5], Resource.tipsRes.images[5]);

            if (Resource.curLoadingTips != null)
            {
                GUI.Label(Resource.tipsRes.rects[4], string.Format("小提示：{0}", Resource.curLoadingTips),
                    CommonText.str24middleStyles[0]);
            }


            if (current_scene_info != null)
            {
                // Scene progress fills the upper 75 percent of the bar after the first 25;
                // Progress 0.4 gives 0.4 × 75 + 25 = 55 of 100.
                float progress = current_scene_info.Progress * 75.0f + 25;
                Graphics.DrawLoadingSceneBar(progress, 100);
            }
            else
            {
                if (async_operation != null)
                {
                    // Before the base scene has finished loading, async progress is shown in the
                    // first quarter only, so 0.9 gives 22.5. Once FinishLoadBaseScene is set, the
                    // same 0.9 gives 90.
                    float progress = async_operation.progress * 25;
                    if (sceneManager.FinishLoadBaseScene)
                        progress = async_operation.progress * 100;
                    Graphics.DrawLoadingSceneBar(progress, 100);
                }
            }
        }
        else if (iGameStatus == STATUS_INIT || iGameStatus == STATUS_INIT2)
        {
            //登录界面和初始化界面
            Graphics.DrawBGImage();
            Graphics.DrawLogoImage();
            // Centers a 400x60 label in the screen, independent of the 1280x720 scale.
            GUI.Label(new Rect((Screen.width - 400) /2 , (Screen.height - 60) / 2 , 400, 60), "加载中，请稍后...", CommonText.str26middleStyles[2]);
        }
        else if (iGameStatus == STATUS_LOGIN)
        {
            Graphics.DrawBGImage();
            Graphics.DrawLogoImage();	
            if (GUI.Button(new Rect(485f * Utils.scaleX, 547 * Utils.scaleY, 313 * Utils.scaleX, 95 * Utils.scaleY),
                "", startButton))
            {
                Control.audioManager.PlayUISound("ui/anjian",false);
                // Loads static data and starts the game. If loading fails, the login screen stays
                // and the error dialog opens.
                FinishWriteRes();
            }
        }
        else if (iGameStatus == STATUS_INSTALL)
        {
            Graphics.DrawBGImage();
            Graphics.DrawLogoImage();
            Graphics.DrawBlackSideString(Resource.tipsRes.rects[8].y,Resource.tipsRes.rects[8].height,"正在安装资源，不会产生网络流量，请稍候...");
            GUI.Label(Resource.tipsRes.rects[9],string.Format("安装：{0}M / {1}M",installManager.GetCurrentInstallSizeString(),installManager.GetMaxInstallSizeString()),CommonText.str22leftStyles[2]);
            // Percentage of installed size; 30 of 120 gives 25.
            float progress = (float)(((installManager.GetCurrentInstallSize() / installManager.GetMaxInstallSize()) * 100));
            Graphics.DrawLoadingResBar(progress,100);
            // The int cast truncates, so 25.9 is shown as 25%.
            GUI.Label(Resource.tipsRes.rects[10],(int)progress + "%",CommonText.str22rightStyles[2]);
        }
        else if (iGameStatus == STATUS_UPDATEVER || iGameStatus == STATUS_CHECKVER)
        {
            updateManager.Draw();
        }
    }

    /// <summary>
    /// Moves from the version screens to login with the same asset directory and UI sounds that
    /// Update sets when no update runs.
    /// </summary>
    public static void FinishUpdate()
    {
        iGameStatus = STATUS_LOGIN;
        assetManager.SetAssetDir(Resource.S_DIR);
        audioManager.LoadUISounds(CommonSound.UISounds);
    }

    public void FinishWriteRes()
    {
        // Stays empty when every loader succeeds; otherwise it holds the message shown in the
        // ShowInfoGUI below.
        string finish = string.Empty;
        LoadAllStaticDataFromDat(ref finish);
        if (finish == string.Empty)
        {
            if (!isHadRecord)
            {
                playerManager.CreateRecord();
            }
            else
            {
                playerManager.InitGame(true);
            }
            // The autosave timer is created with 5*60 = 300 as its first argument, and only after
            // the record has been created or loaded.
            eventTimerManager.Add(new AutoSaveDataTimer(5*60, false));
            audioManager.PlayMusic(EMUSIC_TYPE.EMUSIC_LOGIN);

            SuccessGUI.LoadInitTaskProgress();

            AnnoumcementGUI.LoadActivityData();
        }
        else guiManager.OpenGUI(new ShowInfoGUI(false, finish, "提示"));
    }

    public void SetLoadingScene(string name)
    {
        iLoadType = LOADTYPE_SCENE;
        // The status is saved before STATUS_START_LOAD overwrites it. Update acts on the new
        // status on its next call.
        iLastGameStatus = iGameStatus;
        iGameStatus = STATUS_START_LOAD;
        // LoadSceneFromWWW later reads the scene name from this shared sceneData, both for the
        // bundle URL and for LoadLevelAsync.
        SceneManager.sceneData.strResource = name;
        sceneManager.SetLoadingScene(true);
        sceneManager.FadeInOut(false);
    }

    // 这个函数的作用：清一下内存垃圾
    private void LoadNullScene()
    {
        // Cleared so DrawUI draws no bar until LoadSceneFromWWW starts the real scene load.
        async_operation = null;
        isLoadNullScene = true;
        // A non-additive LoadLevel destroys the previous scene's objects, except those kept by
        // DontDestroyOnLoad, before the next scene is fetched.
        Application.LoadLevel("Null");
    }


    void OnLevelWasLoaded(int level)
    {
        //特殊话的资源的释放
        if (isLoadNullScene)
        {
            // Cleared before the coroutine starts, so the later load of the real scene does not
            // start it again.
            isLoadNullScene = false;
            StartCoroutine(LoadSceneFromWWW());
        }
    }

    //加载下一个场景,从WWW网址下载关卡资源
    private IEnumerator LoadSceneFromWWW()
    {

        // The URL is the scene directory plus the scene name. The bundle has to be loaded before
        // LoadLevelAsync can find a scene by that name in it.
        string url = Resource.SCENE_DIR + SceneManager.sceneData.strResource;
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null)
        {
            AssetBundle ab = www.assetBundle;
            if (ab == null)
            {
                Debuger.LogError("场景加载出错 : " + SceneManager.sceneData.strResource);
            }
            else
            {
                async_operation = Application.LoadLevelAsync(SceneManager.sceneData.strResource);
                yield return async_operation;

                // 释放内存
                if (ab != null) ab.Unload(false);

                guideManager.LoadGuideDataFromDat();
            }
        }
        else
        {
            Debuger.LogError(www.error);
        }

        url = null;
        // The WWW object is disposed on every path, whether the download or the bundle succeeded
        // or failed.
        www.Dispose();
        www = null;

        // This runs even after an error. In that case current_scene_info can be null and DrawUI
        // falls back to async_operation.
        current_scene_info = FindObjectOfType(typeof(SceneInfo)) as SceneInfo;
        OnSceneWasLoaded(SceneManager.sceneData.strResource);
    }


    private void OnSceneWasLoaded(string name)
    {
        sceneManager.GetCamera();
        RenderSettings.ambientLight = Color.white;
        sceneManager.SetLoadingScene(false);
        // From here on, DrawUI scales async progress over the full 0–100 range instead of 0–25.
        sceneManager.FinishLoadBaseScene = true;


        // Passes false to the login and logo texture loaders, the opposite of the true used while
        // starting up.
        Resource.LoadUserLoginTexture(false);
        Resource.LoadLogoTexture(false);

        fightGUI.Open();
    }

    
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // The PauseGUI opens only inside a fuben and only when no other GUI is open, so an
            // existing dialog is not covered.
            if (PlayerManager.IsInFuben 
                && !guiManager.IsHaveOpenGUI())
            {
                guiManager.OpenGUI(new PauseGUI());
            }
            // 记录时间
            time = DateTime.Now;
        }
        else
        {
            // 体力计算
            if (playerManager != null) playerManager.HandleTimeTili(time);
        }


        // Player data is saved on both pause and resume, but only during STATUS_GAMELOOP.
        if ( (Control.iGameStatus == Control.STATUS_GAMELOOP) && playerManager != null)
        {
            playerManager.SaveAllPlayerData();
        }
        Debuger.LogError(" -------OnApplicationPause----------");
        
    }

    void OnApplicationQuit()
    {
        //LogInfo
        netManager.SendLog(NetManager.LogType.QUIT,  (int)(Time.realtimeSinceStartup - startTime), 1, 1, string.Empty);
		
        // 取消尝试佩戴情况
        equipmentManager.CancelTryUseEquipments(-1);
        // 保存玩家数据
        if (playerManager != null) playerManager.SaveAllPlayerData();
        // 卸载公共样式
        CommonStyle.Load(false);
        Statistics.OnEnd();
        Debuger.LogError(" -------OnApplicationQuit-----------");
    }

    public static void QuitGame()
    {
        Application.Quit();
    }


    /////
    ///// 加载所有需要的静态配置文件
    /////
    private static void LoadAllStaticDataFromDat(ref string finish)
    {
        if (isHadAllStaticData) return;

        // 加载资源文件名
        Resource.LoadAllResNameFromDat(ref finish); 
 
        // 加载场景数据
        if (finish == string.Empty)
        {
            sceneManager.LoadAllSceneDataFromDat(ref finish);
        }

        
        // 主界面开启章节数据
        if (finish == string.Empty)
        {
            MainIntoGUI.LoadChapterFromDat(ref finish);
        }

        // 加载每日登陆数据
        if (finish == string.Empty)
        {
            SuccessGUI.LoadEverydayLoginGUI(ref finish); 
        }

        if (finish == string.Empty)
        {
            SuccessGUI.LoadSuccessData(ref finish);
        }

        if (finish == string.Empty)
        {
            SuccessGUI.LoadEverydayTaskGUI(ref finish);
        }

        if (finish == string.Empty)
        {
            StoreGUI.LoadStoreData(ref finish);
        }

        // 加载怪物数据
        if (finish == string.Empty)
        {
            monsterManager.LoadAllMonsterFromDat(ref finish);
        }

        // 加载技能数据
        if (finish == string.Empty)
        {
            skillManager.LoadSkillInfosFromDat(ref finish);
        }

        // 加载道具数据
        if (finish == string.Empty)
        {
            propsManager.LoadPropsFromDat(ref finish);
        } 

        // 强化相关数据库
        if (finish == string.Empty)
        {
            equipmentManager.LoadStrengthDataFromDat(ref finish);
        }


        //LuckyCat相关
        if (finish == string.Empty)
        {
            LuckyStoreGUI.LoadLuckyData(ref finish);
        }

        // 换装数据
        if (finish == string.Empty)
        {
            RoleShowGUI.LoadExchangeEquipData(ref finish);
        }

        // 进阶属性变化率
        if (finish == string.Empty)
        {
            Utils.LoadStrideProInfo(ref finish);
        }

        // 人物衰减数据
        if (finish == string.Empty)
        {
            Utils.LoadActorDecayData(ref finish);
        }

        //挑战失败数据
        if (finish == string.Empty)
        {
            FightFailGUI.LoadData(ref finish);
        }

        //限时促销
        if (finish == string.Empty)
        {
            LimitPromoteGUI.LoadLimiPromoteData(ref finish);
        }

        if (finish == string.Empty)
        {
            FubenAwardGUI.LoadFubenAwardDataFromat(ref finish);
        }

        // 读档配置
        if (finish == string.Empty)
        {
            playerManager.LoadRecordData(ref finish);
        }
        if (finish == string.Empty)
        {
            isHadAllStaticData = true;
        } 
        // Runs after the chain even when a loader failed. It does not run on the early return once
        // all data is loaded.
        assetManager.LoadCommonPrefabs();
    }

    public void DeviceCallback(string info)
    {
        #region
        // The GUI found by FindGUI(10), if it is a WaitForReqGUI, is released with CallBack(1)
        // before the info string is parsed.
        WaitForReqGUI wait = guiManager.FindGUI(10) as WaitForReqGUI;
        if (wait != null)
        {
            wait.CallBack(1);
        }

        Debuger.Log("DeviceCallback=" + info);
        // Expects three parts separated by colons, for example "12:pay:ok", which gives item id 12
        // and a successful purchase. Any other number of parts is ignored.
        string[] array = info.Split(':');
        if (array != null && array.Length == 3)
        {
            Debuger.Log("s1=" + array[0]);
            Debuger.Log("s2=" + array[1]);
            Debuger.Log("s3=" + array[2]);

            if (array[1].Equals("init"))
            {
                if (array[2].Equals("fail"))
                {
                    guiManager.OpenGUI(new ShowInfoGUI(true, "购买初始化失败！", null));
                }
            }
            else if (array[1].Equals("pay"))
            {
                if (array[2].Equals("ok"))
                {
                    // int.Parse requires the first part to be an integer and throws a
                    // FormatException otherwise.
                    int id = int.Parse(array[0]);
                    guiManager.OpenGUI(new ShowInfoGUI(true, "购买成功！", null));
                    StoreGUI.PurchaaseSucceeded(id, false, true);

                    PayGiftBagGUI payBag = guiManager.FindGUI(GUIOpenIndex.GUI_PayGiftBag) as PayGiftBagGUI;
                    if (payBag != null)
                    {
                        payBag.DeviceCallback(true);
                    }

                    // Data is saved right after the purchase is credited, so the purchase is not
                    // lost if the app closes.
                    playerManager.SaveAllPlayerData();
                }
                else if (array[2].Equals("fail"))
                {
                    PayGiftBagGUI payBag = guiManager.FindGUI(GUIOpenIndex.GUI_PayGiftBag) as PayGiftBagGUI;
                    if (payBag != null)
                    {
                        payBag.DeviceCallback(false);
                    }
                    guiManager.OpenGUI(new ShowInfoGUI(true, "购买失败！", null));
                }
                else if (array[2].Equals("notfinish"))
                {
                    guiManager.OpenGUI(new ShowInfoGUI(true, "购买还在处理中，请稍后！", null));
                }
                else if (array[2].Equals("cancel"))
                {
                    guiManager.OpenGUI(new ShowInfoGUI(true, "购买取消了！", null));
                }
            }
            else if (array[1].Equals("exit"))
            {
                if (array[2].Equals("true"))
                {
                    // The question dialog opens only if one is not already showing. Any exit value
                    // other than "true" quits at once.
                    if (!ExitGameQuestion.ShowExitQuestion)
                    {
                        ExitGameQuestion question = new ExitGameQuestion();
                        QuestionGUI gui = new QuestionGUI("确定要离开游戏?", question, null);
                        guiManager.OpenGUI(gui);
                    }
                    
                }
                else
                {
                    QuitGame();
                }
            }
        }
        #endregion
    }
}
