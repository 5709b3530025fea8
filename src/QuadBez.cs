/*
 * Quadratic Bézier curve from st to en, bent toward ctrl: Interp gives points, Velocity their
 * derivative, and GizmoDraw shows both.
 */
using UnityEngine;

[System.Serializable]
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
		float omt = 1f-t;
		// At t = 0.5 the point is 0.25 st + 0.5 ctrl + 0.25 en.
		return omt*omt*st + 2f*omt*t*ctrl + t*t*en;
	}
	
	public Vector3 Velocity(float t) 
	{
		// This is the expanded form of 2(1-t)(ctrl-st) + 2t(en-ctrl); at t = 0 it equals
		// 2(ctrl-st).
		return (2f*st - 4f*ctrl + 2f*en)*t + 2f*ctrl -2f*st;
	}
	
	public void GizmoDraw(float t) 
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(st, ctrl);
		Gizmos.DrawLine(ctrl, en);
		
		Gizmos.color = Color.white;
		Vector3 start = st;
		int iterations = 20;
		for(int i = 1; i <= iterations; i++) 
		{
			float tval = i/(float)iterations;
			Vector3 point = Interp(tval);
			Gizmos.DrawLine(point, start);
			start = point;
		}
		
		Gizmos.color = Color.blue;
		Vector3 pt = Interp(t);
		Gizmos.DrawLine(pt, pt + Velocity(t));
	}
}
