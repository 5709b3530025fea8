using UnityEngine;

/// <summary>
/// Resizes the NGUI widget on its object to size, and lets the widgets anchored inside it follow,
/// so one prefab serves several sizes (the normal and the small life bar).
/// </summary>
public class AutofitUIWidget : MonoBehaviour
{
	public Vector2 size;

	public void updateSize()
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
			widget.width = Mathf.RoundToInt(size.x);
			widget.height = Mathf.RoundToInt(size.y);
		}
		foreach (UIRect rect in GetComponentsInChildren<UIRect>(true)) {
			rect.UpdateAnchors();
		}
	}
}
