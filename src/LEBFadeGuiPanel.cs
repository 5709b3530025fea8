/*
 * Looks up the GUI panel named by Name and fades it in or out over FadeTime seconds, depending on
 * Visible. Nothing is propagated.
 */
using UnityEngine;

/// <summary>
/// LEBFadeGuiPanel
/// </summary>
[System.Serializable]
public class LEBFadeGuiPanel : LEBlock
{
	public override void setup()
	{
		addProperty("Name", LEBlockPropertyType.PTString);
		addProperty("Visible", LEBlockPropertyType.PTBool);
		addProperty("FadeTime", LEBlockPropertyType.PTFloat);
	}

	public override bool onActivate()
	{
		EvilGuiPanel p = null;
		// The panel is looked up by name again on every activation.
		p = EvilGui.Self.getComponent<EvilGuiPanel>(getPropertyString("Name"));

		float time = this.getPropertyFloat("FadeTime");

		if (this.getPropertyBool("Visible"))
		{
			p.appear(time);
		}
		else
		{
			p.disappear(time);
		}

		return false;
	}

	public override string stringInfo ()
	{
		return "FadeGuiPanel: " + getPropertyString("Name") + "\n" + getPropertyString("Visible");
	}

	public override void reset(bool reinitialize)
	{
	}
}
