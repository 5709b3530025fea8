/// <summary>
/// LEBToggleDialogPause
/// </summary>
[System.Serializable]
public class LEBToggleDialogPause : LEBlock
{
	public override void setup()
	{
		addProperty("Enabled", LEBlockPropertyType.PTBool);	
	}

	public override bool onActivate()
	{
		// Passes Enabled straight to dialogPause, so the block sets the pause state rather than
		// flipping it. No socket is propagated.
		GamePlayManager.dialogPause(this.getPropertyBool("Enabled"));
		return false;
	}

	public override string stringInfo ()
	{
		return "Toggle Dialog";
	}

	public override void reset(bool reinitialize)
	{
	}
}
