/*
 * Watches raw mouse and touch input each frame and sets static flags: whether a press began over a
 * HUD region (player photo, joystick or skill button) and whether the camera may rotate. It also
 * wraps Input queries, returning zero or false for counts and buttons while IsEnable is false, and
 * creates the joystick prefab once. Rects are built in Awake in top-down GUI coordinates from
 * Utils.scaleX and Utils.scaleY.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public static bool isInLimitArea;
    // 双摇杆
    public static Joystick moveJoystick;
    public static GameObject joySticks;
    public static Rect rectPlayerPhoto;			//玩家头像
    public static Rect rectJoyStick;				//摇杆
    public static Rect rectSkillShow;			//右下角技能按钮
    public static Rect rectZoomCamera;			//视角缩放
    public static Rect rectRotateCamera;		//视角旋转
    public static bool isCanRotateCamera;			//是否能旋转

    /// <summary>
    /// Start positions of touches 0 and 1, kept across frames for the zoom rect test and
    /// IsTouchInLimitArea.
    /// </summary>
    private Vector2 firstStartPosition = Vector2.zero;
    private Vector2 secondStartPosition = Vector2.zero;
    private Vector2 firstTouchPosition;
    private Vector2 secondTouchPosition;
    private Vector2 touchPosition;
    private float distance;
    private float storeDistance;
    private float timeMouseDown;
    private bool isEnable;
    
    void Awake ()
    {
        //人物头像
        rectPlayerPhoto = new Rect(0, 0, 190 * Utils.scaleX, 120 * Utils.scaleY);
        //摇杆区域
        rectJoyStick = new Rect(0, Screen.height - 340 * Utils.scaleX, 340 * Utils.scaleX, 340 * Utils.scaleX);
        //圆形技能按钮区域
        rectSkillShow = new Rect(Screen.width - 240 * Utils.scaleX, Screen.height - 240 * Utils.scaleX, 240 * Utils.scaleX, 240 * Utils.scaleX);
        //摄像机视角缩放
        rectZoomCamera = new Rect((Screen.width - 350 * Utils.scaleX) / 2, (Screen.height - 350 * Utils.scaleY) / 2, 350 * Utils.scaleX,
            350 * Utils.scaleY);
        // A centred square whose start decides whether the camera may rotate.
        rectRotateCamera = new Rect((Screen.width - 200 * Utils.scaleX) / 2, (Screen.height - 200 * Utils.scaleY) / 2, 200 * Utils.scaleX , 200 * Utils.scaleY);
        isEnable = true;
    }
    
    void Update ()
    {
        if (!isEnable)
        {
            return;
        }
		
        // The mouse path runs only while there are no touches.
        if (Input.touchCount <= 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                //记录鼠标左键按下的时间
                timeMouseDown = Time.time;
                //记录当前鼠标按下坐标
                touchPosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
                if (IsStartPosInLimitArea(touchPosition))
                {
                    isInLimitArea = true;
                }
                else
                {
                    isInLimitArea = false;
                }
            }
            if (Input.GetMouseButtonDown(1))
            {
                touchPosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
                if (rectRotateCamera.Contains(touchPosition))
                {
                    isCanRotateCamera = true;
                }
                else
                {
                    isCanRotateCamera = false;
                }
            }
        }
        else
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    touchPosition = Input.GetTouch(i).position;
                    touchPosition.y = Screen.height - touchPosition.y;
                    // isInLimitArea is only set true here; it is cleared when a touch ends with at
                    // most one finger down.
                    if (IsStartPosInLimitArea(touchPosition))
                    {
                        isInLimitArea = true;
                    }
                    // Only the first two touch indices are tracked.
                    if (i == 0)
                    {
                        firstStartPosition = touchPosition;
                    }else if(i == 1)
                    {
                        secondStartPosition = touchPosition;
                    }
                    // A new touch outside the rotate rect turns rotation off until a touch ends
                    // with at most one finger down.
                    if (!rectRotateCamera.Contains(touchPosition))
                    {
                        isCanRotateCamera = false;
                    }
                }
				
                if (Input.GetTouch(i).phase == TouchPhase.Ended && Input.touchCount <= 1)
                {
                    isInLimitArea = false;
                    isCanRotateCamera = true;
                }

                if (Input.GetTouch(i).phase == TouchPhase.Moved)
                {
                    if(i == 0)
                    {
                        firstTouchPosition = Input.GetTouch(i).position;
                        firstTouchPosition.y = Screen.height - touchPosition.y;
                    }else if(i == 1)
                    {
                        secondTouchPosition = Input.GetTouch(i).position;
                        secondTouchPosition.y = Screen.height - touchPosition.y;
                    }
                }
				
				//判读是否手动拉近屏幕
                if (Input.touchCount > 1 && rectZoomCamera.Contains(firstStartPosition) && rectZoomCamera.Contains(secondStartPosition))
                {
                    distance = Vector2.Distance(firstTouchPosition, secondTouchPosition);
					storeDistance = distance;
                }
            }
        }
    }

    public bool IsEnable
    {
        set
        {
            isEnable = value;
            if (moveJoystick)
            {
                // The setting is passed on to the joystick when one exists.
                moveJoystick.IsEnable = value;
            }
        }
        get
        {
            return isEnable;
        }
    }

    private bool IsStartPosInLimitArea(Vector2 pos)
    {
        if (rectPlayerPhoto.Contains(pos) || rectJoyStick.Contains(pos) || rectSkillShow.Contains(pos))
        {
            return true;
        }
        return false;
    }

	public bool IsTouchInLimitArea(int index)
	{
		// Index 1 selects firstStartPosition; any other index selects secondStartPosition.
		if (IsStartPosInLimitArea(index == 1 ? firstStartPosition : secondStartPosition ))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

    /**
     * 返回屏幕上触点数目
     */
    public int GetTouchCount()
    {
		// Returns 0 while disabled, so callers see no touches.
		if(IsEnable)
        	return Input.touchCount;
		else return 0;
    }

    /**
     * 返回当前第i个触点(0,..触点数目-1)
     */

    public Touch GetTouch(int index)
    {
        return Input.GetTouch(index);
    }
    /**
     * 返回虚拟轴
     */

    public float GetAxis(string axis)
    {
        return Input.GetAxis(axis);
    }
    /**
     * 返回当前第i个触点（0， ...触点数目-1）
     */

    public TouchPhase GetTouchStatus(int index)
    {
        // Canceled when there are no touches; the index is not range-checked.
        if (Input.touchCount > 0)
        {
            return Input.GetTouch(index).phase;
        }
        
        return TouchPhase.Canceled;
    }
    /**
     * 返回当前第i个触点（0，...触点数目-1）
     */

    public Vector2 GetTouchPos(int index)
    {
        // Raw position with y going up, unlike GetTruePosition.
        return Input.GetTouch(index).position;
    }

    /**
     * 取得鼠标真实的位置
     * 
     */
    public Vector2 GetTruePosition()
    {
        return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
    }

    public bool GetMouseButton(int button)
    {
		if(IsEnable)
        	return Input.GetMouseButton(button);
		else return false;
    }

    public bool GetMouseButtonDown(int button)
    {
		if(IsEnable)
        	return Input.GetMouseButtonDown(button);
		else return false;
    }

    public bool GetMouseButtonUp(int button)
    {
        if(IsEnable)
        	return Input.GetMouseButtonUp(button);
		else return false;
    }

    public bool GetMouseButtonUpToMove()
    {
        if (IsEnable)
        {
            bool tempEnable = Input.GetMouseButtonUp(0);
            // A tap counts only if the left button is released within 0.3 s of the press recorded
            // in Update, e.g. a press at 5.0 s gives true at 5.2 s and false at 5.4 s.
            if (tempEnable && Time.time - timeMouseDown < 0.3)
            {
                return true;
            }
        }
        return false;
    }
	
	public Vector3 GetMousePos()
	{
		return Input.mousePosition;
	}
    public void SetJoystickObject(bool isload)
    {
        if (isload == false)
            return;
        // The joystick is static and is created only once, however many times this is called.
        if (joySticks != null)
            return;
        joySticks = Instantiate(Resource.GetPrefab("DualJoysticks"), Vector3.zero, Quaternion.identity) as GameObject;
        if (joySticks != null)
        {
            Transform moveJoystickTransform = joySticks.transform.Find("Left/LeftJoystick");
            if (moveJoystickTransform)  
            {
                moveJoystick = moveJoystickTransform.GetComponent<Joystick>() as Joystick;
            }
        }
    }

    public Vector2 GetDeltaPos(int index)
    {
        // Not gated by IsEnable, unlike the count and button queries.
        return Input.GetTouch(index).deltaPosition;
    }

}
