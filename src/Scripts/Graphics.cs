/*
 * Static immediate-mode drawing helpers for the GUI, meant to run inside OnGUI. They draw the
 * loading-screen background and logo, progress bars, outlined text, grayed, flashing or spinning
 * textures, digit-sprite numbers and color-tagged text. The highlight materials for the logo and
 * battle image are built on the first call and kept in Resource and PetGUI fields, so the settings
 * of that first build stay in force. Two statics are shared across calls: the digit buffer used by
 * both number drawers, and the spin angle that UpdateRotateAroundTime must advance each frame for
 * DrawRotateAroundTexture to turn.
 */
using UnityEngine;

public class Graphics 
{
	#region 载入界面
	static Material gray_texture_material = new Material(Shader.Find("TalraLia/UI Effect/Gray"));
	/// <summary>
	/// Loads the login background on first use; if loading still yields null, nothing is drawn and
	/// the load is tried again on the next call.
	/// </summary>
	public static void DrawBGImage()
	{
		if(Resource.userLoginTexture == null)
		{
			Resource.LoadUserLoginTexture(true);
		}
		if(Resource.userLoginTexture != null)
		{
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), Resource.userLoginTexture); 
		}
	}
	
	public static void DrawLogoImage()
	{
		if(Resource.logoEffectMat == null)
		{
			Resource.logoEffectMat	= new Material (Shader.Find("TalraLia/UI Effect/HighLight"));
			Resource.logoEffectMat.SetFloat("_LightWidth",0.1f);
			Resource.logoEffectMat.SetFloat("_LightPower",1.5f);
			Resource.logoEffectMat.SetFloat("_LightAngel",0.2f);
		}
		if(Resource.logoTexture == null)
		{
			Resource.LoadLogoTexture(true);	
		}
		if(Resource.logoTexture != null)
		{
			Resource.logoEffectMat.SetFloat("_LightPos", Time.time*0.5f);
			// Every coordinate, height included, is scaled by scaleX, so the 598 by 205 logo keeps
			// its aspect ratio at any resolution.
			UnityEngine.Graphics.DrawTexture(new Rect(464f*Utils.scaleX, 128f*Utils.scaleX, 598f*Utils.scaleX, 205f*Utils.scaleX), Resource.logoTexture, Resource.logoEffectMat);
		}
	}
	
	public static void DrawBattleImage(Rect rect,Texture2D bg)
	{
		// The material is created once and stored on PetGUI, so every battle image shares these
		// settings and the same time-driven highlight.
		if(PetGUI.logoEffectMat == null)
		{
			PetGUI.logoEffectMat	= new Material (Shader.Find("TalraLia/UI Effect/HighLight"));
			PetGUI.logoEffectMat.SetFloat("_LightWidth",0.08f);
			PetGUI.logoEffectMat.SetFloat("_LightPower",5f);
			PetGUI.logoEffectMat.SetFloat("_LightAngel",0.0f);
			PetGUI.logoEffectMat.SetColor("_Color",Color.yellow);
		}
		if(bg != null)
		{
			PetGUI.logoEffectMat.SetFloat("_LightPos", Time.time*0.5f);
			UnityEngine.Graphics.DrawTexture(rect, bg, PetGUI.logoEffectMat);
		}
	}
	
	#endregion
	
	#region 简易进度条
	public static void DrawLoadingSceneBar(float now_value, float max_value)
	{
		if(now_value > max_value)
			now_value = max_value;
		GUI.DrawTexture(Resource.tipsRes.rects[2], Resource.tipsRes.images[2]);
		Rect rect = Resource.tipsRes.rects[1];
		Rect drawRect = Resource.tipsRes.rects[1];
		drawRect.x = 0;
		drawRect.y = 0;
		// Fill width is the slot width times the clamped ratio: a 400-wide slot at 30 of 120 gives
		// 100. The group clips the full-size image drawn at group-relative 0,0, so the bar is
		// cropped rather than squashed.
		rect.width *= now_value / max_value;		
		GUI.BeginGroup(rect);
		GUI.DrawTexture (drawRect, Resource.tipsRes.images[1]);
		GUI.EndGroup();
		// The marker sits at the fill's end with 60 percent of its width on the filled side; its y
		// and size come from rects[3].
		rect.x = rect.x + rect.width - Resource.tipsRes.rects[3].width*0.6f;
		rect.y = Resource.tipsRes.rects[3].y;
		rect.width = Resource.tipsRes.rects[3].width;
		rect.height = Resource.tipsRes.rects[3].height;
		GUI.DrawTexture (rect, Resource.tipsRes.images[3]);
	}

	/// <summary>
	/// Same cropped fill as the scene bar, on slots 6 and 7, with no end marker.
	/// </summary>
	public static void DrawLoadingResBar(float now_value, float max_value)
	{
		if(now_value > max_value)
			now_value = max_value;
		GUI.DrawTexture(Resource.tipsRes.rects[6], Resource.tipsRes.images[2]);
		Rect rect = Resource.tipsRes.rects[7];
		Rect drawRect = Resource.tipsRes.rects[7];
		drawRect.x = drawRect.y = 0;
		rect.width *= now_value / max_value;		
		GUI.BeginGroup(rect);
		GUI.DrawTexture (drawRect, Resource.tipsRes.images[1]);
		GUI.EndGroup();
	}
	#endregion
	
	#region 文字
	public static void DrawBlackSideString(float y, float h,string info)
	{
		// Style 8 drawn one pixel off in four directions, then style 0 on top, gives outlined text
		// across the full screen width.
		GUI.Label(new Rect(1f, y, Screen.width, h), info, CommonText.str30middleStyles[8]);
		GUI.Label(new Rect(-1f, y, Screen.width, h), info, CommonText.str30middleStyles[8]);
		GUI.Label(new Rect(0f, y-1f, Screen.width, h), info, CommonText.str30middleStyles[8]);
		GUI.Label(new Rect(0f, y+1f, Screen.width, h), info, CommonText.str30middleStyles[8]);
		GUI.Label(new Rect(0f, y, Screen.width, h), info, CommonText.str30middleStyles[0]);
	}
	#endregion
	
	#region 图片
	public static void DrawGrayTexture(Rect rect, Texture texture)
	{
		if(!texture)
			return;
		UnityEngine.Graphics.DrawTexture(rect, texture, gray_texture_material);
	}
	
	
	private static float fRotateAroundTime;
	
	public static void UpdateRotateAroundTime()
	{
		// Advances 75 degrees per second, about 4.8 seconds per turn; it resets to 0 at 360,
		// dropping any overshoot.
		fRotateAroundTime += Time.deltaTime * 75;
		if(fRotateAroundTime >= 360 )
		{
			fRotateAroundTime = 0;
		}
	}
	public static void DrawRotateAroundTexture(Rect rect,Texture2D tex)
	{
		Vector2 v = new Vector2 (rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f);
		// GUI.matrix is saved and restored so only this texture is rotated around the rect's
		// center.
		Matrix4x4 m = GUI.matrix;
		GUIUtility.RotateAroundPivot (fRotateAroundTime, v);
		GUI.DrawTexture (rect, tex);
		GUI.matrix = m;
	}
	
	public static void DrawTexture10PixBorder(Rect rect,Texture2D tex)
	{
		// The shared border style is repointed to tex on every call, so the style's own border
		// settings frame this texture.
		CommonStyle.borderStyle.normal.background = tex;
		GUI.Label(rect,string.Empty,CommonStyle.borderStyle);
	}
	
	public static void DrawName(string name, Rect rect, Color c, GUIStyle s1,GUIStyle s2)
	{
		// GUI.depth and GUI.color change only for this label and are restored afterwards; the name
		// is drawn once with s2, tinted by c.
		int depth0 = GUI.depth;
		GUI.depth = 9000;
		Color ccc = GUI.color;
		GUI.color = c;
		GUI.Label (new Rect (rect.x, rect.y, rect.width, rect.height), name, s2);
		GUI.color = ccc;
		GUI.depth = depth0;
	}
	
	public static void DrawStrokeTxt(Rect rect,string txt, GUIStyle s1, GUIStyle s2)
	{
		GUI.Label(new Rect(rect.x+1f, rect.y, rect.width, rect.height), txt, s1);
		GUI.Label(new Rect(rect.x-1f, rect.y, rect.width, rect.height), txt, s1);
		GUI.Label(new Rect(rect.x, rect.y-1f, rect.width, rect.height), txt, s1);
		GUI.Label(new Rect(rect.x, rect.y+1f, rect.width, rect.height), txt, s1);
		GUI.Label(rect, txt, s2);
	}
	
	//值		坐标	类型	数值图片
	private static int[] number = new int[10];
	
	//战斗界面上的战斗力---
	public static void DrawBattleNumber(int value, float size, float x, float y, float width, float height, Texture2D[] tex)
	{
		if(tex == null)
			return;
		// Digits are peeled off with %10 and /10: 305 yields buffer 5,0,3 and length 3, drawn back
		// to front as 3,0,5. Single digits, zero included, take the else branch.
		int temp = Mathf.Abs(value);
		int length = 0;
		int n = temp;
		if(temp >= 10)
		{
			while(temp != 0)
			{
				n = n % 10;
				temp = temp / 10;
				number[length] = n;  
				n = temp;
				length ++;
			}
		}
		else
		{
			number[0] = temp;
			length ++;
		}
		if(value >= 0)
		{
			float widthValue = width*size;
			float heightValue = height*size;
			// Drawing starts length widths left of x, so the number ends at x; negative values
			// draw nothing.
			float x1 = x - length*widthValue ;
			for(int i = length-1; i >= 0; i--)
			{
				GUI.DrawTexture(new Rect(x1, y, widthValue, heightValue), tex[number[i]]);
				x1 += widthValue;
			}
		}
	}
	
	
	//值		坐标	类型	数值图片
	public static void DrawNumber(int value, float x, float y, float type, Texture2D[] tex)
	{
		if(tex == null)
			return;
		int temp = Mathf.Abs(value);
		int length = 0;
		int n = temp;
		if(temp >= 10)
		{
			while(temp != 0)
			{
				n = n % 10;
				temp = temp / 10;
				number[length] = n;  
				n = temp;
				length ++;
			}
		}
		else
		{
			number[0] = temp;
			length ++;
		}
		if(value >= 0)
		{
			// Digit size comes from tex[0], scaled by type and the screen factors, and x is the
			// center of the row.
			float widthValue = tex[0].width*type*Utils.scaleX;
			float heightValue = tex[0].height*type*Utils.scaleY;
			float x1 = x - length*widthValue / 2 ;
			for(int i = length-1; i >= 0; i--)
			{
				GUI.DrawTexture(new Rect(x1,y,widthValue,heightValue),tex[number[i]]);
				x1 += widthValue;
			}
		}
		else
		{
			// A negative value draws one sprite, tex[9 + |value|]: -1 uses tex[10]. It is sized
			// without the type scale and offset by the digit count of |value|.
			float widthValue = tex[9+Mathf.Abs(value)].width*Utils.scaleX;
			float heightValue = tex[9+Mathf.Abs(value)].height*Utils.scaleY;
			float x1 = x - length*widthValue / 2 ;
			GUI.DrawTexture(new Rect(x1,y,widthValue,heightValue), tex[9+Mathf.Abs(value)]);
		}
	}
	
	public static void DrawBattleNumber(ECombatColor colorType,int value,float x, float y,float size)
	{
		// Picks the digit set by color, with any other color falling back to red; size becomes
		// DrawNumber's scale.
		switch (colorType) {
		case ECombatColor.EGREEN:
			DrawNumber(value, x, y, size, Resource.greenNumberTexture);
			break;
		case ECombatColor.EYELLOW:
			DrawNumber(value, x, y, size, Resource.yellowNumberTexture);
			break;
		case ECombatColor.ERED:
			DrawNumber(value, x, y, size, Resource.redNumberTexture);
			break;
		default:
			DrawNumber(value, x, y, size, Resource.redNumberTexture);
			break;
		}
	}
	
	/// <summary>
	/// content holds one token per cell. The marker tokens @ # $ % ^ &amp; * ~ set a color and flip
	/// isColorStart without being drawn. Because every marker flips the same flag, any marker
	/// closes an open span. Plain tokens outside a span use textColors[0].
	/// </summary>
	public static void DrawStrings(int x,int y,int width,int height,int size,string[] content,GUIStyle style)
	{
		bool flag = false;
		bool isColorStart = false;
		int fromX = x;
	    int fromY = y;
	    int interval = size;
		if(content != null)
		{
			for(int i = 0;i < content.Length;i++)
			{
				
				if(content[i] == "@")
				{
					style.normal.textColor = CommonText.textColors[1];
					flag = true;
					isColorStart = !isColorStart ;
				}
				else if(content[i] == "#")
				{
					style.normal.textColor = CommonText.textColors[2];
					flag = true;
					isColorStart = !isColorStart ;
				}
				else if(content[i] == "$")
				{
					style.normal.textColor = CommonText.textColors[3];
					flag = true;
					isColorStart = !isColorStart ;
				}
				else if(content[i] == "%")
				{
					style.normal.textColor = CommonText.textColors[4];
					flag = true;
					isColorStart = !isColorStart ;
				}
				else if(content[i] == "^")
				{
					style.normal.textColor = CommonText.textColors[5];
					flag = true;
					isColorStart = !isColorStart ;
				}
				else if(content[i] == "&")
				{
					style.normal.textColor = CommonText.textColors[6];
					flag = true;
					isColorStart = !isColorStart ;
				}
				else if(content[i] == "*")
				{
					style.normal.textColor = CommonText.textColors[7];
					flag = true;
					isColorStart = !isColorStart ;
				}
				else if(content[i] == "~")
				{
					style.normal.textColor = Color.black;
					flag = true;
					isColorStart = !isColorStart ;
				}
				else
				{
					flag = false;
					if(!isColorStart)
					{
						style.normal.textColor = CommonText.textColors[0];
					}
				}
				if(!flag)
				{
					GUI.Label(new Rect(fromX,fromY,width,height),content[i],style);
					// Each token advances size pixels and wraps to a row size+2 lower once past
					// x+width-size; with x 0, width 100 and size 20, five tokens fit per row.
					fromX += interval;
					if(fromX > x+width-interval)
					{
						fromX = x;
						fromY += interval + 2;
					}
				}
			}
			
			// The style is changed in place, so its default color is put back for other callers.
			style.normal.textColor = CommonText.textColors[0];
		}
	}
	
	public static void DrawProcessingBar(float now_value, float max_value,GUIResource guiRes)
	{
		if(now_value > max_value)
			now_value = max_value;
		GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
		Rect rect = guiRes.rects[1];
		rect.width *= now_value / max_value;		
		GUI.BeginGroup(rect);
		GUI.DrawTexture (new Rect(0f, 0f, guiRes.rects[1].width, guiRes.rects[1].height), guiRes.images[1]);
		GUI.EndGroup();
		// Like the scene bar, but the end marker is centered on the fill end.
		rect.x = rect.x + rect.width - guiRes.rects[3].width*0.5f;
		rect.y = guiRes.rects[3].y;
		rect.width = guiRes.rects[3].width ;
		rect.height = guiRes.rects[3].height;
		GUI.DrawTexture (rect, guiRes.images[3]);
	}
	
	static Material material = new Material(Shader.Find("TalraLia/UI Effect/Alpha Blended"));
	public static void DrawFlashTexture(Rect rect,Texture texture)
	{
		// Only Repaint events draw; other OnGUI passes return at once.
		if(texture == null || Event.current.type != EventType.Repaint)
			return;
		// (sin+1)*0.4 spans 0 to 0.8, so alpha swings between 0.6 and 1.4 about every 0.9 seconds.
		float alpha = 0.6f + (Mathf.Sin(Time.time * 7)+1) * 0.4f;
		material.SetColor("_TintColor",new Color(1f,1f,1f,alpha));
		UnityEngine.Graphics.DrawTexture (rect, texture,material);
	}
	#endregion
}
