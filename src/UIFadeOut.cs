using UnityEngine;

/// <summary>
/// Fades the NGUI panel or widget of its object out, from its alpha to 0, over time seconds with
/// easingType, then calls onComplete and removes itself. Added to a GUI object that is closing.
/// </summary>
public class UIFadeOut : MonoBehaviour
{
	public delegate void OnFadeComplete();

	public float time = 0.2f;

	public EasingType easingType = EasingType.Linear;

	public OnFadeComplete onComplete;

	private UIRect rect;

	private Easing easing;

	private void Start()
	{
		rect = GetComponent<UIRect>();
		if (rect == null)
		{
			rect = GetComponentInChildren<UIRect>();
		}
		float from = (rect != null) ? rect.alpha : 1f;
		easing = Easing.easeFloat(from, 0f, time, easingType).setOnEasingProgressFloat(delegate(Easing es, float value)
		{
			if (this != null && rect != null)
			{
				rect.alpha = value;
			}
		}).setOnEasingComplete(delegate(Easing es)
		{
			easing = null;
			if (this == null)
			{
				return;
			}
			if (rect != null)
			{
				rect.alpha = 0f;
			}
			if (onComplete != null)
			{
				onComplete();
			}
			// onComplete may already have removed this component.
			if (this != null)
			{
				Destroy(this);
			}
		});
	}

	/// <summary>
	/// Removing the component mid-fade stops the fade where it is, and onComplete is not called.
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
