/// <summary>
/// LEBToggleGameGui
/// </summary>
[System.Serializable]
public class LEBToggleGameGui : LEBlock
{
	public override void setup()
	{
		addProperty("Enabled", LEBlockPropertyType.PTBool);	
	}

	public override bool onActivate()
	{
		// Shows or hides the whole game GUI according to Enabled, setting the state rather than
		// flipping it. Nothing is propagated.
		GameGui.toggleWholeGui(this.getPropertyBool("Enabled"));
		return false;
	}

	public override string stringInfo ()
	{
		return "Toggle Game GUI";
	}

	public override void reset(bool reinitialize)
	{
	}
}
