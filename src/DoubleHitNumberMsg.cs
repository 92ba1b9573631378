/*
 * A combat prompt made of three parts: a combo counter that slides in from the right screen edge,
 * an optional crit banner that slides in, pauses and leaves, and a stack of fading combo icons.
 * The constructor reads rects and textures from fixed indices of the GUIResource and starts in the
 * show state. Each frame the caller runs Action, which advances the life state and the animations
 * and returns the state, then Draw, which renders with IMGUI. listAttac is static, so every
 * instance adds to, animates and may clear the same list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DoubleHitNumberMsg : PromptMsg
{
	/// <summary>
	/// One combo icon animation. It steps index through rects and colors until index reaches
	/// MaxIndex.
	/// </summary>
	public class AttackEffect
	{
		public int MaxIndex;
		public Color[] colors;
		public Texture2D icons;
		public Rect[] rects;
		public int index;
	}
	// 连击信息
	const float END_SCALE = 2f;
	const float BEGIN_SCALE = 1f;
	const float SPEED = 3.5f;
	const float fCritEnterTime = 1.0f;
	const float fStopTime = 0.3f;
	const float fHitTime = 1.0f;
	const int MAX_COUNT = 5;		// 连击特效
	/// <summary>
	/// Evaluates to 0.3 + 1.5 = 1.8 seconds.
	/// </summary>
	const float fTime = .3f + 5 * 0.3f;		// 最长持续时间
	int iValue = 0;
	Rect numberRect;
	Rect bgRect;
	Texture2D tex;
	
	Rect critBgRect;
	Texture2D critTex;
	
	bool isDrawCrit 	= false;
	float fCritX 		= 0;
	float fCritY 		= 0;
	float fCritSpeedX 	= 0;
	/// <summary>
	/// The crit banner waits fStopTime (0.3 s) after its bounce, then another 0.3 s before it
	/// vanishes.
	/// </summary>
	float fCritTime 	= fStopTime;
	float fCritEndTime 	= fStopTime;
	
	/// <summary>
	/// These phase flags are for the crit banner. isChangeX is set once it has arrived, and
	/// isChangeY once its first pause is over.
	/// </summary>
	bool isChangeX = false;
	bool isChangeY = false;
	
	Color moveColor;
	
	float fHitBGX 		= 0;
	float fHitNumberX 	= 0;
	float fHitSpeedX 	= 0;
	bool isHit 			= false;
	
	Color attOldColor;
	
	Texture2D attImage;
	
	bool isShowAttack = false;
	
	float fShow;
	
	Rect[] rects;
	public static List<AttackEffect> listAttac;
	
	public DoubleHitNumberMsg(int value, GUIResource guiRes)
	{
		fStartTime	= Time.time;
		iValue		= value;
		state		= (int)LifeState.eShow;
		fDuration	= 0.25f;
		msgType = EMsgType.ECombat;
		
		this.moveColor = GUI.color;
		
		this.critBgRect	= guiRes.rects[10];
		// Speed in pixels per second, chosen so the banner crosses from just off the right edge in
		// fHitTime. Example: a 1280 px screen and a 200 px banner give 1480 px/s.
		fCritSpeedX		= (Screen.width + critBgRect.width) / fHitTime;
		fCritX			= Screen.width + critBgRect.width;
		fCritY			= critBgRect.y;
		critBgRect.width	= critBgRect.width;
		critBgRect.height	= critBgRect.height;
		critTex  = guiRes.images[10];
		
		tex				= guiRes.images[20];
		bgRect			= guiRes.rects[20];		
		numberRect			= guiRes.rects[19];
		fHitSpeedX		= (Screen.width + bgRect.width) / fHitTime;
		fHitBGX			= Screen.width + bgRect.width;
		fHitNumberX		= Screen.width + bgRect.width;
	
	
		// 攻击图片
		attImage	= guiRes.images[75];
		isShowAttack	= true;
		// Five frame rects for the combo icon, taken from resource indices 64, 72, 73, 74 and 75.
		rects	= new Rect[5]{guiRes.rects[64], guiRes.rects[72], guiRes.rects[73], guiRes.rects[74], guiRes.rects[75]};
		// This countdown falls at three times real time, so the icons advance one frame about
		// every 0.12 s.
		fShow	= 0.36f;
		
	}
	
	public void AttackEffects()
	{
		// The shared list is recreated when it is null or empty. Then one new entry is appended
		// and the icon animation is switched back on.
		if (listAttac == null || listAttac.Count < 1)
		{
			listAttac = new List<AttackEffect>();
			this.SetList(1, listAttac);
		}
		else
		{
			this.SetList(listAttac.Count + 1, listAttac);
		}
		
		this.isShowAttack	= true;
	}
	public void SetList(int id, List<AttackEffect> list)
	{
		AttackEffect effect = new AttackEffect();
		effect.MaxIndex	= 5;
		effect.icons	= attImage;
		
		// Every entry shares this instance's rects array by reference.
		effect.rects	= rects;
		
		Color[] _co = new Color[5];
		for (int i = 0; i < _co.Length; i++)
		{
			_co[i]	= GUI.color;
			// Alpha falls by 0.2 per frame. Example: a starting alpha of 1 gives 1, 0.8, 0.6, 0.4,
			// 0.2.
			_co[i].a	-= 0.2f * i;
		}
		effect.colors	= _co;
		
		list.Add(effect);
	}
	
	public void ModifyValue(int value)
	{
		// The scale pop replays through eModify only when the value changes, but the slide always
		// restarts from the right edge. A value of -1 also hides the crit banner.
		if (iValue != value)
		{
			iValue		= value;
			state		= (int)LifeState.eModify;
		}
		
		fHitBGX 		= Screen.width + bgRect.width;
		fHitNumberX 	= Screen.width + bgRect.width;
		isHit			= false;
		if (value == -1)
		{
			isDrawCrit		= false;
		}
	}
	
	public void DrawCritHit()
	{
		// Restarts the crit banner from off screen with both timers refilled.
		isDrawCrit	= true;
		fCritY		= critBgRect.y;
		fCritX 		= Screen.width + critBgRect.width;
		moveColor	= GUI.color;
		fCritTime 	= fStopTime;
		fCritEndTime 	= fStopTime;
	}
		
	public override int Action()
	{
		switch (state)
		{
			case (int)LifeState.eStart:
				fDelay -= Time.deltaTime;
				// The delay ends once less than one frame's time remains, not at exactly zero.
				if (fDelay <= Time.deltaTime)
				{
					state 	 =  (int)LifeState.eModify;
				}
				
				break;
			case (int)LifeState.eModify:
				fStartTime = Time.time;
				state 	 =  (int)LifeState.eShow;
				break;
				
			case (int)LifeState.eShow:
				float deltaTime = Time.time - fStartTime;
				if (deltaTime <= fDuration)
				{
					if (deltaTime < fDuration * 0.5f)
					{
						// The number grows from 1 to 1.5 over the first 0.125 s of the 0.25 s
						// duration and holds for the rest. Example: at 0.0625 s the scale is 1.25.
						this.iScaleSize	= Mathf.Lerp(BEGIN_SCALE , 1.5f, deltaTime / (0.5f * fDuration));
					}
				}
				else
				{
					state 		= (int)LifeState.eEnd;
				}
				break;
		}
		
		if (this.isShowAttack && fShow > 0)
		{
			fShow	-= Time.deltaTime * 3;
			if (fShow < 0)
			{
				// Each time the countdown passes zero, every entry moves to its next frame, and an
				// entry that reaches MaxIndex leaves the list. Once the list is empty, the
				// animation stops and the static list is set to null.
				fShow	= 0.36f;
				
				if (listAttac != null && listAttac.Count > 0)
				{
					for(int i = 0; i < listAttac.Count; i++)
					{
						listAttac[i].index++;
						if (listAttac[i].index == listAttac[i].MaxIndex)
						{
							listAttac.Remove(listAttac[i]);
						}
					}
				}
				else
				{
					isShowAttack	= false;
					listAttac		= null;
				}
			}
		}
		
		// 移动战斗数字
		if (iValue > 0)
		{
			// The number slides left until it reaches bgRect.x, then isHit flips it to moving
			// right while it is within 30 px. This leaves it just past bgRect.x + 30 as a small
			// bounce.
			if (fHitBGX > bgRect.x && !isHit)
			{
				fHitBGX -= Time.deltaTime * this.fHitSpeedX;
				fHitNumberX -= Time.deltaTime * this.fHitSpeedX;
			}
			else
			{
				isHit	= true;
				if (fHitBGX <= bgRect.x + 30)
				{
					fHitBGX 	+= Time.deltaTime * this.fHitSpeedX;
					fHitNumberX += Time.deltaTime * this.fHitSpeedX;
				}
			}
		}
		
		// 移动“暴击”图片
		if (isDrawCrit)
		{
			
			// The crit banner follows the same slide and 30 px bounce. It then waits fCritTime and
			// sets isChangeY, waits fCritEndTime, and finally hides and resets its flags.
			if (fCritX > critBgRect.x && !isChangeX)
			{
				fCritX -= Time.deltaTime * this.fCritSpeedX;
			}
			else
			{
				if (!isChangeY)
				{
					isChangeX = true;
					
					if (fCritX <= critBgRect.x + 30)
					{
						fCritX 		+= Time.deltaTime * this.fCritSpeedX;
					}
					else
					{
						if (fCritTime > 0)
						{
							fCritTime	-= Time.deltaTime;
						}
						else
						{
							fCritTime   = fStopTime;
							isChangeY	= true;
						}
					}
				}
				else
				{
					if (fCritEndTime > 0)
					{
						fCritEndTime -= Time.deltaTime;
					}
					else
					{
						isChangeX 		= false;
						fCritX 			= -1;
						isDrawCrit 		= false;
						isChangeY		= false;
						fCritEndTime	= fStopTime;
					}
				}
			}
		}
		return state;
	}
	
	public override void Draw ()
	{
		if (iValue > 0)
		{
			// This return leaves Draw entirely, so in eStart or eModify a positive value also
			// suppresses the crit banner and the combo icons.
			if (state != (int)LifeState.eShow && state != (int)LifeState.eEnd)
			{
				return;
			}
			// 战斗数字
			GUI.DrawTexture(new Rect(fHitBGX, bgRect.y, bgRect.width, bgRect.height), this.tex);
			Graphics.DrawBattleNumber(iValue, iScaleSize, fHitNumberX, numberRect.y, 
				numberRect.width, numberRect.height, Resource.battleCountNumberTexture);
		}
		// 暴击
		if (isDrawCrit)
		{
			GUI.DrawTexture(new Rect(fCritX, fCritY, critBgRect.width, critBgRect.height), 
				this.critTex);
		}
		
		// 连击
		if (isShowAttack)
		{
			if (listAttac == null || listAttac.Count < 1)
			{
				return;
			}
			foreach (AttackEffect at in listAttac)
			{
				// GUI.color is restored after each icon so that later IMGUI draws are not tinted.
				attOldColor	= GUI.color;
				GUI.color	= at.colors[at.index];
				
				GUI.DrawTexture(at.rects[at.index], at.icons);
				GUI.color	= attOldColor;
			}
			
		}
	}

	public override Rect CalculatePos(Rect nameRect, float height = 0)
	{
		nameRect.y -= height;
		if (iValue >= 0)
		{
			string temp = string.Empty;
			temp += Mathf.Abs(iValue);
			// The width is the digit count times one digit's width. Example: 123 with 20 px digits
			// gives 60. A value of 0 counts as one digit, and negative values use the special
			// texture size.
			float counts = temp.Length * numberRect.width;
			rPos.width = counts;
			rPos.height = numberRect.height;
		}
		else
		{
			rPos.width = Resource.specialNumberTexWidth;
			rPos.height = Resource.specialNumberTexHeight;
		}
		// The rect is centred over nameRect and placed just above it. A rect that reaches the top
		// or left edge, or has zero size, marks this message for deletion.
		rPos.x = nameRect.x + (nameRect.width - rPos.width) * 0.5f;
		rPos.y = nameRect.y - rPos.height;
		fStartY = rPos.y;
		if (rPos.y <= 0 || rPos.x <= 0 || rPos.width == 0 || rPos.height == 0)
		{
			this.state = (int)LifeState.eDlete;
		}
		return rPos;
	}
	
	public void Free()
	{
		if (this.tex != null)
		{
			// Only the counter background texture is unloaded here.
			Resources.UnloadAsset(this.tex);
		}
	}
}
