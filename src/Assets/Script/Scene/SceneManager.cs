/*
 * Loads scene tables from binary .dat files at startup, then switches scenes, runs each scene's
 * partitions and routes taps in a dungeon scene. LoadAllSceneDataFromDat fills allScenesData and
 * chains the event, camera close-up and tip loaders, stopping at the first error. LoginScene frees
 * the old scene through FreeScene, makes the chosen entry the static sceneData and queues its
 * monsters, players and events, and FinishSceneLoad later starts the game loop once assets are
 * ready. During play, LoadMonsterInPartition and FinishPartition move sceneData.iCurrPartition
 * forward and change the states of the entries in sceneEvents. The current scene is static, so
 * other code reads it through the class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// Static, so one current scene is shared by all users of the class; LoginScene replaces it
    /// with an entry from allScenesData, so the entry itself carries runtime fields such as
    /// iCurrPartition.
    /// </summary>
    public static Scene sceneData;							// 场景数据

    public GameObject cameraGameObject = null;				// camera 游戏物体
    public Camera mainCamera = null;						// 主camera
    public CameraFollow mainCameraScript = null;
	public FastBloom cameraBloomScript = null;
    /// <summary>
    /// Static flag that Update resets on each mouse press; while it is set, a raycast hit on
    /// button-up is discarded.
    /// </summary>
    public static bool isTouchGUIButton = false;			// 是否触摸到界面上的按钮
    private bool isFinishLoadBaseScene = false;				// 是否已经完成基础场景的加载

    public bool isTouchObject = false;
    public Ray ray = new Ray();
    public RaycastHit hit = new RaycastHit();
    public bool isHasRay = false;
    /// <summary>
    /// Keyed by scene ID; when the .dat file has a duplicate ID, the first row is kept.
    /// </summary>
    public Dictionary<int, Scene> allScenesData = null;		// 目前游戏中的场景
    Vector2 mousePos = Vector2.zero;
    /// <summary>
    /// Keyed by event ID; TriggerEvent looks up here, and FreeScene clears it on each scene change.
    /// </summary>
    public Dictionary<int, EventState> sceneEvents = null;
    /// <summary>
    /// Holds only rows of type 2 from the close-up table; BeginPlayerCloseUp picks one at random.
    /// </summary>
    List<CloseUp> aroundActorRoams = null;					// 周围角色的漫游
    private Control myControl = null;

    FadeInOut fadeInout = null;
    /// <summary>
    /// Partitions whose monsters have already spawned in this scene, so LoadMonsterInPartition
    /// spawns each one only once; cleared in FreeScene.
    /// </summary>
    List<int> hadBornPartitionMonster = null;

    /// <summary>
    /// Maps tip ID to tip text; the per-scene loginTips and logoutTips lists store IDs that index
    /// into this.
    /// </summary>
    Dictionary<int, string> allSceneTips = null;

    /// <summary>
    /// Set once the last partition finishes, so the completion sequence in FinishPartition runs
    /// only once per scene.
    /// </summary>
    public static bool hadFinishFuben = false;
    public static IGUI toOpenGUI = null;
    public static bool isSlowMotion = false;
    public static float fSlowMotionStartTime = 0.0f;
    public enum EsceneType { CHALLENGE = 3 }

    public bool FinishLoadBaseScene
    {
        set { this.isFinishLoadBaseScene = value; }
        get { return this.isFinishLoadBaseScene; }
    }

    /// <summary>
    /// Only DrivingEventState entries react; all other event kinds in sceneEvents are skipped.
    /// </summary>
    public void TriggerChangerControlPlayer() {
        if (this.sceneEvents != null) {
            foreach (EventState eState in this.sceneEvents.Values) {
                if (eState is DrivingEventState) {
                    ((DrivingEventState)eState).ChangeControlPlayer();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing until the first-born assets are loaded and, if the scene has a SceneInfo, until
    /// it reports isDone. The caller must keep calling it until it gets past those checks.
    /// </summary>
    public void FinishSceneLoad()
    {
        if (Control.assetManager.isFinishLoadFirstBorn)
        {
            SceneInfo sceneInfo = GameObject.FindObjectOfType(typeof(SceneInfo)) as SceneInfo;
            if (sceneInfo != null)
            {
                if (!sceneInfo.isDone)
                {
                    return;
                }
            }

            Control.iGameStatus = Control.STATUS_GAMELOOP;
            Control.sceneManager.FadeInOut(true);
            // Background and special music lists are pipe-separated in the scene table, so "a|b"
            // gives two tracks per list.
            Control.audioManager.SetSceneMusics(sceneData.strBgMusic.Split('|'), sceneData.strSpMusic.Split('|'), (EMUSIC_PLAY_MODE)sceneData.musicMode, sceneData.fMusicInterval);
            Control.audioManager.PlayMusic(EMUSIC_TYPE.EMUSIC_SCENE);
            // A UI guide, when one applies to this scene, takes priority; otherwise a GUI queued
            // in toOpenGUI opens once and is cleared, and a dungeon with nothing queued opens the
            // fight-ready screen.
            if (!Control.guideManager.CheckUiGuide(sceneData.iSceneID)) {
                if (toOpenGUI != null) {
                    Control.guiManager.OpenGUI(toOpenGUI);
                    toOpenGUI = null;
                } else if(PlayerManager.IsInFuben){
                    Control.guiManager.OpenGUI(new FightReadyGUI(1.0f, -1, null, null));
                }
            }

            if (sceneData.iSceneID == MainIntoGUI.GUIDE_FUBEN) {
                Control.playerManager.FinishCreateRecord();
            } else if (sceneData.iSceneID == MainIntoGUI.MAIN_SCENE) {
                UsePropsGUI.Instance.CheckTheNexGuidEquip();
            }

            Statistics.OnMission(1, string.Format("关卡:{0}", sceneData.strName), string.Empty);
        }
    }

    /// <summary>
    /// Creates the containers before any loader or event code can touch them; FreeScene and
    /// FinishPartition use sceneEvents and hadBornPartitionMonster without null checks.
    /// </summary>
    void Awake()
    {
        this.mousePos = Vector2.zero;
        this.sceneEvents = new Dictionary<int, EventState>();
        this.fadeInout = this.gameObject.AddComponent<FadeInOut>();
        this.hadBornPartitionMonster = new List<int>();
    }

    /// <summary>
    /// Tap handling runs only with a camera, inside a dungeon and with no GUI open.
    /// </summary>
    void Update()
    {
        if (mainCamera == null)
        {
            return;
        }

        if (!PlayerManager.IsInFuben)
        {
            return;
        }

        if (Control.guiManager.IsHaveOpenGUI())
        {
            return;
        }

        if (Control.inputManager.GetMouseButtonDown(0))         // 判断鼠标按下的所在区域
        {
            isTouchGUIButton = false;
            // A press on the player photo or skill area ends handling for this frame, before the
            // button-up move check.
            if (this.CheckTouchZone())
            {
                return;
            }
        }

        if (Control.inputManager.GetMouseButtonUpToMove())
        {
			if(InputManager.isInLimitArea){
				return;	
			}
            //判断点击范围是否可移动
            ray = mainCamera.ScreenPointToRay(Control.inputManager.GetMousePos());
            // Builds a mask of the monster and drop layers and then inverts it, so the ray hits
            // every other layer. For example, layers 8 and 9 give 0x300, and the inverted mask
            // keeps all bits except those two.
            int layer = (1 << Config.LAYER_MONSTER) | (1 << Config.LAYER_DROP);
            layer = ~layer;
            isHasRay = Physics.Raycast(ray, out hit, Mathf.Infinity, layer);
            if (isHasRay)
            {
                // A hit made while a GUI button was touched is discarded and the flag is reset, so
                // one button tap cannot also count as a move tap.
                if (isTouchGUIButton)
                {
                    isTouchGUIButton = false;
                    isHasRay = false;
                    return;
                }
                // Tapping a Player-tagged collider clears isHasRay, so it does not count as a move
                // target.
                if (hit.collider.gameObject.tag == "Player")
                {
                    isHasRay = false;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Input.mousePosition has its origin at the bottom left while the GUI rects use the top left,
    /// so y is flipped first. With a 720-pixel screen, a press at y = 700 is tested at y = 20.
    /// </summary>
    private bool CheckTouchZone()
    {
        mousePos.x = Input.mousePosition.x;
        mousePos.y = Screen.height - Input.mousePosition.y;

        if (InputManager.rectPlayerPhoto.Contains(mousePos))
        {
            return true;
        }
        if (InputManager.rectSkillShow.Contains(mousePos))
        {
            return true;
        }

        return false;
    }

    public void SetControlObject(Control cont)
    {
        this.myControl = cont;
    }

    public float GetCameraDist()
    {
        return 1.0f;
    }

    public void SetCamera(Vector3 pos, Vector3 dir)
    {
        if (cameraGameObject != null)
        {
            cameraGameObject.transform.position = pos;
            cameraGameObject.transform.eulerAngles = dir;
        }
    }
	
    /// <summary>
    /// Empty body; calls to this overload have no effect.
    /// </summary>
    public void SetCamera(Transform transform, float dist, Vector3 vector3)
    {
    }

    /// <summary>
    /// Empty body; the flag passed in is ignored.
    /// </summary>
    public void SetTargetFlag(bool p)
    {
    }

    /// <summary>
    /// Fades the view in and puts the controlled player back at the scene's first spawn point.
    /// </summary>
    public void DivorceStuck()	// 玩家脱离卡位
    {
        this.FadeInOut(true);
        PlayerManager.CurrControlPlayerTrans.position = sceneData.bornPos;
    }

    /// <summary>
    /// Passing true clears the scene music lists and marks the base scene as not loaded; passing
    /// false marks it as loaded.
    /// </summary>
    public void SetLoadingScene(bool ok)
    {
        if (ok)
        {
            Control.audioManager.SetSceneMusics(null, null, EMUSIC_PLAY_MODE.EMUSIC_PLAY_RANDOM, 0.0f);
        }
        isFinishLoadBaseScene = !ok;
    }

    /// <summary>
    /// Does nothing until GetCamera has set both the camera and its follow script. SendMessage
    /// calls the named method on the components of the target GameObject: FadeIn goes to this
    /// manager's object and FadeOut to the camera's.
    /// </summary>
    public void FadeInOut(bool isin)
    {
        if (this.mainCamera == null || this.mainCameraScript == null)
        {
            return;
        }

        if (isin)
        {
            this.gameObject.SendMessage("FadeIn");
        }
        else
        {
            this.mainCamera.SendMessage("FadeOut");
        }
    }

    /// <summary>
    /// Reads the camera settings from sceneData, so it needs a current scene, as set by LoginScene.
    /// It adds a new CameraFollow component on each call.
    /// </summary>
    public void GetCamera()
    {
        cameraGameObject = GameObject.FindWithTag("MainCamera");
        if (cameraGameObject != null)
        {
            this.mainCamera = cameraGameObject.camera;
            this.mainCamera.fieldOfView = 60;
            this.mainCamera.farClipPlane = 300;

            this.mainCameraScript = cameraGameObject.AddComponent<CameraFollow>() as CameraFollow;
            this.mainCameraScript.SetAngle(sceneData.fCameraAngle);
            this.mainCameraScript.SetDistWithPlayer(sceneData.fCameraDist);
            this.mainCameraScript.SetCameraHeight(sceneData.fCameraHeight);
        }
    }

    /// <summary>
    /// Resets pause, dungeon-complete and fight-timer state, then has each manager drop its
    /// per-scene actors, skills, buffers, GUIs, audio and timers. Unloading unused assets and
    /// forcing a garbage collection come last, after every reference has been released.
    /// </summary>
    public void FreeScene()
    {
        this.hadBornPartitionMonster.Clear();
        Control.Pause = false;
        hadFinishFuben = false;
        Control.fightGUI.FubenCountDownTime = -1;
        Control.fightGUI.fFightTime = -1;
        Control.fightGUI.EnabeAttack = true;

        sceneEvents.Clear();

        Control.equipmentManager.CancelTryUseEquipments(-1);
        Control.actorManager.DeleteAllActor();
        Control.skillManager.FreeSkillDatas();
        Control.playerManager.ComputeAllFightActor();
        Control.playerManager.CancelTryUseActor(false);
        Control.playerManager.ResetAllPlayersData(PlayerManager.IsInFuben);
        Control.playerManager.FreePlayerStateAndTrans();
        Control.bufferManager.RemoveAllBuffers();
        Control.inputManager.IsEnable = true;
        Control.inputManager.SetJoystickObject(false);

        Control.guiManager.CloseAllGUI();
        Control.fightGUI.ModifyBattleNumber(-1);
        Control.fightGUI.IsDeathWarning = false;
        Control.audioManager.ClearAllAudio();

        Control.eventTimerManager.Clear();
        Control.actorManager.ClearAroundPos();

        Control.assetManager.FreeAssetLoad();

        Control.guideManager.FreeData();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Each row is read field by field in the file's fixed order, so reading a field type in the
    /// wrong order shifts every later value. The reads whose results are discarded are still needed
    /// to step over those columns.
    /// </summary>
    public void LoadAllSceneDataFromDat(ref string finish)
    {
        allScenesData = new Dictionary<int, Scene>();
        ///设定读取dat的位置
        FileIO fileIO = new FileIO("d", "ti_scene.dat", true);

        if (fileIO.CheckFile())
        {
            try
            {
                int count = fileIO.GetShort();
                Debuger.LogWarning("ti_scene count = " + count);
                // The count is stored as a short, so the table holds at most 32767 rows.
                for (int i = 0; i < count; i++)
                {
                    Scene sData = new Scene();

                    sData.iSceneID = fileIO.GetInt();									// 默认0
                    sData.strIcon = Resource.GetResName(fileIO.GetInt());				// 默认0
                    sData.strName = fileIO.GetString();									// 默认""
                    sData.iBigType = fileIO.GetByte();									// 默认0
                    sData.iSmallType = fileIO.GetByte();								// 默认0
                    sData.iLevelNeed = fileIO.GetShort();								// 默认0
                    sData.iFont = fileIO.GetInt();
                    sData.iChapter = fileIO.GetInt();
                    sData.strResource = Resource.GetResName(fileIO.GetInt());
                    sData.fWidth = fileIO.GetFloat();
                    sData.fHeight = fileIO.GetFloat();
                    sData.fAbsoHeight = fileIO.GetFloat();
                    sData.musicMode = fileIO.GetByte();
                    sData.fMusicInterval = fileIO.GetShort();
                    sData.strBgMusic = fileIO.GetString();
                    sData.strSpMusic = fileIO.GetString();
                    sData.fCameraDist = fileIO.GetFloat();
                    sData.fCameraAngle = fileIO.GetFloat();
                    sData.fCameraHeight = fileIO.GetFloat();
                    sData.SetCameraEffect(fileIO.GetString());
                    fileIO.GetFloat();
                    fileIO.GetByte();
                    fileIO.GetByte();
                    fileIO.GetByte();
                    sData.bornPosXY = Utils.ProcessPos(fileIO.GetString());
                    sData.bornDirXY = Utils.ProcessPos(fileIO.GetString());
                    if (sData.bornDirXY != null && sData.bornDirXY.Length > 0)
                    {
                        sData.bornDir = sData.bornDirXY[0];
                    }
                    if (sData.bornPosXY != null && sData.bornPosXY.Length > 0)
                    {
                        sData.bornPos = sData.bornPosXY[0];
                    }

                    sData.iStartPartition = fileIO.GetInt();
                    // A start partition of zero or less becomes 1, so partition numbering starts
                    // at 1.
                    if (sData.iStartPartition <= 0) sData.iStartPartition = 1;
                    sData.iEndPartition = fileIO.GetInt();
                    sData.iNeedTili = fileIO.GetByte();
                    sData.iNeedPower = fileIO.GetInt();

                    fileIO.GetInt();	// 默认0
                    sData.strDes = fileIO.GetString();

                    // Scene IDs of up to four digits are marked as scenes; longer IDs are not (see
                    // IsInScene).
                    sData.isAScene = IsInScene(sData.iSceneID);

                    // Starts an empty event list here so that LoadSceneEventsFromDat can add to it
                    // for this scene ID.
                    sData.events = new List<EventSyncState>();

                    if (!allScenesData.ContainsKey(sData.iSceneID))
                    {
                        allScenesData.Add(sData.iSceneID, sData);
                    }
                }
            }
            catch (Exception err)
            {
                // On any read error, the message goes into finish, and each later loader is
                // skipped because finish is no longer empty.
                Debuger.Log(err.ToString());
                finish = "读取ti_scene时出错";
            }
        }

        // Close runs after the try block, so it is reached even when a read threw.
        fileIO.Close();
        // The order matters: events attach to scenes already in allScenesData, and the per-scene
        // tip lists must exist before the global tip text is loaded.
        if (finish == string.Empty)	// 加载触发点
        {
            LoadSceneEventsFromDat(ref finish);
        }

        if (finish == string.Empty) // 加载巡逻
        {
            LoadRoamsFromDat(ref finish);
        }

		if (finish == string.Empty) // 加载tips
        {
            LoadSceneTips(ref finish);
        }

        if (finish == string.Empty) // 加载all tips
        {
            LoadAllTips(ref finish);
        }
    }

    /// <summary>
    /// Returns an empty string for an unknown scene ID.
    /// </summary>
    public string GetSceneName(int scene)
    {
        if (this.allScenesData.ContainsKey(scene))
        {
            return this.allScenesData[scene].strName;
        }
        return string.Empty ;
    }

    private void LoadSceneEventsFromDat(ref string finish)
    {
        // Each row starts with the ID of the scene it belongs to; rows for scene IDs not in
        // allScenesData are read and then dropped.
        FileIO fileIO = new FileIO("d", "ti_scene_shijian.dat", true);
        if (fileIO.CheckFile())
        {
            try
            {
                int count = fileIO.GetShort();
                for (int i = 0; i < count; i++)
                {
                    int sceneID = fileIO.GetInt();
                    EventSyncState evt = new EventSyncState();
                    evt.id = fileIO.GetInt();
                    evt.radius = fileIO.GetFloat();
                    evt.linkTask = fileIO.GetShort();
                    evt.partition = fileIO.GetInt();
                    evt.eventType = fileIO.GetInt();          
                    evt.px = fileIO.GetFloat();
                    evt.py = fileIO.GetFloat();
                    evt.pz = fileIO.GetFloat();
                    evt.dx = fileIO.GetFloat();
                    evt.dy = fileIO.GetFloat();
                    evt.dz = fileIO.GetFloat();
                    evt.sx = fileIO.GetFloat();
                    evt.sy = fileIO.GetFloat();
                    evt.sz = fileIO.GetFloat();
                    evt.triggerEvent = fileIO.GetInt();
                    // The trigger-event number is also used to look up the model resource name.
                    evt.strModel = Resource.GetResName(evt.triggerEvent);
                    evt.nextPartition = fileIO.GetString();
                    evt.nextConvey = fileIO.GetString();
                    if (this.allScenesData.ContainsKey(sceneID) && this.allScenesData[sceneID] != null)
                    {
                        this.allScenesData[sceneID].events.Add(evt);
                    }
                }
            }
            catch (Exception err)
            {
                Debuger.Log(err.ToString());
                finish = "读取ti_scene_shijian时出错";
            }
        }
        fileIO.Close();
    }

    private void LoadRoamsFromDat(ref string finish)
    {
        aroundActorRoams = new List<CloseUp>();

        // Every row is read in full, so the reader stays aligned, but only type 2 rows are kept.
        FileIO fileIO = new FileIO("d", "ti_jingtou_texie.dat", true);
        if (fileIO.CheckFile())
        {
            try
            {
                int count = fileIO.GetShort();
                for (int i = 0; i < count; i++)
                {
                    int type = fileIO.GetInt();
                    CloseUp closeUp = new CloseUp();
                    // Integer flags in the file: only 1 means true, and every other value means
                    // false.
                    closeUp.bIsStartFade = fileIO.GetInt() == 1;
                    closeUp.bIsEndFade = fileIO.GetInt() == 1;
                    closeUp.fStartDelay = fileIO.GetFloat();
                    closeUp.fDuration = fileIO.GetFloat();
                    closeUp.fEndDelay = fileIO.GetFloat();
                    closeUp.fCameraDisS = fileIO.GetFloat();
                    closeUp.fCameraDisE = fileIO.GetFloat();
                    closeUp.ProcessFadeColor(fileIO.GetString());
                    closeUp.ProcessPos(fileIO.GetString());
                    fileIO.GetString();
                    if (type == 2)
                    {
                        aroundActorRoams.Add(closeUp);
                    }
                }
            }
            catch (Exception err)
            {
                Debuger.Log(err.ToString());
                finish = "读取ti_jingtou_manyou时出错";
            }
        }
        fileIO.Close();
    }

	/// <summary>
	/// Runs last in the chain and creates a new allSceneTips, so the ID-to-text map it fills is the
	/// one used at runtime. A duplicate ID overwrites the earlier text.
	/// </summary>
	private void LoadAllTips(ref string finish) {
		allSceneTips = new Dictionary<int, string>();

		FileIO fileIO = new FileIO("d", "ti_tishi.dat", true);
        if (fileIO.CheckFile())
        {
            try
            {
                int count = fileIO.GetShort();
                for (int i = 0; i < count; i++)
                {
                    int id = fileIO.GetInt();
                    string tips = fileIO.GetString();
                    if (this.allSceneTips.ContainsKey(id))
                    {
                        this.allSceneTips[id] = tips;
                    }
                    else
                    {
                        this.allSceneTips.Add(id, tips);
                    }
                }
            }
            catch (Exception err)
            {
                Debuger.Log(err.ToString());
                finish = "读取ti_tishi时出错";
            }
        }
        fileIO.Close();
	}

	/// <summary>
	/// Fills each scene's loginTips and logoutTips with tip IDs from pipe-separated fields. Rows
	/// for unknown scenes are skipped, and a piece that is not a number, such as an empty piece
	/// from "", is dropped without stopping the row.
	/// </summary>
	private void LoadSceneTips(ref string finish){	
		allSceneTips = new Dictionary<int, string>();

        FileIO fileIO = new FileIO("d", "ti_scene_tishi.dat", true);
        if (fileIO.CheckFile())
        {
            try
            {
                int count = fileIO.GetShort();
                for (int i = 0; i < count; i++)
                {
					int sceneId = fileIO.GetInt();
                    string loginTips = fileIO.GetString();
                    string logoutTips = fileIO.GetString();
					if(!this.allScenesData.ContainsKey(sceneId)){
						continue;	
					}
					// The lists are replaced rather than appended to, so if a scene ID appears
					// twice, the last row wins.
					this.allScenesData[sceneId].loginTips = new List<int>();
					this.allScenesData[sceneId].logoutTips = new List<int>();
					string[] loginTipsIds = loginTips.Split('|');
					if(loginTipsIds == null || loginTipsIds.Length < 1){
						continue;	
					}
					foreach(string id in loginTipsIds){
						try{
							this.allScenesData[sceneId].loginTips.Add(int.Parse(id));
						}catch(Exception){
							
						}
					}
					
					string[] logoutTipsIds = logoutTips.Split('|');
					if(logoutTipsIds == null || logoutTipsIds.Length < 1){
						continue;	
					}
					foreach(string id in logoutTipsIds){
						try{
							this.allScenesData[sceneId].logoutTips.Add(int.Parse(id));
						}catch(Exception){
							
						}
					}
                }
            }
            catch (Exception err)
            {
                Debuger.Log(err.ToString());
                finish = "读取ti_tishi时出错";
            }
        }
        fileIO.Close();
	}

    /// <summary>
    /// Decides by digit count only: 2101 returns true and 10001 returns false; -123 has four
    /// characters, so it also returns true.
    /// </summary>
    private bool IsInScene(int scene)
    {
        string maxStrScene = scene.ToString();
        if (maxStrScene.Length > 4)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Turns each event of the current scene into a spawn request for the asset manager. Events in
    /// the starting partition get serial number 1; all others use their linked-task number.
    /// </summary>
    private void LoadSceneEvent() {
        if (sceneData.events == null) {
            return;
        }

        foreach (EventSyncState evt in sceneData.events) {
            EventRequest request = new EventRequest();
            request.iActorId = evt.id;
            request.serialNumber = evt.linkTask;
            if (evt.partition == sceneData.iCurrPartition) {
                request.serialNumber = 1;
            }
            request.bigType = EActorType.EEvent;
            request.eventType = evt.eventType;
            request.strModelName = evt.strModel;
            request.bornPos = new Vector3(evt.px, evt.py, evt.pz);
            request.bornDir = new Vector3(evt.dx, evt.dy, evt.dz);
            request.scale = new Vector3(evt.sx, evt.sy, evt.sz);
            request.partition = evt.partition;
            request.nextPartition = evt.nextPartition;
            request.nextConvey = evt.nextConvey;
            request.radius = evt.radius;
            request.triggerEvent = evt.triggerEvent;
            Control.assetManager.SetFirstBornAsset(request);
        }
    }
  
    /// <summary>
    /// Ignores calls for any partition other than the current one. It lowers the monster walls,
    /// puts the partition's non-portal events into state 0, and then either ends the dungeon or
    /// moves to the next partition and enables its events.
    /// </summary>
    public void FinishPartition(int partition) {
		Debuger.LogError(string.Format("完成分区:{0} 当前分区:{1} 总分区:{2}",partition, sceneData.iCurrPartition, sceneData.iEndPartition));
        if (partition != sceneData.iCurrPartition) {
            return;
        }
        SetStopWallAction(false);
        foreach(EventState eState in this.sceneEvents.Values)
        {
            if(eState.iPartition == sceneData.iCurrPartition && eState.Type != EEventType.EPortal){
                eState.ChangeState(0);
            }
        }
        if (sceneData.iCurrPartition == sceneData.iEndPartition)
        {
            if (!hadFinishFuben) {
                hadFinishFuben = true;
                if (sceneData.iSceneID != MainIntoGUI.GUIDE_FUBEN)
                {
                    // The guide dungeon skips the completion display and keeps pausing allowed;
                    // the mission statistic is recorded for every scene.
                    Control.sceneManager.DisplayCompleteFuben();
                    FightGUI.isCanPause = false;
                }
				Statistics.OnMission(2, string.Format("关卡:{0}", sceneData.strName), string.Empty);
            }
        }
        else
        {
            sceneData.iCurrPartition++;
            EnableAllEvent(sceneData.iCurrPartition);
        }
    }

	/// <summary>
	/// Registers a slow-motion timer, then moves the camera 3 units forward and back while it looks
	/// at a point 4 units ahead of where it started.
	/// </summary>
	public void DisplaySlowMotion(){
		FubenSlowMotionTimer slow = new FubenSlowMotionTimer(2, true);
        Control.eventTimerManager.Add(slow);
				
		Vector3[] midpoint = new Vector3[3];
		midpoint[0] = mainCamera.transform.position;
		midpoint[1] = mainCamera.transform.position + (mainCamera.transform.forward * 3);
		midpoint[2] = mainCamera.transform.position;
		Vector3[] lookAtPths = new Vector3[]{mainCamera.transform.position + (mainCamera.transform.forward * 4)};
		Control.cameraAnimationManager.MoveCamera(0.5f, midpoint, lookAtPths, false, false, CameraEvent.NONE);
	}
	
	public void DisplayCompleteFuben()
    {
        if (!PlayerManager.IsInFuben)
        {
            return;
        }
		
        // The slow-motion effect is not started again while it is already running.
        if (!isSlowMotion) {
			DisplaySlowMotion();
		}
    }

	/// <summary>
	/// The pay table key packs the scene ID into the upper 32 bits and 2 into the lower ones. Scene
	/// 1001 gives 1001 × 2^32 + 2 = 4299262263298.
	/// </summary>
	public void IsOpenPay(int itime, bool isGuide = false)
    {
		long id = (((Int64)sceneData.iSceneID) << 32) + 2;
		if (MainIntoGUI.payscene.ContainsKey(id))
        {
			PayScene ps = MainIntoGUI.payscene[id];
			int item = PayScene.CalculatePay(ps, false);
			// CalculatePay returns -1 when no gift applies; the award screen is then queued, but
			// only when called from a guide.
			if (item != -1)
            {
				if (!isGuide)
                {
					Control.guiManager.OpenGUI(new PayGiftBagGUI("通关结束后弹框", item, true, sceneData.iSceneID, 4));
				}
                else
                {
					GuideManager.toOpenGUI = new PayGiftBagGUI("通关结束后弹框", item, true, sceneData.iSceneID, 4);
				}
			}
            else
            {
				CalIsGuide(isGuide, itime);
			}
		}
        else
        {
			CalIsGuide(isGuide, itime);
		}
	}

	/// <summary>
	/// Only queues the award screen for the guide manager; outside a guide it does nothing.
	/// </summary>
	private void CalIsGuide(bool isGuide, int itime)
    {
		if (isGuide) {
			GuideManager.toOpenGUI = new FubenAwardGUI(Control.fightGUI.fFightTime, sceneData.iSceneID);
		}
	}

    /// <summary>
    /// Returns false if this partition's monsters have already spawned. Otherwise it moves the
    /// current partition up to this one if needed, spawns the matching monster events and raises
    /// the walls of the current partition.
    /// </summary>
    public bool LoadMonsterInPartition(int partition) {
        if (this.hadBornPartitionMonster.Contains(partition))
        {
            return false;
        }

        if (sceneData.iCurrPartition < partition) {
            sceneData.iCurrPartition = partition;
        }
        this.hadBornPartitionMonster.Add(partition);
        foreach (EventState eState in sceneEvents.Values)
        {
            //如果是怪物
            if (eState.Type == EEventType.EBornMonster && eState.BlindPartition == partition)
            {
                //怪物出生
                eState.ChangeState(0);
            }
        }
        this.SetStopWallAction(true);
        return true;
    }

    /// <summary>
    /// Acts only on monster walls bound to the current partition: true sets state 1 and false sets
    /// state 0.
    /// </summary>
    private void SetStopWallAction(bool active)
    {
        foreach (EventState eState in this.sceneEvents.Values)
        {
            if (eState.Type == EEventType.EMonsterWall && eState.BlindPartition == sceneData.iCurrPartition)
            {
                eState.ChangeState(active ? (byte)1 : (byte)0);
            }
        }
    }

    /// <summary>
    /// Unknown or null event IDs are ignored; the default state is 1.
    /// </summary>
    public void TriggerEvent(int eventId, byte state = 1) {
        if (this.sceneEvents.ContainsKey(eventId) && this.sceneEvents[eventId] != null) {
            this.sceneEvents[eventId].ChangeState(state);
        }
    }

    public void ExistFuben()
    {
        this.LoginScene(MainIntoGUI.MAIN_SCENE);
        FightGUI.LoadPetHeadImageTexture(false);
    }

    /// <summary>
    /// The logout tip is chosen from the outgoing scene before sceneData is replaced. After that
    /// come a stamina check, FreeScene, then the new monsters, players and events, and finally the
    /// loading screen. Returns false for an unknown scene, too little stamina or a monster load
    /// failure.
    /// </summary>
    public bool LoginScene(int scene)		// 客户端添加
    {
        string tips = string.Empty;
        if (sceneData != null && sceneData.logoutTips != null && sceneData.logoutTips.Count > 0) {
            int index = UnityEngine.Random.Range(0, sceneData.logoutTips.Count);
            index = sceneData.logoutTips[index];
            if (this.allSceneTips.ContainsKey(index)) {
                tips = this.allSceneTips[index];
            }
        }

        if (allScenesData.ContainsKey(scene))
        {
            // Stops before FreeScene, so a player without enough stamina stays in the current
            // scene unchanged.
            if (PlayerManager.currRecord.CurrTili < allScenesData[scene].iNeedTili)
            {
                QuestionGUI questionGUI = new QuestionGUI("体力不足，是否前往商城购买？", new BuyTiliQuestion(), null);
                Control.guiManager.OpenGUI(questionGUI);
                return false;
            }
			
			if(!FightGUI.isCanPause)
			{
				FightGUI.isCanPause = true;
			}

            // Resets the revive count to 3 for the new scene.
            ReliveGUI.ReliveNum = 3;
            FightGUI.ReliveNum = 3;
            this.FreeScene();

            sceneData = allScenesData[scene];
            sceneData.iCurrBornPosIndex = 1;
            sceneData.iCurrPartition = sceneData.iStartPartition;
            // Any scene other than the main scene counts as a dungeon.
            PlayerManager.IsInFuben = (sceneData.iSceneID != MainIntoGUI.MAIN_SCENE);

            // When monster data fails to load, the old scene has already been freed by this point,
            // and sceneData already points to the new scene.
            if (!Control.monsterManager.LoadSceneMonsterFromDat(sceneData.iSceneID, sceneData.iCurrPartition))
            {
                ShowInfoGUI showInfo = new ShowInfoGUI(false, "加载怪物数据出错,请检测", string.Empty);
                Control.guiManager.OpenGUI(showInfo);
                return false;
            }

            //加载宠物数量成就
            SuccessGUI.SetCurrentSuccessNum(ESuccessType.EBattlePet, PetGUI.GetBattlePetCount(), false);

            Control.playerManager.LoadScenePlayers(sceneData.iSceneID);

            LoadSceneEvent();

            this.myControl.SetLoadingScene(sceneData.strResource);
            // A login tip is used only when no logout tip was found, and fixed text is the last
            // fallback.
            if (tips == string.Empty) {
                if (sceneData != null && sceneData.loginTips != null && sceneData.loginTips.Count > 0) {
                    int index = UnityEngine.Random.Range(0, sceneData.loginTips.Count);
                    index = sceneData.loginTips[index];
                    if (this.allSceneTips.ContainsKey(index)) {
                        tips = this.allSceneTips[index];
                    }
                }
            } 
			if (tips == string.Empty) {
				tips = "当你感觉吃力的时候强化装备是一个不错的选择。";
			}
            Resource.curLoadingTips = tips;
            // Deducts the scene's stamina cost only after the load has started.
            PlayerManager.currRecord.ModifyTili(-sceneData.iNeedTili, false);
            Control.fightGUI.fFightTime = 0;
            // Payment is closed in scenes 2101 and 2102 until the check on 2102 passes; every
            // other scene opens it.
            if (sceneData.iSceneID == 2101 || sceneData.iSceneID == 2102)
            {
                if (!MainIntoGUI.CalCurCrossing(2102))
                {
                    Config.IsClosePay = true;
                }
                else
                {
                    Config.IsClosePay = false;
                }
            }
            else
            {
                Config.IsClosePay = false;
            }
			
			FightGUI.LoadPetHeadImageTexture(true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hides event objects through SetActive without changing their state.
    /// </summary>
    public void DisableAllEvent() {
        if (this.sceneEvents == null) {
            return;
        }
        foreach (EventState eState in this.sceneEvents.Values) {
            if (eState != null) {
                eState.GetGameObject().SetActive(false);
            }
        }
    }

    private void EnableAllEvent(int partition)
    {
        if (sceneEvents == null)
        {
            return;
        }

        foreach (EventState eState in sceneEvents.Values)
        {
            // Monster walls are left out here; LoadMonsterInPartition raises them later through
            // SetStopWallAction.
            if (eState != null && eState.iPartition == partition && eState.Type != EEventType.EMonsterWall)
            {
                eState.ChangeState(1);
            }
        }
    }

    /// <summary>
    /// With no close-ups loaded, or with no controlled player, nothing happens.
    /// </summary>
    public void BeginPlayerCloseUp() {
        if (this.aroundActorRoams.Count > 0) {
            int index = UnityEngine.Random.Range(0, this.aroundActorRoams.Count);
            CloseUp closeUp = this.aroundActorRoams[index];
            if (closeUp != null)
            {
                Transform rosterTransform = PlayerManager.CurrControlPlayerTrans;
                if (rosterTransform != null) 
                {
                    Control.cameraAnimationManager.CloseUpCamera(rosterTransform, closeUp, false, CameraEvent.BATTLE_END);
                }
            }
        }
    }
}
