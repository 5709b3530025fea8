/// <summary>
/// LEBSetGuiLabel
/// </summary>
[System.Serializable]
public class LEBSetGuiLabel : LEBlock
{
	public override void setup()
	{
		addProperty("Name", LEBlockPropertyType.PTString);
		addProperty("Value", LEBlockPropertyType.PTCatalog);
		addProperty("Fade", LEBlockPropertyType.PTBool);
		addProperty("FadeTime", LEBlockPropertyType.PTFloat);
	}

	public override bool onActivate()
	{
		EvilGuiLabel label = EvilGui.Self.getComponent<EvilGuiLabel>(this.getPropertyString("Name"));

		float time = this.getPropertyFloat("FadeTime");

		// With Fade on, fades the label out over FadeTime, swaps the text when a FadeTime timer
		// ends, and calls appear with FadeTime as both values. With FadeTime 0.5, the text changes
		// 0.5 seconds in. Without Fade, the text is replaced at once.
		if (this.getPropertyBool("Fade"))
		{
			label.disappear(time);

			Easing.easeFloat(0.0f, 1.0f, time, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate(Easing es)
			{
				label.setText(this.getPropertyCatalog("Value"));
			});

			label.appear(time, time);
		}
		else
		{
			label.setText(this.getPropertyCatalog("Value"));
		}

		return false;
	}

	public override string stringInfo ()
	{
		return "SetGuiLabel: " + getPropertyString("Name") + "\n" + getPropertyString("Value");
	}

	public override void reset(bool reinitialize)
	{
	}
}
