/*
 * Scrolls a list along one axis from pointer input, with rubber-band overshoot at both ends and
 * optional snapping to unit steps. SliderUpDown or SliderLeftRight is called once per frame with
 * the content length. Each call runs HandleSlider, which updates s_fSlideValue from drags and
 * fling speed. It also springs the value back once it passes 0 or the content end, and eases it
 * onto a unit multiple after motion stops. The same value drives the scroll bar rectangle, the
 * shade queries and the flashing arrows, and overshoot raises the top or bottom event flags that
 * the caller reads and may reset.
 */
using UnityEngine;

/// <summary>
/// Slider control. 滑动条
/// </summary>
public class SliderControl {

	private InputManager 	inputManager;
	/// <summary>
	/// Hits are tested against the true input position, so this rect must be in that space too.
	/// </summary>
	private Rect   my_rect = new Rect();			//　要进行滑动的区域-触屏检测区域-标准1280*720
	Vector2 		s_curTouchPos=Vector2.zero;     // 当前触控点//1280*720
	Vector2 		s_lastTouchPos=Vector2.zero;	//	上一次触控点
	float			s_fSlideValue;			 		// 滑动位置
	float 			s_fEndValeu;					// 滑动结束后计算中间变量
	bool 			s_isDraging;					// 是否拖动
	bool 			s_isClick;
	float 			s_fMaxLength;					// x方向滑动区域限制
	float 			s_fUnitLength;					// x方向滑动 * 单位长度
	/// <summary>
	/// Correction distance still to cover. It counts down each frame until it is no longer
	/// positive.
	/// </summary>
	float 			s_fNeedCorrect;
	/// <summary>
	/// The full correction distance. It sets a constant pace, so snapping takes about a quarter
	/// second.
	/// </summary>
	float 			s_fCorrectStore;
	bool			s_isAutoCorrect;
	bool 			s_isCorrectAdd;

	float 			s_fSpeed;						// 当前滑动速度
	float 			s_fWeaken = 1000f; 				// 制动减速度
	
	/// <summary>
	/// How far the value overshot. It is used as the spring-back rate, so a larger overshoot
	/// returns proportionally faster.
	/// </summary>
	float          s_fCurOutStrip;					
	bool 			isOutstrip;
	/// <summary>
	/// The distance past either end that is allowed before the list freezes and raises an edge
	/// event.
	/// </summary>
	float 			s_fAllowOutstrip = 50 * Utils.scaleX;	// 允许的多滑动量
	bool            isActiveTopEvent;				// 是否触动最顶部限定边界事件
	bool            isActiveBottomEvent;			// 是否促动最底部限定边界事件
	
	/// <summary>
	/// Summed absolute pointer movement since the press. IsClick compares it with
	/// s_fMistakeDisWidth and s_fMistakeDisHeight.
	/// </summary>
	float			s_fSliderResultX;				// 横向的滑动超过该值就不能触发其他事件
	float			s_fSliderResultY;				// 纵向的滑动超过该值就不能触发其他事件
	float           s_fMistakeDisHeight = 15 * Utils.scaleY;					// 允许的误差点击
	float           s_fMistakeDisWidth = 15 * Utils.scaleX;
	
	// 箭头指示部分
	bool            isFoucs = true;					// 列表是否取得焦点
	Texture2D[]     texArrow;
	Rect[]			drawArrowRect;
	Rect[] 			storeArrowRect;
	int[] 			frame;							// 箭头动画帧
	float[] 		delay;							// 箭头动画延迟帧
	float 			fArrowSize = 25 * Utils.scaleX;   

// 滑动条的拖动及复原（主要用在武装，符文那块）
	Rect drawSliderBarRect = new Rect(0, 0, 0, 0);			// 滑动条位置（主要用在武装，符文那块）
	/// <summary>
	/// GUI.color is read when the object is built, and DrawArrow restores that value after tinting.
	/// </summary>
	Color guiColor = GUI.color;
	int iSliderBarType;
	GuiData gdata;

	public SliderControl(Rect touchRect, InputManager inputManager, GuiData gdata = null){
		if(gdata == null)
			gdata = new GuiData ();
		this.gdata = gdata;
		this.my_rect = touchRect;
		this.inputManager = inputManager;
		// Only this constructor loads the arrow textures. With the other one texArrow stays null
		// and DrawArrow draws nothing.
		InitArrowData ();
	}

	public SliderControl(Rect touchRect, InputManager inputManager, GuiData gdata, float BarWidthOrHeight, int itype = 0){
		if(gdata == null)
			gdata = new GuiData ();
		this.gdata = gdata;
		my_rect = touchRect;
		this.inputManager = inputManager;
		iSliderBarType = itype;
		if( iSliderBarType == 0){
			// Bar positions are stored relative to gdata. This puts a vertical bar of the given
			// width against the right edge of the touch rect.
			drawSliderBarRect.x = my_rect.x - gdata.x + my_rect.width - BarWidthOrHeight;
			drawSliderBarRect.width = BarWidthOrHeight;
		}
		else if(iSliderBarType == 1){
			drawSliderBarRect.y = my_rect.y - gdata.y + my_rect.height - BarWidthOrHeight;
			drawSliderBarRect.height = BarWidthOrHeight;
		}
	}

	public float SliderLeftRight(float fTotalWidth, float fUnitWidth = 0, bool isAutoComplete = false){
        
		s_fMaxLength = fTotalWidth;
		s_fUnitLength = fUnitWidth;
		s_isAutoCorrect = isAutoComplete;

		HandleSlider(1);

		return s_fSlideValue;
	}
	public float SliderUpDown(float fTotalHeight, float fUnitHeight = 0, bool isAutoComplete = false){
		s_fMaxLength = fTotalHeight;
		s_fUnitLength = fUnitHeight;
		s_isAutoCorrect = isAutoComplete;

		HandleSlider(0);
		
		return s_fSlideValue;
	}


	// 滑动处理
	private void HandleSlider(int s_iSliderType){
		// 抬起后，允许的超出范围，并且只允许进行一次
		// 0纵向  1横向
		if(s_iSliderType == 0){
			// The lower freeze limit. Height 400, content 1000 and allowance 50 give -650. When
			// the content fits, the limit is -50.
			float flimit;
			if(s_fMaxLength > my_rect.height)
				flimit = my_rect.height - s_fMaxLength - s_fAllowOutstrip;
			else
				flimit = 0 - s_fAllowOutstrip;

			if(s_fSlideValue <= flimit){
				// 这里只允许激发一次
				if(!isOutstrip){
					// The bottom event and the overshoot amount are recorded only on the frame the
					// limit is first crossed, because isOutstrip blocks repeats.
					isActiveBottomEvent = true;
					if(s_fMaxLength > my_rect.height)
						s_fCurOutStrip = my_rect.height - s_fMaxLength - s_fSlideValue;
					else
						s_fCurOutStrip = Mathf.Abs (s_fSlideValue);
				}
				isOutstrip = true;
				s_fSpeed = 0;
			}
			else
				isOutstrip = false;
		}
		else if(s_iSliderType == 1){
			float flimit;
			if(s_fMaxLength > my_rect.width)
				flimit = my_rect.width - s_fMaxLength - s_fAllowOutstrip;
			else
				flimit = 0 - s_fAllowOutstrip;
			
			if(s_fSlideValue <= flimit){
				// 这里只允许激发一次
				if(!isOutstrip){
					isActiveBottomEvent = true; 				// 激发对应事件
					if(s_fMaxLength > my_rect.width)
						s_fCurOutStrip = my_rect.width - s_fMaxLength - s_fSlideValue; //回弹值
					else
						s_fCurOutStrip = Mathf.Abs (s_fSlideValue);
				}
				isOutstrip = true;
				s_fSpeed = 0;
			}
			else
				isOutstrip = false;
		}
		
		// The top end mirrors the bottom one: passing +allowance freezes the list and records the
		// overshoot.
		if(s_fSlideValue >= 0 + s_fAllowOutstrip){
			// 这里只允许激发一次
			if(!isOutstrip){
				isActiveTopEvent = true;
				s_fCurOutStrip = Mathf.Abs (s_fSlideValue);
			}

			isOutstrip = true;
			s_fSpeed = 0;
		}
		else if(s_fSlideValue > 0)
			isOutstrip = false;





		// Uses InputManager's true position rather than Input.mousePosition directly.
		s_curTouchPos = inputManager.GetTruePosition();
		
		// A new press resets the movement totals, both edge events and any recorded overshoot.
		if(!s_isDraging && inputManager.GetMouseButtonDown(0) && my_rect.Contains(s_curTouchPos)){
			S_lastTouchPos = s_curTouchPos;
			s_isClick =true;
			s_isDraging = true;
			s_fSliderResultX = 0f;		
			s_fSliderResultY = 0f;
			
			isActiveTopEvent = false;
			isActiveBottomEvent = false;
			s_fCurOutStrip = 0;
		}
		
		// 如果松开了
		if(s_isDraging && inputManager.GetMouseButtonUp(0)){
	        if(s_iSliderType == 0){
				// The speed comes from the last drag step over deltaTime. The last touch point is
				// updated only while dragging, so a frozen drag releases with speed measured from
				// where the freeze began.
				s_fSpeed = (s_curTouchPos.y - s_lastTouchPos.y) / Time.deltaTime;
			}else{
				s_fSpeed = (s_curTouchPos.x - s_lastTouchPos.x) / Time.deltaTime;
			}
			s_isDraging = false;
			
			// A release with no speed snaps at once. A fling snaps later, when the deceleration
			// below brings it to rest.
			if(s_fSpeed == 0){
				SetCorrectLength();
			}
        }
		
		// Movement is summed against the last touch point whenever the button is held.
		if(inputManager.GetMouseButton(0)){
			s_fSliderResultX += Mathf.Abs(s_curTouchPos.x - s_lastTouchPos.x);
			s_fSliderResultY += Mathf.Abs(s_curTouchPos.y - s_lastTouchPos.y);
		}
		
		// 如果在屏幕上拖拽
        if(s_isDraging){ 
			float moveLength = 0f;
			if(s_iSliderType == 0){
				moveLength = s_curTouchPos.y - s_lastTouchPos.y;
			}else{
				moveLength = s_curTouchPos.x - s_lastTouchPos.x;
			}
			// While overshooting, pointer movement is ignored and the last touch point is kept, so
			// the list stays frozen at the limit.
			if(!isOutstrip){
				s_fSlideValue += moveLength;
				s_fSpeed = 0;
				S_lastTouchPos = s_curTouchPos;
			}
		}
				

		
		// 如果有滑动速度
		if (s_fSpeed != 0 && !isOutstrip){
			s_fSlideValue += s_fSpeed * Time.deltaTime;
			
			float speed = s_fSpeed;
			// 减速
			if (speed > 0)
				speed -= s_fWeaken * Time.deltaTime;
			else
				speed += s_fWeaken * Time.deltaTime;
			
			// When a step of weakening would reverse the direction, the fling ends, snapping
			// starts and click detection resets.
			if ((s_fSpeed < 0 && speed > 0) || (s_fSpeed > 0 && speed < 0))
			{
				s_fSpeed = 0; // 如果已经刹不住了
				SetCorrectLength();
				s_fSliderResultX = 0;
				s_fSliderResultY = 0;
				s_isClick = true;
			}
			else
				s_fSpeed = speed;
		}


		// 如果滑动的位置高于可显示最高区域，则回弹
		// 0纵向
		if(s_iSliderType == 0){
			if(!s_isDraging){
				// Past the content end and not dragging, the value returns toward height -
				// content. From -650 with an end of -600, the overshoot is 50 and the step is 250
				// per second, so about 0.2 s.
				if(s_fSlideValue < 0 && s_fSlideValue < my_rect.height - s_fMaxLength){
					if(s_fCurOutStrip <= 0)
						s_fCurOutStrip = Mathf.Min(0, my_rect.height - s_fMaxLength) - s_fSlideValue;
					// The rate stays fixed at the recorded overshoot, so the return is linear and
					// ends with an exact clamp below.
					s_fSlideValue += Time.deltaTime * 5 * s_fCurOutStrip;
					if(s_fSlideValue >= my_rect.height - s_fMaxLength){
						if(isOutstrip)
							isActiveBottomEvent = false; 				// 激发对应事件
						isOutstrip = false;
						s_fCurOutStrip = 0;
						s_fSlideValue = my_rect.height - s_fMaxLength;
						s_fSpeed = 0;
						s_fNeedCorrect = 0;
					}
				}
			}
		}
		// 横向
		else if(s_iSliderType == 1){
			if(!s_isDraging){
				if(s_fSlideValue < 0 && s_fSlideValue < my_rect.width - s_fMaxLength){
					if(s_fCurOutStrip <= 0)
						s_fCurOutStrip = Mathf.Min(0, my_rect.width - s_fMaxLength) - s_fSlideValue;
					s_fSlideValue += Time.deltaTime * 5 * s_fCurOutStrip;
					if(s_fSlideValue >= my_rect.width - s_fMaxLength){
						if(isOutstrip)
							isActiveBottomEvent = false; 				// 激发对应事件
						isOutstrip = false;
						s_fCurOutStrip = 0;
						s_fSlideValue = my_rect.width - s_fMaxLength;
						s_fSpeed = 0;
						s_fNeedCorrect = 0;
					}
				}
			}
		}
		
		// 回弹
// 用在两头
		if(s_fSlideValue > 0 && !s_isDraging){
			if(s_fCurOutStrip <= 0)
				s_fCurOutStrip = s_fSlideValue;
			s_fSlideValue -= Time.deltaTime * 5 * s_fCurOutStrip;
			if(s_fSlideValue <= 0){
				if(isOutstrip)
					isActiveTopEvent = false;
				isOutstrip = false;
				s_fCurOutStrip = 0;
				s_fSlideValue = 0;
				s_fSpeed = 0;
				s_fNeedCorrect = 0;
			}
		}
		
		
		// 进行自动校正
		if(s_isAutoCorrect && s_fNeedCorrect > 0 && !s_isDraging && s_fSpeed == 0){
			if(s_isCorrectAdd){
				s_fSlideValue += Time.deltaTime * 4 * s_fCorrectStore;	
			}else{
				s_fSlideValue -= Time.deltaTime * 4 * s_fCorrectStore;	
			}
			s_fNeedCorrect -= Time.deltaTime * 4 * s_fCorrectStore;
		}
	}
	Vector2 S_lastTouchPos{
		get{ return s_lastTouchPos; }
		set{ s_lastTouchPos = value; }
	}
	Vector2 S_curTouchPos{
		get{ return s_curTouchPos; }
		set{ s_curTouchPos = value; }
	}
	
	// 滑动最终滑动位置
	void SetCorrectLength(){
		if(!s_isAutoCorrect)
			return;
		
		s_fEndValeu = s_fSlideValue;
		// With unit 100, a value of -230 leaves 30, so it adds 30 toward -200. A value of -270
		// leaves 70, so it subtracts 30 toward -300.
		s_fNeedCorrect = Mathf.Abs(s_fEndValeu) % s_fUnitLength;
		if (s_fNeedCorrect >= s_fUnitLength/2f){
			s_isCorrectAdd = false;
			s_fNeedCorrect = s_fUnitLength - s_fNeedCorrect;
		}else if (s_fNeedCorrect < s_fUnitLength/2f){
			s_isCorrectAdd = true;
		}
		s_fCorrectStore = s_fNeedCorrect;

		s_fSliderResultX = 0f;		
		s_fSliderResultY = 0f;
		s_isClick = true;
	}
	
	public bool IsDraging{
		get{ return s_isDraging; }
	}
		
	public bool IsNeedDrawBar
	{
		// The bar is wanted while dragging, flinging or still snapping.
		get{ return s_isDraging || s_fSpeed != 0 || (s_isAutoCorrect && s_fNeedCorrect > 0); }
	}
	
	public bool IsClick{
		get{
			// This getter recomputes the click state. A press counts as a click only if it moved
			// at most 15 scaled pixels on each axis and the list is not overshooting.
			if(s_fSliderResultX <= s_fMistakeDisWidth && s_fSliderResultY <= s_fMistakeDisHeight)
				s_isClick = true;
			else
				s_isClick = false;
			
			return (s_isClick && !isOutstrip);
		}
	}

	public Rect SliderBarRect(){
		if(iSliderBarType == 0){
			if(s_fMaxLength <= my_rect.height)
				return new Rect (drawSliderBarRect.x, my_rect.y,drawSliderBarRect.width, my_rect.height);
			
			drawSliderBarRect.height = my_rect.height * (my_rect.height / s_fMaxLength);
			// The thumb size is the visible share of the track. With height 400 and content 1000,
			// the thumb is 160. A value of -300 gives an offset of 240 * 0.5 = 120 below the top,
			// clamped inside the track.
			drawSliderBarRect.y = my_rect.y - gdata.y - (my_rect.height - drawSliderBarRect.height) * (s_fSlideValue / (s_fMaxLength - my_rect.height));
			
			if(drawSliderBarRect.y < my_rect.y - gdata.y)
				drawSliderBarRect.y = my_rect.y - gdata.y;
			if(drawSliderBarRect.y > my_rect.y - gdata.y + (my_rect.height - drawSliderBarRect.height))
				drawSliderBarRect.y = my_rect.y - gdata.y + (my_rect.height - drawSliderBarRect.height);
		}
		else if(iSliderBarType == 1){
			// A horizontal bar gets an empty rect when the content fits, while a vertical one gets
			// the full track.
			if(s_fMaxLength <= my_rect.width)
				return new Rect(0, 0, 0, 0);
			
			drawSliderBarRect.width = my_rect.width * (my_rect.width / s_fMaxLength);
			drawSliderBarRect.x = my_rect.x - gdata.x - (my_rect.width - drawSliderBarRect.width) * (s_fSlideValue / (s_fMaxLength - my_rect.width));
			
			if(drawSliderBarRect.x < my_rect.x - gdata.x)
				drawSliderBarRect.x = my_rect.x - gdata.x;
			if(drawSliderBarRect.x > my_rect.x - gdata.x + (my_rect.width - drawSliderBarRect.width))
				drawSliderBarRect.x = my_rect.x - gdata.x + (my_rect.width - drawSliderBarRect.width);
		}
		return drawSliderBarRect;
	}
	
	public void SlideToBottom(){
		// The bar type picks the axis. The result is never positive, so short content stays at 0.
		s_fSlideValue = Mathf.Min(0, (iSliderBarType == 1 ? my_rect.width : my_rect.height) - s_fMaxLength);
	}
	
	public void SlideToTop(){
		s_fSlideValue = 0;
	}
	
	public bool isNeedDrawTopShade{
		get{
			if(s_fSlideValue <= -1)
				return true;
			return false;
		}
	}
	
	public bool isNeedDrawEndShade{
		get{
			// The end shade turns off once the value reaches within 1 of the negated content
			// length.
			if(s_fSlideValue <= -(s_fMaxLength - 1))
				return false;
			return true;
		}
	}
	
	public float SetSlideValue{
		get{ return s_fSlideValue; }
		set{ s_fSlideValue = value; }
	}
	
	public void SetFoucs(bool ok){
		// Changing focus also ends any drag in progress.
		s_isDraging = false;
		isFoucs = ok;
	}
	
	// 初始化箭头参数
	void InitArrowData(){
		if(texArrow == null){
			texArrow = new Texture2D[4];
			texArrow[0] = (Texture2D)Resources.Load("UI/ui_anniu_yingcang_shang_up", typeof(Texture2D));
			texArrow[1] = (Texture2D)Resources.Load("UI/ui_anniu_yingcang_xia_up2", typeof(Texture2D));
			texArrow[2] = (Texture2D)Resources.Load("UI/fanye", typeof(Texture2D));
			texArrow[3] = (Texture2D)Resources.Load("UI/fanye1", typeof(Texture2D));
		}

		drawArrowRect = new Rect[4];
		storeArrowRect = new Rect[4];
		frame = new int[4];
		delay = new float[4];

		// Arrows 0 and 1 sit inside the right edge, one arrow size from the top and bottom. Arrows
		// 2 and 3 sit along the bottom, two sizes in from each side.
		float drawArrowStartX = my_rect.x - gdata.x + my_rect.width - fArrowSize;
		float drawArrowStartY = my_rect.y - gdata.y;

		drawArrowRect[0] = new Rect(drawArrowStartX , drawArrowStartY + fArrowSize, fArrowSize, fArrowSize);
		drawArrowRect[1] = new Rect(drawArrowStartX, drawArrowStartY + my_rect.height - 2*fArrowSize, fArrowSize, fArrowSize);

		drawArrowStartX = my_rect.x - gdata.x;
		drawArrowStartY = my_rect.y - gdata.y + my_rect.height - fArrowSize;

		drawArrowRect[2] = new Rect(drawArrowStartX + 2*fArrowSize, drawArrowStartY, fArrowSize, fArrowSize);
		drawArrowRect[3] = new Rect(drawArrowStartX + my_rect.width - 2*fArrowSize, drawArrowStartY, fArrowSize, fArrowSize);

		storeArrowRect[0] = drawArrowRect[0];
		storeArrowRect[1] = drawArrowRect[1];	
		storeArrowRect[2] = drawArrowRect[2];	
		storeArrowRect[3] = drawArrowRect[3];	

		for (int i = 0; i < 4; i++)
		{
			frame[i] = 0;
			delay[i] = 0;
		}
	}
	
	//	画闪动箭头提示
	public void DrawFlashingArrow(bool isAxisX){
		if(!isFoucs)
			return ;
		
		if(isAxisX){
			if(s_fMaxLength > my_rect.width){
				if(s_fSlideValue < 0){
					DrawArrow(2);
				}
				if(Mathf.Abs (s_fSlideValue) + my_rect.width < s_fMaxLength){
					DrawArrow(3);
				}
			}
		}
		else{
			if(s_fMaxLength > my_rect.height){
				if(s_fSlideValue < 0){
					DrawArrow(0);
				}
				if(Mathf.Abs (s_fSlideValue) + my_rect.height < s_fMaxLength){
					DrawArrow(1);
				}
			}	
		}
	}
	
	void DrawArrow(int pos){
		if(texArrow == null)
			return ;
		
		// The delay grows 100 per second. At 35 (about 0.35 s) the frame advances and the arrow
		// shifts a fifth of its size outward, then it returns to its stored rect after frame 5.
		delay[pos] += Time.deltaTime * 100;
        if (delay[pos] >= 35)
        {
            delay[pos] = 0;
            frame[pos]++;
			
			if(pos == 0)
				drawArrowRect[pos].y -= fArrowSize / 5f;
			else if(pos == 1)
				drawArrowRect[pos].y += fArrowSize / 5f;
			else if(pos == 2)
				drawArrowRect[pos].x -= fArrowSize / 5f;
			else if(pos == 3)
				drawArrowRect[pos].x += fArrowSize / 5f;
			
			if(frame[pos] > 5){
				frame[pos] = 0; 
				drawArrowRect[pos] = storeArrowRect[pos]; 
			}
        }
		if(texArrow[pos] != null){
			// Alpha falls 0.15 per frame, from 1 at frame 0 to 0.25 at frame 5.
			GUI.color = new Color(guiColor.r, guiColor.g, guiColor.b, 1 -  frame[pos] * 0.15f);
			GUI.DrawTexture(new Rect((drawArrowRect[pos].x), (drawArrowRect[pos].y) , drawArrowRect[pos].width, drawArrowRect[pos].height), 
			                (Texture2D)texArrow[pos]);
			GUI.color = guiColor;
		}
	}
	
	public void Free(){
		if(texArrow != null){
			for (int i = 0; i < texArrow.Length; i++) {
                // Each loaded arrow texture is unloaded through Resources.
                Resources.UnloadAsset(texArrow[i]);
            }
		}
	}
	
	public Vector2 ReturnCurrentPos(){
		return s_curTouchPos;
	}

	// 以下为属性
	public bool IsActiveSliderTopEvent{
		get {return isActiveTopEvent;}
		set {isActiveTopEvent = value;}
	}
	
	public bool IsActiveSliderBottomEvent{
		get {return isActiveBottomEvent;}
		set {isActiveBottomEvent = value;}
	} 
}
