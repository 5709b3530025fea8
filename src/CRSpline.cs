using UnityEngine;

/// <summary>
/// Catmull-Rom spline through pts[1]..pts[n-2]; the first and last points only shape the ends
/// (control points). t runs from 0 at pts[1] to 1 at pts[n-2], each section between two points
/// taking an equal share of t.
/// </summary>
[System.Serializable]
public class CRSpline
{
	public Vector3[] pts;

	public CRSpline(params Vector3[] pts)
	{
		this.pts = new Vector3[pts.Length];
		System.Array.Copy(pts, this.pts, pts.Length);
	}

	/// <summary>
	/// With fewer than four points the missing neighbours repeat the end points.
	/// </summary>
	public Vector3 Interp(float t)
	{
		if (pts.Length == 0)
			return Vector3.zero;

		int numSections;
		float u;
		Vector3 a, b, c, d;
		controlPoints(t, out numSections, out u, out a, out b, out c, out d);

		return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	/// <summary>
	/// The section of t, u within it, and the four points around it.
	/// </summary>
	private void controlPoints(float t, out int numSections, out float u, out Vector3 a, out Vector3 b, out Vector3 c, out Vector3 d)
	{
		numSections = Mathf.Max(pts.Length - 3, 1);
		int currPt = section(t, numSections, out u);
		a = point(currPt);
		b = point(currPt + 1);
		c = point(currPt + 2);
		d = point(currPt + 3);
	}

	/// <summary>
	/// Derivative of Interp with respect to t (the tangent, scaled by the number of sections).
	/// </summary>
	public Vector3 Velocity(float t)
	{
		if (pts.Length == 0)
			return Vector3.zero;

		int numSections;
		float u;
		Vector3 a, b, c, d;
		controlPoints(t, out numSections, out u, out a, out b, out c, out d);

		return .5f * numSections * ((-a + 3f * b - 3f * c + d) * (3f * u * u) + (2f * a - 5f * b + 4f * c - d) * (2f * u) + (-a + c));
	}

	/// <summary>
	/// The same spline in 2D, through the given points instead of pts.
	/// </summary>
	public Vector2 Interp2D(Vector2[] points, float t)
	{
		if (points.Length == 0)
			return Vector2.zero;

		int numSections = Mathf.Max(points.Length - 3, 1);
		float u;
		int currPt = section(t, numSections, out u);
		int last = points.Length - 1;

		Vector2 a = points[Mathf.Min(currPt, last)];
		Vector2 b = points[Mathf.Min(currPt + 1, last)];
		Vector2 c = points[Mathf.Min(currPt + 2, last)];
		Vector2 d = points[Mathf.Min(currPt + 3, last)];

		return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	/// <summary>
	/// The section t falls in and the position u (0..1) inside it; t = 1 is the end of the last
	/// section.
	/// </summary>
	static int section(float t, int numSections, out float u)
	{
		t = Mathf.Clamp01(t);
		int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
		u = t * numSections - currPt;
		return currPt;
	}

	Vector3 point(int i)
	{
		return pts[Mathf.Min(i, pts.Length - 1)];
	}
}
