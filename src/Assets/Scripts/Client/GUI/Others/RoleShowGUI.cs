/*
 * Runs a Unity immediate-mode screen that either shows a role for sale (modes 0, 2, 3) or lets the
 * player page through equipment sets worn by a preview model and buy them (mode 1). The static
 * LoadExchangeEquipData fills two shared dictionaries from a data file: one from load position to
 * set id, one from set id to set. Init builds the layout rects and a ModelView and requests the
 * preview model; SetModel takes the GameObject in and, in mode 1, dresses it with the first set.
 * Each frame Draw calls Window, whose buttons go through GUIEvent, where paging re-dresses the
 * model and purchases call the store. Open saves the ambient light, and Close restores it and
 * frees icons, the model and layouts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One equipment set read by LoadExchangeEquipData: its id is also used to look up the store entry,
/// and type chooses how it is paid for in ExchangeEquip() and GUIEvent.
/// </summary>
public class ExchangeEquip
{
    public int id;                //编号   
    public int suit;              //套装编号 已经不用了
    public int type;              //类型 0:零元购  1:金币 2:碎片
    public int iMoney;           //价格
    /// <summary>
    /// Filled from the '|'-separated store value, one prop per entry; ExchangeEquip() draws one
    /// slot per element, so at most four fit in rectEquip.
    /// </summary>
    public BaseProps[] pp;         //道具组合
    public string strName;         //组合名
    public StoreData store;        //商店装备组合
}

public class RoleShowGUI : IGUI
{
    private GuiData gData;
    private GUIResource guiRes;
    private GUIResource equipRes;
    public static PayUIData pay1;                //vip礼包，充值礼包
    public static PayUIData pay2;                //充值礼包
    private Player curPlayer;
    private ModelView modelView;

    private Rect[] roleSkillRect;                   //技能位置
    private int curIndex;                       //界面类型 0 购买角色 1 换装 2升级角色  3穿透
    private int iClickSkill = 1;                //点击技能下标
    private int iSelectSkill = 1;               //已经点击技能下标

    private Rect[] rectEquip;                   //装备显示的位置
    private BaseProps selectProps;              //选中装备
    private ExchangeEquip curStore;             //当前装备套装

    /// <summary>
    /// Any other value, such as the default -10, makes the return button only close this screen.
    /// </summary>
    private int iTime =-10;                    //2:表示升级完成最后回到强化界面 3:表示升级完成最总回到主界面

    /// <summary>
    /// Positions run 0..count-1 without gaps, which paging relies on when it clamps iSelectIndex to
    /// ids.Count - 1; both dictionaries are static and stay null until LoadExchangeEquipData finds
    /// its file.
    /// </summary>
    private static Dictionary<int, int> ids;                   //key:id value:下标
    private static Dictionary<int, ExchangeEquip> dicEquip;  //装备组合信息 key:id 
    /// <summary>
    /// Static, so it is shared by all instances; SetModel resets it to 0 in mode 1.
    /// </summary>
    private static int iSelectIndex = 0;//记录选中下标
    private int icross;
    private string strModel;
    private GameObject player = null;

    /// <summary>
    /// Star icon rects stored as offsets from the first equipment slot, so they can be added to any
    /// slot's position.
    /// </summary>
    public Rect[] startRects;

    /// <summary>
    /// Mode 2 sets iTime to 2 and mode 3 sets it to 3, which decides where event 1 leads after this
    /// screen closes.
    /// </summary>
    public RoleShowGUI(Player player,bool isDeleteModel=true,int index=0,int cross=0)
    {
        this.curPlayer = player;
        this.strModel = curPlayer.strModel;
        this.curIndex = index;
        this.icross = cross;
        if(index==2)
            iTime = 2;
        if (index == 3)
        {
            iTime = 3;
            this.icross = cross;
        }
        if (curPlayer == null)
            return;
    }

    public void Init()
    {
        gData = new GuiData();
        gData.isShow = false;
        gData.id = 58;
        guiRes = new GUIResource("RoleShowGUI", true, -1, -1);
        equipRes = new GUIResource("ExchangeEquipGUI", true, -1, -1);
        gData.x = (int)guiRes.ox;
        gData.y = (int)guiRes.oy;
        gData.width = guiRes.width;
        gData.height = guiRes.height;

        // Slot 0 uses rect 31, which is also the origin the star offsets are measured from below.
        rectEquip = new Rect[4];
        rectEquip[0] = equipRes.rects[31];
        rectEquip[1] = equipRes.rects[28];
        rectEquip[2] = equipRes.rects[29];
        rectEquip[3] = equipRes.rects[30];

        //装备星级小图标
        startRects = new Rect[4];
        // Each star starts at rect 74 and moves left by the width of rect 70 per index; with that
        // width at 20, the x offsets are 0, -20, -40 and -60.
        for (int i = 0; i < startRects.Length; i++)
        {
            startRects[i] = equipRes.rects[74];
            startRects[i].x -= equipRes.rects[(int)74 - 4].width * i;
        }
        // Makes the star positions relative to slot 0, so drawing adds rectEquip[i].x and y to
        // place the stars on any slot.
        for (int i = 0; i < startRects.Length; i++)
        {
            startRects[i].x = startRects[i].x - equipRes.rects[31].x;
            startRects[i].y = startRects[i].y - equipRes.rects[31].y;
        }

        // Five skill slots in a row, starting at rect 37 and spaced by the width of rect 28;
        // ShowRole stops drawing skills once all five are used.
        roleSkillRect = new Rect[5];
        for (int i = 0; i < roleSkillRect.Length; i++)
        {
            roleSkillRect[i] = guiRes.rects[37];
            roleSkillRect[i].x += guiRes.rects[28].width * i;
        }
        // Mode 1 puts the model at exchange-layout rect 22, the same rect ExchangeEquip() draws
        // the render target into; the other modes use rect 29, as ShowRole does.
        if (curIndex == 0 || curIndex == 2 || curIndex == 3)
        {
            modelView = new ModelView(guiRes.rects[29], null, 0.5f, 1.3f, ViewMode.RenderBufferMode);
        }
        else if (curIndex == 1)
        {
            modelView = new ModelView(equipRes.rects[22], null, 0.5f, 1.3f, ViewMode.RenderBufferMode);
        }

        iSelectSkill = 1;

        // The fragment icon is loaded once and kept until Free releases it.
        if (PropsManager.Equip_Debris.icon == null)
        {
            PropsManager.Equip_Debris.icon = Resource.GetIcon(PropsManager.Equip_Debris.strIcon, 60, 60,false,false);
        }

        // The model request goes out here; SetModel is where a model GameObject is handed in and
        // shown with the same scale and offsets used below.
        LoadObjects();
        modelView.SetModel(player, 1.23f, -0.23f, 0);
        // Fills the static gift entries by reference; Window draws their icons and events 18 and
        // 19 open their gift bags.
        PayGiftBagGUI.GetPayPicture(ref pay1, ref pay2);
    }

    /// <summary>读取配件文件</summary>
    public static void LoadExchangeEquipData(ref string finish)
    {
        FileIO fileIO = new FileIO("d", "ti_huanzhuang.dat", true);
        if (fileIO.CheckFile())
        {
            try
            {
                // New dictionaries are made on each load, so a reload replaces earlier data.
                dicEquip = new Dictionary<int, ExchangeEquip>();
                ids = new Dictionary<int, int>();

                int count = fileIO.GetShort();

                Debuger.LogWarning("ti_huanzhuang.dat换装----count---" + count);
                for (int i = 0; i < count; i++)
                {
                    ExchangeEquip exEquip = new ExchangeEquip();
                    exEquip.id = fileIO.GetInt();
                    exEquip.store = StoreGUI.GetStoreDataById(exEquip.id);
                    exEquip.type = fileIO.GetByte();
                    exEquip.iMoney = fileIO.GetInt();

                    // A null store entry for the id throws here and ends the whole load through
                    // the outer catch.
                    string[] pps = exEquip.store.strValue.Split('|');
                    exEquip.pp = new BaseProps[pps.Length];

                    for (int j = 0; j < pps.Length; j++)
                    {
                        exEquip.pp[j] = new Props();
                        string[] pp = pps[j].Split(',');

                        // Only the first comma field, the template id, is used; the loop body runs
                        // once per further field, so an entry with a single field keeps the empty
                        // Props made above.
                        for (int k = 0; k < pp.Length - 1; k++)
                        {
                            try
                            {
                                exEquip.pp[j] = Control.propsManager.GetBaseProps(int.Parse(pp[0]));
                                // Passed by ref, so the call can update or replace the prop stored
                                // in the array.
                                Control.equipmentManager.GetMaxLevelInfo(ref exEquip.pp[j]);
                            }
                            catch (Exception ex)
                            {
                                // A bad prop is logged and skipped without stopping the rest of
                                // the load.
                                Debuger.Log(ex.ToString());
                            }
                        }
                    }

                    // i is unique within one load, so every record gets a position, including a
                    // record whose id repeats.
                    if (!ids.ContainsKey(i))
                    {
                        ids.Add(i, exEquip.id);
                    }
                    // For a repeated id the first set is kept, so two positions then lead to the
                    // same set.
                    if (!RoleShowGUI.dicEquip.ContainsKey(exEquip.id))
                    {
                        dicEquip.Add(exEquip.id, exEquip);
                    }

                }
            }
            catch (Exception ex)
            {
                Debuger.Log("读取ti_huanzhuang.dat时出错" + ex.ToString());
                finish = "读取ti_huanzhuang.dat时出错";
            }
        }
    }

    //创建换装 只针对装备
    public void ExchangEquip(ExchangeEquip newEquip, ExchangeEquip oldEquip,bool isLoad=false)
    {
        if (!isLoad)
        {
            //脱掉没有的装备
            foreach (BaseProps pro in oldEquip.pp)
            {
                EquipmentVisual newEquipVisual = SetPlayerDressEquip(pro);
                Utils.ModifyEquipmentVisual(player, newEquipVisual, null);
            }
        }
        //装备新的
        foreach (BaseProps pro in newEquip.pp)
        {
            EquipmentVisual newEquipVisual = SetPlayerDressEquip(pro);
            Utils.ModifyEquipmentVisual(player, null, newEquipVisual);
        }

        //替换购买区显示内容
        curStore = newEquip;
        modelView.UpdateToView();

        LoadEquipIcon(true);
    }

    /// <summary>
    /// Builds the visual from the prop's position, its model name for this player's model id, its
    /// level, its effect looked up through the skill manager, and fEffectPro.
    /// </summary>
    public EquipmentVisual SetPlayerDressEquip(BaseProps equip)
    {
        EquipmentVisual equipmentVisual = new EquipmentVisual();
        equipmentVisual.pos = (EquipmentPosition)equip.iPosition;
        equipmentVisual.strModel = equip.ModelName(curPlayer.iModelId);

        equipmentVisual.iLevel = equip.iLevel;
        equipmentVisual.effect = Control.skillManager.GetEffect(equip.iEffect);
        equipmentVisual.fEffectPro = equip.fEffectPro;
        return equipmentVisual;
    }

    /// <summary>
    /// Must run before Close, which puts back the ambient light saved here.
    /// </summary>
    public void Open()
    {
        gData.isShow = true;
        Utils.currAmbientLight = RenderSettings.ambientLight;
        RenderSettings.ambientLight = Color.white;
    }
    /// <summary>
    /// Pay1 and pay2 stay set because they are static; only their icons are released.
    /// LoadEquipIcon(false) releases the icons of every set, matching what ExchangEquip loaded.
    /// </summary>
    private void Free()
    {
        if (PropsManager.Equip_Debris.icon != null)
        {
            Resource.FreeIcon(PropsManager.Equip_Debris.strIcon);
            PropsManager.Equip_Debris.icon = null;
        }
        if (pay1 != null)
        {
            Resource.FreeIcon(pay1.strIcon);
            pay1.icon =null;
        }
        if (pay2 != null)
        {
            Resource.FreeIcon(pay2.strIcon);
            pay2.icon = null;
        }

        FreeObjects();
        LoadEquipIcon(false);

        if (modelView != null)
        {
            modelView.Free();
            modelView = null;
        }
        rectEquip = null;
        roleSkillRect = null;
    }

    /// <summary>
    /// In mode 1 with sets loaded, the first set is put on without removing anything. selectProps
    /// then comes from slot iSelectSkill, which Init set to 1, so the second prop of the first set
    /// is shown first.
    /// </summary>
    public void SetModel(int index, GameObject ob)
    {
        player = ob;
        modelView.SetModel(player, 1.23f, -0.23f, 0);
        modelView.UpdateToView();

        if (curIndex == 1)
        {
            if (ids != null && ids.Count > 0)
            {
                iSelectIndex = 0;
                ExchangEquip(dicEquip[ids[iSelectIndex]], null,true);
                if (iSelectSkill != -1)
                {
                    selectProps = dicEquip[ids[iSelectIndex]].pp[iSelectSkill];
                }
            }
        }
    }

    /// <summary>
    /// The GUI id 58 matches the id Init gives gData.
    /// </summary>
    private void LoadObjects()
    {
        ViewModelRequest vmr = new ViewModelRequest();
        vmr.bigType = EActorType.EViewModel;
        vmr.iGUI = 58;
        vmr.strModelName = strModel;
        Control.assetManager.SetActorBornAsset(vmr);
    }

    /// <summary>
    /// Destroys the preview GameObject made for this screen.
    /// </summary>
    private void FreeObjects()
    {
        if (curPlayer == null)
            return;
        GameObject.Destroy(player);
        player = null;
    }

    /// <summary>
    /// The light is restored and Free runs while the layouts and gData still exist; gData and the
    /// layout resources are cleared afterwards.
    /// </summary>
    public void Close()
    {
        RenderSettings.ambientLight = Utils.currAmbientLight;
        gData.isShow = false;
        Free();
        gData = null;
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        if (equipRes != null)
        {
            equipRes.Free();
            equipRes = null;
        }
    }

    /// <summary>
    /// Per-frame update of the preview model.
    /// </summary>
    public void Action()
    {
        if (modelView != null)
        {
            modelView.Update();
        }
    }

    public void Draw()
    {
        if (gData != null && gData.isShow)
        {
            // Every rect in Window is relative to this group's origin.
            GUI.BeginGroup(new Rect(gData.x, gData.y, gData.width, gData.height));
            Window(gData.id);
            GUI.EndGroup();
        }
    }

    private void Window(int windowId)
    {
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2] as Texture2D);
        // Returns right away because event 1 can close this screen and free the resources the rest
        // of Window would draw with.
        if( GUI.Button(guiRes.rects[3], string.Empty, CommonStyle.returnButtonStyle) )
        {
            GUIEvent( 1 );
            return;
        }

        GUI.DrawTexture(guiRes.rects[4], guiRes.images[4] as Texture2D);
        GUI.DrawTexture(guiRes.rects[5], guiRes.images[5] as Texture2D);
        if (GUI.Button(guiRes.rects[6], string.Empty, CommonStyle.addButtonStyle))
        {
            GUIEvent(13);
        }

        // The stamina frame reuses image 4, the same one as the gold frame.
        GUI.DrawTexture(guiRes.rects[7], guiRes.images[4] as Texture2D);//体力
        if (GUI.Button(guiRes.rects[9],string.Empty, CommonStyle.addButtonStyle))
        {
            GUIEvent(14);
        }
        GUI.DrawTexture(guiRes.rects[8], guiRes.images[8] as Texture2D);
        GUI.Label(guiRes.rects[10], PlayerManager.currRecord.iGold + string.Empty, CommonText.str24middleStyles[5]);
        GUI.Label(guiRes.rects[11], string.Format("{0}/{1}", PlayerManager.currRecord.CurrTili, Record.MAX_TILI), CommonText.str24middleStyles[0]);
        // The refill countdown is shown only while stamina is below the maximum.
        if (Record.MAX_TILI > PlayerManager.currRecord.CurrTili)
        {
            GUI.Label(guiRes.rects[43], string.Format("({0})", Utils.GetTimeFormat(FightGUI.timeTili, 5)), CommonText.str22middleStyles[9]);
        }

        // Each gift icon is a clickable button with a rotating highlight; a click returns at once
        // because the event opens another GUI.
        if (pay1.icon != null)
        {
            GUI.DrawTexture(guiRes.rects[12], pay1.icon);
            if (GUI.Button(guiRes.rects[12],string.Empty, GUIStyle.none))
            {
                GUIEvent(18);
                return;
            }
            Graphics.DrawRotateAroundTexture(guiRes.rects[12], CommonTexture.rotateImage1);
        }
        if (pay2.icon != null)
        {
            GUI.DrawTexture(guiRes.rects[13], pay2.icon);
            if (GUI.Button(guiRes.rects[13], string.Empty, GUIStyle.none))
            {
                GUIEvent(19);
                return;
            }
            Graphics.DrawRotateAroundTexture(guiRes.rects[13], CommonTexture.rotateImage2);
        }

        // Mode 0, 2 or 3 draws the role page; mode 1 draws the equipment page.
        if (curIndex == 0 || curIndex == 2 || curIndex == 3)
        {
            ShowRole();
        }
        else if (curIndex == 1)
        {
            ExchangeEquip();
        }

        if (modelView != null)
            modelView.Show();
    }

    //加载或释放装备图片
    private void LoadEquipIcon(bool isLoad)
    {
        if (isLoad)
        {
            foreach (ExchangeEquip pro in dicEquip.Values)
            {
                foreach (BaseProps base0 in pro.pp)
                {
                    if (base0 != null)
                    {
                        base0.icon = Resource.GetIcon(base0.IconName(base0.iTempleteId), 60, 60, false, false);
                    }
                }
            }
        }
        else
        {
            foreach (ExchangeEquip pro in dicEquip.Values)
            {
                foreach (BaseProps base0 in pro.pp)
                {
                    if (base0 != null)
                    {
                        Resource.FreeIcon(base0.strCurrIcon);
                        base0.icon = null;
                    }
                }
            }
        }
    }

    //换装界面的显示
    private void ExchangeEquip()
    {
        // Nothing is drawn until ExchangEquip has set curStore.
        if (curStore == null)
            return;
        GUI.DrawTexture(equipRes.rects[14], equipRes.images[14] as Texture2D);
        GUI.DrawTexture(equipRes.rects[33], equipRes.images[33] as Texture2D);
        // The badge is chosen by comparing the store name with two fixed names.
        if (curStore.store.strName == "传奇装备")
        {
            GUI.DrawTexture(equipRes.rects[34], equipRes.images[34] as Texture2D);
        }
        else if (curStore.store.strName == "超神装备")
        {
            GUI.DrawTexture(equipRes.rects[35], equipRes.images[35] as Texture2D);
        }
        for (int i = 0; i < curStore.pp.Length; i++)
        {
            GUI.DrawTexture(rectEquip[i], CommonTexture.PropsBGSquare);
            GUI.DrawTexture(rectEquip[i], curStore.pp[i].icon);
            GUI.DrawTexture(rectEquip[i], CommonTexture.PropsColorBGSquare[curStore.pp[i].iEquipQuality]);
            // iSelectSkill is used here as the selected slot index, the same field the role page
            // uses for skills.
            if (iSelectSkill == i)
                GUI.DrawTexture(rectEquip[i], CommonTexture.SelectFrameSquare);
            if (curStore.pp[i].iBigType == 1)
            {
                // Draws iStarLevel + 1 stars, all colored by that level; level 2 gives three stars
                // at startRects 0 to 2. Since startRects holds four entries, the level must stay
                // between 0 and 3.
                for (int j = 0; j < curStore.pp[i].iStarLevel + 1; j++)
                {
                    GUI.DrawTexture(new Rect(rectEquip[i].x + startRects[j].x, rectEquip[i].y + startRects[j].y, startRects[j].width, startRects[j].height)
                        , CommonTexture.PropsColorStarSquare[curStore.pp[i].iStarLevel]);
                }
            }
            if (GUI.Button(rectEquip[i], string.Empty, GUIStyle.none))
            {
                iClickSkill = i;
                GUIEvent(6);
            }
        }

        if (selectProps != null)
        {
            // Shows the prop's current strengthen level and description next to its maximum level
            // and upgrade description.
            GUI.Label(equipRes.rects[15], string.Format("{0} Lv.{1}", selectProps.strName, selectProps.iCurStrengthen), CommonText.str24leftStyles[0]);
            GUI.Label(equipRes.rects[17], string.Format("{0}", selectProps.strDes), CommonText.str24leftStyles[0]);
            GUI.Label(equipRes.rects[16], string.Format("{0} Lv.{1}", selectProps.strName, selectProps.iMaxStrengthen), CommonText.str24leftStyles[5]);
            GUI.Label(equipRes.rects[19], string.Format("{0}", selectProps.sUpDes), CommonText.str24leftStyles[5]);
        }

        // Type 0 is bought for money (event 5). Type 2 is exchanged for fragments (event 7): the
        // count is shown against 10 in color 7 below 10 and color 1 from 10 up. Any other type is
        // bought for gold (event 5).
        if (curStore.type == 0)
        {
            //购买 
            if (GUI.Button(equipRes.rects[25], string.Empty, CommonStyle.buttonStyle5))
            {
                GUIEvent(5);
                return;
            }
            GUI.Label(equipRes.rects[26], curStore.iMoney + "元", CommonText.str16middleStyles[0]);
            GUI.Label(equipRes.rects[62], "购买", CommonText.str22middleStyles[0]);
        }
        else if (curStore.type == 2)
        {
            GUI.DrawTexture(equipRes.rects[68], equipRes.images[68] as Texture2D);
            if (PropsManager.Equip_Debris.icon != null)
            {
                GUI.DrawTexture(equipRes.rects[27], PropsManager.Equip_Debris.icon);
            }

            int color = 0;

            if (PropsManager.Equip_Debris.iCurStack < 10)
            {
                color = 7;
            }
            else
            {
                color = 1;
            }
            GUI.Label(equipRes.rects[18], string.Format("<color={1}>{0}</color> / 10",PropsManager.Equip_Debris.iCurStack, Utils.ColorToHex(CommonText.textColors[color])), CommonText.str24leftStyles[0]);
           
            //装备碎片购买  
            if (GUI.Button(equipRes.rects[25], string.Empty, CommonStyle.buttonStyle5))
            {
                GUIEvent(7);
                return;
            }
            GUI.Label(equipRes.rects[26], curStore.iMoney + "装备碎片", CommonText.str16middleStyles[0]);
            GUI.Label(equipRes.rects[62], "兑换", CommonText.str22middleStyles[0]);
        }
        else
        {
            //金币购买  
            if (GUI.Button(equipRes.rects[25], "购买", CommonStyle.buttonStyle5))
            {
                GUIEvent(5);
                return;
            }
            GUI.Label(equipRes.rects[26], curStore.iMoney + "金币", CommonText.str16middleStyles[0]);
        }
        GUI.DrawTexture(equipRes.rects[22], modelView.RenderTarget);
        // Saves GUI.enabled, disables the left buttons at position 0 and the right buttons at the
        // last position, then restores it. With three sets at position 2, 2 < 2 is false, so the
        // right buttons are off.
        bool enabled = GUI.enabled;
        GUI.enabled = iSelectIndex > 0 ? true : false;
        if (GUI.Button(equipRes.rects[20], string.Empty, CommonStyle.leftPageButtonStyle))
        {
            GUIEvent(3);
        }
        // An invisible button over the same area raises the same page event as the styled arrow.
        if (GUI.Button(equipRes.rects[23], string.Empty, GUIStyle.none))
        {
            GUIEvent(3);
        }
        GUI.enabled = iSelectIndex < ids.Count - 1 ? true : false;
        if (GUI.Button(equipRes.rects[21], string.Empty, CommonStyle.rightPageButtonStyle))
        {
            GUIEvent(4);
        }
        if (GUI.Button(equipRes.rects[24], string.Empty, GUIStyle.none))
        {
            GUIEvent(4);
        }
        GUI.enabled = enabled;
    }

    /// <summary>
    /// Shows the stats of the role for sale, a fixed purchase button and its non-normal skills.
    /// </summary>
    private void ShowRole()
    {
        if (curPlayer == null)
        {
            return;
        }
        GUI.DrawTexture(guiRes.rects[14],guiRes.images[14] as Texture2D);
        GUI.DrawTexture(guiRes.rects[15], guiRes.images[15] as Texture2D);
        GUI.DrawTexture(guiRes.rects[16], guiRes.images[16] as Texture2D);
        GUI.DrawTexture(guiRes.rects[17], guiRes.images[17] as Texture2D);
        GUI.DrawTexture(guiRes.rects[24], guiRes.images[24] as Texture2D);

        // iSelectSkill indexes skillItems directly, so the selected skill must exist at that
        // index.
        GUI.Label(guiRes.rects[48], string.Format("{1}:{0}", curPlayer.skillItems[iSelectSkill].strDes, curPlayer.skillItems[iSelectSkill].strName), CommonText.str22leftStyles[4]);
        GUI.Label(guiRes.rects[27], curPlayer.strName, CommonText.str22middleStyles[10]);
        GUI.Label(guiRes.rects[19], string.Format("生命： {0}",curPlayer.iShowMaxHP), CommonText.str22leftStyles[0]);
        GUI.Label(guiRes.rects[20], string.Format("攻击： {0}", curPlayer.iShowAttack), CommonText.str22leftStyles[0]);
        // Defense is a fraction shown as a whole percentage: 0.257 shows as 25.
        GUI.Label(guiRes.rects[21], string.Format("防御： {0}",Mathf.FloorToInt(curPlayer.fShowDefense*100)), CommonText.str22leftStyles[0]);
        GUI.Label(guiRes.rects[22], string.Format("角色描述：{0}",curPlayer.strDes), CommonText.str22leftStyles[4]);
        GUI.DrawTexture(guiRes.rects[29], modelView.RenderTarget);

        GUI.Label(guiRes.rects[18], string.Format("Lv.{0}", curPlayer.Level), CommonText.str22leftStyles[0]);
        //购买按钮
        if (GUI.Button(guiRes.rects[25], string.Empty, CommonStyle.buttonStyle5))
        {
            GUIEvent(2);
        }
        GUI.Label(guiRes.rects[62], string.Format("购买"), CommonText.str22middleStyles[0]);
        GUI.Label(guiRes.rects[26], string.Format("20元"), CommonText.str16middleStyles[0]);
        if (curPlayer.skillItems != null)
        {
            // index counts the slots drawn, and i is the skill's position. With skills [normal, A,
            // B], A goes in slot 0 and B in slot 1, and clicking B sets iClickSkill to 2.
            int index = 0;
            for (int i = 0; i < curPlayer.skillItems.Length; i++)
            {
                if (index >= roleSkillRect.Length)
                {
                    break;
                }
                if (curPlayer.skillItems[i].isNormalSkill)
                {
                    continue;
                }
                GUI.DrawTexture(roleSkillRect[index], CommonTexture.SkillBGRound);
                if (iSelectSkill == i)
                {
                    GUI.DrawTexture(roleSkillRect[index], CommonTexture.SelectRound);
                }

                if (curPlayer.skillItems[i].texPicture != null)
                {
                    GUI.DrawTexture(roleSkillRect[index], curPlayer.skillItems[i].texPicture);
                }

                if (GUI.Button(roleSkillRect[index], string.Empty, GUIStyle.none))
                {
                    iClickSkill = i;
                    GUIEvent(6);
                }
                index++;
            }
        }
    }

    #region IGUI 成员

    /// <summary>
    /// Returns -1 for any call.
    /// </summary>
    public int CurrentClickButton()
    {
        return -1;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
        
    }

    public GuiData GetGUIData()
    {
        return gData;
    }

    /// <summary>
    /// The status type is recorded even when the event is then ignored because the screen has no
    /// focus, input is off or the guide blocks it. Events below 101 play the click sound, and GUI 4
    /// is closed before any case runs.
    /// </summary>
    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = (int)(GUIStatus)eventType;
        if (!gData.isFocus||!Control.inputManager.IsEnable)
        {
            return;
        }
        if (!Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }
        if (eventType < 101)
        {
            Control.audioManager.PlayUISound("ui/anjian", false);
        }
        Control.guiManager.CloseGUI(4);
        switch (eventType)
        {
            case 1:
                // The top GUI is closed first; then iTime decides whether the strengthen screen
                // opens, the login scene loads with icross, or nothing else happens.
                Control.guiManager.CloseGUI();
                if (iTime == 2)
                {
                    Control.guiManager.OpenGUI(new StrengthenAllGUI());
                }
                else if (iTime == 3)
                {
                    Control.sceneManager.LoginScene(icross);
                }
                break;
            case 2:
                //购买role
                StoreGUI.BuyWupinById(StoreGUI.buyNewRole.id, FinishBuyRole);
                break;
            // Pages left. The model is re-dressed only if the clamped index changed: pressing left
            // at position 0 gives -1, which clamps back to 0, so the model stays as it is.
            case 3:
                int t = iSelectIndex;
                iSelectIndex--;
                iSelectIndex = Mathf.Clamp(iSelectIndex, 0, ids.Count - 1);
                curStore = dicEquip[ids[iSelectIndex]];
                if (t != iSelectIndex)
                {
                    ExchangEquip(curStore, dicEquip[ids[t]]);
                }
                // Keeps the same slot selected on the new set.
                selectProps = (BaseProps)curStore.pp[iSelectSkill];
                break;
            // Pages right with the same clamp and re-dress rule as case 3.
            case 4:
                int s = iSelectIndex;
                iSelectIndex++;
                iSelectIndex = Mathf.Clamp(iSelectIndex, 0, ids.Count - 1);
                curStore = dicEquip[ids[iSelectIndex]];
                if (s != iSelectIndex)
                {
                    ExchangEquip(curStore, dicEquip[ids[s]]);
                }
                selectProps = (BaseProps)curStore.pp[iSelectSkill];
                break;
            case 5:
                // Type 2 is not handled here; its button raises event 7 instead.
                if (curStore.type == 0)
                {
                    //零元抢购
                    StoreGUI.BuyWupinById(curStore.id);
                }
                else if (curStore.type == 1)
                {
                    //金币购买
                    if (curStore.iMoney > PlayerManager.currRecord.iGold)
                    {
                        // Not enough gold shows a tip and opens store page 1.
                        Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "金币不够"));
                        Control.guiManager.OpenGUI(new StoreGUI(1, false));
                    }
                    else
                    {
                        if (StoreGUI.BuyWupinById(curStore.id))
                        {
                            // Money is deducted only when the purchase call reports success; the
                            // screen then closes through event 1 either way.
                            Control.playerManager.ModifyMoney(-curStore.iMoney, false, true, "购买换装", 1);
                        }
                        GUIEvent(1);
                    }
                }
                break;
            case 7:
                if (curStore.type == 2)
                {
                    // The fragment stack is checked against the set's price.
                    if (PropsManager.Equip_Debris.iCurStack < curStore.iMoney)
                    {
                        Control.guiManager.OpenGUI(new QuestionGUI("碎片不足，请移步幸运商城！", new IsIntoStoreQuestion(), null));
                    }
                    else
                    {
                        for (int i = 0; i < curStore.pp.Length; i++)
                        {
                            // Creates one of each prop in the set, then uses buff prop 3 with 10
                            // and closes the screen.
                            PropsManager.CreateProps(curStore.pp[i].iTempleteId, 1, 0);
                        }
                        Control.propsManager.UseBuffProp(3, null, 10);
                        GUIEvent(1);
                    }
                }
                break;
            case 6:
                //查看技能描述
                if (iSelectSkill != iClickSkill)
                {
                    iSelectSkill = iClickSkill;
                    if (curIndex == 1)
                    {
                        selectProps = (BaseProps)curStore.pp[iSelectSkill];
                    }
                }
                break;
            case 18:
                Control.guiManager.OpenGUI(new PayGiftBagGUI("换装界面", pay1.id, false, 0, 4));
                break;
            case 19:
                Control.guiManager.OpenGUI(new PayGiftBagGUI("换装界面", pay2.id, false, 0, 4));
                break;
            // Events 13 and 14 come from the plus buttons beside gold and stamina and open store
            // pages 1 and 2.
            case 13:
                Control.guiManager.OpenGUI(new StoreGUI(1, false));
                break;
            case 14:
                Control.guiManager.OpenGUI(new StoreGUI(2, false));
                break;
            default:
                break;
        }
    }

   /// <summary>
   /// Inside a dungeon, control switches through ChangeControlPlayerByIndex(-1); otherwise a
   /// positive icross becomes the current player. The screen then closes by its own id.
   /// </summary>
   public void FinishBuyRole(int id)
    {
        if (PlayerManager.IsInFuben)
        {
            Control.playerManager.ChangeControlPlayerByIndex(-1);
        }
        else if (icross > 0)
        {
            Control.playerManager.SetCurrPlayer(icross);
        }
        Control.guiManager.CloseGUI(gData.id);
    }


    /// <summary>
    /// GUIEvent checks this flag before handling any event.
    /// </summary>
    public void SetFoucs(bool ok)
    {
        gData.isFocus = ok;
    }

    #endregion
}
