/*
 * Deactivates its parent state when a signal arrives on the disable input. Activating the block
 * itself does nothing.
 */
using UnityEngine;

[System.Serializable]
public class LEBDisable : LEBlock
{
    public override void setup()
    {
		addSocket("disable",LESocketType.Multiple,null,LESocketMode.In);
    }

	public override bool onActivate()
	{
		return false;
	}
	
	public override void onInputSocket(string name, object value)
	{
		// Any other input socket name is ignored.
		if(name == "disable")
		{
			this.parentState.deactivate();
		}
	}
	
	public override string stringInfo()
	{
		return ("Disable");
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
