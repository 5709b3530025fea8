/*
 * Keeps a label's font size at a base size scaled by the shared screen-height factor. It
 * recomputes on each screen-height change event and unsubscribes when destroyed. For example, 20 ×
 * 1.5 floors to 30.
 */
using UnityEngine;

public class SetAbsoluteFontSize : MonoBehaviour 
{
	public int absouteFontSize;

	private UILabel myLabel;

	void Awake()
	{
		myLabel = gameObject.GetComponent<UILabel>();
		updateFontSize();
		FontSizeManager.onScreenHeightChanged += updateFontSize;
	}

	private void updateFontSize()
	{
		myLabel.fontSize = Mathf.FloorToInt(absouteFontSize * FontSizeManager.screenHeightFactor);
	}

	void OnDestroy()
	{
		FontSizeManager.onScreenHeightChanged -= updateFontSize;
	}
}
