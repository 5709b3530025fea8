/*
 * Compares the integer properties A and B on activation and fires only one of the Lesser, Equal or
 * Greater outputs, after taking the owning game unit from the incoming message.
 */
using UnityEngine;

[System.Serializable]
public class LEBCompare : LEBlockGameUnitOwned
{
    public override void setup()
    {
    	addSocket("Lesser",LESocketType.Multiple,null,LESocketMode.Out);
		addSocket("Equal",LESocketType.Multiple,null,LESocketMode.Out);
		addSocket("Greater",LESocketType.Multiple,null,LESocketMode.Out);
		
		addProperty("A",LEBlockPropertyType.PTInt);
		addProperty("B",LEBlockPropertyType.PTInt);
    }
    
	public override bool onActivate()
	{
		readGameUnitOwnerFromMessage();
		
		int a = getPropertyInt("A");
		int b = getPropertyInt("B");
		// For example, A=5 and B=3 fires Greater, and A=3 and B=3 fires Equal.
		if(a > b)
		{
			propagate("Greater");
		}
		else if(a == b)
		{
			propagate("Equal");
		}
		else
		{
			propagate("Lesser");
		}
		
        return false;
	}
	
	public override string stringInfo()
	{
		return ("Compare");
	}
}
