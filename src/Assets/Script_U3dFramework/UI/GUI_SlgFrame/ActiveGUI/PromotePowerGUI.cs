/*
 * Shows a tip panel after a lost fight that lists ways to grow stronger, taken from the list
 * FightFailGUI.fail holds. Init loads the layout. CalShowWupin then turns pay-scene entries into
 * store items, drops entries whose pay scene yields no item, loads icons, and calls CalRect to
 * space the remaining entries evenly. Window draws one slot per entry and turns a click into
 * GUIEvent code 2 plus the slot index, which GUIEvent and CalButtonEvent map back to the entry.
 * curCross chooses which text and icon fields of each entry are used, and what the bottom button
 * does.
 */
using System.Collections.Generic;
using UnityEngine;

public class PromotePowerGUI : IGUI
{
    private GuiData gData;

    private GUIResource guiRes;

	private const int ZHANGLIBUID = 1900;
	private const int Fuben_UI = 1901;
    private const int STORE_FUZU = 1902;

    int count = 0;
    /// <summary>
    /// Horizontal gap between item slots, computed by CalRect from the free width of the strip.
    /// </summary>
    float wupinSpace = 0;
    /// <summary>
    /// The same list object as FightFailGUI.fail, so entries removed in CalShowWupin are gone from
    /// that list too.
    /// </summary>
    List<FailData> fail;
    /// <summary>
    /// One rect per entry in fail, rebuilt by CalRect; Window indexes these arrays by entry, so
    /// they must be rebuilt whenever fail changes length.
    /// </summary>
    Rect[] picRect;
    Rect[] nameRect;

    /// <summary>
    /// -1 means no scene is attached and the fuben fields of each entry are drawn; any other value
    /// is the scene id passed to LoginScene when the bottom button is pressed.
    /// </summary>
    int curCross = -1;

    /// <summary>
    /// Store item resolved for the GiftBag entry; CalButtonEvent opens the gift bag GUI with its
    /// id, and nothing opens while it is null.
    /// </summary>
    StoreData curStore;
    StoreData fuzuStore;

    public PromotePowerGUI(int icross)
    {
        curCross = icross;
    }

	public void Init()
	{
		gData = new GuiData();
		gData.isShow = false;
        gData.id = 256;

        guiRes = new GUIResource("PromotePowerGUI");
        gData.x = (int)guiRes.ox;
        gData.y = (int)guiRes.oy;
        gData.width = guiRes.width;
        gData.height = guiRes.height;

        // Shares the list rather than copying it, so it must be set before CalShowWupin, which
        // edits it in place.
        fail = FightFailGUI.fail;
        CalShowWupin();
	}

    public void CalShowWupin()
    {
        // The gift-bag pay scene key depends on whether a scene is attached; fuzu is the key for
        // the auxiliary entry, and both are looked up in MainIntoGUI.payscene.
        long exp;
        if(curCross != -1)
        {
            exp = 8160437862401;
        }else{
            exp = 8164732829697;
        }
        long fuzu = 8169027796993;

        // Entries can be removed inside this loop, so after each removal i is stepped back to
        // revisit the entry that shifted into slot i. When the pay scene key is missing, the entry
        // is kept unchanged.
        for (int i = 0; i < fail.Count; i++)
        {
            if (fail[i].type == EFailType.Auxiliary)
            {
                //辅助攻击
                if (MainIntoGUI.payscene.ContainsKey(fuzu))
                {
                    PayScene scene = MainIntoGUI.payscene[fuzu];
                    int id = PayScene.CalculatePay(scene);
                    if (id != -1)
                    {
                        fuzuStore = StoreGUI.GetStoreDataById(id);
                        // With only one entry the store icon and name are not copied, so a lone
                        // entry keeps its own icon and name.
                        if (fail.Count > 1)
                        {
                            // Writes the store data into whichever field pair Window will draw:
                            // the fuben fields when no scene is attached, the plain fields
                            // otherwise.
                            if (curCross == -1)
                            {
                                fail[i].fuben_Icon = Resource.GetIcon(Resource.GetResName(fuzuStore.strIcon), 60, 60);
                                fail[i].fuben_StrName = fuzuStore.strName;
                            }
                            else
                            {
                                fail[i].icon = Resource.GetIcon(Resource.GetResName(fuzuStore.strIcon), 60, 60);
                                fail[i].strName = fuzuStore.strName;
                            }
                        }
                    }else{
						// No store item for this pay scene: the entry is dropped, and i-- with
						// continue makes the next pass look at the same index again.
						fail.Remove(fail[i]);
						i--;
						continue;
					}
                }
            }
            else if (fail[i].type == EFailType.GiftBag)
            {
                if (MainIntoGUI.payscene.ContainsKey(exp))
                {
                    PayScene scene = MainIntoGUI.payscene[exp];
                    int id = PayScene.CalculatePay(scene);
                    if (id != -1)
                    {
                        curStore = StoreGUI.GetStoreDataById(id);
                        if (fail.Count > 1)
                        {
                            // Only the icon is replaced here; the gift bag entry keeps its own
                            // name in both modes.
                            if (curCross == -1)
                            {
                                fail[i].fuben_Icon = Resource.GetIcon(Resource.GetResName(curStore.strIcon), 60, 60);
                            }else{
                                fail[i].icon = Resource.GetIcon(Resource.GetResName(curStore.strIcon), 60, 60);
                            }
                        }
                    }
					else
					{
						fail.Remove(fail[i]);
						i--;
						continue;
					}
                }
            }
            // Any icon still unset is loaded from the entry's own icon name, for both field pairs,
            // so both display modes have a texture.
            if (fail[i].icon == null)
                fail[i].icon = Resource.GetIcon(fail[i].strIcon, 60, 60);
            if (fail[i].fuben_Icon == null)
                fail[i].fuben_Icon = Resource.GetIcon(fail[i].fuben_strIcon, 60, 60);
        }
        // Runs after the list is final, so the rect arrays match the entry count Window loops
        // over.
        CalRect();
    }

    public void CalRect()
    {
        // Splits the leftover width into count+1 equal gaps. Example: strip width 400, slot width
        // 60, three entries gives (400 - 180) / 4 = 55.
        wupinSpace = (guiRes.rects[13].width - guiRes.rects[6].width * fail.Count) / (fail.Count + 1);
        Rect pic = guiRes.rects[6];
        Rect name = guiRes.rects[14];

        pic.x = guiRes.rects[13].x + wupinSpace;
        name.x = guiRes.rects[13].x + wupinSpace;

        picRect = new Rect[fail.Count];
        nameRect = new Rect[fail.Count];

        for (int i = 0; i < picRect.Length; i++ )
        {
            picRect[i] = pic;
            // Each slot is shifted by slot width plus gap. With the numbers above, slots start 55,
            // 170 and 285 past the strip's left edge.
            picRect[i].x += i * (guiRes.rects[6].width + wupinSpace);
            nameRect[i] = name;
            nameRect[i].x += i * (guiRes.rects[6].width + wupinSpace);
        }
    }

	public void Open()
	{
		gData.isShow = true;
	}

    /// <summary>
    /// Frees the icons by their entry icon names and clears the references so they are not freed
    /// twice.
    /// </summary>
    void FreeIcon()//释放背包物品图片资源
    {
        if (fail == null)
        {
            return;
        }
        foreach (FailData item in fail)
        {
            if (item.icon != null)
            {
                Resource.FreeIcon(item.strIcon);
                item.icon = null;
            }
            if (item.fuben_Icon != null)
            {
                Resource.FreeIcon(item.fuben_strIcon);
                item.fuben_Icon = null;
            }
        }
    }

	public void Close()
	{
        FreeIcon();
		gData.isShow = false;
        if (curStore != null)
        {
            curStore = null;
        }
		// After Close, gData is null and Draw checks it before drawing anything.
		gData = null;
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
	}

	public void Action()
    {
    }

    public void Draw()
	{
		if (gData != null && gData.isShow == true)
		{
			GUI.BeginGroup(new Rect(gData.x, gData.y, gData.width, gData.height));
			Window(gData.id);
			GUI.EndGroup();
		}
	}

	private void Window(int windowId)
	{
        GUI.DrawTexture(guiRes.rects[15], guiRes.images[15]);
        GUI.DrawTexture(guiRes.rects[3], guiRes.images[3]);

        GUI.Label(guiRes.rects[8], "温馨提示", CommonText.str30middleStyles[5]);
        GUI.Label(guiRes.rects[10], "建议您强化您的能力：", CommonText.str20middleStyles[4]);

        // Both buttons raise event 6. It closes the panel when no scene is attached, and otherwise
        // tries to enter the scene.
        if (curCross == -1)
        {
            if (GUI.Button(guiRes.rects[5], "关闭", CommonStyle.buttonStyle1))
            {
                GUIEvent(6);
            }
        }else
        {
            if (GUI.Button(guiRes.rects[5], "确定", CommonStyle.buttonStyle1))
            {
                GUIEvent(6);
            }
        }

        // The frame and the bottom button are still drawn when every entry was removed; only the
        // advice text and the slots are skipped.
        if (fail.Count < 1)
        {
            return;
        }

        if (curCross == -1)
            GUI.Label(guiRes.rects[9], fail[0].fuben_Content, CommonText.str22middleStyles[0]);
        else
            GUI.Label(guiRes.rects[9], fail[0].content, CommonText.str22middleStyles[0]);

        for (int i = 0; i < fail.Count; i++)
        {
            GUI.DrawTexture(picRect[i], CommonTexture.PropsBGSquare);

            if (curCross == -1)
            {
                if (fail[i].fuben_Icon != null)
                {
                    GUI.DrawTexture(picRect[i], fail[i].fuben_Icon);
                }
                GUI.Label(nameRect[i], fail[i].fuben_StrName, CommonText.str20middleStyles[0]);
            }
            else
            {
                GUI.DrawTexture(picRect[i], fail[i].icon);
                GUI.Label(nameRect[i], fail[i].strName, CommonText.str20middleStyles[0]);
            }

            // An invisible button over the slot reports slot i as event 2+i. The return stops this
            // frame's loop, since the event may open or close GUIs.
            if (GUI.Button(picRect[i], string.Empty, GUIStyle.none))
            {
                GUIEvent(2 + i);
                return;
            }
        }
	}

    //--------------------------------------------
    public int CurrentClickButton()
	{
		return -1;
	}

    //DrawHintBox方法可以不实现
    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {

    }

    //获得gui
    public GuiData GetGUIData()
    {
        return gData;
    }

    //专门处理button事件
    public void CalButtonEvent(int index)
    {
        // Maps an event code back to its entry through index = slot + 2. Example: code 4 matches i
        // = 2.
        for (int i = 0; i < fail.Count; i++)
        {
            int value = i + 2;
            if (value == index)
            {
                if (fail[i].type == EFailType.Auxiliary)
                {
                    // With fewer than three entries an auxiliary entry can only be read, not acted
                    // on.
                    if (fail.Count < 3)//不足三个只能查看说明 不能购买
                    {
                        return;
                    }
                    if (fail[i].link_ui == 55)//背包界面
                    {
                        Control.guiManager.OpenGUI(new PackageGUI(false));
                    }
                    else if (fail[i].link_ui == 201)
                    {
                        Control.guiManager.OpenGUI(PetGUI.Instance());
                    }
                    else if (fail[i].link_ui == 254)
                    {
                        Control.guiManager.OpenGUI(new StoreGUI(3, false));
                    }
                }
                else if (fail[i].type == EFailType.GiftBag)
                {
                    if (curStore != null)
                    {
                        Control.guiManager.OpenGUI(new PayGiftBagGUI("战斗不足界面", curStore.id, false, 0, 4));
                    }
                }
            }
        }
    }

    //--------------------------------------------
    public void GUIEvent(int eventType)
    {
        // The status code is recorded before the focus, input and guide checks, so it is set even
        // when the event is then ignored.
        Control.guiManager.currentGUIStatusType = eventType;

        if (gData.isFocus == false
            || Control.inputManager.IsEnable == false)
        {
            return;
        }

        if (!Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }

        if(eventType < 101)
            Control.audioManager.PlayUISound("ui/anjian", false);

        // Closes the GUI with id 4 before any action is handled.
        Control.guiManager.CloseGUI(4);

        switch (eventType)
        {
            case 1://关闭
                Control.guiManager.CloseGUI();
                break;
            case 2:
                // The first slot is handled directly, and only for the package and pet link
                // targets.
                if (fail[0].link_ui == 55)//背包界面
                {
                    Control.guiManager.OpenGUI(new PackageGUI(false));
                }
                else if (fail[0].link_ui == 201)
                {
                    Control.guiManager.OpenGUI(PetGUI.Instance());
                }
                break;
            case 3:
                CalButtonEvent(3);
                break;
            case 4:
                CalButtonEvent(4);
                break;
            case 6://跳副本
                // With no scene attached this re-enters GUIEvent with the close code. Otherwise
                // the panel closes only if LoginScene reports success.
                if (curCross == -1)
                {
                    GUIEvent(1);
                }
                else
                {
                    //设置登陆
                    if (Control.sceneManager.LoginScene(curCross))
                    {
                        Control.guiManager.CloseGUI();
                    }                    
                }
                break;
            default:
                break;
        }
    }

    public void SetFoucs(bool ok)
    {
        gData.isFocus = ok;
    }
}
