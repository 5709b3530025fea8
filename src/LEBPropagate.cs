/*
 * Passes an activation straight on to Propagate after taking the owning game unit from the
 * message.
 */
using UnityEngine;

[System.Serializable]
public class LEBPropagate : LEBlockGameUnitOwned
{
	public int myID;
	public static int delayID = 0;

    public override void setup()
    {
    	addProperty("DisableOnTrigger",LEBlockPropertyType.PTBool);		
		addSocket("Propagate",LESocketType.Multiple,null,LESocketMode.Out);
    }
    
	public override bool onActivate()
	{
		readGameUnitOwnerFromMessage();
		// The DisableOnTrigger flag is handed to propagate along with the signal.
		propagate("Propagate",getPropertyBool("DisableOnTrigger"));
		return false;
	}
	
	public override string stringInfo()
	{
		return ("Propagate");
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
