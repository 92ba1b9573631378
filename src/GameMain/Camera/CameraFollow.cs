/*
 * Orbit camera that follows a target, only while PlayerManager.IsInFuben is true and no camera
 * animation is playing. LateUpdate turns drag or right-mouse input into yaw (fRotX) and pitch
 * (fRotY) and scroll into distance, then places the camera behind a point raised by Height. When
 * locked, it keeps the exact distance and makes blockers semi-transparent. When unlocked, it pulls
 * in in front of Default-layer obstacles and eases back out. Shake is added after placement. The
 * public setters change the state LateUpdate reads.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    /// <summary>
    /// Distance is clamped to [-10, 10]; a negative value puts the camera in front of the target
    /// point.
    /// </summary>
    private float fMaxDistance = 10.0f;
    private float fMinDistance = -10.0f;
    private float fXSpeed = 250.0f;
    private float fYSpeed = 120.0f;
    private int iYmaxLimit = 80;
    /// <summary>
    /// Defaults to 0, so pitch is kept between 0 and 80 degrees.
    /// </summary>
    private int iYminLimit;
    /// <summary>
    /// Zoom is scaled by the current distance, so it slows as the distance nears zero.
    /// </summary>
    private int iZoomRate = 40;
    private float fZoomDampening = 5.0f;
    public float fRotX;    
    public float fRotY;    
    public float fDistWithPlayer;    
    public float Height = 1.5f;      
    private float fDisWithOtherTarget;   
    private float fCurrentDist;     
    private float fCorrectedDist;   

    private bool isLockCamera = false;   
    private bool isOtherTarget = false;  
    private bool isShake = false;     
    private float fShakeMargin;       
    private float fStartShakeTime;  
    private float fShakeDuration;   
    private Transform trans;  
    
    void Awake()
    {
        // Caches the transform; all distances start at Config.CAMERA_DIS_WITH_TARGET.
        trans = transform;
        Vector3 angle = trans.eulerAngles;
        fRotX = angle.x;
        fRotY = angle.y;
        fDistWithPlayer = Config.CAMERA_DIS_WITH_TARGET;
        fCurrentDist = Config.CAMERA_DIS_WITH_TARGET;
        fCorrectedDist = Config.CAMERA_DIS_WITH_TARGET;
        fDisWithOtherTarget = Config.CAMERA_DIS_WITH_TARGET;
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Runs after Update, so the camera uses the target's position for this frame.
    /// </summary>
    void LateUpdate()
    {
        if (!PlayerManager.IsInFuben)
            return;

        if (target == null)
            return;

		if(Control.cameraAnimationManager.IsPlayingAnimaion)
			return;

        if (Control.inputManager.GetTouchCount() > 0)
        {
			//! Rotate.
			if(Control.inputManager.GetTouchCount () == 1 && 
				Control.inputManager.GetTouchStatus(0) == TouchPhase.Moved && InputManager.isCanRotateCamera)
            {
				// Touches over an open GUI rectangle are ignored, so dragging a panel does not
				// rotate the camera.
				if(CanTouchMove(Control.inputManager.GetTouchPos(0)))
				{
                    fRotX += Control.inputManager.GetAxis("Mouse X") * fXSpeed * Time.deltaTime;
                    // When locked, only yaw follows input; pitch stays where Lock or SetAngle put
                    // it.
                    if (!isLockCamera)
                        fRotY -= Control.inputManager.GetAxis("Mouse Y") * fYSpeed * Time.deltaTime;
				}
            }
        }
        else
        {
            if (Control.inputManager.GetMouseButton(1) && InputManager.isCanRotateCamera)
            {
                Vector3 pos = Control.inputManager.GetMousePos();
                if (CanTouchMove(new Vector2(pos.x, pos.y)))
                {
                    fRotX += Control.inputManager.GetAxis("Mouse X") * fXSpeed * Time.deltaTime;
                    if (!isLockCamera)
                        fRotY -= Control.inputManager.GetAxis("Mouse Y") * fYSpeed * Time.deltaTime;
                }
            }
        }

        if (!isLockCamera)
        {
            // Clamp the Y.
            fRotY = ClampAngle(fRotY, iYminLimit, iYmaxLimit);
            // Set distance.
            fDistWithPlayer -= Control.inputManager.GetAxis("Mouse ScrollWheel")
                * Time.deltaTime * iZoomRate * Mathf.Abs(fDistWithPlayer);
        }
        // Also bounds values set by SetDistWithPlayer and ZoomDistance, even while locked.
        fDistWithPlayer = Mathf.Clamp(fDistWithPlayer, fMinDistance, fMaxDistance);
        fCorrectedDist = fDistWithPlayer;

        //定义相机位置
        Quaternion rotation = Quaternion.Euler(fRotY, fRotX, 0);
        Vector3 targetCameraPoint = target.position + Vector3.up * Height;
        // Unit direction from the target point toward the camera.
        Vector3 position = rotation * Vector3.back;
        //锁住相机
        if (isLockCamera)
        {
            fCurrentDist = fDistWithPlayer;
            trans.position = targetCameraPoint + position * fDistWithPlayer;            
            trans.rotation = rotation;
            //遮挡物体半透明
            RaycastHit[] hits = Physics.SphereCastAll(targetCameraPoint, 1.0f, position, fDistWithPlayer, 3);
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider.renderer == null || !hit.collider.renderer.enabled)
                    continue;
                // Adds AutoTransparent to a blocker the first time it is hit, then calls Fade on
                // every frame it stays in the way.
                AutoTransparent tmp = hit.collider.renderer.GetComponent<AutoTransparent>();
                if (tmp == null)
                {
                    tmp = hit.collider.renderer.gameObject.AddComponent<AutoTransparent>();
                }
                tmp.Fade(true, 0.3f, 0.2f);
            }
                    }
        else
        {
            //检测是否被遮挡
            bool isCorrected = false;
            RaycastHit hit;
            // The cast reaches 0.5 past the camera distance.
            if (Physics.SphereCast(targetCameraPoint, 0.5f, position * (fDistWithPlayer + 0.5f), out hit, fDistWithPlayer + 0.5f, 3))
                   
            {
                if (hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer("Default"))
                {
                    // Only Default-layer hits can shorten the distance.
                    float hitDist = Mathf.Clamp(Vector3.Distance(targetCameraPoint, hit.point), fMinDistance, fMaxDistance);
                    if (fCorrectedDist > hitDist)
                    {
                        fCorrectedDist = hitDist;
                    }
                    isCorrected = true;
                }
            }
            // Moving outward, or with no obstacle, eases by deltaTime*5 (current 2, target 6, dt
            // 0.02 gives 2.4); pulling in for an obstacle snaps at once.
            fCurrentDist = !isCorrected || fCorrectedDist > fCurrentDist ? 
                Mathf.Lerp(fCurrentDist, fCorrectedDist, Time.deltaTime * fZoomDampening) : fCorrectedDist;
            if (!isOtherTarget)
            {
                position = targetCameraPoint + rotation * Vector3.back * fCurrentDist;
                
            }
            else if (target != null)
            {
                // This branch uses the raw target position without Height and the unsmoothed
                // distance.
                position = target.position + rotation * Vector3.back * fDistWithPlayer;
            }
            else
            {
                position = targetCameraPoint + rotation * Vector3.back * fCurrentDist;
            }

            trans.position = position;
            trans.rotation = rotation;
        }

		// Shake is added after the pose is set; the next frame recomputes the pose, so offsets do
		// not build up.
		Control.cameraAnimationManager.Shacking ();
        //抖动
        ShakeCamera();
    }

	/// <summary>
	/// Returns false only when some GUI is open and the point lies inside its rectangle.
	/// </summary>
	bool CanTouchMove(Vector2 v)
	{
		if(Control.guiManager.IsHaveOpenGUI())
		{
			if(Control.guiManager.GetGUIRect().Contains(v))
			{
				return false;
			}
		}

		return true;
	}

	private float ClampAngle(float value, float min, float max) 
    {
        // Wraps once by 360 when past ±360, then clamps; 370 becomes 10, which is within 0..80.
        if (value < -360)
        {
            value += 360;
        }
        else if (value > 360)
        {
            value -= 360;
        }
        return Mathf.Clamp(value, min, max);
    }

    /// <summary>
    /// Fixes pitch (default 45) and freezes pitch input and scroll zoom; yaw input still works.
    /// </summary>
    public void Lock(float rotY = 45)
    {
        fRotY = rotY;
        isLockCamera = true;
    }

    public void UnLock()
    {
        isLockCamera = false;
    }

    public void SetAngle(float angle)
    {
        fRotY = angle;
        // A non-positive angle unlocks the camera and resets pitch to 45; a positive angle locks
        // it at that pitch.
        if (angle <= 0)
        {
            isLockCamera = false;
            fRotY = 45;
        }
        else
        {
            isLockCamera = true;
        }
    }

    public void SetXAngle(float angle)
    {
        fRotX = angle;
    }

    public void SetTarget(Transform target, bool isFollow = true)
    {
        this.target = target;
        // With isFollow false, snaps the camera at once using the current angles and distance,
        // without the obstacle check.
        if (!isFollow)
        {
            Quaternion Rotation = Quaternion.Euler(fRotY, fRotX, 0);
            Vector3 targetCameraPoint = target.position + Vector3.up * Height;
            Vector3 position = Rotation * Vector3.back;
            trans.position = targetCameraPoint + position * fDistWithPlayer;                    
            trans.rotation = Rotation;
        }
    }

    public void SetDistWithPlayer(float dist)
    {
        fDistWithPlayer = dist;
    }

    public void SetCameraHeight(float dist)
    {
        Height = dist;
    }

    public float GetDistWithOtherTarget()
    {
        return fDisWithOtherTarget;
    }

    public float GetDistWithPlayer()
    {
        return fDistWithPlayer;
    }

    public void ZoomDistance(float dis)
    {
        // Not clamped here; LateUpdate clamps it on the next frame.
        fDistWithPlayer += dis;
    }

    public void SetShake(float keeptime, float cycle)
    {
        // Ignored while a shake is running; uses realtimeSinceStartup, so Time.timeScale does not
        // affect it.
        if (isShake)
            return;
        isShake = true;
        fShakeMargin = cycle;
        fStartShakeTime = Time.realtimeSinceStartup;
        fShakeDuration = keeptime;
    }

    public void ShakeCamera()
    {
        if (isShake)
        {
            Vector3 pos = trans.position;
            // Random offset of up to ±cycle on x and z every frame; it stops once keeptime seconds
            // of real time have passed, after the last offset is applied.
            pos.x += UnityEngine.Random.Range(-fShakeMargin, fShakeMargin);
            pos.z += UnityEngine.Random.Range(-fShakeMargin, fShakeMargin);
            trans.position = pos;
            if (Time.realtimeSinceStartup - fStartShakeTime >= fShakeDuration)
            {
                isShake = false;
            }
        }
    }

    public bool IsLock
    {
        get { return isLockCamera; }
    }    
}
