/*
 * Writes the Message property to the Unity console each time the block is activated. stringInfo
 * shows the message with an L: prefix.
 */
using UnityEngine;

[System.Serializable]
public class LEBLog : LEBlock
{
    public override void setup()
    {
    	addProperty("Message",LEBlockPropertyType.PTString);
    }
    
	public override bool onActivate()
	{
		Debug.Log(getPropertyString("Message"));
		
		return false;
	}
	
	public override string stringInfo()
	{
		return ("L: " + getPropertyString("Message"));
	}
}
