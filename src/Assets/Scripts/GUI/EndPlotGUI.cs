/*
 * Ending sequence that scrolls a fixed block of story text upward over a background image, waits,
 * and then returns to the main scene. Action moves the text at a constant speed each frame until
 * it reaches its target y. It then counts down ftime and raises event 0x66. GUIEvent handles that
 * event by closing every GUI and loading MainIntoGUI.MAIN_SCENE.
 */
using System;
using UnityEngine;

public class EndPlotGUI : IGUI
{
	private GuiData gData;

	private GUIResource guiRes;

	private readonly float fTotlTime = 8f;

	private float ftime = 3.5f;

	private float moveY;

	private float fspeed;

	private Texture2D bgImage;

	private string strContent;

	public void Init()
	{
		this.gData = new GuiData();
		this.gData.isShow = false;
		this.gData.id = 0x105;
		this.guiRes = new GUIResource("EndPlotGUI", true, -1, -1);
		this.gData.x = (int)this.guiRes.ox;
		this.gData.y = (int)this.guiRes.oy;
		this.gData.width = this.guiRes.width;
		this.gData.height = this.guiRes.height;
		// The text starts at a y equal to rect 9's height and must reach rect 9's y in fTotlTime
		// seconds: a height of 600 and a y of 100 give a speed of (600 - 100) / 8 = 62.5 units per
		// second.
		this.moveY = (float)this.guiRes.rects[9].height;
		this.fspeed = (this.moveY - this.guiRes.rects[9].y) / this.fTotlTime;
		this.bgImage = (Texture2D)Resources.Load("UI/UI_JQ_1_0055", typeof(Texture2D));
		this.strContent = "神玉既被追回\n\n人界虽仍有散落的妖魔为祸，但已无法主导大局，天下略定！\n\n方此刻，凡人崛起！\n\n英杰辈出，乱世争雄，演绎出一个精彩绝伦的三国故事！";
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
		// The last step can move the text slightly past the target; only "still above the target"
		// is checked.
		if (this.moveY > this.guiRes.rects[9].y)
		{
			this.moveY -= Time.deltaTime * this.fspeed;
		}
		else
		{
			this.ftime -= Time.deltaTime;
			if (this.ftime < 0f)
			{
				this.GUIEvent(0x66);
				// Pushing ftime far above zero after firing keeps the event from repeating on the
				// next frames.
				this.ftime = 100f;
			}
		}
	}

	public void Draw()
	{
		if (this.gData != null && this.gData.isShow)
		{
			Graphics.DrawBGImage();
			GUI.BeginGroup(new Rect(this.gData.x, this.gData.y, (float)this.gData.width, (float)this.gData.height));
			this.Window(this.gData.id);
			GUI.EndGroup();
		}
	}

	private void Window(int windowId)
	{
		GUI.DrawTexture(this.guiRes.rects[1], this.bgImage);
		// The text rect's y is the moving value, while its width and height stay fixed at rect 9's
		// size.
		Graphics.DrawStrokeTxt(new Rect(0f * Utils.scaleX, this.moveY, (float)this.guiRes.rects[9].width, (float)this.guiRes.rects[9].height), this.strContent, CommonText.str30middleStyles[9], CommonText.str30middleStyles[0]);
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
		// Only 0x66 is acted on; every other event stops after the shared checks and the
		// CloseGUI(4) call.
		if (eventType != 0x66)
		{
			return;
		}
		Control.guiManager.CloseAllGUI();
		Control.sceneManager.LoginScene(MainIntoGUI.MAIN_SCENE);
	}

	public void SetFoucs(bool ok)
	{
		this.gData.isFocus = ok;
	}
}

public class PlotStory
{
	public string content;

	public Texture2D icon;

	public Color color;

	public bool isPicShow;
}
