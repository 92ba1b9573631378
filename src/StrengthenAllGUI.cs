/*
 * Runs an immediate-mode Unity GUI window with three tabs: pets, equipment strengthening and skill
 * strengthening. Init builds layout rects and textures from three GUIResource layouts, orders the
 * pet list and requests view models; SetModel later receives each loaded model and hands it to the
 * shared ModelView. Each frame, Action advances the list scroll and the success-scale animation,
 * and Draw calls Window, which draws the tabs and the shared buttons and dispatches to Pet, Equip
 * or Skill. Clicks go through GUIEvent, which changes selection indices and then calls SelectPet,
 * ClickedRole, ClickedEquip or ClickedSkill to reload the shown data. Close calls Free, which
 * releases icons, models and layouts and writes the new-pet list back to PetGUI.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 强化加宠物界面
/// </summary>
public class StrengthenAllGUI : IGUI
{
    /// <summary>
    /// 分类数量
    /// </summary>
    private const int MAX_TYPE_COUNT = 3;
    /// <summary>
    /// 第1章，没冒险，不能出战
    /// </summary>
    public const int NOW_CROSS_ONE = 2101;
    /// <summary>
    /// 強化
    /// </summary>
    private const int STRENGTHEN_PAY = 1891;
    /// <summary>
    /// 界面事件
    /// </summary>
    private const int EVENT_CLOSE = 1;
    /// <summary>
    /// These event codes are the values GUIEvent switches on. All of them are below 101, so every
    /// event that passes GUIEvent's focus and guide checks also plays the button sound.
    /// </summary>
    private const int EVENT_SWITCH_TYPE = 2;
    private const int EVENT_SELECT_PET = 3;
    private const int EVENT_PET_LEVEL_UP = 4;
    private const int EVENT_HOME = 5;
    private const int EVENT_REPLAY = 6;
    private const int EVENT_CROSSING = 7;
    private const int EVENT_SELECT_ROLE = 8;
    private const int EVENT_SELECT_EQUIP = 9;
    private const int EVENT_STRENGTHEN_EQUIP = 10;
    private const int EVENT_SELECT_SKILL = 11;
    private const int EVENT_STRENGTHEN_SKILL = 12;
    private const int EVENT_CAPTURE_PET = 13;
    private const int EVENT_BUY_PET = 14;
    private const int EVENT_EXCHANGE_PET = 15;
    private const int EVENT_BUY_ROLE = 16;
    private const int EVENT_PET_FIGHT = 17;
    private const int EVENT_PET_REST = 18;
    /// <summary>
    /// 自身数据
    /// </summary>
    private GuiData gData;
    /// <summary>
    /// 资源
    /// </summary>
    private GUIResource petRes;
    /// <summary>
    /// equipRes and skillRes hold the equipment and skill tab layouts. petRes also supplies the
    /// list, tab and bottom-button rects shared by all three tabs.
    /// </summary>
    private GUIResource equipRes;
    private GUIResource skillRes;
    /// <summary>
    /// 物品间距离
    /// </summary>
    private float wupinSpace;
    /// <summary>
    /// 滑动条
    /// </summary>
    private SliderControl sliderControl;
    /// <summary>
    /// 滑动条Y位置
    /// </summary>
    private float sliderY;
    /// <summary>
    /// 侧边宽度
    /// </summary>
    private float sideWidth;
    /// <summary>
    /// 宠物数据
    /// </summary>
    private List<PetData> allPetData;
    /// <summary>
    /// 宠物选择项编号
    /// </summary>
    private int iClickPet;
    /// <summary>
    /// 已选择的宠物编号
    /// </summary>
    private int iSelectedPet = -1;
    /// <summary>
    /// 当前选中的宠物数据
    /// </summary>
    private PetData selectedPet;
    /// <summary>
    /// 当前玩家
    /// </summary>
    private Player curPlayer;
    /// <summary>
    /// 模型界面
    /// </summary>
    private ModelView modelView;
    /// <summary>
    /// 点击的角色编号
    /// </summary>
    private int iClickRole;
    /// <summary>
    /// 已选择的角色编号
    /// </summary>
    private int iSelectRole;
    /// <summary>
    /// 装备选择角色编号
    /// </summary>
    private int iClickEquip;
    /// <summary>
    /// Slot index of the equipment whose details are shown. ClickedEquip reloads only when
    /// iClickEquip differs from it, so setting it to -1 forces a reload.
    /// </summary>
    private int iSelectEquip;
    /// <summary>
    /// 当前装备
    /// </summary>
    private Props selectEquip;
    /// <summary>
    /// 当前技能
    /// </summary>
    private QuickItems selectSkill;
    /// <summary>
    /// 技能选择角色编号
    /// </summary>
    private int iClickSkill = 1;
    /// <summary>
    /// Paired with iClickSkill: ClickedSkill reloads selectSkill only when the two differ.
    /// Switching to the skill tab sets this to 0 and iClickSkill to 1, so the slot-1 skill is
    /// loaded.
    /// </summary>
    private int iSelSkill = 1;
    /// <summary>
    /// 是否能强化装备
    /// </summary>
    private bool isCanEquip;
    /// <summary>
    /// 是否能强化技能
    /// </summary>
    private bool isCanSkill;
    /// <summary>
    /// 分类按钮大小
    /// </summary>
    private Rect[] typeRect;
    /// <summary>
    /// 分类按钮大小
    /// </summary>
    private Rect[] selTypeRect;
    /// <summary>
    /// 分类按钮标签
    /// </summary>
    private Texture2D[] tagImg;
    /// <summary>
    /// 选择分类按钮标签
    /// </summary>
    private Texture2D[] selTagImg;
    /// <summary>
    /// 已装备
    /// </summary>
    private Rect[] equipDressRect;
    /// <summary>
    /// 装备技能
    /// </summary>
    private Rect[] skillDressRect;
    /// <summary>
    /// 类型
    /// </summary>
    private int iType;
    /// <summary>
    /// 角色购买数据
    /// </summary>
    private StoreData roleData;
    /// <summary>
    /// 当前选中类型
    /// </summary>
    private int curType;
    /// <summary>
    /// An empty GameObject placed at a fixed position in Init. Its transform anchors
    /// Utils.DisplayLevelUpEffect when a pet levels up, and Free destroys it.
    /// </summary>
    private GameObject levelUpEffect;
    /// <summary>
    /// Centre of petRes.rects[107]. DrawStrengSuccess scales the success image around this point.
    /// </summary>
    private Vector2 currPivot;
    /// <summary>
    /// Scale of the success image. Action grows it from 1 while isShowStrengthen is set and resets
    /// it to 1 once it passes fMaxScale.
    /// </summary>
    private Vector2 currScale;
    /// <summary>
    /// Set after a successful equipment or skill strengthening. Action clears it when the scale
    /// animation ends, and Window draws the overlay only while it is set.
    /// </summary>
    private bool isShowStrengthen;
    /// <summary>
    /// Growth rate per second of currScale. With 3 and a maximum of 2.5, the scale goes from 1 to
    /// past 2.5 in about half a second.
    /// </summary>
    public float fSpeed = 3f;
    public float fMaxScale = 2.5f;
    /// <summary>
    /// 已出战宠物
    /// </summary>
    private List<PetData> fightPet;
    /// <summary>
    /// 当前宠物出战数量
    /// </summary>
    private int iCurrPosCount;
    /// <summary>
    /// 额外宠物战斗数量
    /// </summary>
    private int iExtraBattle;
    /// <summary>
    /// 上一次宠物出战数量
    /// </summary>
    private int iNextLevel;
    /// <summary>
    /// 下一次宠物出战数量
    /// </summary>
    private int iNextPosCount;
    /// <summary>
    /// 新宠物
    /// </summary>
    public List<PetData> newPet;
    /// <summary>
    /// 过新获得效果
    /// </summary>
    private Texture2D getNewPetImage1;
    /// <summary>
    /// 星星位置
    /// </summary>
    public Rect[] startRects;
    /// <summary>
    /// 第1章未通过的情况下不能出战
    /// </summary>
    private bool canShowFightButton;
    /// <summary>
    /// 宠物属性文字
    /// </summary>
    private string strAttack = string.Empty;
    /// <summary>
    /// strAttack, strDefense and strHp are rebuilt only by HardleSelectedPet. Pet draws them every
    /// frame unchanged.
    /// </summary>
    private string strDefense = string.Empty;
    private string strHp = string.Empty;
    /// <summary>
    /// 强制加宠物界面
    /// </summary>
    public StrengthenAllGUI()
    {
        // Opens on the pet tab, the same as passing type 0.
        iType = 0;
    }
    /// <summary>
    /// 强制加数据
    /// </summary>
    /// <param name="type">type</param>
    public StrengthenAllGUI(int type)
    {
        // type picks the starting tab: 0 pets, 1 equipment, 2 skills. Any other value draws only
        // the shared window parts.
        iType = type;
    }
    /// <summary>
    /// 是否结束
    /// </summary>
    public static bool isEndGame = false;
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // The window starts hidden. Open makes it visible, and the id tags it as the strengthen
        // window for the GUI manager and for model requests.
        gData = new GuiData();
        gData.isShow = false;
        gData.id = (int)EGUIWindow.EStrengthen;
        // All three layouts are loaded up front so tabs can switch without loading. The window
        // position and size come only from the pet layout.
        petRes = new GUIResource("StrengthenPetGUI", true, -1, -1);
        equipRes = new GUIResource("StrengthenEquipGUI", true, -1, -1);
        skillRes = new GUIResource("StrengthenSkillGUI", true, -1, -1);
        gData.x = (int)petRes.ox;
        gData.y = (int)petRes.oy;
        gData.width = petRes.width;
        gData.height = petRes.height;
        // allPetData starts as PetGUI.allPet. SetHavePetOrder later replaces the field with a
        // newly built list, so reordering here does not change the order of PetGUI.allPet.
        allPetData = PetGUI.allPet;
        // Row pitch of the side list. Row i of every tab is drawn i * wupinSpace below the first
        // row.
        wupinSpace = petRes.rects[40].height;
        // The slider covers the list area rects[41], shifted horizontally by the window x so it
        // matches screen coordinates. Its output sliderY scrolls the inner list group.
        sliderControl = new SliderControl(new Rect(petRes.rects[41].x + gData.x, petRes.rects[41].y, petRes.rects[41].width, petRes.rects[41].height), Control.inputManager,
            gData, petRes.rects[9].width, 0);
        // Total list height, passed to the slider each frame. For example, 6 pets at a pitch of 90
        // give 540. Tab switches recompute it from the pet or player count.
        sideWidth = allPetData.Count * wupinSpace;
        // Balanced by LoadDressEquipmentIcon(false) in Close.
        Control.equipmentManager.LoadDressEquipmentIcon(true);
        // Equipment slot i is drawn at equipDressRect[i], using equipRes rects 20 to 23 in that
        // order.
        equipDressRect = new Rect[4];
        equipDressRect[0] = equipRes.rects[20];
        equipDressRect[1] = equipRes.rects[21];
        equipDressRect[2] = equipRes.rects[22];
        equipDressRect[3] = equipRes.rects[23];
        // Skill slots use skillRes rects 11, 13, 10 and 8 in that order. The skill loops in Equip
        // and Skill stop once the slot index reaches this array's length.
        skillDressRect = new Rect[5];
        skillDressRect[0] = skillRes.rects[11];
        skillDressRect[1] = skillRes.rects[13];
        skillDressRect[2] = skillRes.rects[10];
        skillDressRect[3] = skillRes.rects[8];
        // Each star rect copies rects[74] and moves left by the width of rects[70] per index. For
        // example, x 300 and width 20 give 300, 280, 260 and 240.
        startRects = new Rect[4];
        for (int i = 0; i < startRects.Length; i++)
        {
            startRects[i] = equipRes.rects[74];
            startRects[i].x -= equipRes.rects[70].width * i;
        }
        // Makes the star rects relative to the first equipment slot rects[20], so DrawProp can add
        // them to any slot's rect. For example, 300 minus a slot x of 200 gives 100.
        for (int i = 0; i < 4; i++)
        {
            startRects[i].x -= equipRes.rects[20].x;
            startRects[i].y -= equipRes.rects[20].y;
        }
        // Store entry for buying a role. Its glod value is the price shown on locked roles, and
        // its id is passed to StoreGUI.BuyWupinById.
        roleData = StoreGUI.GetStoreDataById(StoreGUI.buyNewRole.id);
        // curType holds the tab that was clicked. Starting at -1 keeps it different from every tab
        // index until a tab is clicked.
        curType = -1;
        // The model is rendered into modelView.RenderTarget, which Pet, Equip and Skill draw as a
        // texture.
        modelView = new ModelView(petRes.rects[13], null, 0.5f, 1.3f, ViewMode.RenderBufferMode);
        // The first pet is selected when the list has any entries; otherwise selectedPet stays
        // null. The model may not be loaded yet; SetModel re-assigns the view when this pet's
        // model arrives.
        if (allPetData.Count > 0)
        {
            iSelectedPet = 0;
            selectedPet = allPetData[0];
            // Fills the next-level figures (iUpLevel, iUpAttack and so on) that HardleSelectedPet
            // and Pet read.
            PetGUI.ModifyLevelUpData(ref selectedPet, true);
            modelView.SetModel(selectedPet.model, selectedPet.fPos_Y, selectedPet.fPos_Z, 0);
            HardleSelectedPet();
        }
        // Requests pet and role view models, then loads icons. Loaded models come back through
        // SetModel.
        LoadObjects();
        LoadRoleObject();
        LoadIcons();
        // Unselected tabs are drawn at typeRect and selected ones at selTypeRect, but the click
        // area of every tab is always its typeRect.
        typeRect = new Rect[MAX_TYPE_COUNT];
        typeRect[0] = petRes.rects[12];
        typeRect[1] = petRes.rects[4];
        typeRect[2] = petRes.rects[5];
        selTypeRect = new Rect[MAX_TYPE_COUNT];
        selTypeRect[0] = petRes.rects[3];
        selTypeRect[1] = petRes.rects[14];
        selTypeRect[2] = petRes.rects[43];
        tagImg = new Texture2D[MAX_TYPE_COUNT];
        tagImg[0] = petRes.images[12];
        tagImg[1] = petRes.images[4];
        tagImg[2] = petRes.images[5];
        selTagImg = new Texture2D[MAX_TYPE_COUNT];
        selTagImg[0] = petRes.images[3];
        selTagImg[1] = petRes.images[14];
        selTagImg[2] = petRes.images[43];
        // Anchor for the pet level-up particle effect.
        levelUpEffect = new GameObject();
        levelUpEffect.transform.position = new Vector3(0f, 0.52f, -1.83f);
        curPlayer = PlayerManager.CurrControlPlayer;
        // Fills three counts by reference. Only iCurrPosCount is used here, in the fight-capacity
        // check.
        PetGUI.ModifyPetPosInfo(ref iCurrPosCount, ref iNextLevel, ref iNextPosCount);
        // Extra fight slots from the player record. The fight capacity is iCurrPosCount plus this
        // value.
        iExtraBattle = (int)PlayerManager.currRecord.GetAuxiliary(EAuxiliary.ExtraBattlePet);
        currScale = new Vector2(1f, 1f);
        currPivot = new Vector2();
        // Centre of rects[107], used as the scaling pivot for the success image.
        currPivot.x = petRes.rects[107].x + petRes.rects[107].width * 0.5f;
        currPivot.y = petRes.rects[107].y + petRes.rects[107].height * 0.5f;
        // Pets currently set to fight. EVENT_PET_FIGHT and EVENT_PET_REST add to and remove from
        // this list directly.
        fightPet = PetGUI.GetBattlePets();
        // Must run after fightPet is set, because the new order puts fighting pets right after
        // PetGUI.firstPet.
        SetHavePetOrder();
        // Pets shown with the new badge. Selecting, deploying or resting a pet removes it, and
        // Free writes the list back to PetGUI.
        newPet = PetGUI.GetNewPet;
        // The new-pet badge texture, unloaded again in FreeIcons.
        getNewPetImage1 = (Texture2D)Resources.Load("UI/ui_new_001", typeof(Texture2D));
        // isEndGame is static. It turns true when the stored end_cross scene id equals the current
        // scene, and false whenever the current partition is not the end partition. If neither
        // branch applies, it keeps its value from before.
        int d = PlayerPrefs.GetInt("end_cross");
        if (d == SceneManager.sceneData.iSceneID)
        {
            isEndGame = true;
        }
        if (SceneManager.sceneData.iCurrPartition != SceneManager.sceneData.iEndPartition)
        {
            isEndGame = false;
        }
        // canShowFightButton is false only when all three checks hold:
        // MainIntoGUI.CalCurCrossing(NOW_CROSS_ONE) returns true, the first_onecross preference is
        // 1 and the current scene is NOW_CROSS_ONE. While it is false, level-up, buy, exchange,
        // capture, strengthen, fight, rest, replay and crossing buttons are drawn gray, and their
        // clicks are ignored.
        canShowFightButton = !(MainIntoGUI.CalCurCrossing(NOW_CROSS_ONE) && PlayerPrefs.GetInt("first_onecross") == 1 && SceneManager.sceneData.iSceneID == NOW_CROSS_ONE);
    }
    /// <summary>
    /// Rebuilds allPetData as a new list: PetGUI.firstPet first, then fightPet in its own order,
    /// then owned pets, then unowned pets, each in current list order. Contains keeps every pet to
    /// one entry. For example, with first pet A, fighting C, owned B and D, and unowned E, the
    /// order is A, C, B, D, E. Callers must find selectedPet again with IndexOf, because old
    /// indices no longer match.
    /// </summary>
    public void SetHavePetOrder()
    {
        List<PetData> temp = new List<PetData>();
        temp.Add(PetGUI.firstPet);
        if (fightPet != null && fightPet.Count > 0)
        {
            foreach (PetData item in fightPet)
            {
                if (!temp.Contains(item))
                {
                    temp.Add(item);
                }
            }
        }
        // The owned pass runs before the unowned pass, so all locked pets sit at the end of the
        // list.
        foreach (PetData item in allPetData)
        {
            if (item.isHad && !temp.Contains(item))
            {
                temp.Add(item);
            }
        }
        foreach (PetData item in allPetData)
        {
            if (!item.isHad && !temp.Contains(item))
            {
                temp.Add(item);
            }
        }
        // Replaces the field rather than editing it in place, so references to the previous list
        // keep the old order.
        allPetData = temp;
    }
    /// <summary>
    /// 打开界面
    /// </summary>
    public void Open()
    {
        // Only makes the window visible. Action and GUIEvent also need focus, which SetFoucs sets.
        gData.isShow = true;
    }
    /// <summary>
    /// 释放
    /// </summary>
    private void Free()
    {
        // Releases the layouts and icons, then destroys the pet and role models. Afterwards it
        // hands the new-pet list back to PetGUI and clears PetGUI.isGetNewPet when no new pets
        // remain.
        if (petRes != null)
        {
            petRes.Free();
            petRes = null;
        }
        if (skillRes != null)
        {
            skillRes.Free();
            skillRes = null;
        }
        if (equipRes != null)
        {
            equipRes.Free();
            equipRes = null;
        }
        // FreeIcons and FreeObjects walk allPetData, so they must run while that list is still
        // set.
        FreeIcons();
        FreeObjects();
        FreeRoleObject();
        modelView.Free();
        // A null or empty new-pet list clears PetGUI's new-pet flag.
        PetGUI.GetNewPet = newPet;
        if (PetGUI.GetNewPet == null || PetGUI.GetNewPet.Count < 1)
        {
            PetGUI.isGetNewPet = false;
        }
        // Called after fight changes made in this window.
        PetGUI.IsCanBattlePet();
        GameObject.Destroy(levelUpEffect);
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    public void Close()
    {
        // Free runs first, while gData still exists. After gData is nulled, Draw and Action return
        // at once and GetGUIData returns null.
        Free();
        gData.isShow = false;
        gData = null;
        if (petRes != null)
        {
            petRes.Free();
            petRes = null;
        }
        if (equipRes != null)
        {
            equipRes.Free();
            equipRes = null;
        }
        if (skillRes != null)
        {
            skillRes.Free();
            skillRes = null;
        }
        // Balances the LoadDressEquipmentIcon(true) call in Init.
        Control.equipmentManager.LoadDressEquipmentIcon(false);
    }
    /// <summary>
    /// 行为
    /// </summary>
    public void Action()
    {
        // A shown but unfocused window neither scrolls, updates its model nor animates the success
        // image. Draw still paints it.
        if (gData == null || !gData.isFocus)
        {
            return;
        }
        if (sliderControl != null)
        {
            // The returned offset becomes the y of the inner list group in Pet, Equip and Skill.
            // sideWidth gives the content height.
            sliderY = sliderControl.SliderUpDown(sideWidth, 0f, false);
        }
        if (modelView != null)
        {
            // Advances the view model every focused frame.
            modelView.Update();
        }
        // Grows both axes by fSpeed per second. Once x passes fMaxScale, the scale resets to 1 and
        // the overlay stops.
        if (isShowStrengthen)
        {
            currScale.x += Time.deltaTime * fSpeed;
            currScale.y += Time.deltaTime * fSpeed;
            if (currScale.x > fMaxScale)
            {
                currScale = new Vector2(1, 1);
                isShowStrengthen = false;
            }
        }
    }
    /// <summary>
    /// 绘制
    /// </summary>
    public void Draw()
    {
        // Draws whenever the window is shown, even without focus. The group makes all layout rects
        // relative to the window origin.
        if (gData != null && gData.isShow)
        {
            GUI.BeginGroup(new Rect(gData.x, gData.y, gData.width, gData.height));
            Window(gData.id);
            GUI.EndGroup();
        }
    }
    /// <summary>
    /// 窗口
    /// </summary>
    /// <param name="windowId">winodow Id</param>
    private void Window(int windowId)
    {
        // Window background.
        GUI.DrawTexture(petRes.rects[2], petRes.images[2]);
        // Every tab draws its image and a transparent button on typeRect. A click stores the index
        // in curType and raises EVENT_SWITCH_TYPE, which does nothing for the tab already open.
        for (int i = 0; i < MAX_TYPE_COUNT; i++)
        {
            if (i == iType)
            {
                GUI.DrawTexture(selTypeRect[i], selTagImg[i]);
            }
            else
            {
                GUI.DrawTexture(typeRect[i], tagImg[i]);
            }
            if (GUI.Button(typeRect[i], string.Empty, GUIStyle.none))
            {
                curType = i;
                GUIEvent(EVENT_SWITCH_TYPE);
            }
        }
        // Only the open tab's content is drawn and can be clicked.
        if (iType == 0)
        {
            Pet();
        }
        else if (iType == 1)
        {
            Equip();
        }
        else if (iType == 2)
        {
            Skill();
        }
        ////英雄模型
        if (modelView != null)
        {
            // Shows the model after the tab content, so the model layer is refreshed every frame
            // the window is drawn.
            modelView.Show();
        }
        // Home stays available even while the other bottom buttons are gray.
        if (GUI.Button(petRes.rects[32], "首页", CommonStyle.buttonStyle1))
        {
            GUIEvent(EVENT_HOME);
        }
        // Replay and crossing are gray while fighting is locked or the end game is set. The return
        // values of gray buttons are discarded, so clicks on them do nothing.
        if (!canShowFightButton || isEndGame)
        {
            GUI.Button(petRes.rects[33], "重玩", CommonStyle.buttonGrayStyle);
            GUI.Button(petRes.rects[34], "闯关", CommonStyle.buttonGrayStyle);
        }
        else
        {
            if (GUI.Button(petRes.rects[33], "重玩", CommonStyle.buttonStyle1))
            {
                GUIEvent(EVENT_REPLAY);
            }
            if (GUI.Button(petRes.rects[34], "闯关", CommonStyle.buttonStyle1))
            {
                GUIEvent(EVENT_CROSSING);
            }
        }
        // The success overlay is drawn last, so it appears above everything else in the window.
        if (isShowStrengthen)
        {
            DrawStrengSuccess();
        }
    }
    /// <summary>
    /// 宠物绘制
    /// </summary>
    private void Pet()
    {
        // With no pets, the pet tab draws nothing, not even the gray buttons.
        if (allPetData.Count < 1 || allPetData == null)
        {
            return;
        }
        // The outer group clips to the list area. The inner group moves by sliderY and spans the
        // full content height, so rows scroll inside the clip.
        GUI.BeginGroup(petRes.rects[41]);
        GUI.BeginGroup(new Rect(0, sliderY, petRes.rects[40].width, sideWidth));
        // Layout rects are window-relative, so the list origin is subtracted. For example, with a
        // list y of 100 and a pitch of 90, row 2 gets startY 80, and a template rect at y 110
        // lands at 190 inside the scrolled group.
        float startX = -petRes.rects[41].x;
        for (int i = 0; i < allPetData.Count; i++)
        {
            float startY = -petRes.rects[41].y + i * wupinSpace;
            // The selected row draws images[6] at the size of rects[6]. Other rows draw images[7]
            // at rects[6]'s position but rects[7]'s size.
            if (iSelectedPet == i)
            {
                GUI.DrawTexture(new Rect(petRes.rects[6].x + startX, petRes.rects[6].y + startY, petRes.rects[6].width, petRes.rects[6].height),
                                petRes.images[6]);
            }
            else
            {
                GUI.DrawTexture(new Rect(petRes.rects[6].x + startX, petRes.rects[6].y + startY, petRes.rects[7].width, petRes.rects[7].height),
                                petRes.images[7]);
            }
            if (allPetData[i].texPhoto != null)
            {
                GUI.DrawTexture(new Rect(petRes.rects[10].x + startX, petRes.rects[10].y + startY, petRes.rects[10].width, petRes.rects[10].height),
                                allPetData[i].texPhoto);
            }
            // Owned pets show their level and a status chosen by iPos: 0 or more shows 出征中, below
            // 0 shows 休息中. Unowned pets show 未解锁 in place of a level.
            if (allPetData[i].isHad)
            {
                GUI.Label(new Rect(petRes.rects[17].x + startX, petRes.rects[17].y + startY, petRes.rects[17].width, petRes.rects[17].height),
                          string.Format("Lv.{0}", allPetData[i].iLevel), CommonText.str20leftStyles[5]);
                if (allPetData[i].iPos >= 0)
                {
                    GUI.Label(new Rect(petRes.rects[27].x + startX, petRes.rects[27].y + startY, petRes.rects[27].width, petRes.rects[27].height), "出征中",
                              CommonText.str24middleStyles[7]);
                }
                else
                {
                    GUI.Label(new Rect(petRes.rects[27].x + startX, petRes.rects[27].y + startY, petRes.rects[27].width, petRes.rects[27].height), "休息中",
                              CommonText.str24middleStyles[5]);
                }
            }
            else
            {
                GUI.Label(new Rect(petRes.rects[17].x + startX, petRes.rects[17].y + startY, petRes.rects[17].width, petRes.rects[17].height),
                          "未解锁", CommonText.str20leftStyles[5]);
            }
            // A row is selected only when the button fires and sliderControl.IsClick is also true.
            if (GUI.Button(new Rect(petRes.rects[6].x + startX, petRes.rects[6].y + startY, petRes.rects[6].width, petRes.rects[6].height), string.Empty,
                           GUIStyle.none) && sliderControl.IsClick)
            {
                iClickPet = i;
                GUIEvent(EVENT_SELECT_PET);
            }
            // The new badge is drawn after the row button, on top of the row background and photo.
            if (newPet != null && newPet.Contains(allPetData[i]) && getNewPetImage1 != null)
            {
                GUI.DrawTexture(new Rect(petRes.rects[6].x + startX, petRes.rects[6].y + startY, petRes.rects[6].width, petRes.rects[6].height),
                                getNewPetImage1);
            }
            GUI.Label(new Rect(petRes.rects[16].x + startX, petRes.rects[16].y + startY, petRes.rects[16].width, petRes.rects[16].height),
                      string.Format("{0}", allPetData[i].strName), CommonText.str22leftStyles[0]);
        }
        GUI.EndGroup();
        GUI.EndGroup();
        // The scrollbar track and handle appear only when the slider reports it needs a bar.
        if (sliderControl.IsNeedDrawBar)
        {
            GUI.DrawTexture(petRes.rects[8], petRes.images[8]);
            GUI.Label(sliderControl.SliderBarRect(), string.Empty, CommonStyle.sliderBarStyle);
        }
        // With no selection, rest and fight are drawn gray and the detail area is skipped.
        if (selectedPet == null)
        {
            GUI.Button(petRes.rects[49], "休息", CommonStyle.buttonGrayStyle);
            GUI.Button(petRes.rects[47], "出征", CommonStyle.buttonGrayStyle);
            return;
        }
        GUI.Label(petRes.rects[20], string.Format("Lv.{0}", selectedPet.iLevel), CommonText.str28leftStyles[0]);
        // Owned pets below iUpLevel show the next level, its gold cost and an upgrade button.
        // Other owned pets show a gray 已满级 button.
        if (selectedPet.isHad)
        {
            if (selectedPet.iLevel < selectedPet.iUpLevel)
            {
                GUI.DrawTexture(petRes.rects[22], petRes.images[22]);
                GUI.Label(petRes.rects[21], string.Format("Lv.{0}", selectedPet.iUpLevel), CommonText.str28middleStyles[5]);
                GUI.Label(petRes.rects[29], string.Format("需花费"), CommonText.str24middleStyles[0]);
                GUI.Label(petRes.rects[26], string.Format("{0}", selectedPet.iUpMoney), CommonText.str24middleStyles[0]);
                GUI.DrawTexture(petRes.rects[30], petRes.images[30]);
                GUI.DrawTexture(petRes.rects[42], petRes.images[42]);
                if (!canShowFightButton)
                {
                    GUI.Button(petRes.rects[31], "升级", CommonStyle.buttonGrayStyle);
                }
                else
                {
                    if (GUI.Button(petRes.rects[31], "升级", CommonStyle.buttonStyle5))
                    {
                        GUIEvent(EVENT_PET_LEVEL_UP);
                    }
                }
            }
            else
            {
                GUI.Button(petRes.rects[31], "已满级", CommonStyle.buttonGrayStyle);
            }
            if (!canShowFightButton)
            {
                GUI.Button(petRes.rects[49], "休息", CommonStyle.buttonGrayStyle);
                GUI.Button(petRes.rects[47], "出征", CommonStyle.buttonGrayStyle);
            }
            else
            {
                // A deployed pet (iPos of 0 or more) can only rest, and a resting pet can only be
                // deployed; the other button is gray.
                if (selectedPet.iPos >= 0)
                {
                    if (GUI.Button(petRes.rects[49], "休息", CommonStyle.buttonStyle1))
                    {
                        GUIEvent(EVENT_PET_REST);
                    }
                    GUI.Button(petRes.rects[47], "出征", CommonStyle.buttonGrayStyle);
                }
                else
                {
                    GUI.Button(petRes.rects[49], "休息", CommonStyle.buttonGrayStyle);
                    if (GUI.Button(petRes.rects[47], "出征", CommonStyle.buttonStyle1))
                    {
                        GUIEvent(EVENT_PET_FIGHT);
                    }
                }
            }
        }
        else
        {
            // Unowned pets are sorted by petSceneId: -1 is bought with gold, -2 is exchanged for
            // fragments, and any other value is captured in that scene.
            if (selectedPet.petSceneId == -1)
            {
                GUI.Label(petRes.rects[45], string.Format("{0}", selectedPet.strGet), CommonText.str24leftStyles[0]);
                if (!canShowFightButton)
                {
                    GUI.Button(petRes.rects[31], string.Empty, CommonStyle.buttonGrayStyle);
                }
                else
                {
                    if (GUI.Button(petRes.rects[31], string.Empty, CommonStyle.buttonStyle5))
                    {
                        GUIEvent(EVENT_BUY_PET);
                    }
                }
                GUI.Label(petRes.rects[35], string.Format("{0}", selectedPet.btnDes), CommonText.str20middleStyles[0]);
            }
            else if (selectedPet.petSceneId == -2)
            {
                GUI.DrawTexture(petRes.rects[46], petRes.images[46]);
                if (PropsManager.Pet_Debris.icon != null)
                {
                    GUI.DrawTexture(petRes.rects[67], PropsManager.Pet_Debris.icon);
                }
                // The fragment count turns color 7 below 10 and color 1 at 10 or more. It is shown
                // as "n / 10", and 10 is also the amount EVENT_EXCHANGE_PET needs.
                int fontColor = 0;
                if (PropsManager.Pet_Debris.iCurStack < 10)
                {
                    fontColor = 7;
                }
                else
                {
                    fontColor = 1;
                }
                GUI.Label(petRes.rects[28], string.Format("<color={1}>{0}</color> / 10", PropsManager.Pet_Debris.iCurStack, Utils.ColorToHex(CommonText.textColors[fontColor])), CommonText.str24leftStyles[0]);
                if (!canShowFightButton)
                {
                    GUI.Button(petRes.rects[31], "兑换", CommonStyle.buttonGrayStyle);
                }
                else
                {
                    if (GUI.Button(petRes.rects[31], "兑换", CommonStyle.buttonStyle5))
                    {
                        GUIEvent(EVENT_EXCHANGE_PET);
                    }
                }
            }
            else
            {
                GUI.Label(petRes.rects[45], string.Format("{0}", selectedPet.strGet), CommonText.str24leftStyles[0]);
                if (!canShowFightButton)
                {
                    GUI.Button(petRes.rects[31], selectedPet.btnDes, CommonStyle.buttonGrayStyle);
                }
                else
                {
                    if (GUI.Button(petRes.rects[31], selectedPet.btnDes, CommonStyle.buttonStyle5))
                    {
                        GUIEvent(EVENT_CAPTURE_PET);
                    }
                }
            }
            // Unowned pets can neither rest nor fight, so both buttons are gray.
            GUI.Button(petRes.rects[49], "休息", CommonStyle.buttonGrayStyle);
            GUI.Button(petRes.rects[47], "出征", CommonStyle.buttonGrayStyle);
        }
        // Stat lines come from HardleSelectedPet and are not rebuilt here.
        GUI.Label(petRes.rects[23], strAttack, CommonText.str24leftStyles[0]);
        GUI.Label(petRes.rects[25], strDefense, CommonText.str24leftStyles[0]);
        GUI.Label(petRes.rects[24], strHp, CommonText.str24leftStyles[0]);
        // The rendered pet model, refreshed through modelView.
        GUI.DrawTexture(petRes.rects[13], modelView.RenderTarget);
    }
    /// <summary>
    /// 装备绘制
    /// </summary>
    private void Equip()
    {
        // Same scrolling list as Pet, but with one row per entry of PlayerManager.CurrPlayers. The
        // highlight follows iSelectRole.
        GUI.BeginGroup(petRes.rects[41]);
        GUI.BeginGroup(new Rect(0, sliderY, petRes.rects[40].width, sideWidth));
        float startX = -petRes.rects[41].x;
        for (int i = 0; i < PlayerManager.CurrPlayers.Length; i++)
        {
            float startY = -petRes.rects[41].y + i * wupinSpace;
            if (iSelectRole == i)
            {
                GUI.DrawTexture(new Rect(petRes.rects[6].x + startX, petRes.rects[6].y + startY, petRes.rects[6].width, petRes.rects[6].height),
                                petRes.images[6]);
            }
            else
            {
                GUI.DrawTexture(new Rect(petRes.rects[6].x + startX, petRes.rects[6].y + startY, petRes.rects[7].width, petRes.rects[7].height),
                                petRes.images[7]);
            }
            if (PlayerManager.CurrPlayers[i].texPhoto != null)
            {
                GUI.DrawTexture(new Rect(petRes.rects[10].x + startX, petRes.rects[10].y + startY, petRes.rects[10].width, petRes.rects[10].height),
                                PlayerManager.CurrPlayers[i].texPhoto);
            }
            // A row click records the index and raises EVENT_SELECT_ROLE, which calls ClickedRole.
            if (GUI.Button(new Rect(petRes.rects[6].x + startX, petRes.rects[6].y + startY, petRes.rects[6].width, petRes.rects[6].height), string.Empty,
                           GUIStyle.none) && sliderControl.IsClick)
            {
                iClickRole = i;
                GUIEvent(EVENT_SELECT_ROLE);
            }
            // Owned roles (EHad) show their level; others show 未解锁.
            if (PlayerManager.CurrPlayers[i].iStatus == EPlayerStatus.EHad)
            {
                GUI.Label(new Rect(petRes.rects[17].x + startX, petRes.rects[17].y + startY, petRes.rects[17].width, petRes.rects[17].height),
                          string.Format("Lv.{0}", PlayerManager.CurrPlayers[i].Level), CommonText.str20leftStyles[5]);
            }
            else
            {
                GUI.Label(new Rect(petRes.rects[17].x + startX, petRes.rects[17].y + startY, petRes.rects[17].width, petRes.rects[17].height),
                          "未解锁", CommonText.str20leftStyles[5]);
            }
            GUI.Label(new Rect(petRes.rects[16].x + startX, petRes.rects[16].y + startY, petRes.rects[16].width, petRes.rects[16].height),
                      string.Format("{0}", PlayerManager.CurrPlayers[i].strName), CommonText.str22leftStyles[0]);
        }
        GUI.EndGroup();
        GUI.EndGroup();
        if (sliderControl.IsNeedDrawBar)
        {
            GUI.DrawTexture(petRes.rects[8], petRes.images[8]);
            GUI.Label(sliderControl.SliderBarRect(), string.Empty, CommonStyle.sliderBarStyle);
        }
        // The rendered role model.
        GUI.DrawTexture(equipRes.rects[51], modelView.RenderTarget);
        // Without a selected equipment item, the slots and details are not drawn at all.
        if (selectEquip == null)
        {
            return;
        }
        // The detail branch follows the clicked role's status. An owned role shows its equipment
        // slots and strengthening; any other status shows a purchase panel.
        if (PlayerManager.CurrPlayers[iClickRole].iStatus == EPlayerStatus.EHad)
        {
            if (curPlayer.dressEquipment == null)
            {
                return;
            }
            // Each slot draws its background. Empty slots stop there and get no button, so only
            // filled slots can be selected.
            for (int i = 0; i < curPlayer.dressEquipment.Length; i++)
            {
                Props equip = EquipmentManager.GetPlayerDressEquip(curPlayer.iActorId, i);
                GUI.DrawTexture(equipDressRect[i], CommonTexture.PropsBGSquare);
                if (equip == null)
                {
                    continue;
                }
                DrawProp(equip, equipDressRect[i]);
                // The selection frame goes on the slot whose details are shown.
                if (iSelectEquip == i)
                {
                    GUI.DrawTexture(equipDressRect[i], CommonTexture.SelectFrameSquare);
                }
                if (GUI.Button(equipDressRect[i], string.Empty, GUIStyle.none))
                {
                    iClickEquip = i;
                    GUIEvent(EVENT_SELECT_EQUIP);
                }
            }
            GUI.Label(equipRes.rects[26], string.Format("Lv.{0}", selectEquip.iCurStrengthen), CommonText.str28leftStyles[0]);
            GUI.Label(equipRes.rects[48], string.Format("{0}", selectEquip.strName), CommonText.str28leftStyles[10]);
            GUI.DrawTexture(equipRes.rects[47], equipRes.images[47]);
            string showStr = string.Empty;
            // isCanEquip comes from GetStrenNeedAndPro. When true, the cost, the next level and
            // each nonzero stat with its gain are shown. For example, attack 50 with iUpAttack 65
            // shows 攻击：50 + 15.
            if (isCanEquip)
            {
                GUI.DrawTexture(equipRes.rects[28], equipRes.images[28]);
                GUI.Label(equipRes.rects[35], string.Format("需花费"), CommonText.str24middleStyles[0]);
                GUI.Label(equipRes.rects[12], string.Format("{0}", selectEquip.iUpNeedMoney), CommonText.str24middleStyles[0]);
                GUI.DrawTexture(equipRes.rects[36], equipRes.images[36]);
                GUI.Label(equipRes.rects[27], string.Format("Lv.{0}", selectEquip.iUpLevel), CommonText.str28middleStyles[5]);
                if (selectEquip.iAttack != 0)
                {
                    showStr = showStr + string.Format("攻击：{0} + <color={2}>{1}</color>\n", selectEquip.iAttack, selectEquip.iUpAttack - selectEquip.iAttack, Utils.ColorToHex(CommonText.textColors[5]));
                }
                // Defense is shown as a floored percent. fDefense 0.125 becomes 12, and fUpDefense
                // 0.15 gives a gain of 15 - 12 = 3. A blank line separates it from a preceding
                // attack line.
                if (selectEquip.fDefense != 0f)
                {
                    if (selectEquip.iAttack == 0)
                    {
                        showStr = string.Empty;
                    }
                    else
                    {
                        showStr = showStr + "\n";
                    }
                    showStr = showStr + string.Format("防御：{0}% + <color={2}>{1}</color>\n", Mathf.FloorToInt(selectEquip.fDefense * 100), Mathf.FloorToInt(selectEquip.fUpDefense * 100) - Mathf.FloorToInt(selectEquip.fDefense * 100), Utils.ColorToHex(CommonText.textColors[5]));
                }
                // An extra newline is added for each earlier stat line, keeping the spacing
                // between lines even.
                if (selectEquip.iHp != 0)
                {
                    if (selectEquip.fDefense != 0f)
                    {
                        showStr = showStr + "\n";
                    }
                    if (selectEquip.iAttack != 0)
                    {
                        showStr = showStr + "\n";
                    }
                    showStr = showStr + string.Format("生命：{0} + <color={2}>{1}</color>", selectEquip.iHp, selectEquip.iUpHp - selectEquip.iHp, Utils.ColorToHex(CommonText.textColors[5]));
                }
                if (!canShowFightButton)
                {
                    GUI.Button(equipRes.rects[37], "强化", CommonStyle.buttonGrayStyle);
                }
                else
                {
                    if (GUI.Button(equipRes.rects[37], "强化", CommonStyle.buttonStyle5))
                    {
                        GUIEvent(EVENT_STRENGTHEN_EQUIP);
                    }
                }
            }
            else
            {
                // Same layout at the limit, without gains. The button is a gray 已达上限.
                if (selectEquip.iAttack != 0)
                {
                    showStr = showStr + string.Format("攻击：{0} \n", selectEquip.iAttack);
                }
                if (selectEquip.fDefense != 0f)
                {
                    if (selectEquip.iAttack == 0)
                    {
                        showStr = string.Empty;
                    }
                    else
                    {
                        showStr = showStr + "\n";
                    }
                    showStr = showStr + string.Format("防御：{0}%\n", Mathf.FloorToInt(selectEquip.fDefense * 100));
                }
                if (selectEquip.iHp != 0)
                {
                    if (selectEquip.fDefense != 0f)
                    {
                        showStr = showStr + "\n";
                    }
                    if (selectEquip.iAttack != 0)
                    {
                        showStr = showStr + "\n";
                    }
                    showStr = showStr + string.Format("生命：{0} ", selectEquip.iHp, Utils.ColorToHex(CommonText.textColors[5]));
                }
                GUI.Button(equipRes.rects[37], "已达上限", CommonStyle.buttonGrayStyle);
            }
            // When an item has no nonzero attack, defense or HP, its current and upgrade
            // description strings are shown in place of stat lines.
            if (showStr == string.Empty)
            {
                GUI.Label(equipRes.rects[14], string.Format("{0}", selectEquip.strDes), CommonText.str20leftStyles[0]);
                GUI.Label(equipRes.rects[32], string.Format("{0}", selectEquip.sUpDes), CommonText.str20leftStyles[0]);
            }
            else
            {
                GUI.Label(equipRes.rects[13], showStr, CommonText.str22leftStyles[0]);
            }
        }
        else
        {
            GUI.Label(equipRes.rects[26], string.Format("Lv.{0}", curPlayer.Level), CommonText.str28leftStyles[0]);
            GUI.Label(equipRes.rects[48], string.Format("{0} Lv{1}{2}", selectSkill.strName, selectSkill.iCurrLevel, selectSkill.strDes),
                      CommonText.str24middleStyles[10]);
            GUI.DrawTexture(equipRes.rects[47], equipRes.images[47]);
            int getColumn = 0;
            // Backgrounds are drawn at slot i, but non-normal skills are packed into consecutive
            // columns through getColumn. For example, if skill 0 is normal and skills 1 and 2 are
            // not, backgrounds go to slots 0, 1 and 2, and icons go to columns 0 and 1.
            for (int i = 0; i < PlayerManager.CurrPlayers[iClickRole].skillItems.Length; i++)
            {
                if (i < skillDressRect.Length)
                {
                    GUI.DrawTexture(skillDressRect[i], CommonTexture.SkillBGRound);
                    if (PlayerManager.CurrPlayers[iClickRole].skillItems[i].isNormalSkill)
                    {
                        continue;
                    }
                    if (PlayerManager.CurrPlayers[iClickRole].skillItems[i] == null)
                    {
                        continue;
                    }
                    if (iSelSkill == i)
                    {
                        GUI.DrawTexture(skillDressRect[getColumn], CommonTexture.SelectRound);
                    }
                    if (PlayerManager.CurrPlayers[iClickRole].skillItems[i].texPicture != null)
                    {
                        GUI.DrawTexture(skillDressRect[getColumn], PlayerManager.CurrPlayers[iClickRole].skillItems[i].texPicture);
                    }
                    // Clicking the skill already shown raises no event.
                    if (GUI.Button(skillDressRect[getColumn], string.Empty, GUIStyle.none))
                    {
                        if (iSelSkill != i)
                        {
                            iClickSkill = i;
                            GUIEvent(EVENT_SELECT_SKILL);
                        }
                    }
                    getColumn++;
                }
                else
                {
                    break;
                }
            }
            // Defense is multiplied by 100 here without rounding.
            GUI.Label(equipRes.rects[13], string.Format("攻击：{0}\n\n生命：{1}\n\n防御：{2}", curPlayer.iShowAttack, curPlayer.iShowMaxHP, curPlayer.fShowDefense * 100),
                      CommonText.str20leftStyles[0]);
            if (!canShowFightButton)
            {
                GUI.Button(equipRes.rects[37], string.Empty, CommonStyle.buttonGrayStyle);
            }
            else
            {
                if (GUI.Button(equipRes.rects[37], string.Empty, CommonStyle.buttonStyle5))
                {
                    GUIEvent(EVENT_BUY_ROLE);
                }
            }
            // Price label, in 元, from the role store entry.
            GUI.Label(equipRes.rects[33], string.Format("购买"), CommonText.str22middleStyles[0]);
            GUI.Label(equipRes.rects[60], string.Format("{0}元", roleData.glod), CommonText.str16middleStyles[0]);
        }
    }
    /// <summary>
    /// 绘制物品
    /// </summary>
    /// <param name="prop">道具数据</param>
    /// <param name="bgRect">背景大小</param>
    private void DrawProp(Props prop, Rect bgRect)
    {
        // Draws the icon first. When iStarLevel is 0 or more, a quality frame indexed by
        // iEquipQuality is drawn 2 scaled pixels beyond each side.
        if (prop.icon != null)
        {
            GUI.DrawTexture(bgRect, prop.icon);
        }
        if (prop.iStarLevel >= 0)
        {
            GUI.DrawTexture(new Rect(bgRect.x - 2f * Utils.scaleX, bgRect.y - 2f * Utils.scaleY, bgRect.width + 4f * Utils.scaleX, bgRect.height + 4f * Utils.scaleX), CommonTexture.PropsColorBGSquare[prop.iEquipQuality]);
        }
        // For iBigType 1, iStarLevel + 1 stars are drawn. For example, level 2 draws 3 stars at
        // startRects 0 to 2, stepping left, each with the texture for that star level. startRects
        // holds 4 entries.
        if (prop.iBigType == 1)
        {
            for (int i = 0; i < prop.iStarLevel + 1; i++)
            {
                GUI.DrawTexture(new Rect(bgRect.x + startRects[i].x,
                    bgRect.y + startRects[i].y, startRects[i].width, startRects[i].height),
                    CommonTexture.PropsColorStarSquare[prop.iStarLevel]);
            }
        }
    }
    /// <summary>
    /// 技能绘制
    /// </summary>
    private void Skill()
    {
        // Same role list as Equip, followed by the clicked role's skill slots.
        GUI.BeginGroup(petRes.rects[41]);
        GUI.BeginGroup(new Rect(0, sliderY, petRes.rects[40].width, sideWidth));
        float startX = -petRes.rects[41].x;
        for (int i = 0; i < PlayerManager.CurrPlayers.Length; i++)
        {
            float startY = -petRes.rects[41].y + i * wupinSpace;
            if (iSelectRole == i)
            {
                GUI.DrawTexture(new Rect(petRes.rects[6].x + startX, petRes.rects[6].y + startY, petRes.rects[6].width, petRes.rects[6].height),
                                petRes.images[6]);
            }
            else
            {
                GUI.DrawTexture(new Rect(petRes.rects[6].x + startX, petRes.rects[6].y + startY, petRes.rects[7].width, petRes.rects[7].height),
                                petRes.images[7]);
            }
            if (PlayerManager.CurrPlayers[i].texPhoto != null)
            {
                GUI.DrawTexture(new Rect(petRes.rects[10].x + startX, petRes.rects[10].y + startY, petRes.rects[10].width, petRes.rects[10].height),
                                PlayerManager.CurrPlayers[i].texPhoto);
            }
            if (GUI.Button(new Rect(petRes.rects[6].x + startX, petRes.rects[6].y + startY, petRes.rects[6].width, petRes.rects[6].height), string.Empty,
                           GUIStyle.none) && sliderControl.IsClick)
            {
                iClickRole = i;
                GUIEvent(EVENT_SELECT_ROLE);
            }
            if (PlayerManager.CurrPlayers[i].iStatus == EPlayerStatus.EHad)
            {
                GUI.Label(new Rect(petRes.rects[17].x + startX, petRes.rects[17].y + startY, petRes.rects[17].width, petRes.rects[17].height),
                          string.Format("Lv.{0}", PlayerManager.CurrPlayers[i].Level), CommonText.str20leftStyles[5]);
            }
            else
            {
                GUI.Label(new Rect(petRes.rects[17].x + startX, petRes.rects[17].y + startY, petRes.rects[17].width, petRes.rects[17].height),
                          "未解锁", CommonText.str20leftStyles[5]);
            }
            GUI.Label(new Rect(petRes.rects[16].x + startX, petRes.rects[16].y + startY, petRes.rects[16].width, petRes.rects[16].height),
                      string.Format("{0}", PlayerManager.CurrPlayers[i].strName), CommonText.str22leftStyles[0]);
        }
        GUI.EndGroup();
        GUI.EndGroup();
        if (sliderControl.IsNeedDrawBar)
        {
            GUI.DrawTexture(petRes.rects[8], petRes.images[8]);
            GUI.Label(sliderControl.SliderBarRect(), string.Empty, CommonStyle.sliderBarStyle);
        }
        GUI.DrawTexture(equipRes.rects[51], modelView.RenderTarget);
        // Uses the same column packing as the skill strip in Equip: backgrounds by slot index,
        // icons and buttons by packed column.
        int getColumn = 0;
        for (int i = 0; i < PlayerManager.CurrPlayers[iClickRole].skillItems.Length; i++)
        {
            if (i < skillDressRect.Length)
            {
                GUI.DrawTexture(skillDressRect[i], CommonTexture.SkillBGRound);
                if (PlayerManager.CurrPlayers[iClickRole].skillItems[i].isNormalSkill)
                {
                    continue;
                }
                if (PlayerManager.CurrPlayers[iClickRole].skillItems[i] == null)
                {
                    continue;
                }
                if (iSelSkill == i)
                {
                    GUI.DrawTexture(skillDressRect[getColumn], CommonTexture.SelectRound);
                }
                if (PlayerManager.CurrPlayers[iClickRole].skillItems[i].texPicture != null)
                {
                    GUI.DrawTexture(skillDressRect[getColumn], PlayerManager.CurrPlayers[iClickRole].skillItems[i].texPicture);
                }
                if (GUI.Button(skillDressRect[getColumn], string.Empty, GUIStyle.none))
                {
                    if (iSelSkill != i)
                    {
                        iClickSkill = i;
                        GUIEvent(EVENT_SELECT_SKILL);
                    }
                }
                getColumn++;
            }
            else
            {
                break;
            }
        }
        // Details need a selected skill. Without one, only the list and the slots are drawn.
        if (selectSkill == null)
        {
            return;
        }
        // Owned role: shows the current level and description. When isCanSkill is set, it adds the
        // next level, its description, the gold cost and a strengthen button; otherwise a gray
        // 已达上限.
        if (PlayerManager.CurrPlayers[iClickRole].iStatus == EPlayerStatus.EHad)
        {
            GUI.Label(skillRes.rects[14], string.Format("Lv.{0}", selectSkill.iCurrLevel), CommonText.str28leftStyles[0]);
            GUI.Label(skillRes.rects[26], string.Format("{0}", selectSkill.strDes), CommonText.str24leftStyles[0]);
            GUI.DrawTexture(equipRes.rects[47], equipRes.images[47]);
            if (isCanSkill)
            {
                GUI.DrawTexture(skillRes.rects[17], skillRes.images[17]);
                GUI.Label(skillRes.rects[16], string.Format("Lv.{0}", selectSkill.iNextLevel), CommonText.str28leftStyles[5]);
                GUI.Label(skillRes.rects[27], string.Format("{0}", selectSkill.strNextDes), CommonText.str24leftStyles[5]);
                if (!canShowFightButton)
                {
                    GUI.Button(equipRes.rects[37], "强化", CommonStyle.buttonGrayStyle);
                }
                else
                {
                    if (GUI.Button(equipRes.rects[37], "强化", CommonStyle.buttonStyle5))
                    {
                        GUIEvent(EVENT_STRENGTHEN_SKILL);
                    }
                }
                GUI.Label(equipRes.rects[12], string.Format("{0}", selectSkill.iNexNeedGold), CommonText.str24middleStyles[0]);
                GUI.Label(equipRes.rects[35], string.Format("需花费"), CommonText.str24leftStyles[0]);
                GUI.DrawTexture(equipRes.rects[36], equipRes.images[36]);
            }
            else
            {
                GUI.Button(equipRes.rects[37], "已达上限", CommonStyle.buttonGrayStyle);
            }
            GUI.Label(skillRes.rects[48], string.Format("{0}", selectSkill.strName), CommonText.str28leftStyles[10]);
        }
        else
        {
            // Locked role: shows the purchase panel, the same as the equipment tab.
            GUI.Label(equipRes.rects[48], string.Format("{0} Lv{1}{2}", selectSkill.strName, selectSkill.iCurrLevel, selectSkill.strDes),
                      CommonText.str24leftStyles[10]);
            GUI.Label(skillRes.rects[14], string.Format("Lv.{0}", curPlayer.Level), CommonText.str28leftStyles[0]);
            GUI.Label(skillRes.rects[26], string.Format("攻击：{0}\n\n生命：{1}\n\n防御：{2}", curPlayer.iShowAttack, curPlayer.iShowMaxHP, curPlayer.fShowDefense * 100),
                      CommonText.str20leftStyles[0]);
            GUI.DrawTexture(equipRes.rects[47], equipRes.images[47]);
            if (!canShowFightButton)
            {
                GUI.Button(equipRes.rects[37], string.Empty, CommonStyle.buttonGrayStyle);
            }
            else
            {
                if (GUI.Button(equipRes.rects[37], string.Empty, CommonStyle.buttonStyle5))
                {
                    GUIEvent(EVENT_BUY_ROLE);
                }
            }
            GUI.Label(equipRes.rects[33], string.Format("购买"), CommonText.str22middleStyles[0]);
            GUI.Label(equipRes.rects[60], string.Format("{0}元", roleData.glod), CommonText.str16middleStyles[0]);
        }
    }
    /// <summary>
    /// 绘制强化成功
    /// </summary>
    private void DrawStrengSuccess()
    {
        // GUI.matrix is saved before scaling and restored right after, so only the rects[107]
        // image grows. rects[108] and later drawing in this frame stay unscaled.
        Matrix4x4 matrix = GUI.matrix;
        GUIUtility.ScaleAroundPivot(currScale, currPivot);
        GUI.DrawTexture(petRes.rects[107], petRes.images[107]);
        GUI.matrix = matrix;
        GUI.DrawTexture(petRes.rects[108], petRes.images[108]);
    }
    /// <summary>
    /// 加载产品图标
    /// </summary>
    private void LoadIcons()
    {
        // The shared fragment icons are loaded at 60x60 only if missing. FreeIcons releases them
        // and sets them back to null.
        if (PropsManager.Pet_Debris.icon == null)
        {
            PropsManager.Pet_Debris.icon = Resource.GetIcon(PropsManager.Pet_Debris.strIcon, 60, 60, false, false);
        }
        if (PropsManager.Equip_Debris.icon == null)
        {
            PropsManager.Equip_Debris.icon = Resource.GetIcon(PropsManager.Equip_Debris.strIcon, 60, 60, false, false);
        }
        if (allPetData.Count <= 0)
        {
            return;
        }
        // Pet photos load at 60x60 only when missing and a non-empty icon name exists. Skill icons
        // of owned skill lists load at 84x84 whenever they have a name.
        foreach (PetData item in allPetData)
        {
            if (item.texPhoto == null && item.strIcon != null && item.strIcon != string.Empty)
            {
                item.texPhoto = Resource.GetIcon(item.strIcon, 60, 60, false, false);
            }
            if (item.hadSkillItems != null)
            {
                foreach (QuickItems item3 in item.hadSkillItems)
                {
                    if (item3.strIcon != null)
                    {
                        item3.texPicture = Resource.GetIcon(item3.strIcon, 84, 84, false, false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 释放产品图标
    /// </summary>
    private void FreeIcons()
    {
        // Releases each icon only when its texture is set, then nulls the reference, so LoadIcons
        // reloads it next time.
        if (PropsManager.Equip_Debris.icon != null)
        {
            Resource.FreeIcon(PropsManager.Equip_Debris.strIcon);
            PropsManager.Equip_Debris.icon = null;
        }
        if (PropsManager.Pet_Debris.icon != null)
        {
            Resource.FreeIcon(PropsManager.Pet_Debris.strIcon);
            PropsManager.Pet_Debris.icon = null;
        }
        // Releases the new-pet badge loaded by Resources.Load in Init.
        Resources.UnloadAsset(getNewPetImage1);
        if (allPetData.Count <= 0)
        {
            return;
        }
        foreach (PetData item in allPetData)
        {
            if (item.texPhoto != null)
            {
                Resource.FreeIcon(item.strIcon);
                item.texPhoto = null;
            }
            if (item.hadSkillItems != null)
            {
                foreach (QuickItems item3 in item.hadSkillItems)
                {
                    if (item3.strIcon != null)
                    {
                        if (item3.texPicture != null)
                        {
                            Resource.FreeIcon(item3.strIcon);
                            item3.texPicture = null;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 加载模型
    /// </summary>
    private void LoadObjects()
    {
        // Queues one view-model request per pet, keyed by iGuid and tagged with this window's id.
        // The asset manager returns each model later through SetModel.
        if (allPetData == null || allPetData.Count <= 0)
        {
            return;
        }
        foreach (PetData item in allPetData)
        {
            ViewModelRequest viewModelRequest = new ViewModelRequest();
            viewModelRequest.iActorId = item.iGuid;
            viewModelRequest.strName = item.strName;
            viewModelRequest.strModelName = item.strModel;
            viewModelRequest.bigType = EActorType.EViewModel;
            viewModelRequest.iGUI = (int)EGUIWindow.EStrengthen;
            viewModelRequest.skinColor = item.skilColor;
            viewModelRequest.scale = new Vector3(item.fScale, item.fScale, item.fScale);
            Control.assetManager.SetActorBornAsset(viewModelRequest);
        }
    }
    /// <summary>
    /// 加载角色模型
    /// </summary>
    private void LoadRoleObject()
    {
        // Requests view models only for players that have none yet.
        if (PlayerManager.CurrPlayers == null || PlayerManager.CurrPlayers.Length < 1)
        {
            return;
        }
        for (int i = 0; i < PlayerManager.CurrPlayers.Length; i++)
        {
            if (PlayerManager.CurrPlayers[i].model == null)
            {
                ViewModelRequest viewModelRequest = new ViewModelRequest();
                viewModelRequest.iActorId = PlayerManager.CurrPlayers[i].iActorId;
                viewModelRequest.bigType = EActorType.EViewModel;
                viewModelRequest.iGUI = (int)EGUIWindow.EStrengthen;
                viewModelRequest.strModelName = PlayerManager.CurrPlayers[i].strModel;
                viewModelRequest.strName = PlayerManager.CurrPlayers[i].strName;
                Control.assetManager.SetActorBornAsset(viewModelRequest);
            }
        }
    }
    /// <summary>
    /// 释放角色模型
    /// </summary>
    private void FreeRoleObject()
    {
        // Destroys every current player's model object, whether or not this window requested it.
        if (PlayerManager.CurrPlayers == null || PlayerManager.CurrPlayers.Length < 1)
        {
            return;
        }
        foreach (Player item in PlayerManager.CurrPlayers)
        {
            if (item.model != null)
            {
                GameObject.Destroy(item.model);
            }
        }
    }
    /// <summary>
    /// 释放模型资源
    /// </summary>
    private void FreeObjects()
    {
        // Destroys every pet model in the list.
        if (allPetData.Count <= 0)
        {
            return;
        }
        foreach (PetData item in allPetData)
        {
            if (item.model != null)
            {
                GameObject.Destroy(item.model);
            }
        }
    }
    /// <summary>
    /// 获取角色模型
    /// </summary>
    /// <param name="index">索引</param>
    /// <param name="ob">ob</param>
    public void SetModel(int index, GameObject ob)
    {
        // index is matched against both player iActorId and pet iGuid. For the current player,
        // equipment visuals are also applied to the new model.
        foreach (Player item in PlayerManager.CurrPlayers)
        {
            if (item.iActorId == index)
            {
                item.model = ob;
                if (curPlayer != null && item.iActorId == curPlayer.iActorId)
                {
                    Control.playerManager.SetPlayerEquipmentVisual(item.iActorId, ob);
                }
            }
        }
        // On the equipment and skill tabs, the view shows the current player's model with the same
        // offsets ClickedRole uses.
        if (curPlayer != null && iType != 0)
        {
            modelView.SetModel(curPlayer.model, 1.23f, 0.23f, 0);
        }
        // A pet model is stored on its PetData and shown only if it belongs to the selected pet.
        foreach (PetData item in allPetData)
        {
            if (item.iGuid == index)
            {
                item.model = ob;
                if (selectedPet != null && item.iGuid == selectedPet.iGuid)
                {
                    modelView.SetModel(item.model, item.fPos_Y, item.fPos_Z, 0);
                }
            }
        }
    }
    /// <summary>
    /// 获取当前点击按钮
    /// </summary>
    /// <returns>当前点击按钮</returns>
    public int CurrentClickButton()
    {
        // Always -1.
        return -1;
    }
    ////绘制提示框
    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
    }
    ////获取界面数据
    public GuiData GetGUIData()
    {
        // Null after Close.
        return gData;
    }
    /// <summary>
    /// 界面事件
    /// </summary>
    /// <param name="eventType">事件内容</param>
    public void GUIEvent(int eventType)
    {
        // The event code is recorded in the GUI manager before any check, so even ignored events
        // update it. Events are dropped without focus, with input disabled or when the guide
        // blocks UI events.
        Control.guiManager.currentGUIStatusType = eventType;
        if (!gData.isFocus || !Control.inputManager.IsEnable)
        {
            return;
        }
        //引导
        if (!Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }
        if (eventType < 101)
        {
            Control.audioManager.PlayUISound("ui/anjian", false);
        }
        // Any open public-button window is closed before the event is handled.
        Control.guiManager.CloseGUI((int)EGUIWindow.EPublicButton);
		switch (eventType)
        {
        case EVENT_CLOSE:
            Control.guiManager.CloseGUI((int)EGUIWindow.EStrengthen);
            break;
        case EVENT_SWITCH_TYPE:
            // Only a change of tab runs the setup. Each branch resets the selection indices and
            // recomputes the list height from the pet or player count.
            if (curType != iType)
            {
                iType = curType;
                if (iType == 0)
                {
                    iSelectedPet = 0;
                    iClickPet = 0;
                    sideWidth = allPetData.Count * wupinSpace;
                    if (allPetData.Count > 0)
                    {
                        selectedPet = allPetData[iClickPet];
                        PetGUI.ModifyLevelUpData(ref selectedPet, true);
                        modelView.SetModel(selectedPet.model, selectedPet.fPos_Y, selectedPet.fPos_Z, 0);
                        HardleSelectedPet();
                    }
                }
                else if (iType == 1)
                {
                    // Outside story guidance, a fixed key is looked up in MainIntoGUI.payscene.
                    // PayScene.CalculatePay turns it into a gift id, and the gift window opens
                    // only if that id is in PayGiftBagGUI.allData.
                    if (!GuideManager.isDoingStroy)
                    {
                        long guid = 8121783156737;
                        if (MainIntoGUI.payscene.ContainsKey(guid))
                        {
                            int id = PayScene.CalculatePay(MainIntoGUI.payscene[guid], true);
                            if (id != -1)
                            {
                                if (PayGiftBagGUI.allData.ContainsKey(id))
                                {
                                    Control.guiManager.OpenGUI(new PayGiftBagGUI("强化装备界面", id, false, 0, (int)EGUIWindow.EPublicButton));
                                }
                            }
                        }
                    }
                    // iClickEquip and iClickSkill must be set before ClickedRole, which reads
                    // them. Setting iSelectRole and iSelectEquip to -1 forces ClickedRole to load
                    // role 0 and ClickedEquip to load slot 1.
                    iClickRole = 0;
                    iSelectRole = -1;
                    iClickEquip = 1;
                    iSelectEquip = -1;
                    sideWidth = PlayerManager.CurrPlayers.Length * wupinSpace;
                    ClickedRole();
                    ClickedEquip();
                }
                else if (iType == 2)
                {
                    // iClickSkill 1 against iSelSkill 0 makes ClickedSkill load slot 1 of role 0.
                    iClickRole = 0;
                    iSelectRole = -1;
                    iClickSkill = 1;
                    iSelSkill = 0;
                    sideWidth = PlayerManager.CurrPlayers.Length * wupinSpace;
                    ClickedRole();
                    ClickedSkill();
                }
            }
            break;
        case EVENT_SELECT_PET:
            SelectPet();
            break;
        case EVENT_PET_LEVEL_UP:
            // A pet cannot level past the role level. For example, pet level 10 with role level 10
            // shows a tip. Too little gold shows a tip, opens the store and ends the event.
            if (selectedPet.iLevel >= PlayerManager.CurrLevel)
            {
                Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "宠物等级不能超过角色等级!"));
            }
            else
            {
                if (selectedPet.iUpMoney > PlayerManager.currRecord.iGold)
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "金币不足!"));
                    Control.guiManager.OpenGUI(new StoreGUI(1, false));
                    return;
                }
                // Raises the pet one level through PetGUI, rebuilds the stat text, plays the
                // effect at levelUpEffect and counts a pet-strengthening task.
                PetGUI.ModifySelfPets(selectedPet.iGuid, selectedPet.iLevel + 1);
                HardleSelectedPet();
                Utils.DisplayLevelUpEffect(levelUpEffect.transform, 1f, Config.LAYER_MODELUI);
                Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "升级成功"));
                // 强化宠物task
                SuccessGUI.SetCurrentTaskNum(ETaskType.EStrongPet, 1, false);
            }
            break;
        case EVENT_HOME:
            // Outside the end game, Home closes this window and leaves the dungeon. In the end
            // game, it opens the end plot window instead.
            if (!isEndGame)
            {
                Control.guiManager.CloseGUI((int)EGUIWindow.EStrengthen);
                Control.sceneManager.ExistFuben();
            }
            else
            {
                Control.guiManager.CloseGUI((int)EGUIWindow.EStrengthen);
                Control.guiManager.OpenGUI(new EndPlotGUI());
            }
            break;
        case EVENT_REPLAY:
            // Replay reloads the current scene id.
            Control.sceneManager.LoginScene(SceneManager.sceneData.iSceneID);
            break;
        case EVENT_CROSSING:
            Control.guiManager.OpenGUI(new MainIntoGUI());
            break;
        // 选择角色
        case EVENT_SELECT_ROLE:
            ClickedRole();
            break;
        // 选择装备
        case EVENT_SELECT_EQUIP:
            ClickedEquip();
            break;
        // 强化装备
        case EVENT_STRENGTHEN_EQUIP:
            // Nothing happens without selected equipment. An item at iMaxStrengthen shows a tip,
            // and too little gold opens the store.
            if (selectEquip == null)
            {
                break;
            }
            if (selectEquip.iCurStrengthen == selectEquip.iMaxStrengthen)
            {
                Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "装备已达强化上限！"));
            }
            else
            {
                if (selectEquip.iUpNeedMoney > PlayerManager.currRecord.iGold)
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "金币不足！"));
                    Control.guiManager.OpenGUI(new StoreGUI(1, true));
                }
                else
                {
                    // StrengthenEquipment updates selectEquip by reference. GetStrenNeedAndPro
                    // then refreshes the cost and isCanEquip, so the panel shows the new level.
                    // Task and success counters get the new iCurStrengthen.
                    if (Control.equipmentManager.StrengthenEquipment(ref selectEquip))
                    {
                        isShowStrengthen = true;
                        Control.audioManager.PlayUISound("ui/shengjichenggong2", false);
                        Control.equipmentManager.GetStrenNeedAndPro(ref selectEquip, ref isCanEquip);
                        SuccessGUI.SetCurrentTaskNum(ETaskType.EStrongEquip, 1, false);
                        SuccessGUI.SetCurrentSuccessNum(ESuccessType.EStrongEquip, selectEquip.iCurStrengthen, false);
                    }
                    else
                    {
                        Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "强化失败"));
                    }
                }
            }
            break;
        // 选择技能
        case EVENT_SELECT_SKILL:
            ClickedSkill();
            break;
        // 强化技能
        case EVENT_STRENGTHEN_SKILL:
            // Checks the gold cost, strengthens by reference, refreshes isCanSkill and the
            // next-level data, and reports the new skill level.
            if (selectSkill.iNexNeedGold > PlayerManager.currRecord.iGold)
            {
                Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "金币不足！"));
                Control.guiManager.OpenGUI(new StoreGUI(1, true));
            }
            else if (Control.skillManager.StrengthenSkill(ref selectSkill))
            {
                isShowStrengthen = true;
                Control.audioManager.PlayUISound("ui/shengjichenggong2", false);
                Control.skillManager.GetStrenNeedAndPro(ref selectSkill, ref isCanSkill);
                SuccessGUI.SetCurrentSuccessNum(ESuccessType.ESkillLevel, selectSkill.iCurrLevel, false);
            }
            else
            {
                Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "强化失败"));
            }
            break;
        case EVENT_CAPTURE_PET:
            // 跳转  捕捉
            if (MainIntoGUI.SelectCrossing(selectedPet.petSceneId))
            {
                Control.guiManager.OpenGUI(new MainIntoGUI(selectedPet.petSceneId));
            }
            else
            {
                Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "捕捉关卡尚未开启"));
            }
            break;
        case EVENT_BUY_PET:
            // After a purchase, the list is reordered. Setting iSelectedPet to -1 forces SelectPet
            // to reload the bought pet at its new index and remove its new badge.
            if (selectedPet.iGetNeedValue > PlayerManager.currRecord.iGold)
            {
                Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "金币不足!"));
                Control.guiManager.OpenGUI(new StoreGUI(1, true));
                return;
            }
            PetGUI.SetHadPet(selectedPet.iGuid, selectedPet.iGetNeedValue, false, true);
            SetHavePetOrder();
            iClickPet = allPetData.IndexOf(selectedPet);
            iSelectedPet = -1;
            SelectPet();
            if (newPet != null && newPet.Contains(selectedPet))
            {
                newPet.Remove(selectedPet);
            }
            break;
        // 碎片兑换
        case EVENT_EXCHANGE_PET:
            // Exchange needs 10 pet fragments and consumes 10. The pet matching a non-zero
            // PayGiftBagGUI.iBossPet is granted through the store purchase path; other pets go
            // through PetGUI.SetHadPet. Both then reselect the pet.
            if (PropsManager.Pet_Debris.iCurStack < 10)
            {
                Control.guiManager.OpenGUI(new QuestionGUI("碎片不足，请移步幸运商城！", new IsIntoStoreQuestion(), null));
            }
            else
            {
                Control.propsManager.UseBuffProp((int)EPropert.Pet_Debris, null, 10, false);
                if (selectedPet.iGuid == PayGiftBagGUI.iBossPet && PayGiftBagGUI.iBossPet != 0)
                {
                    StoreGUI.PurchaaseSucceeded(StoreGUI.bossPetStoreId, true, true);
                }
                else
                {
                    PetGUI.SetHadPet(selectedPet.iGuid, selectedPet.iGetNeedValue, false, true);
                }
                SetHavePetOrder();
                iClickPet = allPetData.IndexOf(selectedPet);
                iSelectedPet = -1;
                SelectPet();
            }
            break;
        case EVENT_BUY_ROLE:
            // Buys the role through the store entry loaded in Init.
            StoreGUI.BuyWupinById(roleData.id, null);
            break;
        // 出战
        case EVENT_PET_FIGHT:
            // Deploying is refused when the boss pet already fights or the list holds
            // iCurrPosCount + iExtraBattle pets. For example, 2 + 1 slots with 3 pets fighting is
            // full. The boss pet can only be added to an empty list.
            if (newPet != null && newPet.Contains(selectedPet))
            {
                newPet.Remove(selectedPet);
            }
            if (fightPet.Count > 0)
            {
                if (fightPet.Contains(PetGUI.GetPetData(PayGiftBagGUI.iBossPet)) || iCurrPosCount + iExtraBattle <= fightPet.Count)
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "出征宠物数量已满"));
                    return;
                }
                else if (selectedPet == PetGUI.GetPetData(PayGiftBagGUI.iBossPet))
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "此宠物只能单独出征"));
                    return;
                }
                if (!fightPet.Contains(selectedPet))
                {
                    fightPet.Add(selectedPet);
                    SetHavePetOrder();
                    selectedPet.iPos = 1;
                }
            }
            else
            {
                fightPet.Add(selectedPet);
                SetHavePetOrder();
                selectedPet.iPos = 1;
            }
            // Reorders and forces reselection, so the deployed pet moves up and its buttons
            // switch.
            SetHavePetOrder();
            iClickPet = allPetData.IndexOf(selectedPet);
            iSelectedPet = -1;
            SelectPet();
            break;
        // 休息
        case EVENT_PET_REST:
            // Removes the pet from fightPet and sets iPos to -1. The reorder then puts it among
            // the resting owned pets.
            if (newPet != null && newPet.Contains(selectedPet))
            {
                newPet.Remove(selectedPet);
            }
            if (fightPet.Contains(selectedPet))
            {
                fightPet.Remove(selectedPet);
            }
            selectedPet.iPos = -1;
            SetHavePetOrder();
            iClickPet = allPetData.IndexOf(selectedPet);
            iSelectedPet = -1;
            SelectPet();
            break;
        }
    }
    /// <summary>
    /// 选择宠物
    /// </summary>
    private void SelectPet()
    {
        // Reloads the data, the model and the stat text only when the clicked index differs.
        // Callers set iSelectedPet to -1 to force a reload at a changed index. The new badge is
        // removed either way.
        if (iClickPet != iSelectedPet)
        {
            iSelectedPet = iClickPet;
            selectedPet = allPetData[iClickPet];
            PetGUI.ModifyLevelUpData(ref selectedPet, true);
            modelView.SetModel(selectedPet.model, selectedPet.fPos_Y, selectedPet.fPos_Z, 0);
            HardleSelectedPet();
        }
        if (newPet != null && newPet.Contains(selectedPet))
        {
            newPet.Remove(selectedPet);
        }
    }
    /// <summary>
    /// 点击技能
    /// </summary>
    private void ClickedSkill()
    {
        // Reads from the clicked role's skill list and refreshes isCanSkill for the new skill.
        if (iSelSkill != iClickSkill)
        {
            selectSkill = PlayerManager.CurrPlayers[iClickRole].skillItems[iClickSkill];
            iSelSkill = iClickSkill;
            Control.skillManager.GetStrenNeedAndPro(ref selectSkill, ref isCanSkill);
        }
    }
    /// <summary>
    /// 点击角色
    /// </summary>
    private void ClickedRole()
    {
        // On a role change, loads the player, its model, and the skill and equipment at the
        // current clicked slot indices. iSelSkill and iSelectEquip are not changed here.
        if (iClickRole != iSelectRole)
        {
            iSelectRole = iClickRole;
            curPlayer = PlayerManager.CurrPlayers[iClickRole];
            modelView.SetModel(curPlayer.model, 1.23f, 0.23f, 0);
            selectSkill = PlayerManager.CurrPlayers[iClickRole].skillItems[iClickSkill];
            selectEquip = EquipmentManager.GetPlayerDressEquip(curPlayer.iActorId, iClickEquip);
            if (selectEquip != null)
            {
                Control.equipmentManager.GetStrenNeedAndPro(ref selectEquip, ref isCanEquip);
            }
            if (selectSkill != null)
            {
                Control.skillManager.GetStrenNeedAndPro(ref selectSkill, ref isCanSkill);
            }
        }
    }
    /// <summary>
    /// 点击装备
    /// </summary>
    private void ClickedEquip()
    {
        // A null result leaves iSelectEquip unchanged. With selectEquip null, Equip then returns
        // before drawing the slots or details.
        if (iClickEquip != iSelectEquip)
        {
            selectEquip = EquipmentManager.GetPlayerDressEquip(curPlayer.iActorId, iClickEquip);
            if (selectEquip == null)
            {
                return;
            }
            iSelectEquip = iClickEquip;
            Control.equipmentManager.GetStrenNeedAndPro(ref selectEquip, ref isCanEquip);
        }
    }
    /// <summary>
    /// 处理选择的宠物
    /// </summary>
    private void HardleSelectedPet()
    {
        // Owned pets below iUpLevel show current values plus gains; defense uses ceiling percents.
        // For example, fDefense 0.123 shows 13, and fUpDefense 0.15 adds ceil(2.7) = 3. Maxed or
        // unowned pets show plain values.
        if (selectedPet.isHad)
        {
            if (selectedPet.iLevel < selectedPet.iUpLevel)
            {
                strAttack = string.Format("攻击：{0} + <color={2}>{1}</color>", selectedPet.iAttack, selectedPet.iUpAttack - selectedPet.iAttack, Utils.ColorToHex(CommonText.textColors[5]));
                strDefense = string.Format("防御：{0} + <color={2}>{1}</color>", Mathf.CeilToInt(selectedPet.fDefense * 100), Mathf.CeilToInt((selectedPet.fUpDefense - selectedPet.fDefense) * 100), Utils.ColorToHex(CommonText.textColors[5]));
                strHp = string.Format("生命：{0} + <color={2}>{1}</color>", selectedPet.iMaxHP, selectedPet.iUpMaxHP - selectedPet.iMaxHP, Utils.ColorToHex(CommonText.textColors[5]));
            }
            else
            {
                strAttack = string.Format("攻击：{0}", selectedPet.iAttack);
                strDefense = string.Format("防御：{0}", Mathf.CeilToInt(selectedPet.fDefense * 100));
                strHp = string.Format("生命：{0}", selectedPet.iMaxHP);
            }
        }
        else
        {
            strAttack = string.Format("攻击：{0}", selectedPet.iAttack);
            strDefense = string.Format("防御：{0}", Mathf.CeilToInt(selectedPet.fDefense * 100));
            strHp = string.Format("生命：{0}", selectedPet.iMaxHP);
        }
    }
    /// <summary>
    /// 设置焦点状态
    /// </summary>
    public void SetFoucs(bool ok)
    {
        // Focus gates Action and GUIEvent. It is also passed to the slider.
        gData.isFocus = ok;
        if (sliderControl != null)
        {
            sliderControl.SetFoucs(ok);
        }
    }
}
