using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the NGUI widgets under its object consecutive depths from a start depth, keeping their
/// order: widgets that shared a depth still share one, and one drawn above another stays above.
/// Used by ProgressiveDepthGui to stack GUIs made of several widgets.
/// </summary>
public class NguiWidgetDepthManager : MonoBehaviour
{
	/// <summary>Returns how many depths the widgets now take, from startDepth on.</summary>
	public int setWidgetDepth(int startDepth)
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		List<int> depths = new List<int>();
		foreach (UIWidget widget in widgets) {
			if (!depths.Contains(widget.depth)) {
				depths.Add(widget.depth);
			}
		}
		depths.Sort();
		foreach (UIWidget widget in widgets) {
			widget.depth = startDepth + depths.IndexOf(widget.depth);
		}
		return depths.Count;
	}
}
