/*
 * Curve types that each give a position (Interp), a derivative (Velocity) and a gizmo preview:
 * quadratic and cubic Bezier segments, and a Catmull-Rom spline over an array of points. CRSpline
 * spreads t over [0,1] evenly across its segments. Each segment uses four consecutive points, so
 * the first and last points only shape the tangents.
 */
using System;
using UnityEngine;

[Serializable]
public class QuadBez
{
	public Vector3 st;
	public Vector3 en;
	public Vector3 ctrl;
	
	public QuadBez(Vector3 st, Vector3 en, Vector3 ctrl)
	{
		this.st = st;
		this.en = en;
		this.ctrl = ctrl;
	}
	
	public Vector3 Interp(float t)
	{
		float x = 1 - t;
		// Quadratic Bernstein form: t 0 gives st, t 1 gives en, and t 0.5 gives 0.25st + 0.5ctrl +
		// 0.25en.
		return x * x * st + 2 * x * t * ctrl + t * t * en;
	}
	
	public Vector3 Velocity(float t)
	{
		// Derivative of Interp with respect to t; at t 0 it equals 2(ctrl - st).
		return (2 * st - 4 * ctrl + 2 * en) * t + 2 * ctrl - 2 * st;
	}
	
	public void GizmoDraw(float t)
	{		
		Gizmos.color = Color.red;
		Gizmos.DrawLine(st, ctrl);
		Gizmos.DrawLine(ctrl, en);
		
		Gizmos.color = Color.white;
		Vector3 prev = st;
		// Approximates the curve with 20 straight pieces; the blue line then shows the velocity at
		// t.
		for(int i = 1; i <= 20; ++i)
		{
			float per = i / (float)20;
			Vector3 curr = Interp(per);
			Gizmos.DrawLine(curr, prev);
			prev = curr;
		}
		
		Gizmos.color = Color.blue;
		Vector3 ip = Interp(t);
		Gizmos.DrawLine(ip, ip + Velocity(t));
	}
}


[Serializable]
public class CubicBez
{
	public Vector3 st;
	public Vector3 en;
	public Vector3 ctrl1;
	public Vector3 ctrl2;
	
	public CubicBez(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2)
	{
		this.st = st;
		this.en = en;
		this.ctrl1 = ctrl1;
		this.ctrl2 = ctrl2;
	}
	
	public Vector3 Interp(float t)
	{
		float x = 1 - t;
		return x * x * x * st + 3 * x * x * t * ctrl1 + 3 * x * t * t * ctrl2 + t * t * t * en;
	}
	
	public Vector3 Velocity(float t)
	{
		// Derivative of the cubic; at t 0 it equals 3(ctrl1 - st).
		return (-3 * st + 9 * ctrl1 - 9 * ctrl2 + 3 * en) * t * t + (6 * st - 12 * ctrl1 + 6 * ctrl2) * t - 3 * st + 3 * ctrl1;
	}
	
	public void GizmoDraw(float t)
	{		
		Gizmos.color = Color.red;
		Gizmos.DrawLine(st, ctrl1);
		Gizmos.DrawLine(ctrl2, en);
		
		Gizmos.color = Color.white;
		Vector3 prev = st;
		for(int i = 1; i <= 20; ++i)
		{
			float per = i / (float)20;
			Vector3 curr = Interp(per);
			Gizmos.DrawLine(curr, prev);
			prev = curr;
		}
		
		Gizmos.color = Color.blue;
		Vector3 ip = Interp(t);
		Gizmos.DrawLine(ip, ip + Velocity(t));
	}
}


[Serializable]
public class CRSpline
{
	public Vector3[] pts;
	
	public CRSpline(params Vector3[] pts)
	{
		this.pts = pts;
	}
	
	public Vector3 Interp(float t)
	{
		// Fallbacks for short arrays: 0 or 1 point returns zero, 2 points interpolate linearly,
		// and 3 points form a quadratic Bezier with the middle point as control.
		if(pts.Length < 2)
		{
			return Vector3.zero;
		}
		else if(pts.Length < 3)
		{
			return pts[0] + (pts[1] - pts[0]) * t;
		}
		else if(pts.Length < 4)
		{
			float x = 1 - t;
			return x * x * pts[0] + 2 * x * t * pts[1] + t * t * pts[2];
		}
		
		// With 6 points, np is 3. At t 0.5, currPt is 1 and u is 0.5, using pts[1..4]. At t 1,
		// currPt is clamped to 2 with u 1, ending at pts[4].
		int np = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * np), np - 1);
		float u = t * np - currPt;
		
		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];
		
		// At u 0 this returns b and at u 1 it returns c, so the curve passes through every inner
		// point.
		return .5f * (
			(-a + 3f * b - 3f * c + d) * (u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2f * b
		);
	}
	
	public Vector3 Velocity(float t)
	{
		// Chooses the segment the same way as Interp, but the result is the derivative with
		// respect to u, which is np times smaller than the derivative with respect to t.
		int np = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * np), np - 1);
		float u = t * np - currPt;
		
		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];
		
		return 1.5f * (-a + 3f * b - 3f * c + d) * (u * u)
			+ (2f * a - 5f * b + 4f * c - d) * u + .5f * c - .5f * a;
	}
	
	public void GizmoDraw(float t)
	{
		Gizmos.color = Color.white;
		Vector3 prev = Interp(0);
        // Uses 15 lines per four points, at least 15 and at most 100; 10 points give 30 lines and
        // 40 points give 100.
        int iDrawCount = pts.Length / 4; //draw count
        iDrawCount = (iDrawCount > 0 ? iDrawCount : 1) * 15;
        iDrawCount = iDrawCount < 100 ? iDrawCount : 100;
        for (int i = 1; i <= iDrawCount; ++i)
		{
            float per = i / (float)iDrawCount;
			Vector3 curr = Interp(per);
			Gizmos.DrawLine(curr, prev);
			prev = curr;
		}
	}
}
