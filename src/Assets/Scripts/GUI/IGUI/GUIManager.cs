/*
 * Keeps a stack of open windows in a linked list whose last node is the focused top, and defers
 * every open and close through two queues that Update drains. Each frame Update handles at most
 * one queued close and then at most one queued open. It refocuses the new top, switches the
 * dungeon pause and the camera culling mask, and runs every window's Action. OnGUI draws the stack
 * from bottom to top, with input enabled only on the top window. Windows with id 4 bypass the
 * stack and go into a separate tips list that slides and scales them, and drawZhanLiChangeGUI is
 * ticked, drawn and closed together with that list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GUIManager : MonoBehaviour {
	
	/// <summary>
	/// Counter behind GetGUID; each window pushed onto the stack takes the next value as its guid.
	/// </summary>
	private int guidCount=0;
	/// <summary>
	/// Number of stacked windows at least guiWidth by guiHeight; OpenGUI2 raises it and Update
	/// lowers it with the same size test.
	/// </summary>
	int full_screen_count=0;
	/// <summary>
	/// The window stack: First is the bottom, Last is the top and the only window given focus and
	/// input.
	/// </summary>
	private LinkedList<IGUI> common_windows = new LinkedList<IGUI>();
	/// <summary>
	/// currentGUIType and currentEventType hold a filter that SetFilterEvent could not apply
	/// because its window was not open yet; SetFilterData applies it later.
	/// </summary>
	public int currentGUIType = -1;
	public int currentEventType = -1;
	/// <summary>
	/// Read once by GetCurrentGUIActionType, which resets it to -1.
	/// </summary>
	public int currentGUIStatusType = -1;
	public int currentGUIFilterEventType = -1;
	/// <summary>
	/// Id 4 windows kept off the stack; they are drawn after the stack, oldest first, and closed
	/// immediately rather than through close_queue.
	/// </summary>
	LinkedList<IGUI> tipsInfoGUIs = new LinkedList<IGUI>();
	public bool isNeedCheckGuide = false;//是否需要引导
	public bool isNeedCheckGuide2 = false;//是否需要引导
	private int guiParm;
	/// <summary>
	/// Filled by OpenGUI and the CloseGUI overloads and drained one entry per frame in Update,
	/// closes before opens.
	/// </summary>
	Queue<IGUI> open_queue = new Queue<IGUI>();
	Queue<IGUI> close_queue = new Queue<IGUI>();
	public bool maskFlag=true;
	public static float ox;
	public static float oy;
	/// <summary>
	/// guiWidth and guiHeight are the size threshold for counting a window as full screen.
	/// </summary>
	public static float guiWidth;
	public static float guiHeight;
	public static bool is43Screen;
	public static float scaleUIX;
	public static float scaleUIY;
	
	public IGUI drawZhanLiChangeGUI=null;
	
	public void SetControlObject(Control control)
	{
		this.control = control;
	}
	private Control control;
	
	public bool isGamePause = false;
	
	void Awake ()
	{
		// Keeps the manager and its window stack alive across scene loads.
		DontDestroyOnLoad(this);
		AddCommonGUI();
	    GUI.enabled = false;
	}
	
	void Update ()
	{
		// Only one close is handled per frame, so CloseAllGUI with three open windows takes three
		// frames to empty the stack.
		if(close_queue.Count>0)
		{
			IGUI gui=close_queue.Dequeue();
		    SceneManager.isTouchGUIButton = true;
			LinkedListNode<IGUI> node = common_windows.First;
			while(node!=null)
			{
				if(node.Value==gui)
				{
					// Same size test as in OpenGUI2, so full_screen_count stays paired with the
					// opens; the casts truncate, e.g. a guiWidth of 1280.6 compares against 1280.
					if(gui.GetGUIData().width>=(int)guiWidth && gui.GetGUIData().height >=(int)guiHeight)
					{
						full_screen_count--;
					}
					node.Value.Close();
					break;
				}else{
					node = node.Next;
				}
			}
			// If the dequeued window is not on the stack, nothing is removed, but the top is still
			// refocused and the rest of this block still runs.
			if(node!=null) common_windows.Remove(node);//从链表中删除
			if(common_windows.Last!=null) common_windows.Last.Value.SetFoucs(true);
			// Inside a dungeon the game is unpaused only when this manager set the pause and no
			// window is left.
			if(PlayerManager.IsInFuben)//副本暂停游戏
			{
				IGUI gui1 = GetCurrentGUI();
				if(isGamePause && gui1 == null)
				{
					Control.Pause = false;
					isGamePause = false;
				}
			}
			UpdateCamera();
			CheckGuide();
			
			UsePropsGUI.Instance.CheckTheNexGuidEquip();
		}
		// Init is called here rather than in OpenGUI, so a queued window is initialised only when
		// its turn comes.
		if(open_queue.Count > 0)
		{
			IGUI gui=open_queue.Dequeue();
			if(gui!=null)
			{
				gui.Init();
				OpenGUI2(gui,common_windows);	
			}
		}
		// Every stacked window runs Action each frame whether or not it has focus.
		DoAction();
		//检测道具获得界面恢复
		GetPropsTipsGUI.Instance.Action();
		UsePropsGUI.Instance.Action();
		SpecialGUIAciton();
	}
		
	private void OnGUI ()
	{
		
		bool enabled1 = GUI.enabled;
	    // && binds tighter than ||, so Repaint events always get GUI enabled; other events get
	    // input only with fewer than two touches, an empty stack and the input manager enabled, so
	    // the base UI drawn below takes no input while any window is open.
	    GUI.enabled = (Input.touchCount < 2) && (common_windows.Count == 0) && Control.inputManager.IsEnable || Event.current.type == EventType.Repaint;
		if(control) 
		control.DrawUI();
		if(Control.guideManager != null)
		Control.guideManager.DrawMarskWindow();
		if(Control.iGameStatus == Control.STATUS_GAMELOOP)
			Control.fightGUI.Draw();
		// The stack is drawn over the base UI, and the props and special windows after it end up
		// on top.
		Show();
		
		//绘制获得道具界面
		GetPropsTipsGUI.Instance.Draw();
		UsePropsGUI.Instance.Draw();
		SpecialGUIDraw();
		
		// Restores the caller's GUI.enabled so the per-window settings from Show do not carry
		// over.
		GUI.enabled = enabled1;
	}
	
	/// <summary>
	/// Only queues the window: until the next Update it is neither initialised nor on the stack, so
	/// FindGUI and IsHasOpenGUI do not see it yet.
	/// </summary>
	public void OpenGUI(IGUI gui)//对外开启GUI的接口
	{  
		open_queue.Enqueue(gui);        
	}
	
	private void OpenGUI2(IGUI gui,LinkedList<IGUI> target_list)//内部开启GUI接口
	{  
		if(gui==null || target_list==null) 
		{
			return;
		}
		GuiData gui_data=gui.GetGUIData();
		if(gui_data==null) 
		{
			return;
		}
		//对特殊的GUI处理
		if(SpecialGUIOpen(gui_data,gui))
		{
			return;
		}
		
		LinkedListNode<IGUI> node = null; 
	    // An already open window with the same id is closed and removed here at once, not through
	    // close_queue.
	    if (gui_data.isSingleUI)
		{
			//对只允许开启一个的UI的处理
			IGUI gui_last = null;
			node = target_list.First;
			while(node!=null)
			{
				if(node.Value.GetGUIData().id == gui_data.id)
				{
					gui_last = node.Value;
					break;
				}else{
					node = node.Next;
				}
			}
			if(gui_last!=null)
			{
				gui_last.Close();
				target_list.Remove(node);
			}
		}
			
		// Pauses only when this is the first window on the stack inside a dungeon and no story
		// sequence is running; isGamePause records that the pause came from here, so Update only
		// undoes its own pause.
		if(target_list.Count <= 0 && PlayerManager.IsInFuben && !Control.Pause && GuideManager.isDoingStroy==false)//副本暂停游戏
		{
			isGamePause = true;
			Control.Pause = true;
		}
		node = target_list.AddLast(gui);//加入链表
		//检查副本gui引导
		Control.guideManager.CheckUiGuide(gui_data.id);
		gui.Open();//打开当前的GUI 
		
		// The previous top loses focus so that only the new top takes input.
		if(node.Previous!=null)//不是第一个打开的
		{
			node.Previous.Value.SetFoucs(false);//上个UI禁止输入	
		}
		gui.GetGUIData().guid = GetGUID();
		gui.SetFoucs(true);//只有栈顶的可以输入
		// Full-screen windows are counted against guiWidth and guiHeight, while UpdateCamera tests
		// against Screen.width and Screen.height.
		if(gui_data.width>=(int)guiWidth && gui_data.height >=(int)guiHeight)
		{
			full_screen_count++;
		}
		UpdateCamera();
	}  
	
	void CheckGuide()
	{
		// Clears isNeedCheckGuide once the stack has emptied; isNeedCheckGuide2 is not touched
		// here.
		if(isNeedCheckGuide)
		{
			if(common_windows.Count == 0)
			{
				isNeedCheckGuide = false;
			}
		}
		
	}
	
	public void CloseAllGUI ()//关闭所有GUI 
	{
		// Queues from the top down, so Update closes the topmost window first; pending opens are
		// dropped and the special windows close at once.
		LinkedListNode<IGUI> node = common_windows.Last;
		while(node!=null)
		{
			close_queue.Enqueue(node.Value);
			node = node.Previous;
		}
		open_queue.Clear();
		SpecialGUICloseAll();
	}
	
	public void CloseGUI ()//关闭当前GUI
	{
		if(common_windows.Count>0) 
		{
			close_queue.Enqueue(common_windows.Last.Value);
		}
	}
	
	public void CloseGUI (int id)//根据uiid制定关闭某个GUI 
	{
		// Id 4 closes the oldest tip immediately; any other id queues the bottommost stacked
		// window with that id, and an id that is not open queues nothing.
		if(SpecialGUIClose(id))
		{
			return;
		}
		LinkedListNode<IGUI> node = common_windows.First;
		while(node!=null)
		{
			if(node.Value.GetGUIData().id==id)
			{
				break;
			}else{
				node = node.Next;
			}
		}
		if(node!=null) {
			close_queue.Enqueue(node.Value);
		}
	}
	
	public void CloseGUI(IGUI igui)
	{
		if(igui == null)
			return;
		// Special windows close at once; any other window is queued without checking that it is on
		// the stack.
		if(SpecialGUIClose(igui))
		{
			return;
		}
		close_queue.Enqueue(igui);
	}
	
	public int GetGUICount()
	{
		return common_windows.Count;	
	}
	
	public bool IsHaveOpenGUI()
	{
		return common_windows.Count > 0;
	}
	
	public bool IsHasOpenGUI(IGUI igui)
	{
		// Compares by reference over the special windows and then the stack.
		if(IsHasSpecialGUI(igui))
		{
			return true;
		}
		LinkedListNode<IGUI> node = common_windows.First;
		while(node!=null)
		{
			if(node.Value == igui)
			{
				break;
			}else{
				node = node.Next;
			}
		}
		return node!=null;
	}
	
	public IGUI FindGUI(int id)
	{
		// Returns the bottommost window with this id.
		LinkedListNode<IGUI> node = common_windows.First;
		while(node!=null)
		{
			if(node.Value.GetGUIData().id==id)
			{
				return node.Value;
			}else{
				node = node.Next;
			}
		}
		return null;
	}
	
	public IGUI FindGUI(long guid)
	{
		// Matches the guid assigned in OpenGUI2, so tips, which never get one, are not found by
		// it.
		LinkedListNode<IGUI> node = common_windows.First;
		while(node!=null)
		{
			if(node.Value.GetGUIData().guid==guid)
			{
				return node.Value;
			}else{
				node = node.Next;
			}
		}
		return null;
	}
	
	public IGUI GetLastGUI ()//取得倒数第二个GUI，对于某个GUI打开的情况下要取得底层GUI数据 
	{		
		// The window just under the top, or null when fewer than two are open.
		if(common_windows.Last!=null && common_windows.Last.Previous!=null) 
		{
			return common_windows.Last.Previous.Value;
		}else{
			return null;
		}
	}
	
	//取得倒数第一个
	public IGUI GetCurrentGUI ()
	{		
		if(common_windows.Last!=null)
		{
			return common_windows.Last.Value;
		}else{
			return null;
		}
	}
	
	public Rect GetGUIRect()
	{
		// A zero rect is returned when no window is open.
		Rect r = new Rect(0,0,0,0);
		IGUI gui = GetCurrentGUI();
		if(gui!=null && gui.GetGUIData() != null)
		{
			r.x = gui.GetGUIData().x;
			r.y = gui.GetGUIData().y;
			r.width = gui.GetGUIData().width;
			r.height = gui.GetGUIData().height;
		}
		return r;
	}
	
	public int GetCurrentGUIActionType()
	{
		// Read-once value: a second call before currentGUIStatusType is set again returns -1.
		int status = currentGUIStatusType;
		currentGUIStatusType = -1;
		return status;
	}
	
	
	void Show ()//显示GUI 
	{		
		// Walks from bottom to top so the top window is painted last.
		LinkedListNode<IGUI> node = common_windows.First;
		bool enabled1 = GUI.enabled;
		while(node!=null)
		{
			GUI.enabled = (Input.touchCount < 2) && (node==common_windows.Last) && Control.inputManager.IsEnable || Event.current.type == EventType.Repaint;//只设置栈顶的输入可用
			// During Repaint GUI.enabled is true for every node, so with two or more windows an
			// overlay is drawn beneath each window, including the bottom one.
			if(common_windows.Count>1)//主要是不同gui之间过度需要需要黑屏
			{
				if(GUI.enabled)
				{
					FadeInOut.DrawAlpha(new Rect(0,0,Screen.width,Screen.height),-1);
				}
			}
			int nNum = 0;
			if(DrawFullScreenBG(node.Value.GetGUIData().id))
			{
				if(nNum==0 && Resource.guiFullScreenBGTexture!=null)
				{
					GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),Resource.guiFullScreenBGTexture);
				}
				nNum++;
			}
			node.Value.Draw();
		
			node = node.Next;
		}
		GUI.enabled = enabled1;
	}
	
	bool DrawFullScreenBG(int iGUID)
	{
		return false;
	}
	void DoAction ()//做动作 
	{
		// Each stacked window runs Action from bottom to top, focused or not.
		LinkedListNode<IGUI> node = common_windows.First;
		while(node!=null)
		{
			node.Value.Action();
			node = node.Next;
		}
	}	
	
	private void AddCommonGUI()
	{
		//添加通用对象代码
		CommonFont.Load(true);
		CommonText.Load(true);
		CommonStyle.Load(true);
	}


	/// <summary>
	/// Returns the open instance if there is one; otherwise it builds a new, unopened window for
	/// ids 8, 57 and 256 and returns null for any other id.
	/// </summary>
	public IGUI GetGUIFromID(int id,string parm,int guideIndex=-1)
	{
		IGUI igui = FindGUI(id);
		if(igui!=null)
		{
			return igui;
		}
		switch(id){
			case 8:
				return new FightReadyGUI(1,guideIndex,null,null);
			case 57:
			    // For id 57 parm has the form "2_15", giving bParm 2 and storeID 15; a failed
			    // parse or a missing second part is caught and gives null, as does an unknown
			    // store, but parm itself must not be null.
			    string[] parms = parm.Split('_');
				if(parms!=null && parms.Length>0)
				{
					try{
						byte bParm = byte.Parse(parms[0]);
						int storeID = int.Parse(parms[1]);
						StoreData storeData = StoreGUI.GetStoreDataById(storeID);
						if(storeData!=null)
						{
							return new TryGUI(bParm,storeID,storeData,guideIndex);
						}
					}catch(Exception){
					
					}
				}
				break;
			case 256:
				return new PromotePowerGUI(-1);
		}
		return null;
	}
	
	
	//有UI的时候隐藏场景
	private void UpdateCamera()
	{
		// Does nothing when there is no main camera.
		if(!Camera.main)return;
		LinkedListNode<IGUI> node = common_windows.Last;
		if(node!=null)
		{
			GuiData guiData = node.Value.GetGUIData();
			// If the top window covers the whole screen and does not set ForceShowScene, only the
			// UI layer is rendered; otherwise int.MaxValue, which sets every layer bit except 31.
			if(!guiData.ForceShowScene && guiData.width>=Screen.width && guiData.height >=Screen.height)
			{
				Camera.main.cullingMask = LayerMask.GetMask("UI");
			}else{
				Camera.main.cullingMask = int.MaxValue;
			}
		}else{
			Camera.main.cullingMask = int.MaxValue;
		}
	}
	
	bool GetFoucs(int type)
	{
		switch(type)
		{
			case 4:
			case 152:
				return true;
			default:
				return false;
		}
	}
	bool GetMaskType(int type)
	{
		return true;
	}
	public void SetFilterEvent(int guitype, int eventtype)
	{
		currentGUIFilterEventType = eventtype;
		if (guitype == 52)
		{
			GuiData guiData = Control.fightGUI.GetGUIData();
			guiData.filterEvent = eventtype;
			return;
		}
		
		// An open window gets the filter now; otherwise the pair is remembered for SetFilterData.
		IGUI gui = FindGUI(guitype);
		if(gui != null)
		{
			GuiData curGuid = gui.GetGUIData();
			curGuid.filterEvent = eventtype;
		}
		else
		{
			currentGUIType = guitype;
			currentEventType = eventtype;
		}
	}
	private void SetFilterData(IGUI gui)
	{
		GuiData curGuid = gui.GetGUIData();
		if(curGuid.id == currentGUIType)
		{
			curGuid.filterEvent = currentEventType;
		}
	}
	public void RestoreAllGUI()
	{
		// Resets filterEvent to -1, the GuiData default, on stacked windows only, not on tips or
		// the fight GUI.
		LinkedListNode<IGUI> node = common_windows.First;
		while(node!=null)
		{
			IGUI gui = node.Value;
			if(gui != null)
			{
				gui.GetGUIData().filterEvent = -1;
			}
			node = node.Next;
		}
	}
	private int GetGUID()
	{
		// Increments before returning, so the first guid is 1; when the counter reaches
		// int.MaxValue it returns 0 and counting starts again from there.
		guidCount++;
		if(guidCount>=int.MaxValue) guidCount = 0;
		return guidCount;
	}
	
	
	#region 特殊的GUI处理函数
	bool SpecialGUIOpen(GuiData guiData,IGUI gui)
	{
		// A new tip is opened at once, and every older tip is pushed up by the new tip's height
		// over 0.2 s.
		if(guiData.id == 4)
		{
			gui.Open();
			LinkedListNode<IGUI> node = tipsInfoGUIs.First;
			while(node!=null)
			{
				GuiData tempGuiData = node.Value.GetGUIData();
				//强制缩放结束
				if(Time.time - tempGuiData.startScaleTime <= tempGuiData.scaleTime)
				{
					tempGuiData.x = tempGuiData.startMovePosition.x;
					tempGuiData.y = tempGuiData.startMovePosition.y - guiData.height;
					tempGuiData.width = tempGuiData.targetSize.x;
					tempGuiData.height = tempGuiData.targetSize.y;
				}
				Vector2 curPosition = new Vector2(tempGuiData.x,tempGuiData.y);
				// Keeps the remaining travel and adds the new shift: a tip that started at y 100
				// with distance -50 and is now at 80 gets -50 - 40 + 20 = -70 from start 80 for a
				// new tip of height 40, ending at 10.
				tempGuiData.moveDistance += new Vector2(0,-guiData.height) - (curPosition - tempGuiData.startMovePosition);
				tempGuiData.startMoveTime = Time.time;
				tempGuiData.moveTime = 0.2f;
				tempGuiData.startMovePosition = curPosition;					
				node = node.Next;
			}
			// The new tip grows from zero to its laid-out size over 0.2 s around its centre.
			guiData.startScaleTime = Time.time;
			guiData.scaleTime = 0.2f;
			guiData.targetSize = new Vector2(guiData.width,guiData.height);
			guiData.startMovePosition = new Vector2(guiData.x,guiData.y);
			tipsInfoGUIs.AddLast(gui);//加入链表
			return true;
		}
		return false;
	}

	void SpecialGUICloseAll()
	{
		LinkedListNode<IGUI> node = tipsInfoGUIs.First;
		while(node!=null)
		{
			node.Value.Close();
			node = node.Next;
		}
		tipsInfoGUIs.Clear();
		if(drawZhanLiChangeGUI!=null)drawZhanLiChangeGUI.Close();
		drawZhanLiChangeGUI = null;
	}
	
	bool SpecialGUIClose(int id)
	{
		if(id == 4)
		{
			// Closes the oldest tip and returns true for id 4 even when the list is empty.
			if(tipsInfoGUIs.First!=null)
			{
				tipsInfoGUIs.First.Value.Close();
				tipsInfoGUIs.RemoveFirst();
			}
			return true;
		}
		return false;
	}
	bool SpecialGUIClose(IGUI igui)
	{
		// An id 4 window is closed even if it is not in the list.
		if(igui.GetGUIData().id == 4)
		{
			LinkedListNode<IGUI> node = tipsInfoGUIs.First;
			while(node!=null)
			{
				if(node.Value == igui)
				{
					tipsInfoGUIs.Remove(node);
					break;
				}else{
					node = node.Next;
				}
			}
			igui.Close();
			return true;
		}
		else if(drawZhanLiChangeGUI == igui)
		{
			if(drawZhanLiChangeGUI!=null)drawZhanLiChangeGUI.Close();
			drawZhanLiChangeGUI = null;
			return true;
		}
		return false;
	}
	void SpecialGUIAciton()
	{
		LinkedListNode<IGUI> node = tipsInfoGUIs.First;
		while(node!=null)
		{
			GuiData guiData = node.Value.GetGUIData();
			//强制位置移动结束
			if(Time.time - guiData.startMoveTime <= guiData.moveTime)
			{
				// Progress runs from 0 to 1 over moveTime before easing, e.g. 0.1 s into a 0.2 s
				// move gives 0.5; once the duration has passed nothing more is written.
				float tt = (Time.time - guiData.startMoveTime)/guiData.moveTime;
				tt = Utils.TweenExpoEaseOut(tt);
				guiData.x = tt*guiData.moveDistance.x + guiData.startMovePosition.x;
				guiData.y = tt*guiData.moveDistance.y + guiData.startMovePosition.y;
			}
			
			//强制缩放结束
			if(Time.time - guiData.startScaleTime <= guiData.scaleTime)
			{
				float tt = (Time.time - guiData.startScaleTime)/guiData.scaleTime;
				tt = Utils.TweenExpoEaseOut(tt);
				guiData.width = guiData.targetSize.x * tt;
				guiData.height = guiData.targetSize.y * tt;
				// Keeps the centre fixed while growing: at progress 0 the width is 0 and x is
				// start.x plus half the target width.
				guiData.x = guiData.startMovePosition.x + (guiData.targetSize.x - guiData.width)*0.5f;
				guiData.y = guiData.startMovePosition.y + (guiData.targetSize.y - guiData.height)*0.5f;
			}
			node.Value.Action();
			node = node.Next;
		}
		
		if(drawZhanLiChangeGUI!=null) drawZhanLiChangeGUI.Action();
	}
	
	void SpecialGUIDraw()
	{	
		// Draw order puts the tips above the guide and the combat power window.
		if(drawZhanLiChangeGUI!=null)drawZhanLiChangeGUI.Draw();
		if(Control.guideManager != null)
			Control.guideManager.Draw();
		LinkedListNode<IGUI> node = tipsInfoGUIs.First;
		while(node!=null)
		{
			node.Value.Draw();
			node = node.Next;
		}
	}
	
	#endregion
	
	bool IsHasSpecialGUI(IGUI igui)
	{
		// Matches by reference on drawZhanLiChangeGUI and then on the tips list.
		if(drawZhanLiChangeGUI == igui)
		{
			return true;
		}
		LinkedListNode<IGUI> node = tipsInfoGUIs.First;
		while(node!=null)
		{
			if(node.Value == igui)
			{
				return true;
			}else{
				node = node.Next;
			}
		}
		return false;
	}

}
