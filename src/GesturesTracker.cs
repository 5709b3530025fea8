using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Recognises pointer gestures once a frame. A tap is the release of the primary pointer (the left
/// mouse button, or a touch, which Unity reports as that button).
/// </summary>
public static class GesturesTracker
{
	private static readonly List<GestureSample> gestures = new List<GestureSample>();

	private static int recognisedFrame = -1;

	/// <summary>
	/// The gestures of the current frame; the list is rebuilt on the first call of each frame.
	/// </summary>
	public static List<GestureSample> getGestures()
	{
		if (recognisedFrame != Time.frameCount)
		{
			recognisedFrame = Time.frameCount;
			gestures.Clear();
			if (Input.GetMouseButtonUp(0))
			{
				gestures.Add(new GestureSample(GestureType.Tap));
			}
		}
		return gestures;
	}
}
