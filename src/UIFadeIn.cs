using UnityEngine;

/// <summary>
/// Fades the NGUI panel or widget of its object in, from alpha 0 to 1, over time seconds with
/// easingType, then removes itself. Added to a GUI object to make it appear.
/// </summary>
public class UIFadeIn : MonoBehaviour
{
	public float time = 0.2f;

	public EasingType easingType = EasingType.Linear;

	private UIRect rect;

	private Easing easing;

	private void Start()
	{
		rect = GetComponent<UIRect>();
		if (rect == null)
		{
			rect = GetComponentInChildren<UIRect>();
		}
		if (rect == null)
		{
			Destroy(this);
			return;
		}
		rect.alpha = 0f;
		easing = Easing.easeFloat(0f, 1f, time, easingType).setOnEasingProgressFloat(delegate(Easing es, float value)
		{
			if (this != null && rect != null)
			{
				rect.alpha = value;
			}
		}).setOnEasingComplete(delegate(Easing es)
		{
			easing = null;
			if (this != null)
			{
				if (rect != null)
				{
					rect.alpha = 1f;
				}
				Destroy(this);
			}
		});
	}

	/// <summary>
	/// Removing the component mid-fade stops the fade where it is.
	/// </summary>
	private void OnDestroy()
	{
		if (easing != null)
		{
			easing.pause();
			easing = null;
		}
	}
}
