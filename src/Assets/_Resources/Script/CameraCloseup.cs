/*
 * Close-up camera step that orbits the main camera around its own object's position, interpolating
 * distance, orbit angles and a look-at offset by Percent, with optional full-screen colour fades
 * drawn in OnGUI. The editor gizmo previews the same orbit at currEditTime.
 */
using UnityEngine;

public class CameraCloseup : CameraAnimationBase 
{
	public float cameraDisS = 2.0f;
	public float cameraDisE = 2.0f;
	public Vector3 lookAtS = Vector3.zero;
	public Vector3 lookAtE = Vector3.zero;
	public Vector3 cameraAngleS = new Vector3(0,0,0);
	public Vector3 cameraAngleE = new Vector3(0,0,0);
	
	/// <summary>
	/// Builds the one-pixel fade textures before the first OnGUI draw and caches the main camera.
	/// </summary>
	new void Start () {
	    if(bIsStartFade)
	    {
			stColor = new Texture2D(1,1,TextureFormat.ARGB32,false);
			stColor.SetPixel(0,0,this.clrStart);
			stColor.Apply();
	    }
	    if(bIsEndFade)
	    {
			etColor = new Texture2D(1,1,TextureFormat.ARGB32,false);
			etColor.SetPixel(0,0,this.clrEnd);
			etColor.Apply();
	    }
			
		mainCamera = Camera.main;
	}

	void OnGUI()
	{
	  if (isPlaying || isEnded)
	  {
	      UpdateFade();
	  }
	}

	void UpdateFade()
	{
	    if(bIsStartFade)
	    {
			// Start fade: alpha falls from 1 at Play to 0 one second later.
			float fAlpha = 1 - (Time.time-this.startTime-this.playTime)/1.0f;
			
			if(fAlpha>0)
			{
				GUI.color = new Color(1,1,1,fAlpha);
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),stColor,ScaleMode.StretchToFill,true);
				GUI.color = Color.white;
			}

	    }
	    if(bIsEndFade)
	    {
			// End fade: alpha rises from 0 one second before duration to 1 at duration, measured
			// from playTime plus startTime and ignoring fStartDelay; for example, duration 3
			// starts darkening at 2 s.
			float fAlpha = 1 - (this.duration - (Time.time-this.startTime-this.playTime))/1.0f;
			if(fAlpha>0 || isEnded)
			{
				GUI.color = new Color(1,1,1,fAlpha);
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),etColor,ScaleMode.StretchToFill,true);
				GUI.color = Color.white;
			}
	    }
	}
	
	void Update()
	{
		if (isPlaying)
		{
			UpdateCamera(mainCamera, transform.position, Percent);
		} 
	}

	/** 特写相机*/
	public void UpdateCamera(Camera cam, Vector3 lookAt, float per)
	{
		// Distances at or below zero are replaced by 0.001 before use.
		if (cameraDisS <= 0.0f) cameraDisS = 0.001f;
		if (cameraDisE <= 0.0f) cameraDisE = 0.001f;
		Vector3 dir = Vector3.forward * (cameraDisS + (cameraDisE - cameraDisS) * per);
		// The offset from the pivot is computed first, so the look direction toward the
		// interpolated look-at offset is taken in pivot-relative space, and the pivot is added
		// last. Example: distances 2 and 4 at per 0.5 put the camera 3 units out.
		cam.transform.position = Quaternion.Euler(cameraAngleS + ((cameraAngleE - cameraAngleS) * per) + transform.rotation.eulerAngles) * dir;
		cam.transform.rotation = UnityEngine.Quaternion.LookRotation((lookAtE - (lookAtS)) * per + lookAtS - cam.transform.position);
		cam.transform.position += lookAt;
	}

	public override void DrawGizmo()
	{
		if (isPlaying)
			return;

		// Moves the real main camera to the currEditTime pose while the object is selected in the
		// editor.
		UpdateCamera(Camera.main, transform.position, currEditTime);

		//绘制摄像机路线
		for (int i = 0; i < 20; i++)
		{
			float fTemp = i / 20.0f;
			float fTemp1 = (i+1) / 20.0f;
			
			Vector3 dir0 = Vector3.forward * (cameraDisS + (cameraDisE - cameraDisS) * fTemp);
			Vector3 start = Quaternion.Euler((cameraAngleS + ((cameraAngleE - cameraAngleS) * fTemp))) * dir0 + transform.position;
			Vector3 dir1 = Vector3.forward * (cameraDisS + (cameraDisE - cameraDisS) * fTemp1);
			Vector3 end = Quaternion.Euler((cameraAngleS + ((cameraAngleE - cameraAngleS) * fTemp1))) * dir1 + transform.position;
			Gizmos.color = Color.white;
			Gizmos.DrawLine(start, end);
		}
		
		//绘制lookat的直线
		Gizmos.color = Color.cyan;
		Gizmos.DrawLine(transform.position + lookAtS, transform.position + lookAtE);
		
		//获取当前点击相机的位置
		Vector3 lookAt = transform.position + (lookAtS + (lookAtE - lookAtS) * currEditTime );
		//绘制当前lookat到摄像机的线
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(Camera.main.transform.position, lookAt);
	}
}
