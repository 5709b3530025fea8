using UnityEngine;

[System.Serializable]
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

	/// <summary>
	/// Cubic Bezier from st (t = 0) to en (t = 1), pulled towards ctrl1 and then ctrl2; e.g. t = 0.5
	/// gives 0.125·st + 0.375·ctrl1 + 0.375·ctrl2 + 0.125·en.
	/// </summary>
	public Vector3 Interp(float t)
	{
		float omt = 1f - t;
		return omt * omt * omt * st + 3f * omt * omt * t * ctrl1 + 3f * omt * t * t * ctrl2 + t * t * t * en;
	}
}
