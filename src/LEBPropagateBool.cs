/*
 * Fires Propagate carrying the Value bool on each activation. The socket is typed as bool.
 */
using UnityEngine;

[System.Serializable]
public class LEBPropagateBool : LEBlock
{
	public int myID;
	public static int delayID = 0;

    public override void setup()
    {
    	addProperty("DisableOnTrigger",LEBlockPropertyType.PTBool);	
    	addProperty("Value",LEBlockPropertyType.PTBool);
		addSocket("Propagate",LESocketType.Multiple,typeof(bool),LESocketMode.Out);
    }
    
	public override bool onActivate()
	{
		// DisableOnTrigger is passed as propagate's second argument and the bool as its payload.
		propagate("Propagate",getPropertyBool("DisableOnTrigger"),getPropertyBool("Value"));
		return false;
	}
	
	public override string stringInfo()
	{
		return ("PropagateBool: " + getPropertyBool("Value"));
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
