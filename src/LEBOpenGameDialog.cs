/// <summary>
/// LEBOpenGameDialog
/// </summary>
[System.Serializable]
public class LEBOpenGameDialog : LEBlock
{
	public override void setup()
	{
		
	}

	/// <summary>
	/// Redraws the dialog already held in GameDialog.currentDialog, if there is one. The block
	/// declares no sockets, so nothing is propagated.
	/// </summary>
	public override bool onActivate()
	{
        if (GameDialog.currentDialog != null)
        {
            GameDialog.currentDialog.draw();
        }
        
		return false;
	}

	public override string stringInfo ()
	{
		return "Open Dialog";
	}

	public override void reset(bool reinitialize)
	{
	}
}
