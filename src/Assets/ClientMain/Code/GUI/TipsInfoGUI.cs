/*
 * Shows a short tip centered on screen and closes it through the GUI manager once its display time
 * has passed. The tip is either a text strip over a background image (TYPE_STRING) or sits inside
 * a nine-piece frame (any other type). A constructor stores the text, type and seconds; for item
 * tips it also builds colored and black marker-string arrays. Init must run next: it builds the
 * styles, sizes the strip from the text length and records the start time, and Open then lets Draw
 * render. Draw checks the timeout on every call, and Close nulls gdata, which stops Draw and both
 * window methods from drawing.
 */
using UnityEngine;

public class TipsInfoGUI : IGUI {
	public const int TYPE_STRING = 1;
	public const int TYPE_FRAME = 2;

	private GUIResource guiRes = null;
	private GuiData gdata = null;
	
	
	private GUIStyle str18middleStyle;
	private GUIStyle str18middleBlackStyle;


	private Color descColor = Color.green;

	public int fontsize;

	private string content = null;
	private int type = TYPE_STRING;//提示类型	

	
	private int iStrDrawX;//标题显示起始坐标X
	private int iStrDrawY;//标题显示起始坐标Y
	private int iStrWindowX;//标题窗口起始坐标X
	private int iStrWindowY;//标题窗口起始坐标Y
	private int iStrWindowWidth;//标题窗口宽度
	private int iStrWindowHeight;//标题窗口高度
	
	private float startTime = 0;
	/// <summary>
	/// Seconds the tip stays visible; -1, set only by the two-argument constructor, makes Draw skip
	/// the auto-close check.
	/// </summary>
	private int time = 3;



	private Texture2D texStringBG;

	/// <summary>
	/// Marker-coded text arrays built by SetPropsContent; while null, both window methods fall back
	/// to drawing content with plain GUI.Label.
	/// </summary>
	private string[] colorString = null;

	private string[] blackString = null;

	public TipsInfoGUI( int type, int time,string content)
	{
		this.content = content;
		this.type = type;
		this.time = time;
		// Any duration under one second, including zero or negative, is replaced by the
		// three-second default.
		if(this.time<1)
		{
			this.time = 3;
		}
	}

	public TipsInfoGUI(int type,int time,string content,Color color)
	{
		this.content = content;
		this.type = type;
		this.time = time;
		if(this.time < 1)
		{
			this.time = 3;
		}

		descColor = color;
	}

	public TipsInfoGUI(int type,string content)
	{
		this.content = content;
		this.type = type;
		// -1 keeps the tip open until something else closes it.
		this.time = -1;
	}
	public TipsInfoGUI(int type, int time,string start, Props p, string end)
	{
		// content keeps the unmarked text, which still drives the layout width, while the two
		// arrays carry the marked-up versions that are drawn.
		content = start + p.strName + end;
		this.type = type;
		this.time = time;

		if(this.time < 1)
		{
			this.time = 3;
		}

		colorString = SetPropsContent(start,p,end,false);
		blackString = SetPropsContent(start,p,end,true);


	}
	#region IGUI 成员
	
	public void Init()
	{
		
		gdata = new GuiData();		
		this.gdata.isShow = false;
		// Id 4 is what Draw passes to CloseGUI on timeout and what TrunCardGUI closes before
		// handling any of its events.
		this.gdata.id = 4;		
		
		guiRes = new GUIResource("TipsInfoGUI", true, 0, 0);
		this.gdata.width = guiRes.width;
		this.gdata.height = guiRes.height;
		// Centers the frame variant; the string variant uses its own rectangle computed below.
		this.gdata.x = (Screen.width - this.gdata.width)/2.0f;
		this.gdata.y = (Screen.height - this.gdata.height)/2.0f;

		//标题字体
		fontsize = CommonFont.Size30;
		
		str18middleStyle = new GUIStyle();	
		str18middleStyle.font = CommonFont.commonFont;
		str18middleStyle.fontSize = CommonFont.Size30;
		str18middleStyle.normal.textColor = this.descColor;
		str18middleStyle.alignment = TextAnchor.MiddleCenter;		
		str18middleStyle.wordWrap=true;

		str18middleBlackStyle = new GUIStyle();
		str18middleBlackStyle.normal.textColor = Color.black;
		str18middleBlackStyle.alignment = TextAnchor.MiddleCenter;
		str18middleBlackStyle.font = CommonFont.commonFont;
		str18middleBlackStyle.fontSize = CommonFont.Size30;

		
		//文字提示背景
		texStringBG = (Texture2D)Resources.Load("UI/" + "sys1_zjm_paomadeng", typeof(Texture2D)) as Texture2D;
		// Width assumes every character is fontsize pixels wide: with a font size of 30 and a
		// 12-character text, 360 exceeds 300, so the strip is 460 wide; shorter texts get a
		// 300-pixel minimum.
		iStrWindowWidth =  content.Length*fontsize > 300 ? content.Length*fontsize+100 : 300;
		iStrWindowHeight = 2 * fontsize;

		iStrWindowX = (Screen.width - iStrWindowWidth)/2;
		// Centered horizontally, and raised above the vertical center by 70 scaled by
		// Utils.scaleY.
		iStrWindowY = (Screen.height - iStrWindowHeight)/2 - (int)(70 * Utils.scaleY);
		
		// Offsets are relative to the group Draw opens at the window position, so this centers the
		// text horizontally, and a row fontsize high starting at fontsize/2 sits centered in the
		// 2*fontsize strip.
		iStrDrawX = (iStrWindowWidth - content.Length*fontsize)/2;
		iStrDrawY = fontsize/2;
		// The timeout is measured from Init, not from Open.
		startTime = Time.time;
	}

	
	private void Free()
	{
		if(guiRes!=null)
		{
			guiRes.Free();
			guiRes = null;
		}
		this.gdata = null;

		content = null;
		str18middleStyle = null;
		str18middleBlackStyle = null;
	}
	
	
	public  void Open() {
		this.gdata.isShow = true;
	}
	
	public void Close() {
		Free();
	}
	
	
	public void Action () {
		
		
		
	}

	
	public void Draw() {
		if(this.gdata != null && this.gdata.isShow)
		{
			if(type == TYPE_STRING)
			{
				GUI.BeginGroup( new Rect( iStrWindowX, iStrWindowY, iStrWindowWidth, iStrWindowHeight));
				StringWindow(this.gdata.id);
				GUI.EndGroup();
			}else
			{
				GUI.BeginGroup( new Rect( this.gdata.x, this.gdata.y, this.gdata.width, this.gdata.height));
				FrameWindow(this.gdata.id);
				GUI.EndGroup();
			}

			// The tip closes itself by its own id once the whole elapsed seconds reach time.
			if(time != -1 && (int)(Time.time - startTime) >= time)
			{//超时
				Control.guiManager.CloseGUI(4);
			}
		}
	}

	
	private void StringWindow(int id)
	{
		if(gdata == null)
		{
			return;
		}
		
		if(texStringBG != null)
			GUI.DrawTexture(new Rect(0,0,iStrWindowWidth,iStrWindowHeight),texStringBG);

		if(colorString == null)
		{
			// The black copy is drawn first, 2 pixels right and down, so the colored text on top
			// gets a drop shadow.
			GUI.Label(new Rect(iStrDrawX+2, iStrDrawY+2, content.Length * fontsize, fontsize ), content,str18middleBlackStyle);
			GUI.Label(new Rect(iStrDrawX, iStrDrawY, content.Length * fontsize, fontsize ), content,str18middleStyle);
		}else
		{
			Graphics.DrawStrings(iStrDrawX+2,iStrDrawY+2,  content.Length * fontsize, fontsize, fontsize, blackString, CommonText.str26middleStyles[0]);
			Graphics.DrawStrings(iStrDrawX,iStrDrawY,  content.Length * fontsize, fontsize, fontsize, colorString, CommonText.str26middleStyles[0]);
	
		}
	}


	
	//边框提示
	private void FrameWindow(int id)
	{
		if(guiRes == null || gdata == null)
		{
			return;
		}
		
		// Images 31 to 39 of the resource form the frame; the text goes in rect 22.
		GUI.DrawTexture(guiRes.rects[31],guiRes.images[31]);
		GUI.DrawTexture(guiRes.rects[32],guiRes.images[32]);
		GUI.DrawTexture(guiRes.rects[33],guiRes.images[33]);
		GUI.DrawTexture(guiRes.rects[34],guiRes.images[34]);
		GUI.DrawTexture(guiRes.rects[35],guiRes.images[35]);
		GUI.DrawTexture(guiRes.rects[36],guiRes.images[36]);
		GUI.DrawTexture(guiRes.rects[37],guiRes.images[37]);
		GUI.DrawTexture(guiRes.rects[38],guiRes.images[38]);
		GUI.DrawTexture(guiRes.rects[39],guiRes.images[39]);
		
		if(colorString == null)
		{
			GUI.Label( guiRes.rects[22],content,str18middleStyle);
		}else
		{
			Graphics.DrawStrings((int)guiRes.rects[22].x,(int)guiRes.rects[22].y,  (int)guiRes.rects[22].width, (int)guiRes.rects[22].height, fontsize, colorString, str18middleStyle);
			
		}

	}
	
	//事件触发函数
	public void  GUIEvent( int eventType)
	{
		Control.guiManager.currentGUIStatusType = eventType;

		// When the guide manager blocks UI events, the status type has already been recorded, but
		// no sound plays.
		if(!Control.guideManager.CanTriggerUiEvent())
		{
			return;
		}

		if(eventType < 101)
			Control.audioManager.PlayUISound("ui/anjian", false);


		// The tip has no button actions, so nothing happens after the focus check.
		if(!gdata.isFocus)
		{
			return;
		}
		
	}

	// 设置焦点标志
	public void SetFoucs (bool ok) {		
		gdata.isFocus = ok;
	}
	
	public int CurrentClickButton() {
		return 0;
	}
	
	public void DrawHintBox(Rect targetposition,bool showme,HintType type)
	{
	}
	#endregion


	/**
	* 提示数据

	*/
	public GuiData GetGUIData()
	{
		return gdata;
	}

	/// <summary>
	/// Builds one marked-up string and splits it with Utils.Str2Array. For the black shadow, a star
	/// level of 1 to 7 wraps the whole text in '~'. For the colored text, each level wraps only the
	/// item name in its own marker; level 3, for example, gives start + "$" + name + "$" + end. A
	/// null item yields start + end with no markers, and any other level replaces the text with a
	/// fixed error message.
	/// </summary>
	private string[] SetPropsContent(string start,Props p,string end,bool isBlack)
	{
		string target;

		if(isBlack)
		{
			if(p == null)
			{
				target = start + end;
			}else
			{
				if(p.iStarLevel >= 1 && p.iStarLevel <= 7)
				{
					target =  "~"+ start + p.strName +  end+"~";

				}else
				{//配置出错，均为0
					target =  "物品品质出错！";
				}

			}
		}else
		{
			if(p == null)
			{
				target = start + end;
			}else
			{
				
				if(p.iStarLevel == 1)
				{
					target =  start + "@"+ p.strName + "@"+  end;
				}else if(p.iStarLevel == 2)
				{
					target =  start + "#"+ p.strName +  "#"+ end;
				}else if(p.iStarLevel == 3)
				{
					target = start + "$"+ p.strName + "$"+ end;
				}else if(p.iStarLevel == 4)
				{
					target =  start +"%"+ p.strName +"%"+  end;
				}else if(p.iStarLevel == 5)
				{
					target =  start + "^"+ p.strName + "^"+ end;
				}else if(p.iStarLevel == 6)
				{
					target = start + "&"+ p.strName +"&"+  end;
				}else if(p.iStarLevel == 7)
				{
					target =  start +"*"+ p.strName +"*"+  end;
				}else
				{//配置出错，均为0
					target =  "物品品质出错！";
				}
				
			}
		}

		return Utils.Str2Array(target);
	}
}
