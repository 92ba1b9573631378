/*
 * Daily login reward panel with five cards, each showing a day label, reward text and an icon from
 * the login data that SuccessGUI prepares. Init asks SuccessGUI to refresh its award info and
 * copies its list. It also builds the card rectangles and reads the login day and claim flag from
 * PlayerPrefs. These values are not read again while the panel stays open. Window decides for each
 * card whether it is claimed, claimable or not yet available. A claim raises event 5, which grants
 * the reward through SuccessGUI and then closes the panel as event 1 does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DayLoginGUI : IGUI
{
	private const int MAX_DAY_COUNT = 5;

	private GuiData gData;

	private GUIResource guiRes;

	private List<EveryLoginData> loginData;

	private EveryLoginData curLoginData;

	private Rect[] cardRect;

	private int dayLogin;

	private int loginIsGet;

	public void Init()
	{
		this.gData = new GuiData();
		this.gData.isShow = false;
		this.gData.id = 0xfd;
		this.guiRes = new GUIResource("DayLoginGUI", true, -1, -1);
		this.gData.width = this.guiRes.width;
		this.gData.height = this.guiRes.height;
		SuccessGUI.GetCurrentAwardInfo();
		this.loginData = SuccessGUI.loginsData;
		this.cardRect = new Rect[5];
		// Every card starts from the same base rect and is shifted right by one pitch per index,
		// where the pitch is the width of resource rect 0x3a: card 3 sits at base x + 3 * pitch.
		for (int i = 0; i < this.cardRect.Length; i++)
		{
			this.cardRect[i] = this.guiRes.rects[0x12];
			this.cardRect[i].x += (float)this.guiRes.rects[0x3a].width * (float)i;
		}
		// PlayerPrefs.GetInt returns 0 for a missing key; with DayLogin at 0 every card falls into
		// the not-yet-available branch.
		this.dayLogin = PlayerPrefs.GetInt("DayLogin");
		this.loginIsGet = PlayerPrefs.GetInt("LoginIsGet");
		this.curLoginData = SuccessGUI.curLoginData;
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
	}

	public void Action()
	{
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
		// Apart from this check, the loop reads loginData[i] for every card index, so the list
		// must hold at least five entries.
		if (this.loginData == null || this.loginData.Count < 1)
		{
			return;
		}
		GUI.DrawTexture(this.guiRes.rects[0xe], this.guiRes.images[0xe]);
		GUI.DrawTexture(this.guiRes.rects[4], this.guiRes.images[4]);
		GUI.DrawTexture(this.guiRes.rects[5], this.guiRes.images[5]);
		for (int i = 0; i < this.cardRect.Length; i++)
		{
			// Claimed branch. With dayLogin 3, cards 0 and 1 are claimed, and card 2 is claimed
			// only if LoginIsGet is not -1. When dayLogin is above five, cards 0 to 3 are always
			// claimed and card 4 is claimed unless LoginIsGet is -1.
			if ((i < this.dayLogin - 1 && (this.dayLogin <= this.cardRect.Length || i < this.cardRect.Length - 1)) || ((i == this.dayLogin - 1 || this.dayLogin > this.cardRect.Length) && this.loginIsGet != -1))
			{
				GUI.DrawTexture(this.cardRect[i], this.guiRes.images[0x12]);
				GUI.Button(new Rect(this.guiRes.rects[0x13].x + (float)this.guiRes.rects[0x3a].width * (float)i, this.guiRes.rects[0x13].y, this.guiRes.rects[0x13].width, this.guiRes.rects[0x13].height), "已领取", CommonStyle.buttonGrayStyle);
			}
			else if ((i == this.dayLogin - 1 && this.loginIsGet == -1) || this.dayLogin > this.cardRect.Length)
			{
				GUI.DrawTexture(this.cardRect[i], this.guiRes.images[0x16]);
				if (GUI.Button(new Rect(this.guiRes.rects[0x13].x + (float)this.guiRes.rects[0x3a].width * (float)i, this.guiRes.rects[0x13].y, this.guiRes.rects[0x13].width, this.guiRes.rects[0x13].height), "领取", CommonStyle.buttonStyle5))
				{
					this.GUIEvent(5);
					// Returns right after the claim because GUIEvent has just closed the window,
					// so nothing more is drawn this frame.
					return;
				}
			}
			else
			{
				// Days not yet reached get a gray button that only shows a tip when pressed.
				GUI.DrawTexture(this.cardRect[i], this.guiRes.images[0x16]);
				if (GUI.Button(new Rect(this.guiRes.rects[0x13].x + (float)this.guiRes.rects[0x3a].width * (float)i, this.guiRes.rects[0x13].y, this.guiRes.rects[0x13].width, this.guiRes.rects[0x13].height), "领取", CommonStyle.buttonGrayStyle))
				{
					Control.guiManager.OpenGUI(new TipsInfoGUI(1, 1, "还没到时间呢"));
				}
			}
			// From day five onward the last card shows the actual login day instead of 5, so that
			// card stands for every later day.
			if (this.dayLogin >= this.cardRect.Length && i == this.cardRect.Length - 1)
			{
				GUI.Label(new Rect(this.guiRes.rects[0x15].x + (float)this.guiRes.rects[0x3a].width * (float)i, this.guiRes.rects[0x15].y, this.guiRes.rects[0x15].width, this.guiRes.rects[0x15].height), string.Format("第{0}天", this.dayLogin), CommonText.str24middleStyles[9]);
				GUI.Label(new Rect(this.guiRes.rects[0x18].x + (float)this.guiRes.rects[0x3a].width * (float)i, this.guiRes.rects[0x18].y, this.guiRes.rects[0x18].width, this.guiRes.rects[0x18].height), this.loginData[i].strContent, CommonText.str24middleStyles[0]);
			}
			else
			{
				GUI.Label(new Rect(this.guiRes.rects[0x15].x + (float)this.guiRes.rects[0x3a].width * (float)i, this.guiRes.rects[0x15].y, this.guiRes.rects[0x15].width, this.guiRes.rects[0x15].height), string.Format("第{0}天", i + 1), CommonText.str24middleStyles[9]);
				GUI.Label(new Rect(this.guiRes.rects[0x18].x + (float)this.guiRes.rects[0x3a].width * (float)i, this.guiRes.rects[0x18].y, this.guiRes.rects[0x18].width, this.guiRes.rects[0x18].height), this.loginData[i].strContent, CommonText.str24middleStyles[0]);
			}
			GUI.DrawTexture(new Rect(this.guiRes.rects[0x17].x + (float)this.guiRes.rects[0x3a].width * (float)i, this.guiRes.rects[0x17].y, this.guiRes.rects[0x17].width, this.guiRes.rects[0x17].height), this.loginData[i].icon);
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
		// Event codes below 0x65 play the click sound; higher codes are silent.
		if (eventType < 0x65)
		{
			Control.audioManager.PlayUISound("ui/anjian", false);
		}
		// CloseGUI(4) runs for every event that passes the checks, including the ones the switch
		// ignores.
		Control.guiManager.CloseGUI(4);
		switch (eventType)
		{
		case 1:
			Control.guiManager.CloseGUI();
			// After closing, FightReadyGUI opens only when no UI guide applies to the current
			// scene and PlayerManager.IsInFuben is set.
			if (!Control.guideManager.CheckUiGuide(SceneManager.sceneData.iSceneID) && PlayerManager.IsInFuben)
			{
				Control.guiManager.OpenGUI(new FightReadyGUI(1f, -1, null, null));
			}
			break;
		case 5:
			// Grants the reward for the stored login day, then jumps to case 1 to close.
			new SuccessGUI().GainLoginAward(this.dayLogin);
			goto case 1;
		default:
			return;
		}
	}

	public void SetFoucs(bool ok)
	{
		this.gData.isFocus = ok;
	}
}
