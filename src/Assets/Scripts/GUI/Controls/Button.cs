/*
 * Tracks the press and toggle state of an immediate-mode GUI button and draws its textures, for a
 * caller that passes the same Rect to Update and Draw each frame. Update runs the touch path only
 * while the button is enabled; UpdatePc does the same job with the left mouse button. A press
 * inside the rect returns true once, and with needTouchClick set a held press returns true again
 * every TOUCH_CLICK_INTER seconds. Choice buttons flip between STATUS_OPEN and STATUS_CLOSE on
 * release, and Draw picks the texture from isClick or status.
 */
using System;
using UnityEngine;

public class Button {
	/// <summary>
	/// Seconds between repeated true results while a press is held; e.g. held from t=1.00, Update
	/// returns true again at about 1.18, 1.36 and so on.
	/// </summary>
	private const float TOUCH_CLICK_INTER = 0.18f;
	public static int TYPE_NORMAL = 0; //按钮是正常按钮
	public static int TYPE_CHOICE = 1; //按钮是选择按钮
	public static int TYPE_NULL = 2;   //按钮仅表示静态不可以点击
	public static int STATUS_OPEN = 1; //按钮状态(开)
	public static int STATUS_CLOSE = 2;//按钮状态(关)
	private GUIStyle style;//文字显示样式
	private int type; //按钮类型
	private int status; //按钮状态
	private int fontSize;
	private Texture2D upImage;//按钮弹起图片
	private Texture2D downImage;//按钮按下图片
	private bool isEnable;
	/// <summary>
	/// Set by a press that began inside the rect and kept until release; Draw shows downImage for
	/// normal buttons while it is set.
	/// </summary>
	private bool isClick;
	private float fStartTime;
	/// <summary>
	/// Marks whether fStartTime has been taken for the current hold; every new press clears it so
	/// the first repeat waits a full interval.
	/// </summary>
	private bool hadRecordTouchTime;
	public bool needTouchClick;
	
	public Button(int btnType, Texture2D upImg, Texture2D downImg,bool needTouchClick = false) {
		type = btnType;
		upImage = upImg;
		downImage = downImg;
		status = STATUS_OPEN;
		isEnable = true;
		isClick = false;
		this.needTouchClick = needTouchClick;
	}
	
	/// <summary>
	/// 设置按钮是否可用
	/// </summary>
	public void SetEnable(bool ok) {
		isEnable = ok;
	}
	
	/// <summary>
	/// 设置按钮状态
	/// </summary>
	public void SetStatus(bool status) {
		if (status) {
			this.status = STATUS_OPEN;
		} else {
			this.status = STATUS_CLOSE;
		}
	}
	
	/// <summary>
	/// UI更新
	/// </summary>
	public bool Update (Rect rect) 
    {
		if (this.isEnable) {
            return UpdateMobile(rect);
		}
		return false;
	}

	public bool UpdatePc(Rect rect)
	{
		bool shouldCatch = false;
		Vector3 pos = Input.mousePosition;
        // Input.mousePosition counts y from the bottom of the screen while GUI rects count from
        // the top, so y is flipped before the hit test; e.g. on a 720-pixel screen mouse y 700
        // becomes 20.
        pos.y = Screen.height - pos.y;
		if (Control.inputManager.GetMouseButtonDown(0))
        {
			if (pos.x >= rect.x && pos.x <= rect.x + rect.width && pos.y >= rect.y && pos.y <= rect.y + rect.height)
			{
				isClick = true;
				shouldCatch = true;
				hadRecordTouchTime = false;
			}
			else
			{
				isClick = false;
			}
		}
		else if (Control.inputManager.GetMouseButtonUp(0))
		{
			// The toggle happens on release only when the pointer is still inside the rect;
			// releasing elsewhere just ends the press.
			if (pos.x >= rect.x && pos.x <= rect.x + rect.width && pos.y >= rect.y && pos.y <= rect.y + rect.height
				&& type == TYPE_CHOICE)
			{
				status = ((status == STATUS_OPEN)? STATUS_CLOSE : STATUS_OPEN);
			}
			hadRecordTouchTime = false;
			isClick = false;
		}
		else if (Control.inputManager.GetMouseButton(0) && needTouchClick && isClick)
		{
			// The first held frame only records the start time, so the first repeat comes a full
			// interval after that frame rather than at once.
			if (!hadRecordTouchTime)
			{
				fStartTime = Time.time;
				hadRecordTouchTime = true;
			}
			// fStartTime is reset on each repeat, so repeats keep a steady spacing instead of
			// firing every frame once the first interval has passed.
			if (Time.time - fStartTime >= TOUCH_CLICK_INTER)
			{
				fStartTime = Time.time;
				shouldCatch = true;
			}
		}
		return shouldCatch;
	}
	
	public bool UpdateMobile(Rect rect) {
		bool shouldCatch = false;
		int count = Control.inputManager.GetTouchCount();
		if (count > 0) {
			// touchEnd stays true unless some touch inside the rect is in Began, Moved or
			// Stationary, so a touch that ended inside the rect, or touches only outside it, count
			// as a release.
			bool touchEnd = true;
			for (int i = 0; i < count; i++) {
				Touch touch = Control.inputManager.GetTouch (i);
				// Touch positions are bottom-origin like the mouse, so y is flipped to match the
				// top-origin rect.
				Vector2 pt = new Vector2 (touch.position.x, Screen.height - touch.position.y);
				if (rect.Contains (pt)) {
					switch (touch.phase) {
					case TouchPhase.Began:
						// Checking isClick means a second finger landing on the button during a
						// press reports no second click.
						if (!isClick) {
							isClick = true;
							shouldCatch = true;
							hadRecordTouchTime = false;
						}
						touchEnd = false;
						break;
					case TouchPhase.Canceled:
						// A cancelled touch re-enables the button and leaves touchEnd set, so it
						// is handled as a release.
						isEnable = true;
						break;
					case TouchPhase.Moved:
					case TouchPhase.Stationary:
						if (needTouchClick && isClick)
						{
							if (!hadRecordTouchTime)
							{
								fStartTime = Time.time;
								hadRecordTouchTime = true;
							}
							if (Time.time - fStartTime >= TOUCH_CLICK_INTER)
							{
								fStartTime = Time.time;
								shouldCatch = true;
							}
						}
						touchEnd = false;
						break;
					}
				}
			}
			if (touchEnd) {
				// wasClick limits the toggle to presses that began on this button; a finger
				// sliding onto it and lifting changes nothing.
				bool wasClick = isClick;
				isClick = false;
				if(type == TYPE_CHOICE && wasClick){
					status = ((status == STATUS_OPEN)? STATUS_CLOSE : STATUS_OPEN);
				}
			}
		} else {
			// With no touches left the press is dropped without toggling a choice button.
			isClick = false;
		}
		return shouldCatch;
	}
	
	/// <summary>
	/// UI显示
	/// </summary>
	public void Draw(Rect rect, string strContent = null)
	{
		if (isEnable) {
			if (type == TYPE_NORMAL) {
				if (isClick) {
					GUI.DrawTexture (rect, downImage);
				} else {
					GUI.DrawTexture (rect, upImage);
				}
				if (strContent != null) {
					if (style != null) {
						// Text is centred by taking each character as fontSize pixels wide; e.g.
						// width 200 and four characters at fontSize 20 give x = rect.x + 60. The
						// label is drawn only when style is set.
						float x = rect.x + ((rect.width - strContent.Length * fontSize) / 2);
						float y = rect.y + (rect.height - fontSize) / 2;
						GUI.Label (new Rect (x, y, rect.width, rect.height), strContent, style);
					}
				}
			} else if (type == TYPE_CHOICE) {
				// Choice buttons show upImage while open and downImage while closed, whatever
				// isClick is, and draw no text.
				if(status == STATUS_OPEN){
					GUI.DrawTexture (rect, upImage);
				}else{
					GUI.DrawTexture (rect, downImage);
				}
			}
		} else {
			// A disabled button always shows upImage and its text, whatever its type.
			GUI.DrawTexture (rect, upImage);
			if (strContent != null) {
				if (style != null) {
					float x = rect.x + ((rect.width - strContent.Length * fontSize) / 2);
					float y = rect.y + (rect.height - fontSize) / 2;
					GUI.Label (new Rect (x, y, rect.width, rect.height), strContent, style);
				}
			}
		}

		
	}
	
	public void Free()
	{
		// Drops only this object's references to the textures; nothing here destroys them.
		upImage = null;
		downImage = null;
	}
	
}
