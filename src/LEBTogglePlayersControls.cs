/// <summary>
/// LEBTogglePlayersControls
/// </summary>
[System.Serializable]
public class LEBTogglePlayersControls : LEBlock
{
	public override void setup()
	{
		addProperty("Disabled", LEBlockPropertyType.PTBool);	
	}

	public override bool onActivate()
	{
		// Writes Disabled straight into the shared static playerControlsDisabled flag: true
		// disables controls and false restores them. Nothing is propagated.
		PlayerController.playerControlsDisabled = this.getPropertyBool("Disabled");
		return false;
	}

	public override string stringInfo ()
	{
		return "Toggle Players Controls";
	}

	public override void reset(bool reinitialize)
	{
	}
}
