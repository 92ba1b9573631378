/*
 * A confirmation dialog with two modes chosen by index. Mode 0 revives a partner for the price in
 * StoreGUI.petRelive, and mode 1 buys the health-potion item held in the static curStore. Init
 * reads the potion count from curStore, and Draw shows the chosen mode's text and price. Its
 * buttons raise GUIEvent codes that check the player's gold, open the store when it falls short,
 * and otherwise buy or revive and then close.
 */
using System;
using UnityEngine;

public class RelivePetGUI : IGUI
{
    private GuiData gdata;
    private GUIResource guiRes;

    private int index = -1;

    /// <summary>
    /// The partner that event 3 revives; it is only used in mode 0.
    /// </summary>
    PartnerState petState;

    public RelivePetGUI(int index,PartnerState state = null)
    {
        this.index = index;
        petState = state;
    }

	/// <summary>
	/// Potion count shown in mode 1, parsed in Init; it stays 0 when curStore is null or its value
	/// has fewer than two fields.
	/// </summary>
	int num;//物品数量
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = 58;

        guiRes = new GUIResource("RelivePetGUI");

        gdata.width = guiRes.width;
        gdata.height = guiRes.height;

        gdata.x = (Screen.width - gdata.width) / 2;
        gdata.y = (Screen.height - gdata.height) / 2;

        try
        {
            if (curStore != null)
            {
                // The second comma field of strValue is the count. Example: a value with fields x
                // and 10 gives num = 10. A field that fails to parse is logged and leaves num
                // unchanged.
                string[] tempData = curStore.strValue.Split(',');
                if (tempData.Length > 1)
                {
                    num = int.Parse(tempData[1]);
                }
            }
        }
        catch (Exception ex)
        {
            Debuger.Log(ex.ToString());
        }
    }
    
    public void Open()
    {
        gdata.isShow = true;
    }

    /// <summary>
    /// Only hides the window; the layout is kept.
    /// </summary>
    public void Close()
    {
        gdata.isShow = false;
    }

    public void Action()
    {
    }

    /// <summary>
    /// Static, so it must be set before Init, which reads the count from it, and it is shared by
    /// every instance.
    /// </summary>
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
        GUI.DrawTexture(guiRes.rects[2],
            guiRes.images[2]);

        if (index == 0)
        {
            DrawPet();
        }else if (index == 1)
        {
            DrawHP();
        }
    }

    void DrawPet()
    {
        // Nothing is drawn, not even the buttons, until StoreGUI.petRelive is set.
        if (StoreGUI.petRelive == null)
            return;
        GUI.Label(guiRes.rects[11], "再与主人踏征途，斩妖魔！", CommonText.str22middleStyles[0]);
        GUI.Label(guiRes.rects[12], "立刻满血复活！", CommonText.str22middleStyles[0]);
        
        if (GUI.Button(guiRes.rects[3], "取消", CommonStyle.buttonStyle1))
        {
            GUIEvent(1);
            return;
        }
        if (GUI.Button(guiRes.rects[4], "确定", CommonStyle.buttonStyle5))
        {
            GUIEvent(3);
        }
        if (StoreGUI.petRelive != null)
        {
            // A gold price is drawn with the currency icon; otherwise the price is drawn as an
            // amount with 元.
            if (StoreGUI.petRelive.isGlod)
            {
                GUI.Label(guiRes.rects[8],
                              string.Format("花费  {0}", StoreGUI.petRelive.glod), CommonText.str20rightStyles[0]);

                GUI.DrawTexture(guiRes.rects[9], guiRes.images[9]);
            }
            else
            {
                GUI.Label(guiRes.rects[8],
                              string.Format("花费  {0} 元", StoreGUI.petRelive.glod), CommonText.str20rightStyles[0]);
            }
        }
    }

    void DrawHP()
    {
        if (curStore == null)
            return;
        GUI.Label(guiRes.rects[30], "血瓶不足！", CommonText.str22leftStyles[0]);

        if (GUI.Button(guiRes.rects[3], "取消", CommonStyle.buttonStyle1))
        {
            GUIEvent(1);
            return;
        }

        if (GUI.Button(guiRes.rects[4], "确定", CommonStyle.buttonStyle5))
        {
			GUIEvent(2);
		}
        GUI.Label(guiRes.rects[7],
            string.Format("领取血瓶*{0}，即可恢复能量！", num), CommonText.str22middleStyles[0]);
        
        if (curStore.isGlod)
        {
            GUI.Label(guiRes.rects[8], string.Format("花费  {0}", curStore.glod), CommonText.str20rightStyles[0]);
            GUI.DrawTexture(guiRes.rects[9], guiRes.images[9]);
        }
        else
        {
            GUI.Label(guiRes.rects[8], string.Format("花费  {0}元", curStore.glod), CommonText.str20rightStyles[0]);
        }

        GUI.DrawTexture(guiRes.rects[10],
                      guiRes.images[10]);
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

        if (!Control.guideManager.CanTriggerUiEvent())
        {
            return;
        }

		if (eventType < 101)
			Control.audioManager.PlayUISound("ui/anjian" , false);

		switch (eventType)
		{
           case 1:
				Control.guiManager.CloseGUI();
				break;
            case 2:
				// Not enough gold opens the store page instead. Otherwise the item is bought and
				// event 1 closes the dialog.
				if (PlayerManager.currRecord.iGold < curStore.glod)
				{
					Control.guiManager.OpenGUI(new StoreGUI(1, true));
				}else{
					StoreGUI.BuyWupinById(curStore.id);
                    GUIEvent(1);
				}
				break;
            case 3:
                // The price check uses the partner revival price, not curStore.
                if (PlayerManager.currRecord.iGold < StoreGUI.petRelive.glod)
                {
                    Control.guiManager.OpenGUI(new StoreGUI(1, true));
                }
                else
                {
                    // Gold is deducted only when DisplayRevival returns true; a false result
                    // leaves the dialog open and the gold unchanged.
                    if (petState.DisplayRevival())
                    {
						Control.playerManager.ModifyMoney(-StoreGUI.petRelive.glod, false,true,"购买迷魂散",1);
                        Control.guiManager.CloseGUI();
                        // Raises event 1 after the first close, so CloseGUI is called a second
                        // time.
                        GUIEvent(1);
                    }
                }
                break;
            default:
                break;
        }
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }
}
