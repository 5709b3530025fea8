/*
 * Fires Propagate carrying the GameUnit set in Value on each activation, with DisableOnTrigger
 * passed through to propagate.
 */
using UnityEngine;

[System.Serializable]
public class LEBPropagateGameUnit : LEBlock
{
	public int myID;
	public static int delayID = 0;

    public override void setup()
    {
    	addProperty("DisableOnTrigger",LEBlockPropertyType.PTBool);	
    	addProperty("Value",LEBlockPropertyType.PTGameUnit);
		addSocket("Propagate",LESocketType.Multiple,typeof(GameUnit),LESocketMode.Out);
    }
    
	public override bool onActivate()
	{	
		propagate("Propagate",getPropertyBool("DisableOnTrigger"),getPropertyGameUnit("Value"));
		return false;
	}
	
	public override string stringInfo()
	{
		// stringInfo shows the unit's name, or Unassigned when no unit is set.
		GameUnit gu = getPropertyGameUnit("Value");
		if(gu == null)
		{
			return("GU: Unassigned");
		}
		return ("GU: " + gu.gameUnitName);
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
