/*
 * Shows a popup holding either the activity announcement (index 0) or a fixed about page (index
 * 1), laid out from the GUIResource named in Init. LoadActivityData fills the static activity from
 * a data file and has to run before Init, which sizes the scroll range from that text. Action
 * feeds the slider offset that DrawActivty uses to shift the text, and a press outside rects[2]
 * closes the window through GUIEvent. Close nulls gData and guiRes, so Draw and Action check gData
 * first.
 */
using UnityEngine;

public class AnnoumcementGUI : IGUI
{
	GuiData gData;
	GUIResource guiRes;
	/// <summary>
	/// Static, so the announcement loaded by LoadActivityData is shared by every instance of this
	/// window.
	/// </summary>
	private static Activity activity;
	private SliderControl sliderControl;
	private float sliderY;
	private float sideWidth;
	private int curIndex;
	private string content;

	public AnnoumcementGUI (int index = 0)
	{
		curIndex = index;
	}

	public void Init()
	{		
		gData = new GuiData ();
		gData.isShow = false;
		gData.id = 252;
			
		guiRes = new GUIResource ("AnnoumcementGUI");			
		gData.x = (int)guiRes.ox;
		gData.y = (int)guiRes.oy;
		gData.width = guiRes.width;
		gData.height = guiRes.height;
		// rects[9] is relative to the window group, so the window origin is added to give the
		// slider its screen position.
		sliderControl = new SliderControl (new Rect (guiRes.rects [9].x + gData.x, guiRes.rects [9].y + gData.y, guiRes.rects [9].width, guiRes.rects [9].height), Control.inputManager, null);
		sliderY = 0;
		// The scroll range given to the slider is the announcement's character count, or 0 when
		// nothing was loaded; e.g. a 300-character text gives 300.
		sideWidth = (activity != null && activity.strContent != null) ? activity.strContent.Length : 0;
		if (curIndex == 1) {
			// Only index 1 builds this text; with index 0 content stays null and DrawAbout is not
			// reached.
			content = string.Format ("中文名称：追妖记\n\n应用类型：动作冒险\n\n公司名称：示例游戏工作室\n\n客服电话：4000000000\n\n版本号：{0}\n\n免责声明：\n\n本游戏版权归示例游戏工作室所有，游戏中的文字、图片等内容均为游戏版权所有者的个人态度或立场，示例发行平台对此不承担任何法律责任。", "v1.0.0");
		}
	}

	public void Open()
	{
		gData.isShow = true;
	}

	public static void LoadActivityData()
	{
		FileIO fio = new FileIO ("d", "ti_huodonggonggao.dat", true);
		if (fio.CheckFile ())
		{
			try
			{
				// The file holds a short count, then an int id and a string per record; each
				// record replaces activity, so only the last one read remains. A count of 0 or a
				// missing file leaves activity as it was.
				int totalCount = fio.GetShort ();
				for(int i=0; i<totalCount; i++){
					activity = new Activity();
					activity.id = fio.GetInt();
					activity.strContent = fio.GetString();
				}
			}
			catch (System.Exception ex)
			{
				// A read error is logged and any activity built before it is kept.
				Debuger.LogError (ex.ToString ());
			}
		}
	}

	public void Close()
	{
		gData.isShow = false;
		gData = null;
		if (guiRes != null) {
			guiRes.Free ();
			guiRes = null;
		}
	}
	
	public void Action()
	{
		if (sliderControl != null) {
			sliderY = sliderControl.SliderUpDown (sideWidth, 0.0f);
		}

		if (gData != null && gData.isFocus && Control.inputManager.GetMouseButtonDown (0)) {

			// A press anywhere outside the panel rect closes the window; presses inside it are
			// left to the slider.
			if (!guiRes.rects[2].Contains(Control.inputManager.GetTruePosition()))
			{
				GUIEvent(1);
				return;
			}
		}


	}
	
	public void Draw()
	{
		if (gData != null && gData.isShow) {
			GUI.BeginGroup(new Rect (gData.x, gData.y, gData.width, gData.height));
			Window(gData.id);
			GUI.EndGroup();
		}
	}
	
	void Window(int windowId)
	{
		if(curIndex == 0){
			DrawActivty();
		}else if(curIndex ==1){
			DrawAbout();
		}
	}

	void DrawAbout(){
		GUI.DrawTexture (guiRes.rects [2], guiRes.images [2]);
		GUI.DrawTexture(guiRes.rects[3],guiRes.images[3]);
		GUI.Label (guiRes.rects [8], "关于", CommonText.str30middleStyles [5]);
		GUI.Label (guiRes.rects [9], content, CommonText.str16leftStyles [0]);
	}

	void DrawActivty(){
		// Nothing is drawn, not even the background, until an announcement has been loaded.
		if(activity==null)return ;
		GUI.DrawTexture (guiRes.rects [2], guiRes.images [2]);
		GUI.DrawTexture(guiRes.rects[3],guiRes.images[3]);
		GUI.Label (guiRes.rects [8], "活动公告", CommonText.str30middleStyles [5]);
		GUI.BeginGroup(guiRes.rects[9]);
		// The inner group is shifted by sliderY inside the clipped rects[9] group, which scrolls
		// the text; parts moved outside are clipped.
		GUI.BeginGroup(new Rect(0,sliderY,guiRes.rects[9].width,guiRes.rects[9].height));
		GUI.Label(new Rect(0,0,guiRes.rects[9].width,guiRes.rects[9].height), activity.strContent, CommonText.str20upperleftStyles[5]);
		GUI.EndGroup();
		GUI.EndGroup();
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
		return gData;
	}
	
	public void GUIEvent(int eventType)
	{
		Control.guiManager.currentGUIStatusType = eventType;
		// currentGUIStatusType is recorded before the focus, input and guide checks, so it changes
		// even when the event is then ignored.
		if (!gData.isFocus || !Control.inputManager.IsEnable)
			return;
		if(!Control.guideManager.CanTriggerUiEvent())
			return;
		// Event numbers below 101 play the click sound.
		if (eventType < 101) {
			Control.audioManager.PlayUISound ("ui/anjian");
		}
		// GUI 4 is closed before any event is handled.
		Control.guiManager.CloseGUI (4);
		switch (eventType)
		{
			case 1:
			{
				Control.guiManager.CloseGUI();
				break;
			}

		}
	}
	
	public void SetFoucs(bool ok)
	{
		gData.isFocus = ok;
		if (sliderControl != null) {
			sliderControl.SetFoucs (ok);
		}
	}
	
}

public class Activity
{
	public int id;
	public string strContent;
}
