/*
 * Sets up loaded models as scene objects and handles raw asset-load callbacks. EventRequest names
 * and orients the object, then attaches a passive or driving EventState chosen by eventType. It
 * picks that state's first mode from serialNumber and registers the state with the scene manager
 * under iActorId. ViewModelRequest gives every material a rim-light shader, turns off shadows,
 * scales the model and starts an idle clip. It then hands the model to the GUI panel chosen by
 * iGUI, or destroys it when that panel is not open. SkillRequest reads its asset name as a skill
 * id and passes the loaded Skill to the skill manager.
 */
using UnityEngine;
using AttributeValue;
using ActionValue;

/// <summary> 请求事件显示 </summary>
public class EventRequest : MilitaryRequest
{
    #region member
    public int eventType;
    public int triggerEvent;
    public int partition = 1;
    public string nextPartition;
    public int serialNumber;
    public string nextConvey;
    public float radius;
    #endregion

    #region API
    public override void OnCharacterLoad(GameObject eve)
    {
        // With no loaded model, an empty GameObject at bornPos is created so the event still gets
        // a state component and is still registered.
        if (eve == null)
        {
            eve = new GameObject();
            eve.transform.position = bornPos;
        }
        // The enum cast prints the EEventType member name; a value with no matching member prints
        // as its number.
        eve.name = strModelName + "_event_" + (EEventType)eventType;

        Quaternion qua = Quaternion.identity;
        // bornDir holds Euler angles in degrees, applied as the object's world rotation.
        qua.eulerAngles = new Vector3(bornDir.x, bornDir.y, bornDir.z);
        eve.transform.rotation = qua;

        EventState m_state = null;
        // Only signpost, door and relife events get PassiveEventState and the request's scale;
        // every other type gets DrivingEventState and keeps its current scale.
        if (eventType == (int)EEventType.ESignpost || eventType == (int)EEventType.EDoor || eventType == (int)EEventType.ERelife)
        {
            m_state = eve.AddComponent<PassiveEventState>();
            eve.transform.localScale = new Vector3(scale.x, scale.y, scale.z);
        }
        else
        {
            m_state = eve.AddComponent<DrivingEventState>();
        }
        
        if (m_state != null)
        {
            // The state receives this request before its first ChangeState call.
            m_state.InitData(this);
            // A serialNumber of 0 or more starts the event in Opendoor; a negative one starts it
            // in Normal.
            if (serialNumber >= 0)
            {
                m_state.ChangeState(EventState.EEState.Opendoor);
            }
            else
            {
                m_state.ChangeState(EventState.EEState.Normal);
            }
            // Registered under iActorId so scene code can look the event state up by actor id.
            Control.sceneManager.sceneEvents.Add(iActorId, m_state);
        }
    }
    #endregion
}

/// <summary> 请求模型显示:换装 </summary>
public class ViewModelRequest : MilitaryRequest
{
    #region  member
    public int iGUI;
    public CatchPetNeed[] catchNeed;
    public int iCatchTime;
    public Color skinColor = Color.white;
    #endregion

    #region API
    public override void OnCharacterLoad(GameObject modelShow)
    {
        modelShow.name = strName;
        modelShow.transform.position = Vector3.zero;

        // Each renderer in the hierarchy is processed, including inactive children' parents'
        // children only if active, per GetComponentsInChildren defaults.
        Renderer[] ren = modelShow.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in ren)
        {
            // Renderer.materials returns per-renderer instances, so these shader swaps do not
            // touch shared materials; a material whose name contains "transparent" in any letter
            // case gets the transparent variant.
            foreach (Material mm in r.materials)
            {
                if (mm.name.ToLower().Contains("transparent"))
                {
                    mm.shader = Shader.Find("TalraLia/Transparent/RimLight");
                }
                else
                {
                    mm.shader = Shader.Find("TalraLia/RimLight");
                }
            }
            r.receiveShadows = false;
            r.castShadows = false;
            // Renderer.material is the first material instance only, so the skin tint (white by
            // default) reaches just that material through its _MainColor property.
            r.material.SetColor("_MainColor", skinColor);
        }
        // The zoom is uniform and uses only scale.x.
        Utils.ZoomGameObject(modelShow.transform, scale.x);
        Utils.PlayAniamtion(modelShow, "daiji1");
        // Each panel case hands the model over only when FindGUI returns an open panel, and
        // destroys it otherwise so it does not stay in the scene. An iGUI with no matching case
        // leaves the model at the origin with no owner.
        switch (iGUI)
        {
            case 55:
                PackageGUI pack = (PackageGUI)Control.guiManager.FindGUI(55);
                if (pack != null)
                {
                    // The player's equipment visual and model are set before ModifyModel so the
                    // panel refreshes with them.
                    Control.playerManager.SetPlayerEquipmentVisual(this.iActorId, modelShow);
                    Control.playerManager.SetPlayerModel(this.iActorId, modelShow);
                    pack.ModifyModel();
                }
                else
                    Object.Destroy(modelShow);
                break;
            case 58:
                RoleShowGUI rol = (RoleShowGUI)Control.guiManager.FindGUI(58);
                if (rol != null)
                {
                    rol.SetModel(iActorId, modelShow);
                }
                else
                    Object.Destroy(modelShow);
                break;
            case 300:
                AthleticsMainGUI athleticsPanel = (AthleticsMainGUI)Control.guiManager.FindGUI(300);
                if (athleticsPanel != null)
                {
                    athleticsPanel.SetModel(iActorId, modelShow);
                }
                else
                    Object.Destroy(modelShow);
                break;
            case 201:
                PetGUI pet = (PetGUI)Control.guiManager.FindGUI(201);
                if (pet != null)
                    pet.SetModel(iActorId, modelShow);
                else
                    Object.Destroy(modelShow);
                break;
            case 204:
                GetNewPetGUI gnp = (GetNewPetGUI)Control.guiManager.FindGUI(204);
                if (gnp != null)
                    gnp.SetModel(iActorId, modelShow);
                else
                    Object.Destroy(modelShow);
                break;
            case 205:
                // Places the model in the world at bornPos, or, when a controlled player exists,
                // one unit from the player toward bornPos. Example: player at (0,0,0), bornPos
                // (4,0,3) gives direction (0.8,0,0.6), so the model lands at (0.8,0,0.6). If
                // bornPos equals the player position, Normalize yields zero and the model sits on
                // the player.
                modelShow.transform.position = bornPos;
                if (PlayerManager.CurrControlPlayerTrans!=null)
                {
                    Vector3 pos1 = bornPos - PlayerManager.CurrControlPlayerTrans.position;
                    pos1.Normalize();
                    modelShow.transform.position = PlayerManager.CurrControlPlayerTrans.position + pos1;
                }
                // An existing PetForCatch is reused so a model loaded again does not gain a second
                // component.
                PetForCatch pfc = modelShow.GetComponent<PetForCatch>();
                if (null == pfc)
                    pfc = modelShow.AddComponent<PetForCatch>();
                pfc.InitData(this);
                break;
            case 264:
                StrengthenAllGUI sag = (StrengthenAllGUI)Control.guiManager.FindGUI(264);
                if (sag != null)
                    sag.SetModel(iActorId, modelShow);
                else
                    Object.Destroy(modelShow);
                break;
            case 54:
                FubenAwardGUI fag = (FubenAwardGUI)Control.guiManager.FindGUI(54);
                if (fag != null)
                    fag.SetModel(modelShow);
                else
                    Object.Destroy(modelShow);
                break;
        }

    }
    #endregion
}

#region Asset
/// <summary> 所有场景异步加载预加载基类 </summary>
public class VisualRequest : IAssetEvent
{
    #region API
    public VisualRequest(string assetName, EAssetType type):base(assetName) 
    {
        file_type = type;
    }

    /// <summary>
    /// Only preloads: every load returns true with no further work, and failures are ignored.
    /// </summary>
    public override bool OnAssetLoad(Asset asset)
    {
        return true;
    }

    public override void OnAssetLoadFailed(string error)
    {
    }
    #endregion
};

/// <summary> 技能表资源请求 </summary>
public class SkillRequest : IAssetEvent
{
    #region API
    public SkillRequest(string assetName, EAssetType type) : base(assetName)
    {
        file_type = type;
    }
    public override bool OnAssetLoad(Asset asset)
    {
        // The asset name must be the skill id written as an integer; any other name makes
        // int.Parse throw before the skill manager is called.
        int skillId = int.Parse(AssetName);
        Control.skillManager.FinishLoadSkillResData(skillId, (Skill)asset.main_asset);
        return true;
    }
    public override void OnAssetLoadFailed(string error)
    {
        // A failure is only logged; the skill manager is not told, so that skill's data stays
        // unloaded.
        Debuger.LogError(error);
    }
    #endregion 
}
#endregion
