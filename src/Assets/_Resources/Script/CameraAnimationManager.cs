/*
 * Plays queued camera moves one at a time and shakes the camera. CameraAnimationBase turns the
 * time since Play into a 0-to-1 Percent, honouring a start and an end delay, and clears isPlaying
 * once both have passed. CameraAnimationManager queues CameraStep records. PlayAnimation steps are
 * instantiated from an asset bundle by name when they are dequeued, while MoveCamera,
 * CloseUpCamera and CutCamera build a CameraRoam, CameraCloseup or CameraCut object at once.
 * Update dequeues a step, disables input, forces actors visible, plays the step and waits for
 * IsDone. StopCurrent then destroys the step and lets TriggerEvent decide whether input comes
 * back. playShake sets shake state that LateUpdate applies through Shacking.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FastBuf;

/// <summary>
/// Derived classes move the camera from their own Update using Percent; the base holds the timing,
/// the delays and the fade settings, and forwards gizmo drawing.
/// </summary>
public abstract class CameraAnimationBase : MonoBehaviour
{
    public CameraAnimationType TYPE = CameraAnimationType.CAT_BASE;

    /// <summary>
    /// Seconds over which Percent climbs from 0 to 1; the start and end delays come on top of it.
    /// </summary>
    public float duration;
    public float startTime;
    /// <summary>
    /// Time.time stamped by Play; Percent and the subclass fades measure elapsed time from it.
    /// </summary>
    protected float playTime;
    protected bool isPlaying;
    /// <summary>
    /// Set by Stop or by Percent once the end delay has passed; Play does not clear it, and both
    /// subclasses keep drawing their fade while it is true.
    /// </summary>
    protected bool isEnded;
    protected Camera mainCamera;
    /// <summary>
    /// Used in place of the live percent when CameraCloseup previews itself in the editor gizmo.
    /// </summary>
    public float currEditTime;
    /// <summary>
    /// Seconds Percent stays at 0 after Play.
    /// </summary>
    public float fStartDelay = 0.0f;
    /// <summary>
    /// Seconds Percent holds at 1 before the animation reports itself finished.
    /// </summary>
    public float fEndDelay = 0.0f;
	
    public bool bIsStartFade = false;
    public bool bIsEndFade = false;
    public Color clrStart = Color.black;
    public Color clrEnd = Color.black;
    /// <summary>
    /// One-pixel textures filled from clrStart and clrEnd by a subclass Start when the matching
    /// fade flag is set; they stay null otherwise.
    /// </summary>
    protected Texture2D stColor;
    protected Texture2D etColor;

    abstract public void DrawGizmo();

    public CameraAnimationBase()
    {
        duration = 1.0f;
        startTime = 0.0f;
        playTime = 0.0f;
        isPlaying = false;
    }

    /// <summary>
    /// Copies only duration and startTime; playback state always starts idle, and a null source
    /// gives the same defaults as the parameterless constructor.
    /// </summary>
    public CameraAnimationBase(CameraAnimationBase ca)
    {
        if (ca != null)
        {
            duration = ca.duration;
            startTime = ca.startTime;
            playTime = 0.0f;
            isPlaying = false;
        }
        else
        {
            duration = 1.0f;
            startTime = 0.0f;
            playTime = 0.0f;
            isPlaying = false;
        }
    }
	
    void Start () {
        mainCamera = Camera.main;
    }
	
    /// <summary>
    /// Restarts timing from the current frame; isEnded is left as it was.
    /// </summary>
    public virtual void Play()
    {
        isPlaying = true;
        playTime = Time.time;
    }

    public virtual void Stop()
    {
        isPlaying = false;
        isEnded = true;
    }

    /** 动画是否播放完毕*/
    public bool IsDone
    {
        // True whenever isPlaying is false, including before Play; isPlaying is cleared by Stop or
        // by a read of Percent past the end delay, so a subclass must keep reading Percent for the
        // step to finish.
        get {
            return !isPlaying;
        }
    }

    /** 动画播放比例*/
    public float Percent
    {
        get {
            // Example: duration 2, fStartDelay 0.5, fEndDelay 1, Play at t=10: t=10.3 gives 0,
            // t=11.5 gives 0.5, t=13 clamps to 1 but still plays, t=13.5 ends it.
            float per = (Time.time - playTime - fStartDelay) / duration;
            if (per < 0.0f)
                return 0.0f;

            if (per > 1.0f)
            {
                per = 1.0f;
                // Ends only after the end delay as well, so the final pose holds for fEndDelay
                // seconds; reading Percent therefore changes state.
                if ((Time.time - playTime - fStartDelay - fEndDelay - duration) >= 0.0f)
                {
                    isPlaying = false;
                    isEnded = true;
                }
            }
            return per;
        }
    }
	
    /// <summary>
    /// Unity editor hook while the object is selected; lets each subclass draw its own preview.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        DrawGizmo();
    }
}


/** 摄像机动画管理*/
public class CameraAnimationManager : MonoBehaviour
{
	/** 摄像机步骤*/
    class CameraStep
    {
	    /** 动画名（包括数据文件名）*/
        public string animationName = string.Empty;
	    /** 动画对象*/
        public GameObject animationObject;
	    /** 动画目标对象，位置跟随目标对象*/
	    public GameObject targetObject;
	    /** 动画目标位置*/
        public Vector3 targetPosition = Vector3.zero;
	    /** 是否动画目标位置*/
        public bool isAttachment = false;
	    /** 是否需要从资源库中获取动画*/
        public bool needPrepare = false;
	    /** 动画数据实体*/
        public CameraAnimationBase animation;
	    /** 动画触发事件*/
        public CameraEvent triggerEvent = CameraEvent.NONE;
    }
	
	/** 动画队列*/
	private Queue<CameraStep> queue = new Queue<CameraStep>();	
	
	/** 震动持续开始时间*/
	private float shackPlayTime;
	/** 震动持续时间*/
	private float shackRemain;
	/** 期望震动次数*/
	private float shackTimes;
	/** 方向扰动切换开始时间*/
	private float changeTime;
	/** 方向扰动切换时间*/
	private float singleTime;
	
	/** 摄像机抖动幅度*/
	float shackAmplitude = 0.0f;
	/** 震动方向*/
	float shackAngle = 0.0f;
	/** 是否正在震动*/
	private bool isShocking = false;
    /** 是否强制震动*/
    private bool isForceShock = false;

	/** 当前播放动画步骤*/
	CameraStep currCameraStep;
	/** 是否正在播放动画*/
	private bool isPlayingAnimaion = false;
		
	void Start ()
	{
		isPlayingAnimaion = false;
	}

	/// <summary>
	/// Runs the queue once per frame in a fixed order: finish or pin the current step, dequeue a
	/// new one when idle, refresh the followed target's position, then load a step whose animation
	/// still has to come from an asset bundle.
	/// </summary>
	void Update ()
	{
		//if current is playing then wait for done
		if (currCameraStep != null && currCameraStep.animation != null)
        {
            // A step still waiting for its asset has no animation yet and is skipped here.
            if (currCameraStep.animation.IsDone)
            {
				StopCurrent();
			}
			else
			{
			    if (currCameraStep.isAttachment)
			    {
			    	// Pins the animation root to the target each frame; targetPosition is
			    	// refreshed further down, so it lags the target by one frame.
			    	currCameraStep.animationObject.transform.position = currCameraStep.targetPosition;
			    }
			}
		}
		
		//if queue is not empty but the current is done
		if (currCameraStep == null && queue.Count > 0)
		{
			// Dequeuing happens in the same frame that StopCurrent cleared the old step, so queued
			// steps run back to back.
			currCameraStep = queue.Dequeue();
			isPlayingAnimaion = true;
			// Input stays off and actors stay forced visible until StopCurrent or StopAll restores
			// them.
			Control.inputManager.IsEnable = false;
			Control.actorManager.EnforceAllActorVisible(1);
			if (!currCameraStep.needPrepare)
			{
				// Prebuilt steps start at once; asset steps start below once loaded.
				currCameraStep.animation.Play();	
			}
		}
		
		//if not playing return
		if (currCameraStep == null)
			return;
			
		//upadte bind position
		if (currCameraStep.isAttachment && currCameraStep.targetObject != null)
			currCameraStep.targetPosition = currCameraStep.targetObject.transform.position;
			
		//if the current is not ready load it from asset
		if (currCameraStep.needPrepare)
		{
			// Looks up the asset by the step name; if nothing comes back, needPrepare stays true
			// and the lookup repeats next frame.
			UnityEngine.Object obj = Control.assetManager.GetObjectFromAssetBundle(currCameraStep.animationName);
			if (obj != null)
			{
				currCameraStep.animationObject = Instantiate(obj) as GameObject;
				// Placed before Play so the first frame already starts at the target.
				if (currCameraStep.isAttachment)
				{
					currCameraStep.animationObject.transform.position = currCameraStep.targetPosition;
				}
				// The loaded object is expected to carry a CameraAnimationBase component; its Play
				// starts the timing.
				currCameraStep.animation = currCameraStep.animationObject.GetComponent<CameraAnimationBase>();
				currCameraStep.animation.Play();					
				currCameraStep.needPrepare = false;
			}
		}

	}	
	
	/** 更新摄像机抖动*/
     void LateUpdate()
    {
        // Shake is applied here, after Update, only when playShake found no CameraFollow on the
        // main camera; otherwise this class never calls Shacking itself.
        if (isForceShock && isShocking)
        {
            Shacking();
        }
    }

	/** 震动摄像机*/
	public void Shacking()
	{	
		// Each call adds one offset for the current frame; the shake is split into segments of
		// singleTime seconds, each a full sine cycle along one random direction.
		if (isShocking)
		{
			// Fraction of the whole shake elapsed; past 1 the shake switches off.
			float playPercent = (Time.time - shackPlayTime) / shackRemain;
			if (playPercent <= 1.0f)
			{
				float percent = (Time.time - changeTime) / singleTime;
				if (percent < 1.0f)
				{
					Camera cam = Camera.main;
					if (cam != null)
					{					
						// Example: shackAmplitude 0.2 and percent 0.25 give sin(π/2)·0.2 = 0.2,
						// the peak of the segment; at 0.5 the offset is back to 0.
						float amplitude = Mathf.Sin(percent * 2 * Mathf.PI) * shackAmplitude;
						// Direction is shackAngle degrees around the view axis from screen-right,
						// then turned into world space by the camera rotation.
						Vector3 dir = Quaternion.Euler(new Vector3(0.0f, 0.0f, shackAngle)) * Vector3.right;
						dir = cam.transform.rotation * dir;				
						// Adds to whatever position the camera has now; no rest position is stored
						// or restored.
						cam.transform.position += dir * amplitude;
					}
				}
				else
				{
					// Segment over: pick roughly rightward (-60 to 60 degrees) or leftward (120 to
					// 240) at even odds, since Random.Range(0, 2) returns 0 or 1; no offset is
					// applied on this frame.
					if (UnityEngine.Random.Range(0, 2) == 1)
						shackAngle = UnityEngine.Random.Range(-60.0f, 60.0f);
					else
						shackAngle = UnityEngine.Random.Range(120.0f, 240.0f);
					
					changeTime = Time.time;
				}
			}
			else
			{
				// After the last segment the flag drops and LateUpdate stops calling Shacking.
				isShocking = false;
			}
		}
	}

#region 动画基本方法

#region 播放动画

	/** 播放摄像机动画*/
	public void PlayAnimation(string name)
	{
		// Queues a named asset animation that is instantiated from the asset bundle when its turn
		// comes, with no position override.
		CameraStep cameraStep = new CameraStep();
		cameraStep.animationName = name;
		cameraStep.targetObject = null;
		cameraStep.isAttachment = false;
		cameraStep.needPrepare = true;
		queue.Enqueue(cameraStep);	
	}

	/** 播放摄像机动画*/
	public void PlayAnimation(string name, GameObject go)
	{
		CameraStep cameraStep = new CameraStep();
		cameraStep.animationName = name;
		cameraStep.isAttachment = false;
		cameraStep.targetObject = go;
		
		// A non-null object makes the step follow it: Update copies its position into
		// targetPosition each frame.
		if (null != cameraStep.targetObject)
		{
			cameraStep.isAttachment = true;
		}
		
		cameraStep.needPrepare = true;
		queue.Enqueue(cameraStep);	
	}
	
	/** 播放摄像机动画*/
	public void PlayAnimation(string name, Vector3 pos)
	{
		CameraStep cameraStep = new CameraStep();
		cameraStep.animationName = name;
		cameraStep.isAttachment = false;
		cameraStep.targetObject = null;
		cameraStep.targetPosition = pos;
		// Pins the animation root to a fixed position; with no target object, targetPosition is
		// never overwritten.
		cameraStep.isAttachment = true;
		cameraStep.needPrepare = true;
		queue.Enqueue(cameraStep);	
	}
	
	/// <summary>
	/// 移动摄像机（从from到to的直线移动）
	/// </summary>
	/// <param name="remainTime">持续时间</param>
	/// <param name="from">起始路径点</param>
	/// <param name="to">终止路径点</param>
	public void MoveCamera(float remainTime, Vector3 from, Vector3 to, bool bFadeInOut, CameraEvent eve = 0)
	{
		// Builds the CameraRoam object right away, so the step needs no asset load and plays as
		// soon as it is dequeued; the object already exists in the scene while it waits in the
		// queue.
		CameraStep cameraStep = new CameraStep();
		cameraStep.triggerEvent = eve;
		cameraStep.animationObject = new GameObject();
		cameraStep.animationObject.AddComponent(typeof(CameraRoam));
		cameraStep.animation = cameraStep.animationObject.GetComponent(typeof(CameraRoam)) as CameraRoam;
		(cameraStep.animation as CameraRoam).posNode[0] = from;
		(cameraStep.animation as CameraRoam).posNode[1] = to;
		(cameraStep.animation as CameraRoam).autoRotation = true;
		(cameraStep.animation as CameraRoam).bIsEndFade = (cameraStep.animation as CameraRoam).bIsStartFade = bFadeInOut;
		(cameraStep.animation as CameraRoam).duration = remainTime;
		// Label only, returned by CurrentAnimation; no asset is looked up for it.
		cameraStep.animationName = "movecamera";
		queue.Enqueue(cameraStep);
	}
	
	/** 移动摄像机（从from到to的直线移动）*/
	public void MoveCamera(float remainTime, Vector3 from, Vector3 to, Vector3 lookAt, bool isOpposite, bool bFadeInOut = false, CameraEvent eve = 0)
	{
		// Like the previous overload, but the start and end rotations face lookAt from each end
		// point and auto rotation is turned off; the first two posNode entries are written in
		// place.
		CameraStep cameraStep = new CameraStep();
		cameraStep.triggerEvent = eve;
		cameraStep.animationObject = new GameObject();
		cameraStep.animationObject.AddComponent(typeof(CameraRoam));
		cameraStep.animation = cameraStep.animationObject.GetComponent(typeof(CameraRoam)) as CameraRoam;
		(cameraStep.animation as CameraRoam).posNode[0] = from;
		(cameraStep.animation as CameraRoam).posNode[1] = to;
		(cameraStep.animation as CameraRoam).isOppositePath = isOpposite;
		(cameraStep.animation as CameraRoam).rotNode[0] = Quaternion.LookRotation(lookAt - from);
		(cameraStep.animation as CameraRoam).rotNode[1] = Quaternion.LookRotation(lookAt - to);
		(cameraStep.animation as CameraRoam).autoRotation = false;
		(cameraStep.animation as CameraRoam).bIsEndFade = (cameraStep.animation as CameraRoam).bIsStartFade = bFadeInOut;
		(cameraStep.animation as CameraRoam).duration = remainTime;
		cameraStep.animationName = "movecamera";
		queue.Enqueue(cameraStep);
	}	
	
	/** 移动摄像机*/
	public void MoveCamera(float remainTime, Vector3[] paths, Vector3[] lookat, bool isOpposite, bool bFadeInOut = false, CameraEvent eve = 0)
	{
		CameraStep cameraStep = new CameraStep();
		cameraStep.triggerEvent = eve;
		cameraStep.animationObject = new GameObject();
		cameraStep.animationObject.AddComponent(typeof(CameraRoam));
		cameraStep.animation = cameraStep.animationObject.GetComponent(typeof(CameraRoam)) as CameraRoam;
		(cameraStep.animation as CameraRoam).posNode = new List<Vector3>(paths);
		(cameraStep.animation as CameraRoam).autoRotation = true;
		(cameraStep.animation as CameraRoam).isOppositePath = isOpposite;
		
		// With no look points the roam keeps autoRotation on.
		if (lookat != null && lookat.Length > 0)
		{
			if (lookat.Length > 1)
			{
				// Several look points form a CRSpline, and path node i faces the spline point at
				// i/Count. Example: 4 nodes sample at 0, 0.25, 0.5 and 0.75, so the last sample
				// stops short of 1.
				CRSpline crs = new CRSpline(lookat);
				(cameraStep.animation as CameraRoam).rotNode = new List<Quaternion>();
				for (int i = 0; i < (cameraStep.animation as CameraRoam).posNode.Count; i++)
				{
					float interp = (float)i / (float)(cameraStep.animation as CameraRoam).posNode.Count;
					(cameraStep.animation as CameraRoam).rotNode.Add(Quaternion.LookRotation(crs.Interp(interp) - (cameraStep.animation as CameraRoam).posNode[i]));
				}
			}
			else
			{
				(cameraStep.animation as CameraRoam).rotNode = new List<Quaternion>();
				// A single look point: every node faces it.
				for (int i = 0; i < (cameraStep.animation as CameraRoam).posNode.Count; i++)
				{
					(cameraStep.animation as CameraRoam).rotNode.Add(Quaternion.LookRotation(lookat[0] - (cameraStep.animation as CameraRoam).posNode[i]));
				}
			}
			(cameraStep.animation as CameraRoam).autoRotation = false;
		}
		(cameraStep.animation as CameraRoam).bIsEndFade = (cameraStep.animation as CameraRoam).bIsStartFade = bFadeInOut;
		(cameraStep.animation as CameraRoam).duration = remainTime;
		cameraStep.animationName = "movecamera";
		queue.Enqueue(cameraStep);
	}
	
	/** 移动摄像机*/
	public void MoveCamera(Vector3[] paths, Vector3[] eulers, float remainTime, bool isOpposite, bool bFadeInOut = false, CameraEvent eve = 0)
	{
		// Same as the previous overload, but the rotations come as Euler angles per path node.
		CameraStep cameraStep = new CameraStep();
		cameraStep.triggerEvent = eve;
		cameraStep.animationObject = new GameObject();
		cameraStep.animationObject.AddComponent(typeof(CameraRoam));
		cameraStep.animation = cameraStep.animationObject.GetComponent(typeof(CameraRoam)) as CameraRoam;
		(cameraStep.animation as CameraRoam).posNode = new List<Vector3>(paths);
		(cameraStep.animation as CameraRoam).autoRotation = true;
		(cameraStep.animation as CameraRoam).isOppositePath = isOpposite;
		
		if (eulers != null && eulers.Length > 0)
		{
			if (eulers.Length > 1)
			{
				(cameraStep.animation as CameraRoam).rotNode = new List<Quaternion>();
				for (int i = 0; i < (cameraStep.animation as CameraRoam).posNode.Count; i++)
				{
					Quaternion qt;
					qt = new Quaternion();
					// Nodes beyond the supplied angles reuse the last one. Example: 5 nodes and 3
					// angles use angles 0, 1, 2, 2, 2.
					if (i >= eulers.Length)
						qt.eulerAngles = eulers[eulers.Length - 1];
					else
						qt.eulerAngles = eulers[i];
					
					(cameraStep.animation as CameraRoam).rotNode.Add(qt);
				}
			}
			else
			{
				(cameraStep.animation as CameraRoam).rotNode = new List<Quaternion>();
				for (int i = 0; i < (cameraStep.animation as CameraRoam).posNode.Count; i++)
				{
					(cameraStep.animation as CameraRoam).rotNode.Add(Quaternion.Euler(eulers[0]));
				}
			}
			(cameraStep.animation as CameraRoam).autoRotation = false;
		}
		(cameraStep.animation as CameraRoam).bIsEndFade = (cameraStep.animation as CameraRoam).bIsStartFade = bFadeInOut;
		(cameraStep.animation as CameraRoam).duration = remainTime;
		cameraStep.animationName = "movecamera";
		queue.Enqueue(cameraStep);
	}
	
	/** 特写摄像机*/
	public void CloseUpCamera(Transform gb, CloseUp closeUp, bool bFadeInOut = false, CameraEvent eve = 0)
	{
		// A null description queues nothing.
		if(closeUp == null)
		{
			return;
		}
		CameraStep cameraStep = new CameraStep();
		cameraStep.triggerEvent = eve;
		{
			cameraStep.animationObject = new GameObject();
			// The new object marks the close-up pivot: CameraCloseup orbits around its position
			// and adds its rotation to the orbit angles.
			cameraStep.animationObject.transform.position = gb.position;
			cameraStep.animationObject.transform.rotation = gb.rotation;
			cameraStep.animationObject.AddComponent<CameraCloseup>();
			cameraStep.animation = cameraStep.animationObject.GetComponent<CameraCloseup>();
			cameraStep.animation.bIsStartFade = closeUp.bIsStartFade;
			cameraStep.animation.bIsEndFade = closeUp.bIsEndFade;
			cameraStep.animation.fStartDelay = closeUp.fStartDelay;
			cameraStep.animation.fEndDelay = closeUp.fEndDelay;
			cameraStep.animation.clrStart = closeUp.clrStart;
			cameraStep.animation.clrEnd = closeUp.clrEnd;
			(cameraStep.animation as CameraCloseup).cameraDisS = closeUp.fCameraDisS;
			(cameraStep.animation as CameraCloseup).cameraDisE = closeUp.fCameraDisE;
			(cameraStep.animation as CameraCloseup).cameraAngleS = closeUp.cameraAngleS;
			(cameraStep.animation as CameraCloseup).cameraAngleE = closeUp.cameraAngleE;
			(cameraStep.animation as CameraCloseup).lookAtS = closeUp.lookAtS;
			(cameraStep.animation as CameraCloseup).lookAtE = closeUp.lookAtE;
			(cameraStep.animation as CameraCloseup).duration = closeUp.fDuration;
			cameraStep.animationName = "closeup";
			queue.Enqueue(cameraStep);
		}
	}

	/** 切换摄像机到指定位置*/
	public void CutCamera(float cutTime, Vector3 pos, Vector3 lookAt, bool bFadeInOut, CameraEvent eve = 0)
	{
		// duration is not set here; CameraCut derives it in its Start as cutTime times the number
		// of positions.
		CameraStep cameraStep = new CameraStep();
		cameraStep.triggerEvent = eve;
		cameraStep.animationObject = new GameObject();
		cameraStep.animationObject.AddComponent(typeof(CameraCut));
		cameraStep.animation = cameraStep.animationObject.GetComponent(typeof(CameraCut)) as CameraCut;
		(cameraStep.animation as CameraCut).posList.Add(pos);
		(cameraStep.animation as CameraCut).lookList.Add(Quaternion.LookRotation(lookAt - pos));
		(cameraStep.animation as CameraCut).cutTime = cutTime;
		(cameraStep.animation as CameraCut).bIsEndFade = (cameraStep.animation as CameraCut).bIsStartFade = bFadeInOut;
		cameraStep.animationName = "cutcamera";
		queue.Enqueue(cameraStep);
	}

	/// <summary>
	/// lookAt is indexed by the position index, so it must be at least as long as pos.
	/// </summary>
	public void CutCamera(float cutTime, Vector3[] pos, Vector3[] lookAt, bool bFadeInOut, CameraEvent eve = 0)
	{
		CameraStep cameraStep = new CameraStep();
		cameraStep.triggerEvent = eve;
		cameraStep.animationObject = new GameObject();
		cameraStep.animationObject.AddComponent(typeof(CameraCut));
		cameraStep.animation = cameraStep.animationObject.GetComponent(typeof(CameraCut)) as CameraCut;
		for (int i = 0; i < pos.Length; ++i)
		{
			(cameraStep.animation as CameraCut).posList.Add(pos[i]);
			(cameraStep.animation as CameraCut).lookList.Add(Quaternion.LookRotation(lookAt[i] - pos[i]));
		}
		(cameraStep.animation as CameraCut).cutTime = cutTime;
		(cameraStep.animation as CameraCut).bIsEndFade = (cameraStep.animation as CameraCut).bIsStartFade = bFadeInOut;
		cameraStep.animationName = "cutcamera";
		queue.Enqueue(cameraStep);
	}

	/** 切换摄像机到指定位置和角度*/
	public void CutCameraEuler(float cutTime, Vector3 pos, Vector3 euler, bool bFadeInOut, CameraEvent eve = 0)
	{
		CameraStep cameraStep = new CameraStep();
		cameraStep.triggerEvent = eve;
		cameraStep.animationObject = new GameObject();
		cameraStep.animationObject.AddComponent(typeof(CameraCut));
		cameraStep.animation = cameraStep.animationObject.GetComponent(typeof(CameraCut)) as CameraCut;
		(cameraStep.animation as CameraCut).posList.Add(pos);
		(cameraStep.animation as CameraCut).lookList.Add(Quaternion.Euler(euler));
		(cameraStep.animation as CameraCut).cutTime = cutTime;
		(cameraStep.animation as CameraCut).bIsEndFade = (cameraStep.animation as CameraCut).bIsStartFade = bFadeInOut;
		cameraStep.animationName = "cutcamera";
		queue.Enqueue(cameraStep);
	}

	/// <summary>
	/// euler is indexed by the position index, so it must be at least as long as pos.
	/// </summary>
	public void CutCameraEuler(float cutTime, Vector3[] pos, Vector3[] euler, bool bFadeInOut, CameraEvent eve = 0)
	{
		CameraStep cameraStep = new CameraStep();
		cameraStep.triggerEvent = eve;
		cameraStep.animationObject = new GameObject();
		cameraStep.animationObject.AddComponent(typeof(CameraCut));
		cameraStep.animation = cameraStep.animationObject.GetComponent(typeof(CameraCut)) as CameraCut;
		for (int i = 0; i < pos.Length; ++i)
		{
			(cameraStep.animation as CameraCut).posList.Add(pos[i]);
			(cameraStep.animation as CameraCut).lookList.Add(Quaternion.Euler(euler[i]));
		}
		(cameraStep.animation as CameraCut).cutTime = cutTime;
		(cameraStep.animation as CameraCut).bIsEndFade = (cameraStep.animation as CameraCut).bIsStartFade = bFadeInOut;
		cameraStep.animationName = "cutcamera";
		queue.Enqueue(cameraStep);
	}
#endregion

#region 摇动

	/** 播放震动摄像机*/
	public void playShake(float remainTime, int times, float amplitude)
	{
		// A zero length or amplitude is a no-op and leaves any running shake untouched.
		if (remainTime == 0.0f || amplitude == 0.0f)
			return;
		
		//如果由跟随脚本在控制震动则不强制控制摄像机晃动
		if (Camera.main && Camera.main.GetComponent<CameraFollow>())
        {
            isForceShock = false;
        }
        else
        {
            isForceShock = true;
        }
        //脚本控制
        shackPlayTime = Time.time;
		shackTimes = times;
		shackRemain = remainTime;
		shackAmplitude = amplitude;
		changeTime = Time.time;
		// Example: remainTime 1 and times 4 give four segments of 0.25 s.
		singleTime = remainTime / shackTimes;
		// The first segment direction is drawn the same way Shacking redraws it later.
		if (UnityEngine.Random.Range(0, 2) == 1)
			shackAngle = UnityEngine.Random.Range(-60.0f, 60.0f);
		else
			shackAngle = UnityEngine.Random.Range(120.0f, 240.0f);
		isShocking = true;	
	}
	
	/** 播放震动摄像机*/
	public void playShake(float remainTime, float rate, float amplitude)
	{
		if (remainTime == 0.0f || amplitude == 0.0f)
			return;
		
		//如果由跟随脚本在控制震动则不强制控制摄像机晃动
		if (Camera.main && Camera.main.GetComponent<CameraFollow>())
        {
            isForceShock = false;
        }
        else
        {
            isForceShock = true;
        }
        //脚本控制
        shackPlayTime = Time.time;
		// Example: rate 8 per second over 0.5 s gives 4 segments, so singleTime is 0.125 s.
		shackTimes = rate * remainTime;
		shackRemain = remainTime;
		shackAmplitude = amplitude;
		changeTime = Time.time;
		singleTime = remainTime / shackTimes;
		if (UnityEngine.Random.Range(0, 2) == 1)
			shackAngle = UnityEngine.Random.Range(-60.0f, 60.0f);
		else
			shackAngle = UnityEngine.Random.Range(120.0f, 240.0f);
		isShocking = true;	
	}
#endregion

	/** 是否正在播放动画*/
	public bool IsPlayingAnimaion
	{
        get
		{
            // Set when a step is dequeued; cleared by StopCurrent unless the end event blocks it,
            // by StopAll and by ExitPlayingAnimaion.
            return isPlayingAnimaion;
        }
    }

	/** 当前播放动画*/
	public string CurrentAnimation
	{
        get
		{
            // Null once a step has been stopped, since StopCurrent drops the step.
            if (currCameraStep != null)
                return currCameraStep.animationName;

            return null;
        }
    }

	/// <summary>
	/// 停止播放当前动画
	/// </summary>
	public void StopCurrent()
	{
		// Does nothing while the current step is still waiting for its asset, so that step stays
		// current.
		if (currCameraStep == null || currCameraStep.animation == null)
			return;
			
		currCameraStep.animation.Stop();
		// The step's GameObject is destroyed at once, taking its animation component with it.
		UnityEngine.Object.DestroyImmediate(currCameraStep.animationObject);
		currCameraStep.animationObject = null;
		currCameraStep.animation = null;
		currCameraStep.animationName = string.Empty;
		
		//动画播放完毕后的触发事件
		if (TriggerEvent(currCameraStep.triggerEvent))
		{
			// When TriggerEvent returns false (BATTLE_END), input stays disabled, actors stay
			// forced visible and IsPlayingAnimaion stays true.
			isPlayingAnimaion = false;
			if (!Control.inputManager.IsEnable)
				Control.inputManager.IsEnable = true;
			Control.actorManager.EnforceAllActorVisible(0);
		}
		// Clearing the step lets Update dequeue the next one in the same frame.
		currCameraStep = null;
	}
	
	/// <summary>
	/// 停止所有正在播放的动画
	/// </summary>
	public void StopAll()
	{
		// Restores input and actor visibility regardless of the end event, unlike StopCurrent.
		StopCurrent();
		queue.Clear();
		isPlayingAnimaion = false;
		if (!Control.inputManager.IsEnable)
			Control.inputManager.IsEnable = true;
		Control.actorManager.EnforceAllActorVisible(0);
	}
	
	/// <summary>
	/// 退出摄像机动画（有些情况下需要终止当前正在进行的摄像机，而无需触发摄像机动画结束时事件）
	/// </summary>	
	public void ExitPlayingAnimaion()
	{
		// Clears only the flag; the queue, the current step and the input state are left as they
		// are.
		isPlayingAnimaion = false;
	}
#endregion

	/// <summary>
	/// 相机动画播放结束时的触发事件
	/// </summary>
	public bool TriggerEvent(CameraEvent eve)
	{
		// Returns whether the normal end-of-animation restore should run: BATTLE_END says no,
		// while BATTLE_BEGIN and every other event say yes.
		switch(eve)
		{
		case CameraEvent.BATTLE_END:
			return false;
		case CameraEvent.BATTLE_BEGIN:
			break;
		}
		return true;
	}
}
