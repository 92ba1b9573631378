/*
 * Shows a pause menu during a fight, centred on the screen, with continue, restart, store and
 * leave-dungeon buttons. Draw renders the background, the panel and the buttons. Each click goes
 * to GUIEvent, which does nothing unless the menu has focus.
 */
using System;
using UnityEngine;

enum pauseUI
{
    mainPanel = 2,
    /// <summary>
    /// Indices into guiRes.rects and guiRes.images; the enum order has no link to drawing order.
    /// </summary>
    panelBackground = 11, //背景
    button_fightContinue = 3, //继续战斗
    button_fightRestart = 4,  //重新开始
	button_exitFuben = 5, //离开副本
	
	button_store = 6//商城
}

enum pauseEvent
{
    button_fightRestart = 1,  //重新开始
    button_close = 2,      //关闭按钮
    button_store = 3, //商城
    button_exitFuben = 4 //离开副本
}


public class PauseGUI:IGUI
{
	private GuiData gdata;
	private GUIResource guiRes;
	
	public PauseGUI()
	{
		LoadConfig();
	}
	
	#region IGUI



	void LoadConfig()
	{
	}

	/// <summary>
	/// 初始化
	/// </summary>
	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = 3;  //GUI id 
		guiRes = new GUIResource("PauseGUI", true, -1, -1);
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		// Centres the window, for example a 1280-wide screen and a 400-wide window give x = 640 -
		// 200 = 440.
		gdata.x = (int)(Screen.width * 0.5f - gdata.width * 0.5f);
		gdata.y = (int)(Screen.height * 0.5f - gdata.height * 0.5f);
	}

	/// <summary>
	/// 打开界面
	/// </summary>
	public void Open()
	{
		gdata.isShow = true;
	}
	
	
	/// <summary>
	/// 关闭界面
	/// </summary>
	public void Close()
	{
		// With gdata null, Draw skips drawing.
		gdata = null;
		if(guiRes != null)
		{
			guiRes.Free();
			guiRes = null;	
		}
	
	}

	
	
	/// <summary>
	/// 时间处理
	/// </summary>
	public void Action()
	{
	}
	/// <summary>
	/// 绘制界面
	/// </summary>
	public void Draw()
	{
		if(gdata != null && gdata.isShow)
		{
			GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));	
			Window(gdata.id);
			GUI.EndGroup();
		}
	}
	
	void Window (int windowID)
	{
		// The background is drawn before the main panel, so the panel appears on top in IMGUI.
		GUI.DrawTexture(guiRes.rects[(int)pauseUI.panelBackground],guiRes.images[(int)pauseUI.panelBackground]);
		GUI.DrawTexture(guiRes.rects[(int)pauseUI.mainPanel],guiRes.images[(int)pauseUI.mainPanel]);
		
		if(GUI.Button(guiRes.rects[(int)pauseUI.button_fightContinue], "继续战斗", CommonStyle.buttonStyle4))
		{
			GUIEvent((int)pauseEvent.button_close);
			return ;
		}
		if(GUI.Button(guiRes.rects[(int)pauseUI.button_fightRestart], "重新开始", CommonStyle.buttonStyle4))
		{
			GUIEvent((int)pauseEvent.button_fightRestart);
			return ;
		}
		if(GUI.Button(guiRes.rects[(int)pauseUI.button_store], "商    城", CommonStyle.buttonStyle2))
		{
			GUIEvent((int)pauseEvent.button_store);
			return ;
		}
		if(GUI.Button(guiRes.rects[(int)pauseUI.button_exitFuben], "离开副本", CommonStyle.buttonStyle4))
		{
			GUIEvent((int)pauseEvent.button_exitFuben);
			return ;
		}
	}
	
	
	public void DrawHintBox(Rect targetposition, bool showme, HintType type)
	{
	}
	
	/// <summary>
	/// GUIData
	/// </summary>
	/// <returns>GUIData</returns>
	public GuiData GetGUIData()
	{
		return gdata;
	}



	public int CurrentClickButton()
	{
		return -1;
	}
	
	public void GUIEvent(int eventType)
	{
		Control.guiManager.currentGUIStatusType = eventType;
		if(!gdata.isFocus)
		{
			return;
		}
		Control.audioManager.PlayUISound("ui/anjian", false);
		if(eventType == (int)pauseEvent.button_fightRestart)
        {
            // When the scene's iBigType is 3, the confirmation text shows the gold cost from
            // LimitPromoteGUI.CurLimiFight; otherwise it shows a fixed stamina cost. Both prompts
            // use FubenResetQuestion.
            if (SceneManager.sceneData.iBigType == 3)
            {
                QuestionGUI quest = new QuestionGUI(string.Format("重新开始副本需消耗15体力和{0}金币，是否继续？", LimitPromoteGUI.CurLimiFight.iGold), new FubenResetQuestion(), null);
                Control.guiManager.OpenGUI(quest);
            }
            else
            {
                //弹出提示框框 判定重置之后是否能够再次进入副本
                QuestionGUI quest = new QuestionGUI(string.Format("重新开始需要消耗 <color={0}>10</color> 体力是否继续？", Utils.ColorToHex(CommonText.textColors[5])), new FubenResetQuestion(),null);                
                Control.guiManager.OpenGUI(quest);
            }
		}
		else if(eventType == (int)pauseEvent.button_close)
		{
			Control.guiManager.CloseGUI();
		}
        else if (eventType == (int)pauseEvent.button_store)
        {
            Control.guiManager.OpenGUI(new StoreGUI());
        }
        else if (eventType == (int)pauseEvent.button_exitFuben)
        {
            // The menu is closed by its own id before the scene leaves the dungeon.
            Control.guiManager.CloseGUI(gdata.id);
            Control.sceneManager.ExistFuben();
        }
	}
	
	/// <summary>
	/// 设置焦点
	/// </summary>
	/// <param name="ok">焦点状态</param>
	public void SetFoucs(bool ok)
	{
		gdata.isFocus = ok;
	}	
	
	
}
#endregion
