/*
 * Holds the state of one GUI window: its type id, a runtime guid, its rect, focus and filter
 * fields, and the move and scale parameters that GUIManager uses to animate tips. OnStatus runs a
 * fade state machine, one step per call, that writes GUI.color while fading.
 */
using UnityEngine;


public class GuiData
{
	
    #region 变量定义
    /// <summary>
    /// STATUS_SHOW is reached by fading in; STATUS_CLOSE has to be set from outside to start the
    /// fade-out.
    /// </summary>
    public static int STATUS_NOSHOW = 0;  //初始化
    public static int STATUS_OPEN = 1; //中途
    public static int STATUS_SHOW = 2; //结束
    public static int STATUS_CLOSE = 3; //关闭

    //动画模式定义
    public static int ANI_MODE1 = 1; //移动+透明
    public static int ANI_MODE2 = 2; //大小+透明
    
    public int id;				//设置gui类型Id
    /// <summary>
    /// Assigned by GUIManager when the window is pushed onto its stack.
    /// </summary>
    public long guid;			//gui的唯一ID

    public float x;				//x轴坐标
    public float y;				//y轴坐标
    public float width;
    public float height;
    public bool ForceShowScene;		//打开UI的时候是否隐藏场景
    public int status;
    public bool isCloseLastGUI;	//打开当前GUI是否关闭上一个GUI
    public bool isFocus;			//是否输入焦点
    public bool isShow;
    /// <summary>
    /// -1 means no filter, the value set by the constructor and by RestoreAllGUI.
    /// </summary>
    public int filterEvent;

    //添加强制移动效果
    public float moveTime = 0;				//移动时间
    public float startMoveTime = 0;			//开始强制移动时间
    public Vector2 moveDistance = new Vector2(0,0);//移动总距离
    public Vector2 startMovePosition = new Vector2(0,0);//开始位置

    public float scaleTime = 0;			//缩放时间
    public float startScaleTime = 0;	//开始强制缩放时间
    public Vector2 targetSize = new Vector2(0,0);//缩放目标尺寸
	
	
	public bool isSingleUI = false;		//每次只允许打开一个
	
    #endregion
	
	#region
	/// <summary>
	/// Starts white and fully transparent, so the first fade-in begins at alpha 0.
	/// </summary>
	Color guiColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    #endregion

    public GuiData()
    {
        status = STATUS_NOSHOW;

        filterEvent = -1;
    }
    /**
     *  gui透明统一处理.
     */

    public int OnStatus()
    {
        // The first call moves NOSHOW to OPEN; each OPEN call applies the current alpha and then
        // raises it by 0.05, so alpha climbs from 0 to 1 in about 20 steps before it is clamped
        // and SHOW is set; CLOSE steps down the same way back to NOSHOW.
        if (status == STATUS_NOSHOW)
        {
            status = STATUS_OPEN;
        }
        else if (status == STATUS_OPEN)
        {
            if (guiColor.a >= 1.0f)
            {
                guiColor.a = 1.0f;
                status = STATUS_SHOW;
            }
            else
            {
                // GUI.color takes the alpha from before this step's increment.
                GUI.color = guiColor;
                guiColor.a += 0.05f;
            }
        }
        else if (status == STATUS_CLOSE)
        {
            if (guiColor.a <= 0.0f)
            {
                guiColor.a = 0.0f;
                status = STATUS_NOSHOW;
            }
            else
            {
                GUI.color = guiColor;
                guiColor.a -= 0.05f;
            }
        }
        return status;
    }
}
