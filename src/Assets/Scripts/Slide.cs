/*
 * Turns pointer drags inside a touch rectangle into a one-axis scroll offset that stays at or
 * below zero. Each frame the caller runs Update. Update reads the pointer and moves the offset by
 * the drag delta. On release it turns the last frame's delta into a fling speed, then slows that
 * speed by a fixed deceleration, may ease the offset onto a multiple of the cell size, and clamps
 * the offset to the content length. SlideTo and SlideDistance start a fling sized to stop on a
 * target, and DrawSlideBar paints a bar from the same offset.
 */
using UnityEngine;

//滑动
public class Slide{
	private Rect m_rcTouchRect;
	private float m_fSlideSpeed; // 滑动速度  
	
	/// <summary>
	/// NaN means no fling target is pending; Update tests it with float.IsNaN.
	/// </summary>
	private float m_fTargetPos = float.NaN; // 目标位置
	/// <summary>
	/// Units per second squared, subtracted from the fling speed's magnitude every frame.
	/// </summary>
	private float m_fAttenuation = 1000f; // 制动减速度
	
	private InputManager m_InputManager;
	
	private Vector2 m_vLastMousePos;
	
	private SlideType m_eSlideType = SlideType.UpDown;
	private float m_fMoveDistance;
	
	private float m_fSlidePos; //滑动位置
	
	private bool m_bIsEnable = true; //是否启用
	private bool m_bIsDraging; //是否正在拖动
	private Vector2 m_vMouseScreenPos;
	private bool m_bIsClick; //是否是点击事件
	
	//滑动列表(默认为0，相当于没有限制)
	private float m_fMaxLength;
	/// <summary>
	/// Only values above zero turn on snapping to cell multiples once the list is idle.
	/// </summary>
	private float m_fCellSize = -1;
	
	public Slide(Rect touchRect, InputManager inputManager, float cellSize = -1, SlideType slideType = SlideType.UpDown, float attenuation = 1000){
		m_rcTouchRect = touchRect;
		m_InputManager = inputManager;
		m_eSlideType = slideType;
		m_fAttenuation = attenuation;
		m_fCellSize = cellSize;
	}
	
	public void ResizeTouchRect(Rect touchRect){
		m_rcTouchRect = touchRect;
	}

	public float MaxLength{
		get { return m_fMaxLength; }
		set { m_fMaxLength = value; }
	}
	
	public float Update(){
		// Input.mousePosition counts y from the bottom, so y is flipped into GUI space, the same
		// space as the touch rect.
		m_vMouseScreenPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		
		if(m_bIsEnable){
			if(!m_bIsDraging && m_InputManager.GetMouseButtonDown(0) 
			    && m_rcTouchRect.Contains(m_vMouseScreenPos)){				
				m_vLastMousePos = m_vMouseScreenPos;
				m_fMoveDistance = 0;
				m_bIsClick = true;  
				m_bIsDraging = true;
            }

            // The drag block below skips this frame, so the stored position still belongs to the
            // previous frame. For example, 12 px moved in 0.02 s gives a release speed of 600.
            if(m_bIsDraging && m_InputManager.GetMouseButtonUp(0)){ // 如果松开了
	            if(m_eSlideType == SlideType.UpDown){
					m_fSlideSpeed = (m_vMouseScreenPos.y - m_vLastMousePos.y) / Time.deltaTime;
				}else{
					m_fSlideSpeed = (m_vMouseScreenPos.x - m_vLastMousePos.x) / Time.deltaTime;
				}
				m_bIsDraging = false;
            }
			
            if(m_bIsDraging){ // 如果在屏幕上拖拽
				float moveLenght = 0f;
				float scaleRes = Utils.scaleY;
				if(m_eSlideType == SlideType.UpDown){
					moveLenght = m_vMouseScreenPos.y - m_vLastMousePos.y;
				}else{
					moveLenght = (m_vMouseScreenPos.x - m_vLastMousePos.x);
					scaleRes = Utils.scaleX;
				}
				m_fMoveDistance += Mathf.Abs(moveLenght);
				// A press stays a click until the movement summed over the whole drag passes 5
				// scaled pixels.
				if(m_bIsClick && m_fMoveDistance > 5*scaleRes){ //防止抖动出现位置的改变
					m_bIsClick = false;
				}
				
				m_fSlidePos += moveLenght;
				m_fSlideSpeed = 0;
				
				m_vLastMousePos = m_vMouseScreenPos;
			}
	        
		}	
		
		// 如果有滑动速度
		if (m_fSlideSpeed != 0){
			// The position before this step lets the target test see whether the target lies
			// between the old and new positions.
			float ft = m_fSlidePos;
			m_fSlidePos += m_fSlideSpeed * Time.deltaTime;
			
			float a = m_fSlideSpeed;
			// 减速
			if (a > 0)
				a -= m_fAttenuation * Time.deltaTime;
			else
				a += m_fAttenuation * Time.deltaTime;
			
			// If a step of deceleration would flip the sign, the fling stops at zero rather than
			// reversing.
			if ((m_fSlideSpeed < 0 && a > 0) || (m_fSlideSpeed > 0 && a < 0))
				m_fSlideSpeed = 0; // 如果已经刹不住了
			else
				m_fSlideSpeed = a;
			
			// 判断是否到目标位置
			if (!float.IsNaN(m_fTargetPos)){
				// 如果已经达到或超过目标位置
				if ((m_fTargetPos < ft && m_fTargetPos >= m_fSlidePos) || (m_fTargetPos > ft && m_fTargetPos <= m_fSlidePos)) {
					// Reaching or passing the target from either side snaps onto it exactly and
					// clears the target.
					m_fSlidePos = m_fTargetPos;
					m_fTargetPos = float.NaN;
					m_fSlideSpeed = 0; // 停止滑动	
				}
			}
		}	
		
		if(m_fCellSize > 0 && !m_bIsDraging && m_fSlideSpeed == 0){
			// Example with cell 100 at -130: the remainder is 30, which is under half a cell, so
			// the position rises toward -100. At -170 the remainder is 70, so it falls toward
			// -200.
			float xx = Modf(m_fSlidePos, m_fCellSize);
			if(xx > 1.5f || xx < -1.5f){
				// The step is twice the remainder per second, at least 1, and never more than the
				// remainder. With a remainder of 30 and a delta time of 0.016 the raw step is
				// 0.96, which becomes 1.
				float m = Mathf.Clamp(xx * Time.deltaTime * 2f, 1, xx);
				if(xx >= m_fCellSize * 0.5){
					m_fSlidePos -= m;
				}else{
					m_fSlidePos += m;
				}
			}
		}
		
		
		float scrollSize = m_rcTouchRect.height;
		if(m_eSlideType != SlideType.UpDown){
			scrollSize = m_rcTouchRect.width;
		}
		// The valid range runs from scrollSize - MaxLength to 0. A height of 400 and a MaxLength
		// of 1000 give [-600, 0]. A MaxLength of 0 removes the lower bound.
		if(m_fMaxLength > 0 && m_fSlidePos < scrollSize - m_fMaxLength){
			m_fSlideSpeed = 0;
			m_fSlidePos = scrollSize - m_fMaxLength;
		}
		if(m_fSlidePos > 0){
			m_fSlideSpeed = 0;
			m_fSlidePos = 0f;
		}
		
		// These static flags are rewritten every frame from the drag state and the click state.
		SceneManager.isTouchGUIButton = m_bIsDraging;
		
		InputManager.isInLimitArea = !m_bIsClick;
		
		return m_fSlidePos;
	}
	
	/// <summary>
	/// 画滑动条
	/// </summary>
	/// <param name="pos">滑动条长度限制区域</param>
	public void DrawSlideBar(Rect pos, Texture2D sliderIcon = null){
		// No bar is drawn when the content fits the touch height.
		if(m_rcTouchRect.height >= m_fMaxLength)
			return;
		
		float sliderCurPos = Mathf.Abs(m_fSlidePos);	// 滑动条的当前位置
		float barScale = sliderCurPos / m_fMaxLength;
		
		Rect slideRect;
		if(m_eSlideType == SlideType.UpDown){ // 上下
			// The bar length is the visible share of the track. With height 400, MaxLength 1000
			// and a 400 track, the bar is 160. An offset of -300 puts it at 120.
			float barlen = Mathf.Abs(m_rcTouchRect.height) / m_fMaxLength * pos.height;
			float barwidth = pos.width;
			float barX = pos.x;
			float barY = barScale * pos.height;
			slideRect = new Rect(barX, barY, barwidth, barlen);
		}else{ // 左右
			float barheight = pos.height;
			float barlen = Mathf.Abs(m_rcTouchRect.width) / m_fMaxLength * pos.width;
			float barX = barScale * pos.width;
			float barY = pos.y;
			slideRect = new Rect(barX, barY, barlen, barheight);
		}
		if(sliderIcon){
			GUI.DrawTexture(slideRect, sliderIcon);
		}else{
			GUI.Label(slideRect, string.Empty, CommonStyle.sliderBarStyle);
		}
	}
	
	/// <summary>
	/// 画滑动条
	/// </summary>
	/// <param name="pos">滑动条长度限制区域</param>
	/// <param name="width">滑动条的宽度(横滑动时)</param>
	public void DrawSlideBar(Rect pos, float width, Texture2D sliderIcon = null){
		// Builds a track of the scaled width along the right edge of pos.
		DrawSlideBar(new Rect(pos.width - width * Utils.scaleX, 0, width * Utils.scaleX, pos.height), sliderIcon);
	}
	
	public float Update(float maxLength){
		m_fMaxLength = maxLength;
		return Update();
	}
	
	//滑动到指定位置
	public void SlideTo(float targetPos){
		float l = targetPos - m_fSlidePos;
		// A fling decelerating at a covers l in t = sqrt(2|l|/a) and starts at speed a*t. With l =
		// 500 and a = 1000, t is 1 and the speed is 1000.
		float v = Mathf.Sqrt(Mathf.Abs(l)/(0.5f * m_fAttenuation));
		if (l > 0)
			m_fSlideSpeed = m_fAttenuation * v;
		else
			m_fSlideSpeed = -m_fAttenuation * v;
		m_fTargetPos = targetPos;
	}
	
	//滑动指定距离
	public void SlideDistance(float length){
		float v = Mathf.Sqrt(Mathf.Abs(length)/(0.5f * m_fAttenuation));
		if (length > 0)
			m_fSlideSpeed = m_fAttenuation * v;
		else
			m_fSlideSpeed = -m_fAttenuation * v;
		// The target is set after the speed, relative to the current position.
		m_fTargetPos = m_fSlidePos + length;		
	}
	
	
	public void SlideToBottom(float maxLength){
		m_fMaxLength = maxLength;
		SlideToBottom();
	}
	
	public void SlideToBottom(){
		if(m_eSlideType == SlideType.UpDown){
			// Bottom is the same lower bound that Update clamps to.
			SlideTo(m_rcTouchRect.height - m_fMaxLength);
			
		}else{
			SlideTo(m_rcTouchRect.width - m_fMaxLength);
		}
	}
	
	public void SlideToTop(float maxLength){
		m_fMaxLength = maxLength;
		SlideTo(0);
	}
	
	public void SlideToTop(){
		SlideTo(0);
	}
	
	public float CurrSlidePos{
		get { return m_fSlidePos; }
	}
	
	public void MoveToTop(){
		// The offset jumps at once with no fling; the next Update still clamps it.
		m_fSlidePos = 0;
	}
	
	//移动到底部
	public void MoveToBottom(){
		if(m_eSlideType == SlideType.UpDown){
			m_fSlidePos = m_rcTouchRect.height - m_fMaxLength;
		}else{
			m_fSlidePos = m_rcTouchRect.width - m_fMaxLength;
		}
	}
	
	public void MoveToBottom(float maxLength){
		m_fMaxLength = maxLength;
		MoveToBottom();
	}
	
	public bool IsDraging{
		get { return m_bIsDraging; }
	}
	
	
	public Vector2 MouseScreenPos(){
		return m_vMouseScreenPos;
	}
	
	public bool Enable{
		get { return m_bIsEnable;}
		set {
			m_bIsEnable = value;
			// Disabling drops any drag in progress. Enabling sets the click state, so the next
			// Update publishes isInLimitArea as false.
			if(!m_bIsEnable){
				m_bIsDraging = false;
				m_bIsClick = false;
				
			}else{
				m_bIsClick = true;
			}
		}
	}
	
	public bool IsClick{
		get { return m_bIsClick; }
	}
	
	
	//求余
	public static float Modf(float value, float mod){
        // Works on magnitudes, so the result lies in [0, |mod|) and the sign of value is lost.
        value = Mathf.Abs(value);
		mod = Mathf.Abs(mod);
		while (value >= mod){
			value -= mod;
		}
		return value;
	}
}
