/*
 * Fight failure screen together with the loader for the failure table. LoadData reads records from
 * ti_fightfail.dat into the static fail list and reports a read error through its ref argument.
 * The window draws a fixed failure message. While the window is focused, Action counts down
 * isTimeToTrun and then raises event 0x65. GUIEvent handles that event by opening a pay gift bag
 * offer for the current scene or StrengthenAllGUI, and then closes this window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FightFailGUI : IGUI
{
	private const int MAX_COUNT = 4;

	private GuiData gData;

	private GUIResource guiRes;

	public static List<FailData> fail;

	/// <summary>
	/// Seconds until the automatic follow-up; Action sets it to 0 after firing, which ends the
	/// countdown.
	/// </summary>
	public float isTimeToTrun = 2f;

	public void Init()
	{
		this.gData = new GuiData();
		this.gData.isShow = false;
		this.gData.id = 0x103;
		this.guiRes = new GUIResource("FightFailGUI", true, -1, -1);
		this.gData.x = (int)this.guiRes.ox;
		this.gData.y = (int)this.guiRes.oy;
		this.gData.width = this.guiRes.width;
		this.gData.height = this.guiRes.height;
	}

	public static void LoadData(ref string finish)
	{
		// The list is replaced before the file check, so a missing file leaves an empty list and
		// finish unchanged.
		FightFailGUI.fail = new List<FailData>();
		FileIO fileIO = new FileIO("d", "ti_fightfail.dat", true);
		if (!fileIO.CheckFile())
		{
			return;
		}
		try
		{
			// Record layout, in order: a short count, then for each record an int id, a byte type,
			// two int resource ids mapped through Resource.GetResName, four strings, and two int
			// link UI ids.
			int num = (int)fileIO.GetShort();
			for (int i = 0; i < num; i++)
			{
				FailData failData = new FailData();
				failData.id = fileIO.GetInt();
				failData.type = (EFailType)fileIO.GetByte();
				failData.strIcon = Resource.GetResName(fileIO.GetInt());
				failData.fuben_strIcon = Resource.GetResName(fileIO.GetInt());
				failData.strName = fileIO.GetString();
				failData.fuben_StrName = fileIO.GetString();
				failData.content = fileIO.GetString();
				failData.fuben_Content = fileIO.GetString();
				failData.link_ui = fileIO.GetInt();
				failData.fuben_linkUI = fileIO.GetInt();
				if (!FightFailGUI.fail.Contains(failData))
				{
					FightFailGUI.fail.Add(failData);
				}
			}
		}
		catch (Exception e)
		{
			// A read failure keeps the records read so far and sets finish to an error message for
			// the caller.
			Debuger.LogError(e.ToString());
			finish = "读取ti_fightfail时出错";
		}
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
		// The countdown runs only while the window is shown and focused, so a window on top pauses
		// it.
		if (this.gData != null && this.gData.isShow && this.gData.isFocus && this.isTimeToTrun > 0f)
		{
			this.isTimeToTrun -= Time.deltaTime;
			if (this.isTimeToTrun <= 0f)
			{
				this.GUIEvent(0x65);
				// Zeroing here ends the countdown even when GUIEvent ignored the event because
				// input was disabled or a guide blocked it.
				this.isTimeToTrun = 0f;
			}
		}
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
		GUI.DrawTexture(this.guiRes.rects[4], this.guiRes.images[4]);
		Graphics.DrawStrokeTxt(this.guiRes.rects[11], "通关失败", CommonText.str50middleStyles[8], CommonText.str50middleStyles[10]);
		GUI.Label(this.guiRes.rects[15], "十分可惜，您已被怪物虐杀，建议强化战力", CommonText.str28middleStyles[0]);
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
		if (eventType != 1)
		{
			if (eventType != 0x65)
			{
				return;
			}
			this.isTimeToTrun = 10f;
			// Packs the scene ID into the high 32 bits and 3 into the low bits: scene 12 gives (12
			// << 32) + 3 = 51539607555.
			long key = ((long)SceneManager.sceneData.iSceneID << 32) + 3L;
			if (MainIntoGUI.payscene.ContainsKey(key))
			{
				PayScene sceneData = MainIntoGUI.payscene[key];
				// A result of -1 falls back to the strengthen screen, the same as a scene that has
				// no entry.
				int num = PayScene.CalculatePay(sceneData, false);
				if (num != -1)
				{
					// During a guide story the offer is stored in GuideManager.toOpenGUI instead
					// of being opened now.
					if (!GuideManager.isDoingStroy)
					{
						Control.guiManager.OpenGUI(new PayGiftBagGUI("通关失败", num, false, 0, 4));
					}
					else
					{
						GuideManager.toOpenGUI = new PayGiftBagGUI("通关失败", num, false, 0, 4);
					}
				}
				else
				{
					Control.guiManager.OpenGUI(new StrengthenAllGUI());
				}
			}
			else
			{
				Control.guiManager.OpenGUI(new StrengthenAllGUI());
			}
			// This window closes itself by ID after the follow-up window has been opened or
			// stored.
			Control.guiManager.CloseGUI(this.gData.id);
			return;
		}
		else
		{
			Control.guiManager.CloseGUI();
		}
	}

	public void SetFoucs(bool ok)
	{
		this.gData.isFocus = ok;
	}
}

/// <summary>
/// One record from ti_fightfail.dat. Each display field has a fuben_ counterpart filled from the
/// same record, and LoadData does not set the Texture2D fields.
/// </summary>
public class FailData
{
	public int id;

	public string strIcon;

	public Texture2D icon;

	public string strName;

	public string content;

	public int link_ui;

	public string fuben_strIcon;

	public Texture2D fuben_Icon;

	public string fuben_StrName;

	public string fuben_Content;

	public int fuben_linkUI;

	public EFailType type;
}
