/*
 * Camera step that snaps the main camera through a list of fixed poses, each held for cutTime
 * seconds, with a colour overlay that pulses at every cut.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CameraCut : CameraAnimationBase
{
	/** 为保留原有的接口以及设置的兼容性，将路线进一步缩小为点*/
	public List<Vector3> posList = new List<Vector3>();
	public List<Quaternion> lookList = new List<Quaternion>();
	public float cutTime = 2.0f;

	new void Start () 
	{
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
	    
	    // Example: cutTime 2 and 3 poses give a duration of 6.
	    this.duration = this.cutTime * posList.Count;
		mainCamera = Camera.main;
	}

	void Update()
	{
		if (isPlaying)
		{
			UpdateCamera(mainCamera, this.Percent);
		}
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
		// Alpha is 1 at each cut (per = k/count) and 0 mid-shot.
		float fAlpha = 1-Mathf.Abs(Mathf.Sin(this.Percent * Mathf.PI*posList.Count));

	    if((bIsStartFade || isEnded) && stColor != null)
	    {
			GUI.color = new Color(1,1,1,fAlpha);
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),stColor,ScaleMode.StretchToFill,true);
			GUI.color = Color.white;
	    }
	}

	/** 按播放比例切换到对应的摄像机位置*/
	public void UpdateCamera(Camera cam, float per)
	{
		// Example: with 3 poses, per 0.5 gives index 1, and per 1 gives 3, clamped to 2.
		int index = Mathf.Min((int)(per / (1.0f / (posList.Count))), posList.Count-1);
		cam.transform.position = posList[index];
		cam.transform.rotation = lookList[index];
	}
	
	public override void DrawGizmo()
	{
		
	}
}
