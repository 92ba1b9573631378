/*
 * Holds the settings for one close-up camera shot: fades, start and end distances, look-at points,
 * angles, duration and colors, filled from strings parsed by Utils.
 */
using UnityEngine;

public class CloseUp
{
    //! 淡入淡出.
    public bool bIsStartFade = false; //是否淡入.
    public bool bIsEndFade = false;  //是否淡出.
    public float fStartDelay;    //淡入延时.
    public float fEndDelay;    //淡出延时.

	public float fCameraDisS;     
	public float fCameraDisE;
	public Vector3 lookAtS;
	public Vector3 lookAtE;
	public Vector3 cameraAngleS;   
	public Vector3 cameraAngleE;  
	public float fDuration;
	public Color clrStart = Color.black;
	public Color clrEnd = Color.black;
	
	public void ProcessPos(string data)
	{
		Vector3[] vs = Utils.ProcessPos(data);
		// If fewer than four vectors are parsed, all four fields stay unchanged.
		if(vs != null && vs.Length > 3)
		{
			lookAtS = vs[0];
			lookAtE = vs[1];
			cameraAngleS = vs[2];
			cameraAngleE = vs[3];
		}
	}

    public void ProcessFadeColor(string data)
    {
        Color[] colors = Utils.ProcessColor(data);
        // If fewer than four colors are parsed, both colors keep their defaults.
        if(colors != null && colors.Length > 3)
        {
            clrStart = colors[0];
            clrEnd = colors[1];
        }
    }
}
