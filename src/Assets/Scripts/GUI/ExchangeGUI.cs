/*
 * Settings panel that shows the device ID and service contact strings, toggles music and sound
 * effects, redeems codes typed into a text field, and opens announcement windows. Init loads the
 * layout and a button style, copies the music and sound flags from Config into static fields, and
 * sets the contact strings. Window draws the controls and sends button presses to GUIEvent.
 * GUIEvent saves toggles through Config, checks redemption codes and passes them to netManager, or
 * opens other windows. Action closes the panel on a click outside rect 2, shows the text field
 * again after a delay, and drives netManager while the panel is open.
 */
using System;
using UnityEngine;

public class ExchangeGUI : IGUI
{
	private GuiData gData;

	private GUIResource guiRes;

	/// <summary>
	/// Static, so the flag outlives this instance; Init overwrites it from Config each time.
	/// </summary>
	public static bool isMuise = true;

	public static bool isSound;

	private string strNum;

	private static bool[] isClick;

	private GUIStyle settingButton;

	private string strPlayerId;

	private static string serivePhone = string.Empty;

	private static string seriveQQ = string.Empty;

	/// <summary>
	/// While false, the redemption text field is not drawn; Action sets it back after fTime
	/// seconds.
	/// </summary>
	private bool isText = true;

	private float fTime = 2f;

	public void Init()
	{
		this.gData = new GuiData();
		this.gData.isShow = false;
		this.gData.id = 0x106;
		this.guiRes = new GUIResource("ExchangeGUI", true, -1, -1);
		this.gData.x = (int)this.guiRes.ox;
		this.gData.y = (int)this.guiRes.oy;
		this.gData.width = this.guiRes.width;
		this.gData.height = this.guiRes.height;
		this.strNum = string.Empty;
		this.settingButton = new GUIStyle();
		this.settingButton.normal.background = (Texture2D)Resources.Load("UI/shezhianniu", typeof(Texture2D));
		this.settingButton.active.background = (Texture2D)Resources.Load("UI/shezhianniu", typeof(Texture2D));
		ExchangeGUI.isMuise = Config.GetIsMusic();
		ExchangeGUI.isSound = Config.GetIsSoundEffect();
		this.strPlayerId = DeviceInterface.GetDeviceID();
		ExchangeGUI.serivePhone = "4000000000";
		ExchangeGUI.seriveQQ = "100000001";
	}

	public void Open()
	{
		this.gData.isShow = true;
	}

	public void Close()
	{
		this.gData.isShow = false;
		this.gData = null;
		if (this.guiRes != null)
		{
			this.guiRes.Free();
			this.guiRes = null;
		}
		if (this.settingButton != null)
		{
			Resources.UnloadAsset(this.settingButton.normal.background);
			Resources.UnloadAsset(this.settingButton.active.background);
		}
	}

	public void Action()
	{
		// The countdown runs before the visibility check, so the delay started by a Return press
		// finishes even if the panel is hidden.
		if (!this.isText)
		{
			if (this.fTime > 0f)
			{
				this.fTime -= Time.deltaTime;
			}
			else
			{
				this.fTime = 2f;
				this.isText = true;
			}
		}
		if (this.gData == null || !this.gData.isShow)
		{
			return;
		}
		// A press outside rect 2, the first texture Window draws, counts as a close request while
		// focused, and the network update for this frame is skipped.
		if (this.gData.isFocus && Control.inputManager.GetMouseButtonDown(0) && !this.guiRes.rects[2].Contains(Control.inputManager.GetTruePosition()))
		{
			this.GUIEvent(1);
			return;
		}
		// The network manager's Update is driven from here only while the panel is shown and no
		// outside click fired.
		Control.netManager.Update();
	}

	public void Draw()
	{
		if (this.gData != null && this.gData.isShow)
		{
			GUI.BeginGroup(new Rect(this.gData.x, this.gData.y, (float)this.gData.width, (float)this.gData.height));
			this.Window(this.gData.id);
			GUI.EndGroup();
		}
	}

	private void Window(int windowId)
	{
		GUI.DrawTexture(this.guiRes.rects[2], this.guiRes.images[2]);
		GUI.DrawTexture(this.guiRes.rects[3], this.guiRes.images[3]);
		// The more-games and about buttons appear only for channel ID "104".
		if (DeviceInterface.GetChannelID() == "104")
		{
			if (GUI.Button(this.guiRes.rects[0x1a], string.Empty, CommonStyle.buttonStyle1))
			{
				this.GUIEvent(6);
				// Each button that raises an event returns at once, so no more controls are drawn
				// after the event.
				return;
			}
			GUI.Label(this.guiRes.rects[0x1b], "更多游戏", CommonText.str20middleStyles[0]);
			if (GUI.Button(this.guiRes.rects[0x18], string.Empty, CommonStyle.buttonStyle1))
			{
				this.GUIEvent(7);
				return;
			}
			GUI.Label(this.guiRes.rects[0x19], "关于", CommonText.str20middleStyles[0]);
		}
		if (GUI.Button(this.guiRes.rects[4], string.Empty, CommonStyle.buttonStyle1))
		{
			this.GUIEvent(2);
			return;
		}
		GUI.Label(this.guiRes.rects[11], "活动公告", CommonText.str20middleStyles[0]);
		GUI.Label(this.guiRes.rects[8], "设 置", CommonText.str30middleStyles[5]);
		GUI.Label(this.guiRes.rects[9], string.Format("玩家ID：{0}", this.strPlayerId), CommonText.str20leftStyles[0]);
		GUI.Label(this.guiRes.rects[5], "兑换码：", CommonText.str20leftStyles[0]);
		GUI.Label(this.guiRes.rects[6], string.Format("客服电话：{0}", ExchangeGUI.serivePhone), CommonText.str20leftStyles[0]);
		GUI.Label(this.guiRes.rects[7], string.Format("客服QQ：{0}", ExchangeGUI.seriveQQ), CommonText.str20leftStyles[0]);
		GUI.Label(this.guiRes.rects[10], "音乐", CommonText.str20leftStyles[0]);
		GUI.Label(this.guiRes.rects[0x13], "音效", CommonText.str20leftStyles[0]);
		GUI.DrawTexture(this.guiRes.rects[0xc], this.guiRes.images[0xc]);
		if (GUI.Button(this.guiRes.rects[0xd], "兑换", CommonStyle.buttonStyle5))
		{
			this.GUIEvent(3);
		}
		if (ExchangeGUI.isMuise)
		{
			GUI.DrawTexture(this.guiRes.rects[15], this.guiRes.images[15]);
		}
		else
		{
			GUI.DrawTexture(this.guiRes.rects[0x10], this.guiRes.images[0x10]);
		}
		if (ExchangeGUI.isSound)
		{
			GUI.DrawTexture(this.guiRes.rects[0x15], this.guiRes.images[0xf]);
		}
		else
		{
			GUI.DrawTexture(this.guiRes.rects[0x14], this.guiRes.images[0x10]);
		}
		// Invisible buttons over the toggle images: rect 0x14 toggles sound (event 5) and rect
		// 0x10 toggles music (event 4).
		if (GUI.Button(this.guiRes.rects[0x14], string.Empty, GUIStyle.none))
		{
			this.GUIEvent(5);
		}
		if (GUI.Button(this.guiRes.rects[0x10], string.Empty, GUIStyle.none))
		{
			this.GUIEvent(4);
		}
		if (this.isText)
		{
			// The text field is capped at 12 characters (0xc) and is skipped while isText is
			// false.
			this.strNum = GUI.TextField(this.guiRes.rects[0x12], this.strNum, 0xc, CommonText.str28middleStyles[0]);
		}
		// Return arriving as a used event hides the field until Action's countdown ends and
		// submits the code, as the redeem button does.
		if (Event.current.keyCode == KeyCode.Return && Event.current.type == EventType.used)
		{
			this.isText = false;
			this.GUIEvent(3);
		}
	}

	public int CurrentClickButton()
	{
		return -1;
	}

	public void DrawHintBox(Rect targetposition, bool showme, HintType type)
	{
	}

	public GuiData GetGUIData()
	{
		return this.gData;
	}

	public void GUIEvent(int eventType)
	{
		Control.guiManager.currentGUIStatusType = eventType;
		if (!this.gData.isFocus || !Control.inputManager.IsEnable)
		{
			return;
		}
		if (!Control.guideManager.CanTriggerUiEvent())
		{
			return;
		}
		if (eventType < 0x65)
		{
			Control.audioManager.PlayUISound("ui/anjian", false);
		}
		Control.guiManager.CloseGUI(4);
		switch (eventType)
		{
		case 1:
			Control.guiManager.CloseGUI();
			return;
		case 2:
			Control.guiManager.OpenGUI(new AnnoumcementGUI(0));
			return;
		case 3:
			// An empty code and a full package each show a tip instead; only a non-empty code with
			// package space goes to netManager.Exchange.
			if (this.strNum == null || this.strNum == string.Empty)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "输入内容不能为空"));
			}
			else if (Control.packageManager.IsFull)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "背包空闲位置不足!"));
			}
			else
			{
				Control.netManager.Exchange(this.strNum);
			}
			return;
		case 4:
			// Each toggle flips its static flag and saves it through Config immediately.
			ExchangeGUI.isMuise = !ExchangeGUI.isMuise;
			Config.SetIsMusic(ExchangeGUI.isMuise);
			return;
		case 5:
			ExchangeGUI.isSound = !ExchangeGUI.isSound;
			Config.SetIsSoundEffect(ExchangeGUI.isSound);
			return;
		case 6:
			DeviceInterface.MoreGames();
			return;
		case 7:
			Control.guiManager.OpenGUI(new AnnoumcementGUI(1));
			return;
		default:
			return;
		}
	}

	public void SetFoucs(bool ok)
	{
		this.gData.isFocus = ok;
	}
}
