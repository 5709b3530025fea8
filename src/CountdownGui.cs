/*
 * Shows a sequence of label texts timed from Start on the interface timer; after four seconds it
 * invokes onComplete when non-null and destroys its game object.
 */
using UnityEngine;

public class CountdownGui : MonoBehaviour
{
	public UILabel label;

	private OnComplete onComplete;

	private float startTime;

	public delegate void OnComplete();

	private void Start()
	{
		startTime = EvilTimer.interfaceTimer.time;
	}

	private void Update()
	{
		float num = EvilTimer.interfaceTimer.time - startTime;
		// Thresholds are elapsed seconds: at 2.5 s the second text shows, at 3.9 s the third.
		if (num < 2f)
		{
			label.text = "PRONTONI?";
		}
		else if (num < 3f)
		{
			label.text = "3...";
		}
		else if (num < 4f)
		{
			label.text = "VIA!";
		}
		else
		{
			if (onComplete != null)
			{
				onComplete();
			}
			Object.Destroy(base.gameObject);
		}
	}
}
