/*
 * A fight dialog with two modes chosen by index. Mode 0 offers a paid revival of the fallen role
 * or roles, and mode 1 sells a pack of health potions. The revival state is kept in static fields
 * shared by every instance: the revivals left, the chosen role, the store item to buy, and the
 * paid-revival cooldown set by ModifyReliveTime and counted down in Open and Action. Each mode's
 * drawing method raises GUIEvent codes that buy the store item, hand over to FightFailGUI, restart
 * the guide, or create potions.
 */
using System;
using UnityEngine;

public class ReliveGUI : IGUI
{
    /// <summary>
    /// Seconds a paid revival stays on cooldown after ModifyReliveTime.
    /// </summary>
    private const float FEE_RELIVE_COLD_TIME = 30.0f;            //计算收费复活按钮是否允许
    public const int MAX_RELIVE_COUNT = 3;                       //出战角色全死复活次数

    private GuiData gdata;
    static float fColdTime;
    GUIStyle labelStyle;
    GUIStyle label1Style;
    GUIResource guiRes;
    /// <summary>
    /// Zero means no paid revival has happened yet, which Open treats as no cooldown.
    /// </summary>
    public static float fLastFeeReliveTime = 0;                  //上次计算收费复活的时间

    private int index = -1;

    Texture2D HPphoto;

    /// <summary>
    /// Static, so it holds whichever mode the last revival constructor chose; the potion
    /// constructor leaves it unchanged.
    /// </summary>
    public static bool isSingle = false;

	/// <summary>
	/// Revival mode: index is forced to 0, and the argument becomes the shown role in the static
	/// iCurRole.
	/// </summary>
	public ReliveGUI(int index,bool isSingl)
    {
        this.index = 0;
        iCurRole = index;
        isSingle = isSingl;
    }

    /// <summary>
    /// num selects the mode directly; only this constructor loads the health potion icon that BuyHP
    /// draws.
    /// </summary>
    public ReliveGUI(int num)
    {
        index = num;
        HPphoto = Resource.GetIcon(PropsManager.HP_BUFF.IconName(-1), 60, 60);
    }

	/// <summary>
	/// Revivals left in the current dungeon. At zero or below, the revival button is drawn grey and
	/// does nothing.
	/// </summary>
	public static int ReliveNum = 3;//在循环战的复活次数

    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = 53;

        guiRes = new GUIResource("ReliveGUI");

        gdata.width = guiRes.width;
        gdata.height = guiRes.height;

        gdata.x = (Screen.width - gdata.width) / 2;
        gdata.y = (Screen.height - gdata.height) / 2;
        roleRect = new Rect[PlayerManager.CurrPlayers.Length];
        for (int i = 0; i < roleRect.Length; i++)
        {
            roleRect[i] = guiRes.rects[8];
            // Role slots repeat at the spacing between the first two layout rects. Example: x
            // values 100 and 180 give slots at 100, 180 and 260.
            roleRect[i].x += (guiRes.rects[9].x - guiRes.rects[8].x) * i;
        }

        labelStyle = new GUIStyle();
        labelStyle.normal.textColor = new Color(1f, 0.99607843f, 0.74509805f);
        labelStyle.font = CommonFont.commonFont;
        labelStyle.fontSize = CommonFont.Size24;
        labelStyle.alignment = TextAnchor.MiddleRight;

        label1Style = new GUIStyle();
        label1Style.normal.textColor = new Color(0.8745098f, 0.7411765f, 0.35686275f);
        label1Style.font = CommonFont.commonFont;
        label1Style.fontSize = CommonFont.Size24;
        label1Style.alignment = TextAnchor.MiddleCenter;
    }

    private void Free()
    {
        gdata = null;
        labelStyle = null;
        label1Style = null;
        HPphoto = null;
        guiRes.Free();
    }

    public void Open()
    {
        gdata.isShow = true;

        if (fLastFeeReliveTime == 0)
        {
            fColdTime = 0;
        }
        else
        {
            // Remaining cooldown. Example: a paid revival at 100s with the window opened at 110s
            // gives 30 - 10 = 20, which Action then counts down.
            fColdTime = FEE_RELIVE_COLD_TIME - (Time.realtimeSinceStartup - fLastFeeReliveTime);
        }
    }

    public void Close()
    {
        Free();
    }

    public void Action()
    {
        fColdTime -= Time.deltaTime;
    }
    public static int iCurRole = 0;
    private Rect[] roleRect;
    public static int iClickRole = 0;
    public static StoreData curStore;
    public void Draw()
    {
        if (gdata.isShow == true)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            QuestionWindow(gdata.id);
            GUI.EndGroup();
        }
    }

    private void QuestionWindow(int windowId)
    {        
        GUI.DrawTexture(guiRes.rects[14], guiRes.images[14]);
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);

        if (index == 0) //复活界面
		{
			RelivePlay();
		}else if (index == 1)//购买血瓶
        {
            BuyHP();
        }
    }

    void RelivePlay()
    {
        // In the guide dungeon only a skip button is offered, which raises event 3 and restarts
        // the game through InitGame(true).
        if (SceneManager.sceneData.iSceneID == MainIntoGUI.GUIDE_FUBEN)
        {
            if (GUI.Button(guiRes.rects[3], "跳过引导", CommonStyle.buttonStyle1))
            {
                GUIEvent(3);
                return;
            }
        }
        else
        {
            // Single mode raises event 1, which checks the revivals left; multi-role mode raises
            // event 8, which buys directly.
            if (isSingle)
            {
                if (ReliveNum <= 0)
                {
                    GUI.Button(guiRes.rects[4], "", CommonStyle.buttonGrayStyle);
                }
                else
                {
                    if (GUI.Button(guiRes.rects[4], "", CommonStyle.buttonStyle5))
                    {
                        GUIEvent(1);
                        return;
                    }
                }
                GUI.Label(guiRes.rects[6], string.Format("超神复活"), CommonText.str22middleStyles[0]);
            }
            else
            {
                if (ReliveNum <= 0)
                {
                    GUI.Button(guiRes.rects[4], "", CommonStyle.buttonGrayStyle);
                }
                else
                {
                    if (GUI.Button(guiRes.rects[4], "", CommonStyle.buttonStyle5))
                    {
                        GUIEvent(8);
                        return;
                    }
                }
                GUI.Label(guiRes.rects[6], string.Format("超神复活"), CommonText.str22middleStyles[0]);
            }

            if (GUI.Button(guiRes.rects[3], "取消", CommonStyle.buttonStyle1))
            {
                GUIEvent(2);
                return;
            }

            // The price label appears only once a store item has been set in the shared curStore.
            if (curStore != null)
            {
                GUI.Label(guiRes.rects[7],
                    string.Format("{0}元 ", curStore.glod),
                    CommonText.str16middleStyles[0]);
            }
        }
        if (isSingle)
        {
            // Single mode shows only the role picked by the constructor.
            GUI.DrawTexture(guiRes.rects[12], PlayerManager.CurrPlayers[iCurRole].texPhoto);
            GUI.Label(guiRes.rects[13], "立刻满血复活，再战辉煌！", CommonText.str22middleStyles[0]);
        }
        else
        {
            GUI.Label(guiRes.rects[30], "选择要复活的角色", CommonText.str22middleStyles[2]);
            for (int i = 0; i < PlayerManager.CurrPlayers.Length; i++)
            {
                GUI.DrawTexture(roleRect[i], CommonTexture.SkillBGRound);
                GUI.DrawTexture(roleRect[i], PlayerManager.CurrPlayers[i].texPhoto);
                // The highlight follows the shared iClickRole, so the last choice stays marked
                // across instances.
                if (iClickRole == i)
                {
                    GUI.DrawTexture(roleRect[i], guiRes.images[10]);
                }

                if (GUI.Button(roleRect[i], string.Empty, GUIStyle.none))
                {
                    // A click changes both the highlighted role and the role to revive.
                    iClickRole = i;
                    iCurRole = iClickRole;
                }
            }
        }
        if (ReliveNum > 0)
        {
            GUI.Label(guiRes.rects[11], string.Format("(剩余复活次数:{0})", ReliveNum), CommonText.str22middleStyles[0]);
        }           
        else
        {
            GUI.Label(guiRes.rects[11], string.Format("(本次副本复活次数已使用完毕)", ReliveNum), CommonText.str22middleStyles[0]);
        }
    }

    void BuyHP()
    {
        GUI.Label(guiRes.rects[103], "恢复药剂", CommonText.str30middleStyles[10]);
        GUI.DrawTexture(guiRes.rects[99], HPphoto);

        GUI.Label(guiRes.rects[102],
                    "4元 ",
                    CommonText.str24middleStyles[2]);

        GUI.Label(guiRes.rects[4], "立即获得10个血瓶", CommonText.str24middleStyles[1]);

        if (GUI.Button(guiRes.rects[74], "购买", CommonStyle.buttonStyle1))
        {
            GUIEvent(4);
            return;
        }
        if (GUI.Button(guiRes.rects[1], "取消", CommonStyle.buttonStyle1))
        {
            GUIEvent(6);
            return;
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
        return gdata;
    }

    //--------------------------------------------
    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIStatusType = eventType;

        if (gdata.isFocus == false)
        {
            return;
        }

		if(!Control.guideManager.CanTriggerUiEvent())
		{
			return;
		}

        if (eventType < 101)
            Control.audioManager.PlayUISound("ui/anjian" , false);

        switch (eventType)
        {
            case 2: //终止游戏
                // Sums the current HP of roles whose status is EHad. If any of them still has HP
                // the dialog simply closes; otherwise the fight-fail screen opens first.
                int levelRate = 0;
                foreach (Player item in PlayerManager.CurrPlayers)
                {
                    if (item.iStatus == EPlayerStatus.EHad)
                    {
                        levelRate += item.iCurrHP;
                    }
                }
                if (levelRate > 0)
                {
                    Control.guiManager.CloseGUI(53);
                }
                else
                {
                    Control.guiManager.OpenGUI(new FightFailGUI());
                    Control.guiManager.CloseGUI(53);
                }
                break;
            case 1:
                // With no revivals left, a notice and the fight-fail screen are opened instead of
                // buying.
                if (ReliveNum <= 0)
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI(1, 2, "本次副本复活次数已使用完毕"));
                    Control.guiManager.OpenGUI(new FightFailGUI());
                }
                else if (curStore != null)
                {
                    StoreGUI.BuyWupinById(curStore.id);
                }
                break;
            case 3: //不遗弃，不放弃
                Control.playerManager.InitGame(true);
                break;
            case 4://血瓶
                // Creates 10 health potions from the HP_BUFF template and closes the top GUI.
                PropsManager.CreateProps(PropsManager.HP_BUFF.iTempleteId, 10, 0);
                Control.guiManager.CloseGUI();
                break;
            case 5://魔法
                // Same as the potion case, but with 10 items from the LP_BUFF template.
                PropsManager.CreateProps(PropsManager.LP_BUFF.iTempleteId, 10, 0);
                Control.guiManager.CloseGUI();
                break;
            case 6:
                Control.guiManager.CloseGUI();
                break;
            case 8:
                if (curStore != null)
                    StoreGUI.BuyWupinById(curStore.id);
                break;
            default:
                break;
        }
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }


	//计算是否显示收费复活界面
	public static void ModifyReliveTime()
    {
        fLastFeeReliveTime = Time.time;
        fColdTime = FEE_RELIVE_COLD_TIME;
    }
}
