/*
 * Shows a centred congratulation box with a new pet's name and its model rendered into a texture.
 * Init must run first: it lays out the box from the GUIResource, creates a ModelView at the screen
 * position of rect 3, and asks the asset manager to spawn the model, which then arrives through
 * SetModel. Draw, called on each GUI pass, and Action, called each frame, render the box and
 * update the view. The confirm button goes through GUIEvent, which closes the box only when it has
 * focus and the guide manager allows UI events. Close frees the view, destroys the spawned model
 * and releases the layout.
 */
using UnityEngine;

//恭喜获得新宠物：展示宠物名字和模型
public class GetNewPetGUI : IGUI
{
    private GUIResource guiRes;
    private GuiData gdata;
    private PetData pet;
    private ModelView modelView;
    private GameObject model;

    public GetNewPetGUI(PetData pet, bool isCatch)
    {
        this.pet = pet;
    }

    public void SetModel(int index, GameObject ob)
    {
        model = ob;
        modelView.SetModel(ob, pet.fPos_Y, pet.fPos_Z, 0);
    }

    public void Init()
    {
        gdata = new GuiData();
        gdata.id = GUIDef.GUI_GetNewPetGUI;
        guiRes = new GUIResource("GetNewPetGUI", true, 0, 0);
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = (Screen.width - gdata.width) / 2f;
        gdata.y = (Screen.height - gdata.height) / 2f;
        Rect r = guiRes.rects[3];
        // ModelView takes screen coordinates, so the group origin is added to rect 3, while Draw
        // uses rect 3 unchanged inside the group; for example, origin 340 plus r.x 50 gives 390.
        modelView = new ModelView(new Rect(gdata.x + r.x, gdata.y + r.y, r.width, r.height), null, 0.5f, 1.3f, ViewMode.RenderBufferMode);

        ViewModelRequest request = new ViewModelRequest();
        request.iActorId = pet.iGuid;
        request.strName = pet.strName;
        request.strModelName = pet.strModel;
        request.bigType = EActorType.EViewModel;
        request.iGUI = GUIDef.GUI_GetNewPetGUI;
        request.skinColor = pet.skilColor;
        request.scale = new Vector3(pet.fScale, pet.fScale, pet.fScale);
        // The model is not returned here, and model stays null until SetModel runs, so Close skips
        // destroying it before then.
        Control.assetManager.SetActorBornAsset(request);
    }

    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        modelView.Free();
        modelView = null;
        if (model)
        {
            Object.Destroy(model);
        }
        guiRes.Free();
        guiRes = null;
        gdata = null;
    }

    public void Action()
    {
        if (modelView != null)
        {
            modelView.Update();
        }
    }

    public void Draw()
    {
        if (gdata == null || !gdata.isShow)
        {
            return;
        }
        GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
        GUI.DrawTexture(guiRes.rects[1], guiRes.images[1]);
        GUI.Label(guiRes.rects[2], "恭喜获得新宠物", CommonText.str30middleStyles[0]);
        if (modelView.RenderTarget != null)
        {
            GUI.DrawTexture(guiRes.rects[3], modelView.RenderTarget);
        }
        modelView.Show();
        GUI.Label(guiRes.rects[4], pet.strName, CommonText.str26middleStyles[0]);
        if (GUI.Button(guiRes.rects[5], "确定", CommonStyle.buttonStyle5))
        {
            GUIEvent(1);
        }
        GUI.EndGroup();
    }

    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = eventType;
        if (!gdata.isFocus || !Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }
        Control.audioManager.PlayUISound("ui/anjian", false);
        Control.guiManager.CloseGUI(this);
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    public int CurrentClickButton()
    {
        return 0;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
    }

    public GuiData GetGUIData()
    {
        return gdata;
    }
}
