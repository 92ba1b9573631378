/*
 * Runs the backpack window: a scrollable roster of player characters, the chosen character's
 * rendered model, stats, equipped items and skills, a paged grid of bag items, and a strengthen
 * pop-up for equipment or skills. Init builds every layout rect from the GUIResource rect tables
 * and must run before Open, Action or Draw, because it creates gdata; Close calls Free, which
 * nulls gdata so both later calls do nothing. Draw paints through ShowWindow, and each button
 * sends a numeric code to GUIEvent. GUIEvent updates the shared selection fields (selectedProp,
 * selectedSkill, iSelectedProp, iSelectedEquip, iSelectedSkill), which drawing reads on the next
 * pass. Action checks mouse presses each frame to detect double-clicks on bag and equipment slots.
 */
using UnityEngine;

/// <summary>
/// 背包系统
/// </summary>
public class PackageGUI : IGUI
{
    private const int ROLE_UI_ID = 1888;

    ///<summary>
    ///背包界面窗体
    ///</summary>
	private GUIResource guiRes;
    /// <summary>
    /// 强化界面
    /// </summary>
    private GUIResource stongRes;
	/// <summary>
	/// Window position, size, visibility and focus. It is created in Init and set to null in Free,
	/// and Action, Draw and the focus check at the start of GUIEvent all read it.
	/// </summary>
	private GuiData gdata;

    /// <summary>
    /// Four star-icon offsets relative to the top-left of an item cell. DrawProp and
    /// DrawStrengthenW add them to a cell origin, so the star count an item can show is capped at
    /// this array's length.
    /// </summary>
    public Rect[] startRects;

    /// <summary>
    /// 模型预览界面
    /// </summary>
    private ModelView modelView;

    /// <summary>
    /// 玩家部位
    /// </summary>
    private Rect[] PositionRects;

	/// <summary>
	/// 技能位置
	/// </summary>
	private Rect[] skillRect;

	/// <summary>
	/// 未开放的具体技能槽
	/// </summary>
	private Rect[] noHaveSkillRect;

    /// <summary>
    /// 当前选中的技能索引
    /// </summary>
    private int iSelectedSkill;
	
	/// <summary>
	/// 当前页背包道具的位置
	/// </summary>
	private Rect[] curPagePropsRects;

    /// <summary>
    /// Stack-count label rect for each bag slot, built on the same grid as curPagePropsRects.
    /// DrawEquip also borrows the first four entries for equipped items.
    /// </summary>
    private Rect[] curPageNumRects;

    /// <summary>
    /// Slots per bag page, equal to ROW_COUNT * COL_COUNT (4 * 3). The global bag index of a slot
    /// is (iCurPage - 1) * MAX_PROP + slot.
    /// </summary>
    public const int MAX_PROP = 12;

	/// <summary>
	/// 总页数
	/// </summary>
	private int iMaxPage;
	
	/// <summary>
	/// 当前页数
	/// </summary>
	public static int iCurPage;
	
	/// <summary>
	/// 一排道具数量
	/// </summary>
	public const int ROW_COUNT = 4;
	/// <summary>
	/// 一列道具数量
	/// </summary>
	public const int COL_COUNT = 3;

    /// <summary>
    /// 当前鼠标所选的道具（1.背包道具 2.身上装备）
    /// </summary>
    private int iSelectedProp;

    /// <summary>
    /// 点击的道具
    /// </summary>
    private int iClickProp;

    /// <summary>
    /// 选中的装备部位索引
    /// </summary>
    private int iSelectedEquip;

    /// <summary>
    /// 点击的装备
    /// </summary>
    private int iClickEquip;
    /// <summary>
    /// 装备血量的对比值
    /// </summary>
    private int iCompareHp = 0;
    /// <summary>
    /// Style index into CommonText.str20leftStyles for the HP difference. Case 8 sets it to 3 when
    /// the difference is positive and to 9 otherwise.
    /// </summary>
    private int iCompareHpColor;

    /// <summary>
    /// 装备攻击的对比值
    /// </summary>
    private int iCompareAttack = 0;
    /// <summary>
    /// Style index for the attack difference, chosen by the same 3 or 9 rule as iCompareHpColor.
    /// </summary>
    private int iCompareAttackColor;
    /// <summary>
    /// 装备防御的对比值
    /// </summary>
    private float fCompareDefense = 0;
    /// <summary>
    /// Style index for the defense difference, 3 when fCompareDefense is positive and 9 otherwise.
    /// </summary>
    private int iCompareDefenseColor;

    /// <summary>
    /// 当前选中的道具
    /// </summary>
    private Props selectedProp;
    /// <summary>
    /// 当前选中的技能
    /// </summary>
    private QuickItems selectedSkill;


	/// <summary>
	/// 最大星级
	/// </summary>
	public const int MAX_STAR = 4;

    /// <summary>
    /// 是否显示强化界面
    /// </summary>
    private bool isShowStrengthenGUI;

    /// <summary>
    /// 最近的玩家等级
    /// </summary>
    private static int lastPlayerLevel;

    /// <summary>
    /// 最近点击的时间
    /// </summary>
    private float lastClickTime = 0f;

    /// <summary>
    /// 是否是出售
    /// </summary>
    private bool isSell = false;
    /// <summary>
    /// 双击点击标识
    /// </summary>
    private bool isDouble = false;
    /// <summary>
    /// 当前选中玩家
    /// </summary>
    private Player selectPlayer;

	///<summary>
	///当前玩家的索引值
	///</summary>
	private int iCurrPlayerIndex;
	
    /// <summary>
    /// 是否是在主界面进入
    /// </summary>
    private bool isMain = false;

    /// <summary>
    /// 当前所在的玩家索引
    /// </summary>
    private int iCurIndex;
	
	/// <summary>
	/// 点击的玩家索引
	/// </summary>
	private int iClickRole;
	
	/// <summary>
	/// 当前选中的角色
	/// </summary>
	private int iSelectRole;

    /// <summary>
    /// 武品界面滑动区域
    /// </summary>
    private Rect wupinStartRect;

    /// <summary>
    /// Vertical distance between roster rows, taken from rects[78].height. Multiplied by the player
    /// count, it gives sideWidth, the scrollable content height.
    /// </summary>
    private float wupinSpace;

    /// <summary>
    /// 上下滑条Y偏移量
    /// </summary>
    private SliderControl sliderControl;

    /// <summary>
    /// 滑条坐标
    /// </summary>
    private float sliderY = 0;

    /// <summary>
    /// 滑动区域大小
    /// </summary>
    private float sideWidth;
    /// <summary>
    /// 关闭的按钮
    /// </summary>
    private Rect closeRect;


	/// <summary>
	/// Static gift-bag banner data filled by PayGiftBagGUI.GetPayPicture in Init. Free releases its
	/// icon, and ShowWindow draws the banner only while the icon is set.
	/// </summary>
	public static PayUIData pay1;
	/// <summary>
	/// Second banner, handled exactly like pay1 but wired to event 19.
	/// </summary>
	public static PayUIData pay2;


    /// <summary>
    /// Stores only the entry flags; all resource loading and layout happen in Init. A curIndex of
    /// -1, or one equal to the current player index, makes Init show the player currently being
    /// controlled.
    /// </summary>
    public PackageGUI(bool isMain = false, int curIndex = -1)
	{
        this.isMain = isMain;
        this.iCurIndex = curIndex;
	}
    /// <summary>
    /// Store entry found by StoreGUI.buyNewRole.id. Its price is shown for a locked character, and
    /// event 20 buys it by its id.
    /// </summary>
    private StoreData buyRole;

    /// <summary>
    /// 强化成功动画的缩放中心
    /// </summary>
    private Vector2 currPivot;
    /// <summary>
    /// 强化成功动画的当前缩放
    /// </summary>
    private Vector2 currScale;

    /// <summary>
    /// 强化界面显示的名称
    /// </summary>
    private string strStrengthenName;
    /// <summary>
    /// 强化界面显示的当前等级
    /// </summary>
    private string strStrengthenLevel;
    /// <summary>
    /// 强化界面显示的下一等级
    /// </summary>
    private string strStrengNextLevel;
    /// <summary>
    /// 强化界面显示的当前描述
    /// </summary>
    private string strStrenCurrDes;
    /// <summary>
    /// 强化界面显示的下一等级描述
    /// </summary>
    private string strStrenNextDes;
    /// <summary>
    /// 强化所需金币
    /// </summary>
    private int iNeedGold;
    /// <summary>
    /// Style index for the strengthen cost: 9 when the cost exceeds the player's gold, 3 otherwise.
    /// Cases 7 and 102 recompute it.
    /// </summary>
    private int iNeedGoldColor;
    /// <summary>
    /// 是否显示强化窗口
    /// </summary>
    private bool isShowStrengthen;
    /// <summary>
    /// 强化界面显示的图标
    /// </summary>
    private Texture2D strengthenIcon;
    /// <summary>
    /// 是否可以继续强化
    /// </summary>
    private bool canStrengthen;
    /// <summary>
    /// 点击的技能
    /// </summary>
    private int iClickSkill = 1;

	/// <summary>
	/// Shows the window and replaces the scene ambient light with white, saving the old value so
	/// Close can restore it. Outside a dungeon and outside a story guide, it looks up a pay-scene
	/// entry by a fixed key. When PayScene.CalculatePay returns an id other than -1 that also
	/// exists in PayGiftBagGUI.allData, it opens a gift-bag pop-up.
	/// </summary>
	public void Open()
	{
		gdata.isShow = true;
		
		// The light must be saved before it is overwritten, or Close would restore white.
		Utils.currAmbientLight = RenderSettings.ambientLight;
        RenderSettings.ambientLight = Color.white;

        if (!PlayerManager.IsInFuben && !GuideManager.isDoingStroy)
        {
            long key = 8108898254849;
            if (MainIntoGUI.payscene.ContainsKey(key))
            {
                int id = PayScene.CalculatePay(MainIntoGUI.payscene[key], true);
                if (id != -1 && PayGiftBagGUI.allData.ContainsKey(id))
                {
                    Control.guiManager.OpenGUI(new PayGiftBagGUI("背包系统弹框", id));
                }
            }
        }
	}
	
	/// <summary>
	/// Undoes Open and Init: restores the saved ambient light, releases resources through Free, and
	/// shows the fight GUI's model again when not in a dungeon. The props are saved before
	/// PlayerPrefs.Save so that the flush includes them.
	/// </summary>
	public void Close()
	{
        RenderSettings.ambientLight = Utils.currAmbientLight;
		Free();
        if (!PlayerManager.IsInFuben)
        {
            Control.fightGUI.ShowModel(true);
        }
		
		PropsManager.SaveHadProp();
		PlayerPrefs.Save();
    }

    /// <summary>
    /// Builds all state the other methods depend on. It creates gdata with id 55, hidden until
    /// Open, and sizes it from the PackageGUI resource. It derives the slot, star, skill and grid
    /// rects, registers with PackageManager, rearranges the bag and loads page 1 icons, picks the
    /// player to show, and sets up the model view and the strengthen-success animation.
    /// </summary>
    public void Init()
    {
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = 55;
		
		guiRes = new GUIResource("PackageGUI");
		stongRes = new GUIResource("StongEquipGUI");

		
		gdata.x = (int)guiRes.ox;
		gdata.y = (int)guiRes.oy;
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;



		
		// iCurPage is static, so it is reset to 1 here. Otherwise a reopened window would start on
		// the page left from last time.
		iMaxPage = Config.PACKAGE_PAGE;
		iCurPage = 1;

		//身上装备位置
        PositionRects = new Rect[4];

        // Slot indexes 0-3 double as EEquipmentPos values when unequipping. Slots 0 and 1 are
        // never unequipped: case 5 requires an index of at least 2, and the double-click loop in
        // Action skips indexes below 2.
        PositionRects[0] = guiRes.rects[28];
        PositionRects[1] = guiRes.rects[29];
        PositionRects[2] = guiRes.rects[30];
        PositionRects[3] = guiRes.rects[31];

        // Star i starts at rects[74] and moves left by rects[70].width per step. For example, with
        // a width of 20, star 0 sits at rects[74].x, star 1 at x-20 and star 2 at x-40.
        startRects = new Rect[4];

        for (int i = 0; i < startRects.Length; i++)
        {
            startRects[i] = guiRes.rects[74];
            startRects[i].x -= guiRes.rects[70].width * i;
        }

        // Subtracting the top-left bag cell (rects[50]) turns the star positions into offsets that
        // can be added to any cell or icon origin.
        for (int i = 0; i < 4; i++)
        {
            startRects[i].x = startRects[i].x - guiRes.rects[50].x;
            startRects[i].y = startRects[i].y - guiRes.rects[50].y;
        }

        // Copy of the strengthen pop-up's background rect. While the pop-up is shown, a press
        // outside it sends event 101, which closes the pop-up.
        closeRect = new Rect(stongRes.rects[2].x, stongRes.rects[2].y, stongRes.rects[2].width, stongRes.rects[2].height);

		// The order of source rects decides which on-screen slot each visible skill fills.
		// DrawPlayerSkill fills these rects in order, skipping normal and null skills.
		skillRect = new Rect[5];
		skillRect[0] = guiRes.rects[37];
		skillRect[1] = guiRes.rects[34];
		skillRect[2] = guiRes.rects[36];
		skillRect[3] = guiRes.rects[35];

        //未开放的技能框位置
        noHaveSkillRect = new Rect[5];

        // Skill slots for a locked character form a horizontal row that starts at rects[88] and
        // steps right by rects[105].width.
        for (int i = 0; i < noHaveSkillRect.Length; i++)
        {
            noHaveSkillRect[i] = guiRes.rects[88];
            noHaveSkillRect[i].x += guiRes.rects[105].width * i;
        }

        // -1 means no skill is selected. For a locked character, DrawPlayerEquip replaces it with
        // 1 so a skill description can be shown.
        iSelectedSkill = -1;

        wupinSpace = guiRes.rects[78].height;
        // The slider area is rects[77] moved into screen coordinates by adding gdata.x and
        // gdata.y, because drawing happens inside a group at the window origin while the slider
        // works on raw input.
        sliderControl = new SliderControl(new Rect(guiRes.rects[77].x + gdata.x, guiRes.rects[77].y + gdata.y, guiRes.rects[77].width, guiRes.rects[77].height), Control.inputManager, gdata, guiRes.rects[18].width, 0);
        // Computed once from the roster length. For example, 5 players with a spacing of 100 give
        // a 500-unit scroll range.
        sideWidth = PlayerManager.CurrPlayers.Length * wupinSpace;

        // Loads the icons of worn equipment. Free calls the same method with false.
        Control.equipmentManager.LoadDressEquipmentIcon(true);

        curPagePropsRects = new Rect[MAX_PROP];
        curPageNumRects = new Rect[MAX_PROP];

        // Slot i goes to column i % 4 and row i / 4. For example, slot 6 is column 2, row 1, so x
        // moves right by 2 cell widths and y moves down by 1 cell height.
        for (int i = 0; i < MAX_PROP; i++)
        {
            curPagePropsRects[i] = guiRes.rects[50];
            curPagePropsRects[i].x += guiRes.rects[51].width * (i % ROW_COUNT);
            curPagePropsRects[i].y += guiRes.rects[51].height * (i / ROW_COUNT);
            curPageNumRects[i] = guiRes.rects[75];
            curPageNumRects[i].x += guiRes.rects[51].width * (i % ROW_COUNT);
            curPageNumRects[i].y += guiRes.rects[51].height * (i / ROW_COUNT);
        }

        iSelectedProp = -1;
        // Registers this window with PackageManager; Free clears the reference again.
        PackageManager.packageGUI = this;

		//整理包裹道具
        Control.packageManager.AutoArrangePackage();
        Control.packageManager.LoadPropsIcon(iCurPage);


		// With no index, or the current one, the controlled player is shown. Otherwise the roster
		// entry at curIndex is shown, and iCurrPlayerIndex follows it so that event 100 starts
		// cycling from that character.
		iCurrPlayerIndex = PlayerManager.iCurrPlayerIndex;		
		if (iCurIndex == -1 || iCurIndex == iCurrPlayerIndex)
		{
            selectPlayer = PlayerManager.CurrControlPlayer;
			iSelectRole = (int)PlayerManager.iCurrPlayerIndex;
		}
		else
		{
            selectPlayer = PlayerManager.CurrPlayers[iCurIndex];
			iCurrPlayerIndex = iCurIndex;
			iSelectRole = iCurIndex;
		}

        // Renders the chosen model into a texture that is drawn at rects[76]. ModifyModel then
        // applies the scale and offset used whenever the character changes.
        modelView = new ModelView(guiRes.rects[76], selectPlayer.model, 1.25f, 0, ViewMode.RenderBufferMode);
        ModifyModel();

        // Inside a dungeon the roster models are loaded here, and Free releases them.
        if (PlayerManager.IsInFuben)
        {
            Control.playerManager.LoadPlayersModel();
        }

		int iLevel = selectPlayer.Level;
		if (lastPlayerLevel != iLevel)
		{
			lastPlayerLevel = iLevel;
			
		}
		lastClickTime = 0f;
		
		iSelectedEquip = -1;
		
		
		// Fills the static banner data by ref. ShowWindow reads the icons of both banners.
		PayGiftBagGUI.GetPayPicture(ref pay1, ref pay2);
        buyRole = StoreGUI.GetStoreDataById(StoreGUI.buyNewRole.id);


        // The success animation starts at scale 1 around the center of rects[107]. For example, x
        // = 100 and width = 200 give a pivot x of 200.
        currScale = new Vector2(1, 1);
        currPivot = new Vector2();
        currPivot.x = guiRes.rects[107].x + guiRes.rects[107].width * 0.5f;
        currPivot.y = guiRes.rects[107].y + guiRes.rects[107].height * 0.5f;
    }
	
	/// <summary>
	/// Releases everything Init and Open acquired: banner icons, both GUI resources, the model
	/// view, the worn-equipment icons, the bag icons, the PackageManager registration and, in a
	/// dungeon, the roster models. gdata is nulled first, so Action and Draw return early from then
	/// on.
	/// </summary>
	private void Free()
	{
		gdata.isShow = false;
		gdata = null;
		
		if(pay1 != null)
		{
			Resource.FreeIcon(pay1.strIcon);
			pay1.icon = null;
		}
		if(pay2 != null)
		{
			Resource.FreeIcon(pay2.strIcon);
			pay2.icon = null;
		}
		
		//销毁图片资源
		if (guiRes != null)
		{
			guiRes.Free();
            guiRes = null;
		}
		
		if (stongRes != null)
		{
			stongRes.Free();
			stongRes = null;
		}

        if (modelView != null)
        {
            modelView.Free();
        }
        Control.equipmentManager.LoadDressEquipmentIcon(false);
		PositionRects = null;

		Control.packageManager.FreePropsIcon();
        PackageManager.packageGUI = null;

        if (PlayerManager.IsInFuben)
        {
            Control.playerManager.FreePlayersModel();
        }
        
	}

    /// <summary>
    /// Per-frame update that runs only while the window has focus. Model rotation and roster
    /// scrolling pause during a story guide. It closes the strengthen pop-up on an outside press,
    /// detects double-clicks on equipment and bag slots, and advances the strengthen-success zoom
    /// animation.
    /// </summary>
    public void Action()
    {
        if (gdata == null || !gdata.isFocus)
        {
            return;
        }

        //人物旋转展示
        if (modelView != null && !GuideManager.isDoingStroy)
        {
            modelView.Update();
        }

        if (sliderControl != null && gdata != null && gdata.isFocus && !GuideManager.isDoingStroy)
        {
            sliderY = sliderControl.SliderUpDown(sideWidth, 0, false);
        }
		
		
		// Event 101 is at least 100, so GUIEvent's filter lets it through even while the pop-up
		// blocks lower codes.
		if(gdata != null && gdata.isFocus && Control.inputManager.GetMouseButtonDown(0) && isShowStrengthen)
		{
			if(!closeRect.Contains(Control.inputManager.GetTruePosition()))
			{
				this.GUIEvent(101);
			}
		}

        // A double-click is a press within 0.3 seconds of the previous press, measured with
        // realtimeSinceStartup so time scaling does not affect it. A GUI.Button fires on release,
        // so the first click has already sent event 5 or 8 and stored iClickEquip or iClickProp.
        // The second press matches against that stored index.
        if (Control.inputManager.GetMouseButtonDown(0))
        {
            // isDouble is reset on every press. It becomes true only when a bag double-click
            // fires, so the button release that follows does not also send event 8.
            isDouble = false;

            if ((Time.realtimeSinceStartup - lastClickTime <= 0.3))
            {
                Vector2 clickPos = (Vector2)Control.inputManager.GetMousePos();
                // The mouse position is flipped on y against Screen.height so it can be tested
                // against GUI rects, which have their origin at the top left.
                clickPos.y = Screen.height - clickPos.y;

                if (iSelectedEquip >= 0)
                {
                    for (int i = 0; i < PositionRects.Length; i++)
                    {
                        // Slots 0 and 1 cannot be taken off, matching the index check of at least
                        // 2 in case 5.
                        if (i < 2)
                        {
                            continue;
                        }

                        if (PositionRects[i].Contains(clickPos))
                        {
                            if (iClickEquip == i)
                            {
                                iClickEquip = i;
                                this.GUIEvent(10);
                            }
                        }
                    }
                }

                // A bag double-click needs a selected bag item. During a story guide, it is also
                // accepted when nothing is selected and iClickProp is 0, so a guided double-click
                // on the first item works without an earlier selection.
                if ((iSelectedProp >= 0) || (GuideManager.isDoingStroy && iClickProp == 0 && iSelectedEquip == -1 && iSelectedProp == -1))
                {
                    for (int i = 0; i < MAX_PROP; i++)
                    {
                        if (curPagePropsRects[i].Contains(clickPos))
                        {
                            // Converts the on-page slot to a global bag index. For example, page
                            // 2, slot 3 gives 15. The local variable hides the field of the same
                            // name.
                            int iCurIndex = (iCurPage - 1) * MAX_PROP + i;

                            if (iCurIndex == iClickProp)
                            {
                                iClickProp = iCurIndex;
                                this.GUIEvent(11);
                                isDouble = true;
                            }
                        }
                    }
                }
            }

            // The time is updated on every press, so a third quick press pairs with the second.
            lastClickTime = Time.realtimeSinceStartup;
        }
        // The scale grows by fSpeed per second. At speed 3 it goes from 1 past 2.5 in about half a
        // second, then resets to 1 and ends the animation.
        if (isShowStrengthenGUI)
        {
            currScale.x += Time.deltaTime * fSpeed;
            currScale.y += Time.deltaTime * fSpeed;

            if (currScale.x > fMaxScale)
            {
                currScale = new Vector2(1, 1);
                isShowStrengthenGUI = false;
            }
        }
    }

    /// <summary>
    /// Public tuning values for the success animation: scale gained per second and the scale at
    /// which the animation stops.
    /// </summary>
    public float fSpeed = 3;
    public float fMaxScale = 2.5f;

    /// <summary>
    /// Draws the window inside a group at gdata's position, so every resource rect is relative to
    /// the window's top-left corner.
    /// </summary>
    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            ShowWindow(gdata.id);
            GUI.EndGroup();
        }
    }

    #region --- 窗口函数 ---

    /// <summary>
    /// Draws the background, the return button, gold and stamina with their store buttons, the gift
    /// banners, the model, the roster with the character details, the selected-item or
    /// selected-skill panel, and finally the strengthen pop-up when it is open.
    /// </summary>
    private void ShowWindow(int WindowID)
    {
		GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
		// Drawing stops for this pass once the exit event has been sent.
		if (GUI.Button(guiRes.rects[3], string.Empty, CommonStyle.returnButtonStyle))
		{
			this.GUIEvent(1);
			return;
		}
		
		GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);
		GUI.DrawTexture(guiRes.rects[5], guiRes.images[5]);
		
		if (GUI.Button(guiRes.rects[6], string.Empty, CommonStyle.addButtonStyle))
		{
			this.GUIEvent(13);
		}


		GUI.DrawTexture(guiRes.rects[7], guiRes.images[4]);

		if (GUI.Button(guiRes.rects[9], string.Empty, CommonStyle.addButtonStyle))
		{
			this.GUIEvent(14);
		}
		
		GUI.DrawTexture(guiRes.rects[8], guiRes.images[8]);
		
		// Shows gold, stamina as current/max, and a countdown to the next stamina point while
		// stamina is below the maximum.
		GUI.Label(guiRes.rects[10], PlayerManager.currRecord.iGold + "", CommonText.str24middleStyles[5]);

		GUI.Label(guiRes.rects[11], string.Format("{0}/{1}", PlayerManager.currRecord.CurrTili, Record.MAX_TILI), CommonText.str24middleStyles[0]);

        if (Record.MAX_TILI > PlayerManager.currRecord.CurrTili)
        {
            GUI.Label(guiRes.rects[43], string.Format("({0})", Utils.GetTimeFormat(FightGUI.timeTili, 5)), CommonText.str22middleStyles[9]);
        }

		// Each banner is an invisible button over its icon. A click opens that banner's gift bag
		// and returns at once, so the rotating ring is not drawn in that pass.
		if(pay1.icon != null)
		{
            GUI.DrawTexture(guiRes.rects[12], pay1.icon);
			
			if(GUI.Button(guiRes.rects[12], string.Empty, GUIStyle.none))
			{
				this.GUIEvent(18);
				return;
			}
			
			Graphics.DrawRotateAroundTexture(guiRes.rects[12], CommonTexture.rotateImage1);
		}
		
		if(pay2.icon != null)
		{
			GUI.DrawTexture(guiRes.rects[13], pay2.icon);
			
			if(GUI.Button(guiRes.rects[13], string.Empty, GUIStyle.none))
			{
				this.GUIEvent(19);
				return;
			}
			
			Graphics.DrawRotateAroundTexture(guiRes.rects[13], CommonTexture.rotateImage2);
		}

        GUI.DrawTexture(guiRes.rects[14], guiRes.images[14]);
        

        // The render target is drawn here, and DrawPlayerEquip draws it again at rects[76] for an
        // owned character or at rects[106] for a locked one.
        if (modelView != null)
        {
            GUI.DrawTexture(guiRes.rects[76], modelView.RenderTarget);            
        }

		
		GUI.DrawTexture(guiRes.rects[65], guiRes.images[65]);
		
		DrawPlayerEquip();

        // The details panel appears only for an owned character. An item selection takes
        // precedence over a skill selection, and the events that select one clear the other. Items
        // with iBigType 1 are treated as equipment: their name carries the strengthen level, and
        // they get a strengthen button.
        if (selectedProp != null && selectPlayer.iStatus == EPlayerStatus.EHad)
        {
            if (selectedProp.iBigType != 1)
            {
                GUI.Label(guiRes.rects[59], string.Format("{0}", selectedProp.strName), CommonText.str26middleStyles[4]);
            }
            else
            {
                GUI.Label(guiRes.rects[59], string.Format("{0}Lv.{1}", selectedProp.strName, selectedProp.iCurStrengthen), CommonText.str26middleStyles[4]);
            }

            GUI.Label(guiRes.rects[60], string.Format("{0}", selectedProp.strDes), CommonText.str22middleStyles[0]);

            // Difference labels appear only when nonzero. A plus sign is added for gains, and
            // losses keep their own minus sign. Defense is a fraction shown as a percentage, so
            // 0.05 displays as +5.
            if (iCompareAttack != 0)
            {
                string tempStr = string.Empty;
                if (iCompareAttack > 0)
                {
                    tempStr += "+";
                }
                GUI.Label(guiRes.rects[67], string.Format(tempStr + "{0}", iCompareAttack), CommonText.str20leftStyles[iCompareAttackColor]);
            }
            if (iCompareHp != 0)
            {
                string tempStr = string.Empty;
                if (iCompareHp > 0)
                {
                    tempStr += "+";
                }
                GUI.Label(guiRes.rects[66], string.Format(tempStr + "{0}", iCompareHp), CommonText.str20leftStyles[iCompareHpColor]);
            }
            if (fCompareDefense != 0)
            {
                string tempStr = string.Empty;
                if (fCompareDefense > 0)
                {
                    tempStr += "+";
                }
                GUI.Label(guiRes.rects[68], string.Format(tempStr + "{0}", Mathf.RoundToInt(fCompareDefense * 100)), CommonText.str20leftStyles[iCompareDefenseColor]);
            }

            if (selectedProp.iBigType == 1)
            {
                if (selectedProp.iCurStrengthen < selectedProp.iMaxStrengthen)
                {
                    if (GUI.Button(guiRes.rects[61], "强化", CommonStyle.buttonStyle1))
                    {
                        this.GUIEvent(7);
                    }
                }
                else
                {
                    GUI.Button(guiRes.rects[61], "已满级", CommonStyle.buttonGrayStyle);
                }
            }

            // The sell button appears only for items picked from the bag: case 8 sets isSell and
            // case 5 clears it.
            if (isSell)
            {
                if (GUI.Button(guiRes.rects[63], "出售", CommonStyle.buttonStyle5))
                {
                    this.GUIEvent(6);
                }
            }
        }
        else if (selectedSkill != null && selectPlayer.iStatus == EPlayerStatus.EHad)
        {
            // The format puts the skill name first, then its level, then the description after the
            // colon.
            GUI.Label(guiRes.rects[48], string.Format("{1} Lv{2}：{0}", selectedSkill.strDes, selectedSkill.strName, selectedSkill.iCurrLevel), CommonText.str24middleStyles[0]);
            if (selectedSkill.iCurrLevel >= selectedSkill.iMaxLevel)
            {
                GUI.Button(guiRes.rects[61], "已满级", CommonStyle.buttonGrayStyle);
            }
            else
            {
                if (GUI.Button(guiRes.rects[61], "强化", CommonStyle.buttonStyle1))
                {
                    this.GUIEvent(7);
                }
            }
        }
		
		// GUI.enabled follows focus, so the pop-up controls drawn after this point stop responding
		// when another window has focus.
		if(gdata != null)
		{
			GUI.enabled = gdata.isFocus;
		}
		
		if(isShowStrengthen)
		{
			DrawStrengthenW();
		}
	}

    private void DrawPlayerEquip()
    {
        // The outer group clips the roster to rects[77]. The inner group moves the content by
        // sliderY to scroll it, with sideWidth as its full height.
        GUI.BeginGroup(guiRes.rects[77]);
        GUI.BeginGroup(new Rect(0, sliderY, guiRes.rects[78].width, sideWidth));

        // Rows are placed in window coordinates minus the rects[77] origin, so they land correctly
        // inside the group. Row i moves down by i * wupinSpace.
        float insideX = -guiRes.rects[77].x;
        for (int i = 0; i < PlayerManager.CurrPlayers.Length; i++)
        {
            float insideY = -guiRes.rects[77].y + i * wupinSpace;

            // The selected row uses image 15; the other rows use image 16 at rects[15]'s position
            // with rects[16]'s size.
            if (iSelectRole == i)
            {
                GUI.DrawTexture(new Rect(guiRes.rects[15].x + insideX, guiRes.rects[15].y + insideY, guiRes.rects[15].width, guiRes.rects[15].height), guiRes.images[15]);
            }
            else
            {
                GUI.DrawTexture(new Rect(guiRes.rects[15].x + insideX, guiRes.rects[15].y + insideY, guiRes.rects[16].width, guiRes.rects[16].height), guiRes.images[16]);
            }

            if (PlayerManager.CurrPlayers[i].texPhoto != null)
            {
                GUI.DrawTexture(new Rect(guiRes.rects[19].x + insideX, guiRes.rects[19].y + insideY, guiRes.rects[19].width, guiRes.rects[19].height), PlayerManager.CurrPlayers[i].texPhoto);
            }
            if (GUI.Button(new Rect(guiRes.rects[15].x + insideX, guiRes.rects[15].y + insideY, guiRes.rects[15].width, guiRes.rects[15].height), string.Empty, GUIStyle.none))
            {
                // A row switches the character only when the slider reports a click rather than a
                // drag, so scrolling does not change the selection.
                if (sliderControl.IsClick)
                {
                    iClickRole = i;
                    this.GUIEvent(15);
                }
            }

            if (PlayerManager.CurrPlayers[i].iStatus == EPlayerStatus.EHad)
            {
                GUI.Label(new Rect(guiRes.rects[24].x + insideX, guiRes.rects[24].y + insideY, guiRes.rects[24].width, guiRes.rects[24].height), string.Format("Lv.{0}", PlayerManager.CurrPlayers[i].Level), CommonText.str20leftStyles[5]);
            }
            else
            {
                GUI.Label(new Rect(guiRes.rects[24].x + insideX, guiRes.rects[24].y + insideY, guiRes.rects[24].width, guiRes.rects[24].height), "未解锁", CommonText.str20leftStyles[5]);
            }
            GUI.Label(new Rect(guiRes.rects[22].x + insideX, guiRes.rects[22].y + insideY, guiRes.rects[22].width, guiRes.rects[22].height), string.Format("{0}", PlayerManager.CurrPlayers[i].strName), CommonText.str22leftStyles[0]);

        }

        GUI.EndGroup();
        GUI.EndGroup();

        GUI.DrawTexture(guiRes.rects[21], guiRes.images[21]);
        GUI.DrawTexture(guiRes.rects[23], guiRes.images[23]);
        GUI.Label(guiRes.rects[27], selectPlayer.strName, CommonText.str22middleStyles[0]);

        // An owned character gets experience, equipment, skills, stats and the bag. A locked one
        // gets a description, a skill preview, stats and a purchase button with its price.
        if (PlayerManager.CurrPlayers[iSelectRole].iStatus == EPlayerStatus.EHad)
        {
            GUI.DrawTexture(guiRes.rects[49], guiRes.images[49]);

            GUI.DrawTexture(guiRes.rects[76], modelView.RenderTarget);

            // The experience percentage is rounded down. For example, 45 of 200 gives 22; a
            // negative result is shown as 0.
            int result = Mathf.FloorToInt((selectPlayer.iCurExperience * 1.0f / selectPlayer.iUpdateExperience) * 100);

            //当前经验
            GUI.Label(guiRes.rects[44], string.Format("等级: {0}({1}%)", selectPlayer.Level, result >= 0 ? result : 0), CommonText.str22leftStyles[2]);

            DrawEquip(selectPlayer.dressEquipment);
            DrawPlayerSkill(selectPlayer.skillItems, skillRect);
            GUI.Label(guiRes.rects[45], string.Format("生命：{0}", selectPlayer.iShowMaxHP), CommonText.str20leftStyles[0]);
            GUI.Label(guiRes.rects[46], string.Format("攻击：{0}", selectPlayer.iShowAttack), CommonText.str20leftStyles[0]);
            GUI.Label(guiRes.rects[47], string.Format("防御：{0}%", Mathf.RoundToInt(selectPlayer.fShowDefense * 100)), CommonText.str20leftStyles[0]);
            DrawPackageProps();
        }
        else
        {
            GUI.DrawTexture(guiRes.rects[106], modelView.RenderTarget);
            GUI.Label(guiRes.rects[99], string.Format("角色描述：{0}", selectPlayer.strDes), CommonText.str22leftStyles[4]);
            DrawPlayerSkill(selectPlayer.skillItems, noHaveSkillRect);
            // For a locked character, skill index 1 is selected by default, and selectedSkill is
            // filled on first use so that its description label has data.
            if (iSelectedSkill == -1)
            {
                iSelectedSkill = 1;
            }
            if (selectedSkill == null)
            {
                selectedSkill = selectPlayer.skillItems[iSelectedSkill];
            }
            GUI.Label(guiRes.rects[94], string.Format("{0} Lv{1}{2}", selectedSkill.strName, selectedSkill.iCurrLevel, selectedSkill.strDes), CommonText.str20leftStyles[0]);
            GUI.Label(guiRes.rects[95], string.Format("Lv.{0}", selectPlayer.Level), CommonText.str24leftStyles[0]);
            GUI.Label(guiRes.rects[96], string.Format("生命：{0}", selectPlayer.iShowMaxHP), CommonText.str24leftStyles[0]);
            GUI.Label(guiRes.rects[97], string.Format("攻击：{0}", selectPlayer.iShowAttack), CommonText.str24leftStyles[0]);
            GUI.Label(guiRes.rects[98], string.Format("防御：{0}", Mathf.RoundToInt(selectPlayer.fShowDefense * 100)), CommonText.str24leftStyles[0]);

            GUI.DrawTexture(guiRes.rects[101], guiRes.images[65]);
            if (GUI.Button(guiRes.rects[102], string.Empty, CommonStyle.buttonStyle5))
            {
                GUIEvent(20);
            }
            GUI.Label(guiRes.rects[103], string.Format("购买"), CommonText.str24middleStyles[0]);
            if (buyRole != null)
            {
                // isGlod decides whether the price is shown in gold or in yuan.
                if (buyRole.isGlod)
                {
                    GUI.Label(guiRes.rects[104], string.Format("{0}金币", buyRole.glod), CommonText.str16middleStyles[0]);
                }
                else
                {
                    GUI.Label(guiRes.rects[104], string.Format("{0}元", buyRole.glod), CommonText.str16middleStyles[0]);
                }
            }
        }

    }

    /// <summary>
    /// 绘制装备
    /// </summary>
    /// <param name="equips"></param>
    private void DrawEquip(int[] equips)
    {
        // Draws empty backgrounds for all four slots, then for each index of the equipment array
        // asks EquipmentManager for the worn item by actor id and slot. Only the array's length is
        // used; its contents are not read. Clicking a slot sends event 5: the first click selects
        // the item, and a second click on the selected slot, from index 2 up, takes the item off.
        if (equips == null)
        {
            return;
        }

        for (int j = 0; j < PositionRects.Length; j++)
        {
            GUI.DrawTexture(PositionRects[j], CommonTexture.PropsBGSquare);
        }

        for (int j = 0; j < equips.Length; j++)
        {
            Props prop = EquipmentManager.GetPlayerDressEquip(selectPlayer.iActorId, j);
            if (prop == null)
            {
                continue;
            }

            // Equipped items borrow the bag's first four stack-label rects for their count.
            DrawProp(prop, PositionRects[j], curPageNumRects[j]);

            if (iSelectedEquip == j)
            {
                GUI.DrawTexture(PositionRects[j], CommonTexture.SelectFrameSquare);
            }

            if (GUI.Button(PositionRects[j], string.Empty, GUIStyle.none))
            {
                iClickEquip = j;
                this.GUIEvent(5);
            }
        }
    }

	/// <summary>
	/// 绘制技能
	/// </summary>
	/// <param name="quickItems"></param>
	/// <param name="skillRect"></param>
	private void DrawPlayerSkill(QuickItems[] quickItems, Rect[] skillRect)
	{       
		// Walks skillItems, skipping null and normal skills. j keeps the skill's index for
		// selection, while index counts drawn slots so visible skills fill the rects in order. For
		// example, items [normal, A, null, B] put A in slot 0 with j = 1 and B in slot 1 with j =
		// 3.
		if (quickItems == null)
		{         
			return;
		}

        int index = 0;

        for (int j = 0; j < quickItems.Length; j++)
        {
            // The loop stops when the item index j, not the drawn-slot count, reaches the number
            // of rects.
            if (j >= skillRect.Length)
            {
                break;
            }

            if (quickItems[j] == null)
            {
                continue;
            }

            if (quickItems[j].isNormalSkill)
            {
                continue;
            }

            GUI.DrawTexture(skillRect[index], CommonTexture.SkillBGRound);
            if (quickItems[j].texPicture != null)
            {
                GUI.DrawTexture(skillRect[index], quickItems[j].texPicture);
            }

            if (iSelectedSkill == j)
            {
                GUI.DrawTexture(skillRect[index], CommonTexture.SelectRound);
            }

            if (GUI.Button(skillRect[index], string.Empty, GUIStyle.none))
            {
                // Clicking the skill that is already selected does nothing; any other skill sends
                // event 9.
                if (j != iSelectedSkill)
                {
                    iClickSkill = j;
                    this.GUIEvent(9);
                }
            }

            index++;
        }
	}

    /// <summary>
    /// 绘制包裹道具
    /// </summary>
	private void DrawPackageProps()
	{
        // With no bag data, only 12 empty cells are drawn. Otherwise startIndex walks global
        // indexes from the first slot of the current page.
        if (PackageManager.allPackageProps == null)
        {
            for (int i = 0; i < MAX_PROP; i++)
            {
                GUI.DrawTexture(curPagePropsRects[i], CommonTexture.PropsBGSquare);
            }
        }
        else
        {
            int startIndex = (iCurPage - 1) * MAX_PROP;

            for (int i = 0; i < MAX_PROP; i++)
            {
                // Slots past the owned bag count get a background and a button that does nothing,
                // which only absorbs the click.
                if (startIndex >= PackageManager.iHadPackageCount)
                {
                    GUI.DrawTexture(curPagePropsRects[i], CommonTexture.PropsBGSquare);
                    if (GUI.Button(curPagePropsRects[i], string.Empty, GUIStyle.none))
                    {
                    }
                }
                else
                {
                    GUI.DrawTexture(curPagePropsRects[i], CommonTexture.PropsBGSquare);

                    // Indexes at or past iMaxPackageIndex get only a background.
                    if (startIndex >= PackageManager.iMaxPackageIndex)
                    {
                        continue;
                    }

                    Props prop = PackageManager.allPackageProps[startIndex];
                    if (prop != null)
                    {
                        DrawProp(prop, curPagePropsRects[i], curPageNumRects[i]);

                        if (GUI.Button(curPagePropsRects[i], string.Empty, GUIStyle.none))
                        {
                            // The release that ends a double-click is ignored, so event 8 does not
                            // run again after event 11.
                            if (!isDouble)
                            {
                                iClickProp = startIndex;
                                this.GUIEvent(8);
                            }
                        }

                        if (iSelectedProp == startIndex)
                        {
                            GUI.DrawTexture(curPagePropsRects[i], CommonTexture.SelectFrameSquare);
                        }
                    }
                }

                startIndex++;
            }
        }

		// Saves GUI.enabled and restores it after the page buttons. The previous button is
		// disabled on page 1 and the next button on the last page, which keeps iCurPage between 1
		// and iMaxPage.
		bool enableTemp = GUI.enabled;

		//背包道具上一页
		GUI.enabled = (iCurPage <= 1) ? false : true;
		if (GUI.Button(guiRes.rects[83],string.Empty,CommonStyle.leftPageButtonStyle))
		{
			this.GUIEvent(3);
		}
		//背包道具当前页数
        GUI.Label(guiRes.rects[79], iCurPage + "/" + iMaxPage, CommonText.str26middleStyles[10]);
		//背包道具下一页
		GUI.enabled = (iCurPage >= iMaxPage) ? false : true;
		if (GUI.Button(guiRes.rects[84], string.Empty, CommonStyle.rightPageButtonStyle))
		{
			this.GUIEvent(4);
		}
		GUI.enabled = enableTemp;
	}

    /// <summary>
    /// 绘制道具
    /// </summary>
    /// <param name="prop"></param>
    /// <param name="bgRect"></param>
    /// <param name="numRect"></param>
    private void DrawProp(Props prop, Rect bgRect, Rect numRect)
    {
        // Layers the icon, a quality frame (only when iStarLevel is 0 or more), a stack count
        // above 1, and stars for equipment.
        if (prop.icon != null)
        {
            GUI.DrawTexture(bgRect, prop.icon);
        }

        if (prop.iStarLevel >= 0)
        {
            GUI.DrawTexture(bgRect, CommonTexture.PropsColorBGSquare[prop.iEquipQuality]);
        }

        if (prop.iCurStack > 1)
        {
            GUI.Label(numRect, prop.iCurStack.ToString(), CommonText.str22lowerrightStyles[prop.iStarLevel]);
        }

        if (prop.iBigType == 1)
        {
            // Equipment shows iStarLevel + 1 stars, placed from the rightmost offset leftward. For
            // example, a star level of 2 draws 3 stars using startRects 0 to 2.
            for (int i = 0; i < prop.iStarLevel + 1; i++)
            {
                GUI.DrawTexture(new Rect(bgRect.x + startRects[i].x, bgRect.y + startRects[i].y, startRects[i].width, startRects[i].height), CommonTexture.PropsColorStarSquare[prop.iStarLevel]);
            }
        }
    }

    /// <summary>
    /// 绘制强化界面
    /// </summary>
    private void DrawStrengthenW()
    {
        // Draws from the strings and cost cached by events 7 and 102, not from live item fields.
        // Those values change only when the pop-up opens or a strengthen succeeds.
        GUI.DrawTexture(stongRes.rects[2], stongRes.images[2]);
        if (selectedProp != null)
        {
            GUI.DrawTexture(stongRes.rects[31], CommonTexture.PropsBGSquare);
            GUI.DrawTexture(stongRes.rects[31], strengthenIcon);
            GUI.DrawTexture(stongRes.rects[31], CommonTexture.PropsColorBGSquare[selectedProp.iEquipQuality]);

            GUI.Label(stongRes.rects[59], strStrengthenName, CommonText.str26leftStyles[9]);
            if (selectedProp.iBigType == 1)
            {
                for (int i = 0; i < selectedProp.iStarLevel + 1; i++)
                {
                    GUI.DrawTexture(new Rect(stongRes.rects[31].x + startRects[i].x, stongRes.rects[31].y + startRects[i].y, startRects[i].width, startRects[i].height), CommonTexture.PropsColorStarSquare[selectedProp.iStarLevel]);
                }
            }
            GUI.Label(stongRes.rects[60], strStrenCurrDes, CommonText.str20middleStyles[0]);

            // canStrengthen comes from GetStrenNeedAndPro. When it is false, a grey max-level
            // button replaces the cost, next-level text and strengthen button.
            if (canStrengthen)
            {
                GUI.Label(stongRes.rects[8], string.Format("需花费  {0}", iNeedGold), CommonText.str22rightStyles[iNeedGoldColor]);
                GUI.DrawTexture(stongRes.rects[9], stongRes.images[9]);
                GUI.Label(stongRes.rects[5], string.Format("{0}", strStrengNextLevel), CommonText.str26leftStyles[10]);
                GUI.Label(stongRes.rects[7], strStrenNextDes, CommonText.str20middleStyles[1]);
                if (GUI.Button(stongRes.rects[61], "强化", CommonStyle.buttonStyle1))
                {
                    this.GUIEvent(102);
                }
            }
            else
            {
                GUI.Button(stongRes.rects[61], "已满级", CommonStyle.buttonGrayStyle);
            }
        }
        else if (selectedSkill != null)
        {
            GUI.DrawTexture(stongRes.rects[31], CommonTexture.SkillBGRound);
            GUI.DrawTexture(stongRes.rects[31], selectedSkill.texPicture);
            GUI.Label(stongRes.rects[60], selectedSkill.strDes, CommonText.str20middleStyles[0]);

            if (canStrengthen)
            {
                GUI.Label(stongRes.rects[8], string.Format("需花费  {0}", iNeedGold), CommonText.str22rightStyles[iNeedGoldColor]);
                GUI.DrawTexture(stongRes.rects[9], stongRes.images[9]);
                GUI.Label(stongRes.rects[5], string.Format("{0}", strStrengNextLevel), CommonText.str26leftStyles[10]);
                GUI.Label(stongRes.rects[7], strStrenNextDes, CommonText.str20middleStyles[1]);
                if (GUI.Button(stongRes.rects[61], "强化", CommonStyle.buttonStyle1))
                {
                    this.GUIEvent(102);
                }
            }
            else
            {
                GUI.Button(stongRes.rects[61], "已满级", CommonStyle.buttonGrayStyle);
            }

            GUI.Label(stongRes.rects[59], selectedSkill.strName, CommonText.str24leftStyles[0]);
        }

        // The current-level label is shared by both branches and drawn for either target.
        GUI.Label(stongRes.rects[3], string.Format("{0}", strStrengthenLevel), CommonText.str26leftStyles[10]);

        if (isShowStrengthenGUI)
        {
            DrawStrengSuccess();
        }
    }

    /// <summary>
    /// 强化成功GUI
    /// </summary>
    private void DrawStrengSuccess()
    {
        // GUI.matrix is saved because ScaleAroundPivot changes it. Only the rects[107] image is
        // zoomed; the matrix is restored before rects[108] is drawn at normal size.
        Matrix4x4 matrixTemp = GUI.matrix;
        GUIUtility.ScaleAroundPivot(currScale, currPivot);

        GUI.DrawTexture(guiRes.rects[107], guiRes.images[107]);

        GUI.matrix = matrixTemp;
        GUI.DrawTexture(guiRes.rects[108], guiRes.images[108]);

    }

    /// <summary>
    /// 当前鼠标点选的按钮
    /// </summary>
    /// <returns></returns>
    public int CurrentClickButton()
    {
        return 0;
    }


    #endregion

    /// <summary>
    /// 绘制指引
    /// </summary>
    /// <param name="targetposition"></param>
    /// <param name="showme"></param>
    /// <param name="type"></param>
    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
         
    }

    public GuiData GetGUIData()
    {
        // Returns null after Free, so callers see a closed window.
        return gdata;
    }

    public void GUIEvent(int eventType)
    {
        // The event code is recorded even when the filters below drop it. Without focus or enabled
        // input, nothing happens.
        Control.guiManager.currentGUIStatusType = eventType;
        if (!gdata.isFocus || !Control.inputManager.IsEnable)
        {
            return;
        }

		// While the strengthen pop-up is open, codes below 100 are dropped, so only pop-up events
		// (101, 102) act.
		if(isShowStrengthen && eventType < 100)
		{
			return;
		}

		// The guide manager can veto any UI event, for example while a tutorial step waits for
		// something else.
		if(!Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }

        Control.audioManager.PlayUISound("ui/anjian", false);
		
		Control.guiManager.CloseGUI(4);
		
        switch (eventType)
        {
            //退出
            case 1:
			    Control.guiManager.CloseGUI();
                break;
            //整理
            case 2:
                // After rearranging, item positions change, so the page resets to 1 and its icons
                // are reloaded.
                Control.packageManager.AutoArrangePackage();
                iCurPage = 1;
                Control.packageManager.LoadPropsIcon(iCurPage);
                break;
            //上一页按钮
            case 3:
                // The page buttons are disabled at the first and last pages, so iCurPage stays in
                // range. Each page change reloads only that page's icons.
                iCurPage--;
                Control.packageManager.LoadPropsIcon(iCurPage);
                break;
            //下一页按钮
            case 4:
                iCurPage++;
                Control.packageManager.LoadPropsIcon(iCurPage);
                break;

            //点击身上装备
            case 5:
                //当前没选中装备
                if (iClickEquip != iSelectedEquip)
                {
                    // A click on a different slot selects its worn item, if there is one, and
                    // clears the bag, skill and comparison state. A click on the already selected
                    // slot takes the item off instead.
                    selectedProp = EquipmentManager.GetPlayerDressEquip(selectPlayer.iActorId, iClickEquip);
                    if (selectedProp != null)
                    {
                        iSelectedEquip = iClickEquip;
                        selectedSkill = null;
                        iSelectedProp = -1;
                        iSelectedSkill = -1;
                        isSell = false;
                    
                        iCompareHp = iCompareAttack = 0;
                        fCompareDefense = 0;
                    }
                }
                //脱下装备到背包
                else if (iClickEquip >= 2)
                {
                    // Trial equipment stays worn: a tip is shown and nothing changes.
                    if (selectedProp.isTryUse)
                    {
                        Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "试穿装备无法换下!"));
                        break;
                    }

                    Props prop = null;
                    // The slot index is cast to EEquipmentPos. The removed item goes back into the
                    // bag, the selection is cleared by its id, and the character's visual is
                    // updated with what UnloadEquipment returned.
                    EquipmentVisual equipVisual = Control.equipmentManager.UnloadEquipment((EEquipmentPos)iClickEquip, selectPlayer.iActorId, ref prop);

                    if (prop != null)
                    {
                        Control.packageManager.AddProps(prop, true, false);
                    }

                    FreeSelectedState(selectedProp.iPropsId);

                    //更新主角的换装显示
                    Control.playerManager.ModifyPlayerEquipmentVisual(selectPlayer.iActorId, equipVisual);
                }
                break;
            
                //点击出售
            case 6:
                Control.guiManager.OpenGUI(new WuPingSellGUI(selectedProp));
                break;
                //点击强化
            case 7:
                // Opens the pop-up and caches its display values. GetStrenNeedAndPro fills the
                // next level, cost, description and canStrengthen by ref before they are copied.
                isShowStrengthen = true;
                if (selectedProp != null)
                {
                    strStrengthenName = selectedProp.strName;
                    Control.equipmentManager.GetStrenNeedAndPro(ref selectedProp, ref canStrengthen);
                    strStrengthenLevel = string.Format("Lv.{0}", selectedProp.iCurStrengthen);
                    strStrengNextLevel = string.Format("Lv.{0}", selectedProp.iUpLevel);
                    strStrenCurrDes = selectedProp.strDes;
                    strengthenIcon = selectedProp.icon;
                    iNeedGold = selectedProp.iUpNeedMoney;
                    strStrenNextDes = selectedProp.sUpDes;
                }
                else if (selectedSkill != null)
                {
                    strStrengthenName = selectedSkill.strName;
                    Control.skillManager.GetStrenNeedAndPro(ref selectedSkill, ref canStrengthen);
                    strStrengthenLevel = string.Format("Lv.{0}", selectedSkill.iCurrLevel);
                    strStrengNextLevel = string.Format("Lv.{0}", selectedSkill.iNextLevel);
                    strStrenCurrDes = selectedSkill.strDes;
                    strengthenIcon = selectedSkill.texPicture;
                    iNeedGold = selectedSkill.iNexNeedGold;
                    strStrenNextDes = selectedSkill.strNextDes;
                }

                // Colors the cost red-style (9) when gold is short and normal (3) otherwise.
                if(iNeedGold > PlayerManager.currRecord.iGold)
                {
                    iNeedGoldColor = 9;
                }
                else
                {
                    iNeedGoldColor = 3;
                }
                break;

                //选择其他道具
            case 8: //道具
                // The first click on a bag item selects it, enables selling and, for equipment,
                // compares it with what the character wears.
                if (iClickProp != iSelectedProp)
                {
                    isDouble = false;
                    selectedProp = PackageManager.allPackageProps[iClickProp];
                    iSelectedProp = iClickProp;
                    selectedSkill = null;
                    iSelectedEquip = -1;
                    iSelectedSkill = -1;

                    isSell = true;

                    if (selectedProp.iBigType == 1)
                    {
                        Control.equipmentManager.CompareCurrEquipment(selectedProp, selectPlayer.iActorId, ref iCompareHp, ref iCompareAttack, ref fCompareDefense);

                        // Tiny defense differences are treated as zero, so 0.004 does not show as
                        // "+0" after rounding to a percentage.
                        if (Mathf.Abs(fCompareDefense) < 0.01)
                        {
                            fCompareDefense = 0;
                        }
                    }
                    else
                    {
                        iCompareHp = iCompareAttack = 0;
                        fCompareDefense = 0;
                    }

                    // Differences of zero are not drawn, so 9 only shows for losses.
                    iCompareAttackColor = iCompareAttack > 0 ? 3 : 9;
                    iCompareHpColor = iCompareHp > 0 ? 3 : 9;
                    iCompareDefenseColor = fCompareDefense > 0 ? 3 : 9;
                }
                else
                {
                    // A second click on the selected bag item puts it on, if it is equipment. The
                    // bag is then rearranged and the current page reloaded.
                    if (iClickProp < 0)
                    {
                    }
                    else
                    {
                        selectedProp = PackageManager.allPackageProps[iClickProp];
                        if (selectedProp != null)
                        {

                            if (iClickProp >= 0)
                            {
                                if (selectedProp.iBigType == 1)
                                {
                                    //穿装备
                                    Control.equipmentManager.ChangeEquipment(selectedProp, selectPlayer.iActorId);

                                    Control.packageManager.AutoArrangePackage();
                                    Control.packageManager.LoadPropsIcon(iCurPage);
                                }
                            }
                        }
                    }
                }
                break;

            //选择技能
            case 9:
                // Selecting a skill clears the item selection and the comparisons, so the skill
                // panel takes over.
                if (iSelectedSkill != iClickSkill)
                {
                    selectedSkill = selectPlayer.skillItems[iClickSkill];
                    iSelectedSkill = iClickSkill;
                    selectedProp = null;

                    iSelectedEquip = -1;
                    iSelectedProp = -1;

                    iCompareHp = iCompareAttack = 0;
                    fCompareDefense = 0;
                }
                break;

            //双击身上装备（卸下）
            case 10:
                // Double-click unequip, sent from Action, uses the iClickEquip stored by the first
                // click and follows the same steps as case 5's unequip branch.
                if (selectedProp != null)
                {
                    if (selectedProp.isTryUse)
                    {
                        Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "试穿装备无法换下!"));
                        break;
                    }

                    Props prop = null;
                    EquipmentVisual equipVisual = Control.equipmentManager.UnloadEquipment((EEquipmentPos)iClickEquip, selectPlayer.iActorId, ref prop);

                    if (prop != null)
                    {
                        Control.packageManager.AddProps(prop, true, false);
                    }

                    FreeSelectedState(selectedProp.iPropsId);

                    //更新主角的换装显示
                    Control.playerManager.ModifyPlayerEquipmentVisual(selectPlayer.iActorId, equipVisual);
                }
                break;

            //双击道具
            case 11:
                // Double-click on a bag item equips it, if it is equipment, with the same steps as
                // the second-click branch of case 8.
                selectedProp = PackageManager.allPackageProps[iClickProp];
                if (selectedProp != null)
                {
                    if (iClickProp >= 0)
                    {
                        if (selectedProp.iBigType == 1)
                        {
                            //穿装备
                            Control.equipmentManager.ChangeEquipment(selectedProp, selectPlayer.iActorId);

                            Control.packageManager.AutoArrangePackage();
                            Control.packageManager.LoadPropsIcon(iCurPage);
                        }
                    }
                }
                break;
            //点击金币按钮
            case 13:
                Control.guiManager.OpenGUI(new StoreGUI(1));
                break;
            //点击琥珀金币按钮
            case 14:
                Control.guiManager.OpenGUI(new StoreGUI(2));
                break;
                //切换玩家
            case 15:
                // Switching characters clears every selection and reloads the model. Only a
                // different row does anything.
                if (iSelectRole != iClickRole)
                {
                    iSelectedEquip = -1;
                    iSelectedProp = -1;
                    iSelectedSkill = -1;
                    selectedProp = null;
                    selectedSkill = null;
                    selectPlayer = PlayerManager.CurrPlayers[iClickRole];
                    iSelectRole = iClickRole;
                    this.ModifyModel();
                }
                break;
			// Banner clicks open the gift bag of the banner's own id.
			case 18:
				Control.guiManager.OpenGUI(new PayGiftBagGUI("背包界面",pay1.id));
				break;
			case 19:
				Control.guiManager.OpenGUI(new PayGiftBagGUI("背包界面",pay2.id));
				break;
            case 20:
                // Buys the character offered in the locked-character panel through the store.
                StoreGUI.BuyWupinById(buyRole.id);
                break;
            case 80:
                Control.guiManager.CloseGUI();
                Control.guiManager.OpenGUI(new StoreGUI(1));
                break;
			// Closes the pop-up; the cached strings stay until the next event 7.
			case 101:
				isShowStrengthen = false;
				break;
			// Strengthens the selected item or skill. For equipment, it checks the level cap and
			// the gold, opening the store when gold is short. On success it starts the zoom
			// animation, refreshes the cached strings and cost, updates task and achievement
			// counts, and plays a sound. The skill branch checks only gold before StrengthenSkill.
			case 102:
				if (selectedProp != null)
				{
					if (selectedProp.iCurStrengthen == selectedProp.iMaxStrengthen)
					{
						Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "装备已达强化上限！"));
					}
					else if (selectedProp.iUpNeedMoney > PlayerManager.currRecord.iGold)
					{
						Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "金币不足！"));
                        Control.guiManager.OpenGUI(new StoreGUI(1));
					}
					else
					{
						if (Control.equipmentManager.StrengthenEquipment(ref selectedProp))
						{
							isShowStrengthenGUI = true;
							
							Control.equipmentManager.GetStrenNeedAndPro(ref selectedProp, ref canStrengthen);
                            strStrengthenLevel = string.Format("Lv.{0}", selectedProp.iCurStrengthen);
                            strStrengNextLevel = string.Format("Lv.{0}", selectedProp.iUpLevel);
                            strStrenCurrDes = selectedProp.strDes;
                            strStrenNextDes = selectedProp.sUpDes;
                            SuccessGUI.SetCurrentTaskNum(ETaskType.EStrongEquip, 1);
                            SuccessGUI.SetCurrentSuccessNum(ESuccessType.EStrongEquip, selectedProp.iCurStrengthen);
                            Control.audioManager.PlayUISound("ui/shengjichenggong2", false);
                            iNeedGold = selectedProp.iUpNeedMoney;
						}
						else
						{
							Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "强化失败"));
						}
					}
				}
				else
				{
                    if (selectedSkill.iNexNeedGold > PlayerManager.currRecord.iGold)
                    {
                        Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "金币不足！"));
                        Control.guiManager.OpenGUI(new StoreGUI(1));
                    }
                    else
                    {
                        if (Control.skillManager.StrengthenSkill(ref selectedSkill))
                        {
                            isShowStrengthenGUI = true;
							
							Control.skillManager.GetStrenNeedAndPro(ref selectedSkill, ref canStrengthen);
                            strStrengthenLevel = string.Format("Lv.{0}", selectedSkill.iCurrLevel);
                            strStrengNextLevel = string.Format("Lv.{0}", selectedSkill.iNextLevel);
                            strStrenCurrDes = selectedSkill.strDes;
                            strStrenNextDes = selectedSkill.strNextDes;
                            iNeedGold = selectedSkill.iNexNeedGold;
                            Control.audioManager.PlayUISound("ui/shengjichenggong2", false);
                            SuccessGUI.SetCurrentSuccessNum(ESuccessType.ESkillLevel, selectedSkill.iCurrLevel);
                        }
                        else
                        {
                            Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "强化失败"));
                        }
                    }
				}
				
				// Gold may have been spent, so the cost color is re-evaluated against the new
				// balance.
				if(iNeedGold > PlayerManager.currRecord.iGold)
				{
					iNeedGoldColor = 9;
				}
				else
				{
					iNeedGoldColor = 3;
				}
				break;
            case 103:
                break;
            case 100:
                // Cycles to the next owned character after iCurrPlayerIndex, wrapping at the
                // roster's end, and stops when it returns to the start. For example, with 4
                // players, current index 2 and index 3 locked: it skips 3, wraps to 0 and selects
                // it if owned. It updates iCurrPlayerIndex but not iSelectRole.
                int searchLoopCount = iCurrPlayerIndex + 1;
                while (true)
                {
                    if (searchLoopCount >= PlayerManager.CurrPlayers.Length)
                    {
                        searchLoopCount = 0;
                    }

                    if (searchLoopCount == iCurrPlayerIndex)
                    {
                        break;
                    }

                    if (PlayerManager.CurrPlayers[searchLoopCount].iStatus != EPlayerStatus.EHad)
                    {
                        searchLoopCount++;
                        continue;
                    }
                    else
                    {
                        iCurrPlayerIndex = searchLoopCount;
                        selectPlayer = PlayerManager.CurrPlayers[searchLoopCount];
                        modelView.SetModel(selectPlayer.model, 1.13f, 1.41f);
                        break;
                    }
                }
                break;
            case 104:
                break;
        }
    }

	public void SetFoucs(bool ok)
	{
		// Focus is passed on to the slider so that scrolling also stops while another window is on
		// top.
		gdata.isFocus = ok;
        if (sliderControl != null)
        {
            sliderControl.SetFoucs(ok);
        }
	}
	
	/// <summary>
	/// 当道具已被删除（摆摊、使用），释放掉该道具的选中状态
	/// </summary>
	/// <param name="propsId"></param>
	public void FreeSelectedState(int propsId)
	{
		// Clears only when the given id matches the selected item, so removing some other item
		// keeps the current selection. The equipment-slot selection index is not touched.
		if (selectedProp != null && selectedProp.iPropsId == propsId)
		{
            selectedProp = null;
			iCompareAttack = iCompareHp = 0;
			fCompareDefense = 0;
            iSelectedProp = -1;
		}
	}

	//指定道具是否是当前显示页
	public bool IsInCurrShowPage(int index)
	{
		// A global bag index is on the current page when it falls in [(page-1)*12, page*12). For
		// example, page 2 covers 12 to 23.
		int startIndex = (PackageGUI.iCurPage - 1) * PackageGUI.COL_COUNT * PackageGUI.ROW_COUNT;
		int endIndex = PackageGUI.iCurPage * PackageGUI.COL_COUNT * PackageGUI.ROW_COUNT;
		return (index >= startIndex && index < endIndex);
	}

    /// <summary>
    /// 修改模型
    /// </summary>
    public void ModifyModel()
    {
        // Sets the selected character's model on the view with the scale and offset used by Init
        // and by character switching.
        modelView.SetModel(selectPlayer.model, 1.25f, 0, 0.08f);
    }


    public void UpdateEquipmentVisual()
    {
        // Refreshes the model view after an equipment change.
        modelView.UpdateToView();
    }
}
