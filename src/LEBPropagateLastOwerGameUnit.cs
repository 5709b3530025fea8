/*
 * Fires Propagate with the owner set back to the last recorded game-unit owner, instead of reading
 * a new owner from the incoming message.
 */
using UnityEngine;

[System.Serializable]
public class LEBPropagateLastOwerGameUnit : LEBlockGameUnitOwned
{
    public override void setup()
    {
    	addProperty("DisableOnTrigger",LEBlockPropertyType.PTBool);	
		addSocket("Propagate",LESocketType.Multiple,null,LESocketMode.Out);
    }
    
	public override bool onActivate()
	{
		// The owner is restored before propagate is called.
		gameUnitOwnerId = lastGameUnitOwnerId;
		
		propagate("Propagate",getPropertyBool("DisableOnTrigger"));
		return false;
	}
	
	public override string stringInfo()
	{
		return ("Propagate Last Owner Game Unit");
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
