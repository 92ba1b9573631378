/*
 * Moves the main camera along a Catmull-Rom spline through posNode while playing, and draws
 * full-screen fade overlays in OnGUI. Rotation either follows the curve's tangent or is slerped
 * across rotNode. Play builds the spline, adding a mirrored extra point at each end, and Update
 * samples it each frame at the base class's Percent. In the editor, DrawGizmo rebuilds a separate
 * world-space spline and poses Camera.main at currEditTime.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraRoam : CameraAnimationBase
{
    public List<Vector3> posNode = new List<Vector3>();
	/// <summary>
	/// DrawGizmo reads rotNode[i] for each posNode index, so this list needs at least as many
	/// entries as posNode.
	/// </summary>
	public List<Quaternion> rotNode = new List<Quaternion>();
	public bool autoRotation = false;
	public bool isOppositePath = false;

	private CRSpline editorLine;
	/// <summary>
	/// Lets the tangent-based rotation be recomputed only after the camera has actually moved.
	/// </summary>
	private Vector3 lastPosition;  
    private CRSpline pathLine;
	
	public CameraRoam()
	{
		Init ();
	}

	public CameraRoam(CameraAnimationBase ca) : base(ca)
	{
		Init ();
	}

	/// <summary>
	/// Seeds two nodes because the slerp branch of UpdateCamera reads rotNode[index + 1].
	/// </summary>
	void Init()
	{
		posNode.Add (Vector3.forward + Vector3.left);
		posNode.Add (Vector3.forward + Vector3.right);

		rotNode.Add (Quaternion.LookRotation (Vector3.forward));
		rotNode.Add (Quaternion.LookRotation (Vector3.forward));

		TYPE = CameraAnimationType.CAT_ROAM;
	}

    void Start()
	{
		// Builds 1x1 textures from the fade colors, which UpdateFade stretches over the whole
		// screen.
		if(bIsStartFade)
		{
			stColor = new Texture2D(1,1, TextureFormat.RGBA32, false);
			stColor.SetPixel(0, 0, clrStart);
			stColor.Apply();
		}

		if(bIsEndFade)
		{
			etColor = new Texture2D(1,1, TextureFormat.RGBA32, false);
			etColor.SetPixel(0, 0, clrEnd);
			etColor.Apply();
		}
	}
	
	public override void Play()
	{
		Vector3[] vs = posNode.ToArray();
		// Two extra slots are allocated, and the copy starts at offset 1, so the first and last
		// slots are left free for the extra end points.
		vs = new Vector3[posNode.Count + 2];
		System.Array.Copy(posNode.ToArray(), 0, vs, 1, posNode.Count);

		//! 计算绝对坐标.
		if(isOppositePath)
		{
			for(int i = 0; i < vs.Length; ++i)
			{
				vs[i] += transform.position;
			}
		}

		// Mirrors the second node through the first, e.g. nodes (0,0,0) and (1,0,0) give (-1,0,0),
		// so the curve starts at the first node; the last slot is mirrored the same way.
		vs[0] = vs[1] + (vs[1] - vs[2]);
		vs[vs.Length - 1] = vs[vs.Length - 2] + (vs[vs.Length - 2] - vs[vs.Length - 3]);
		
		pathLine = new CRSpline(vs);		
		lastPosition = pathLine.Interp(0);
		
		mainCamera = Camera.main;
			
		base.Play();
	}

	void OnGUI()
	{
		if(isPlaying || isEnded)
		{
			UpdateFade();
		}
	}

	void UpdateFade()
	{
		if(bIsStartFade)
		{
			// Starts opaque and fades out over one second, counted from startTime + playTime; 0.5
			// s in, alpha is 0.5.
			float alpha = 1 - (Time.time - startTime - playTime) / 1;
			if(alpha > 0)
			{
				GUI.color = new Color(1, 1, 1, alpha);
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), stColor, ScaleMode.StretchToFill, true);
				GUI.color = Color.white;
			}
		}

		if(bIsEndFade)
		{
			// Rises from 0 to 1 over the last second before duration, and keeps drawing once
			// isEnded is set.
			float alpha = 1 - (duration - (Time.time - startTime - playTime)) / 1;
			if(alpha > 0 || isEnded)
			{
				GUI.color = new Color(1, 1, 1, alpha);
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), etColor, ScaleMode.StretchToFill, true);
				GUI.color = Color.white;
			}
		}
	}
	
	void Update()
	{
		if(isPlaying)
		{
			UpdateCamera(pathLine, mainCamera, Percent);
		}
	}
	
	private void UpdateCamera(CRSpline line, Camera cam, float per)
	{
		cam.transform.position = line.Interp(per);
		if(autoRotation)
		{
			if( cam.transform.position != lastPosition )
			{
				cam.transform.rotation = Quaternion.LookRotation(line.Velocity(per));
			}
		}
		else
		{
			int maxRotIndex = rotNode.Count - 1;
			// With 3 rotations, maxRotIndex is 2; per 0.75 gives index 1 and front 0.5. At per 1,
			// index is clamped to 1 with front 1, which gives exactly rotNode[2].
			int index = Mathf.Min(Mathf.FloorToInt(per * maxRotIndex), maxRotIndex - 1);
			float front = per * maxRotIndex - index;
			
			cam.transform.rotation = Quaternion.Slerp(rotNode[index], rotNode[index + 1], front);
		}
		lastPosition = cam.transform.position;
	}

	/// <summary>
	/// Always offsets by transform.position, whatever isOppositePath is, and reuses one instance by
	/// replacing its points.
	/// </summary>
	public CRSpline GenerateEidtorCRSpline()
	{
		Vector3[] vs = posNode.ToArray();
		vs = new Vector3[posNode.Count + 2];
		System.Array.Copy(posNode.ToArray(), 0, vs, 1, posNode.Count);

		//! 计算绝对坐标.
		for(int i = 0; i < vs.Length; ++i)
		{
			vs[i] += transform.position;
		}

		vs[0] = vs[1] + (vs[1] - vs[2]);
		vs[vs.Length - 1] = vs[vs.Length - 2] + (vs[vs.Length - 2] - vs[vs.Length - 3]);

		if(editorLine == null)
			editorLine = new CRSpline( vs );
		else
			editorLine.pts = vs;

		return editorLine;

	}

	public override void DrawGizmo()
	{
		// Skipped while playing, so it does not override the camera pose set by Update.
		if(isPlaying)
			return;

		GenerateEidtorCRSpline();

		editorLine.GizmoDraw(0);  
		UpdateCamera(editorLine, Camera.main, currEditTime);

		if(!autoRotation)
		{
			for(int i = 0; i < posNode.Count; ++i)
			{
				Gizmos.color = Color.yellow;
				// Draws a 10-unit ray showing each node's rotation.
				Gizmos.DrawRay(posNode[i] + transform.position, rotNode[i] * new Vector3(0, 0, 10));
			}
		}
	}
}
