/*
 * Requests go into a queue that Update drains from the next frame on, so callbacks never run
 * inside the call that asked. Loaded bundles are shared by name with a reference count. Once the
 * base scene is loaded, Update spawns in a fixed order: local players first, and nothing else
 * until FinishLoadLocalPlayer has been called once for each. First spawns come next, and when all
 * of them are placed during data loading, FinishSceneLoad is called once.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源加载：按名字从资源目录加载资源包（在之后的帧里回调请求），
/// 以及角色、怪物、事件模型的出生（基础场景加载完后，先玩家，再怪物和事件）
/// </summary>
public class AssetManager : MonoBehaviour
{
    public static AssetManager Instance;
    /// <summary>
    /// Created with the class, before any Awake. LoadCharacterBase still needs Instance set and
    /// returns nothing to its caller.
    /// </summary>
    public static CharacterDownloader characterDownloader = new CharacterDownloader();

    /// <summary>
    /// Set once per scene, when the first spawns are done, so FinishSceneLoad is not called again;
    /// FreeAssetLoad clears it.
    /// </summary>
    public bool isFinishLoadFirstBorn = false;

    private class AssetLoad
    {
        public IAssetEvent request;
        public WWW www;
        /// <summary>
        /// The frame the request was queued in. Update finishes a load only in a later frame.
        /// </summary>
        public int frame;
    }

    // 出生请求：加载模型后回调OnCharacterLoad
    private class ModelRequest : IAssetEvent
    {
        public BornSync born;
        /// <summary>
        /// When true, Born lowers loadingFirstBornCount, which holds back the end of scene loading.
        /// </summary>
        public bool isFirstBorn;

        public ModelRequest(BornSync born, bool isFirstBorn) : base(born.strModelName)
        {
            this.born = born;
            this.isFirstBorn = isFirstBorn;
        }

        public override bool OnAssetLoad(Asset asset)
        {
            Instance.Born(this, asset.main_asset);
            return true;
        }

        public override void OnAssetLoadFailed(string error)
        {
            Debuger.LogError(error);
            Instance.Born(this, null);
        }
    }

    // 预加载角色模型
    public class CharacterDownloader
    {
        public void LoadCharacterBase(string model)
        {
            if (model != null && model != string.Empty)
            {
                Instance.LoadAsset(new VisualRequest(model, EAssetType.ENormal));
            }
        }
    }

    /// <summary>
    /// Clip names given to a model that has no Animation, so code that plays these names finds
    /// them.
    /// </summary>
    private static readonly string[] ACTOR_CLIPS = { "daiji1", "zhandoudaiji", "paobu1", "paobu2", "shouji1", "siwang1", "fukong", "xialuo", "daodi", "qishen", "attack01", "skill01", "skill02" };
    private string assetDir;
    private Dictionary<string, Asset> assets = new Dictionary<string, Asset>();
    /// <summary>
    /// Names loaded as ECommon. FreeAssetLoad keeps these; only UnLoadAsset's reference count frees
    /// them.
    /// </summary>
    private HashSet<string> commonAssets = new HashSet<string>();
    private List<AssetLoad> loads = new List<AssetLoad>();
    private List<PlayerRequest> localPlayers = new List<PlayerRequest>();
    private List<BornSync> firstBorns = new List<BornSync>();
    private List<BornSync> actorBorns = new List<BornSync>();
    /// <summary>
    /// Raised by the count of local players queued in each Update and lowered by
    /// FinishLoadLocalPlayer. While it is above zero, no other spawns start.
    /// </summary>
    private int loadingPlayerCount = 0;
    private int loadingFirstBornCount = 0;

    void Awake()
    {
        Instance = this;
        assetDir = Resource.S_DIR;
    }

    public void SetAssetDir(string dir)
    {
        assetDir = dir;
    }

    // 加载资源：dir为null时用资源目录，已加载的资源按名字共用
    public void LoadAsset(IAssetEvent request, string dir = null)
    {
        request.LoacationDir = dir != null ? dir : assetDir;
        AssetLoad load = new AssetLoad();
        load.request = request;
        load.frame = Time.frameCount;
        // A request for a name that is already loaded gets no WWW; FinishLoad then only adds to
        // the reference count. Two requests for the same unloaded name both download, and the
        // later one reuses the first bundle.
        if (!assets.ContainsKey(request.AssetName))
        {
            load.www = new WWW("file://" + request.LoacationDir + request.AssetName);
        }
        loads.Add(load);
    }

    public void UnLoadAsset(string name, bool all = false)
    {
        Asset asset;
        // The bundle is unloaded only when its count reaches zero. An unknown or null name does
        // nothing.
        if (name != null && assets.TryGetValue(name, out asset) && --asset.reference_count <= 0)
        {
            assets.Remove(name);
            commonAssets.Remove(name);
            asset.assset_bundle.Unload(all);
        }
    }

    public Object GetObjectFromAssetBundle(string name)
    {
        if (name == null || name == string.Empty)
        {
            return null;
        }
        Asset asset;
        if (assets.TryGetValue(name, out asset))
        {
            return asset.main_asset;
        }
        // Names not loaded from a bundle fall back to Resources.
        return Resources.Load(name, typeof(GameObject));
    }

    // 加载公用特效 ef/cm
    public void LoadCommonPrefabs()
    {
        string dir = Resource.S_DIR + "ef/cm/";
        if (!Directory.Exists(dir))
        {
            return;
        }
        foreach (string file in Directory.GetFiles(dir))
        {
            string name = Path.GetFileName(file);
            if (!commonAssets.Contains(name))
            {
                LoadAsset(new VisualRequest(name, EAssetType.ECommon), dir);
            }
        }
    }

    // 切换场景：放弃未完成的加载和出生请求，释放非公用资源
    public void FreeAssetLoad()
    {
        loads.Clear();
        localPlayers.Clear();
        firstBorns.Clear();
        actorBorns.Clear();
        loadingPlayerCount = 0;
        loadingFirstBornCount = 0;
        isFinishLoadFirstBorn = false;
        // The keys are copied first because entries are removed inside the loop. This unloads
        // bundles whatever their reference count.
        foreach (string name in new List<string>(assets.Keys))
        {
            if (!commonAssets.Contains(name))
            {
                assets[name].assset_bundle.Unload(false);
                assets.Remove(name);
            }
        }
    }

    public void SetLocalPlayerAsset(PlayerRequest request)
    {
        localPlayers.Add(request);
    }

    public void SetFirstBornAsset(BornSync request)
    {
        firstBorns.Add(request);
    }

    public void SetActorBornAsset(BornSync request)
    {
        actorBorns.Add(request);
    }

    public void FinishLoadLocalPlayer()
    {
        loadingPlayerCount--;
    }

    void Update()
    {
        for (int i = 0; i < loads.Count; i++)
        {
            AssetLoad load = loads[i];
            // A load that FinishLoad queues again in this pass carries the current frame, so it
            // waits for the next Update.
            if (load.frame < Time.frameCount && (load.www == null || load.www.isDone))
            {
                // i-- keeps the index on the item that moved into this slot.
                loads.RemoveAt(i--);
                FinishLoad(load);
            }
        }

        // 基础场景加载完成后才出生
        if (!Control.sceneManager.FinishLoadBaseScene)
        {
            return;
        }
        // Each request is counted once, because BornAll empties the list.
        loadingPlayerCount += localPlayers.Count;
        BornAll(localPlayers, false);
        if (loadingPlayerCount > 0)
        {
            return;
        }
        loadingFirstBornCount += firstBorns.Count;
        BornAll(firstBorns, true);
        BornAll(actorBorns, false);

        // Example: one first spawn with a model, queued in frame 10, sets the count to 1. In frame
        // 11 the load finishes, Born lowers the count to 0, and this same Update calls
        // FinishSceneLoad.
        if (!isFinishLoadFirstBorn && loadingFirstBornCount == 0 && Control.iGameStatus == Control.STATUS_LOADING_DATA)
        {
            isFinishLoadFirstBorn = true;
            Control.sceneManager.FinishSceneLoad();
        }
    }

    private void FinishLoad(AssetLoad load)
    {
        string name = load.request.AssetName;
        Asset asset;
        if (!assets.TryGetValue(name, out asset))
        {
            // The name was loaded when the request was made but was freed before this frame.
            if (load.www == null)
            {
                // 等待期间被释放了，重新加载
                LoadAsset(load.request, load.request.LoacationDir);
                return;
            }
            AssetBundle bundle = load.www.error == null ? load.www.assetBundle : null;
            if (bundle == null)
            {
                // The bundle was not added, so a later request for this name downloads again.
                load.request.OnAssetLoadFailed(load.www.error != null ? load.www.error : "not an asset bundle: " + name);
                return;
            }
            asset = new Asset();
            asset.asset_name = name;
            asset.location_dir = load.request.LoacationDir;
            asset.full_path = load.request.LoacationDir + name;
            asset.assset_bundle = bundle;
            asset.main_asset = bundle.mainAsset;
            assets.Add(name, asset);
            if (load.request.file_type == EAssetType.ECommon)
            {
                commonAssets.Add(name);
            }
        }
        // Each successful callback must be matched by one UnLoadAsset.
        asset.reference_count++;
        load.request.OnAssetLoad(asset);
    }

    private void BornAll<T>(List<T> requests, bool isFirstBorn) where T : BornSync
    {
        // Iterates over a copy because each request is removed from the list.
        foreach (T request in requests.ToArray())
        {
            requests.Remove(request);
            ModelRequest model = new ModelRequest(request, isFirstBorn);
            if (request.strModelName != null && request.strModelName != string.Empty)
            {
                LoadAsset(model);
            }
            else
            {
                // With no model name, Born runs at once and OnCharacterLoad gets null.
                Born(model, null);
            }
        }
    }

    // 模型放在出生点，角色模型带CharacterController；事件没有模型时传null
    private void Born(ModelRequest model, Object prefab)
    {
        BornSync request = model.born;
        GameObject go = null;
        if (request.strModelName != null && request.strModelName != string.Empty)
        {
            // A failed load passes null, so a bare GameObject is placed instead.
            go = prefab is GameObject ? (GameObject)Instantiate(prefab) : new GameObject();
            go.name = request.strModelName;
            go.transform.position = request.bornPos;
            if (!(request is EventRequest) && go.GetComponent<CharacterController>() == null)
            {
                go.AddComponent<CharacterController>();
            }
            if (!(request is EventRequest) && go.animation == null)
            {
                // 占位模型：像角色模型一样带上动作（待机、跑、受击、死亡、浮空、技能）
                Animation animation = go.AddComponent<Animation>();
                foreach (string clip in ACTOR_CLIPS)
                {
                    animation.AddClip(new AnimationClip(), clip);
                    animation[clip].wrapMode = WrapMode.Once;
                }
            }
        }
        // Lowered only on first spawns. Events and failed loads also count, so a failure does not
        // block scene loading.
        if (model.isFirstBorn)
        {
            loadingFirstBornCount--;
        }
        request.OnCharacterLoad(go);
    }
}
