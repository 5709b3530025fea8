/*
 * Polls the key named by Key on every update through a chain of one-second easings. On the frame
 * the key goes down, it removes the polling easing and propagates onPression.
 */
using UnityEngine;

/// <summary>
/// LEBKeyPressed
/// </summary>
[System.Serializable]
public class LEBKeyPressed : LEBlock
{
	[System.NonSerialized]
	private Easing e;

	public override void setup()
	{
		addProperty("Key", LEBlockPropertyType.PTString);

		// output
		addSocket("onPression", LESocketType.Multiple, null, LESocketMode.Out);
	}

	public override bool onActivate()
	{
		wait();

		return false;
	}

	private void wait()
	{
		// When this easing completes, wait creates the next one, so polling continues until a
		// press or a reset removes it.
		e = Easing.easeFloat(0.0f, 1.0f, 1.0f, EasingType.Linear, RenderTimerType.UnityUpdate);
		e.setOnEasingProgressFloat(delegate(Easing es, float val)
		{
			this.checkKey();
		})
		.setOnEasingComplete(delegate(Easing es)
		{
			this.checkKey();
			this.wait();
		});
	}

	private void checkKey()
	{
		// GetKeyDown is true only on the frame of the press, so holding the key down fires once.
		if (Input.GetKeyDown(this.getPropertyString("Key")))
		{
			EasingManager.removeEasing(this.e);
			this.propagate("onPression");
		}
	}

	public override string stringInfo ()
	{
		return "KeyPressed: " + getPropertyString("Key");
	}

	public override void reset(bool reinitialize)
	{
		if (this.e != null)
		{
			EasingManager.removeEasing(this.e);
			this.e = null;
		}
	}
}
