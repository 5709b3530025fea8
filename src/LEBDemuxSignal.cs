/*
 * Compares a Pilot property against Value0 through the last Value on activation and fires Out i
 * for every value equal to the pilot, after taking the owning game unit from the message. Count is
 * kept at 2 or more and sets how many Value properties and Out sockets exist. rebuildProperties
 * keeps Pilot and every Value on the type of Value0, defaulting to bool.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LEBDemuxSignal : LEBlockGameUnitOwned
{
    public override void setup()
    {
    	addProperty("Pilot",LEBlockPropertyType.PTString);
    	addProperty("Count",LEBlockPropertyType.PTInt,2);
    	properties["Count"].canLinkVaraible = false;
    	rebuildProperties();
    }
    
    private void rebuildProperties()
    {
    	//if we've already got a property, use it. else, defailt to bool.
    	LEBlockPropertyType propType = LEBlockPropertyType.PTBool;
    	if(properties.ContainsKey("Value0"))
	    {
	    	propType = properties["Value0"].propertyType;
	    }

   		// Pilot follows Value0's type so it can be compared against every value.
   		properties["Pilot"].propertyType = propType;
   		
    	for(int i = 0; i < getPropertyInt("Count"); i++)
    	{
    		if(!properties.ContainsKey("Value"+i))
	    	{
    			addProperty("Value"+i,propType);
    		}
    		else
    		{
    			properties["Value"+i].propertyType = propType;
    		}
    		
    		if(!sockets.ContainsKey("Out"+i))
	    	{
    			addSocket("Out"+i,LESocketType.Multiple,null,LESocketMode.Out);
    		}	
    		
    		if(i == 0)
	    	{
    			properties["Value"+i].canChangeType = true;
    		}
    	}
    	
    	//remove excess blocks
    	int target = properties.Count - 1;
    	// Properties here are Pilot, Count and the values, so target is one more than the old
    	// number of values. Out sockets at or above Count are removed using the same bounds.
    	for(int i = getPropertyInt("Count"); i < target; i++)
    	{
    		properties.Remove("Value"+i);
    	}
    	
    	for(int i = getPropertyInt("Count"); i < target; i++)
    	{
    		sockets.Remove("Out"+i);
    	}
    }
    
	public override bool onActivate()
	{
		readGameUnitOwnerFromMessage();
		
		object pil = getPropertyValue("Pilot");
		for(int i = 0; i < getPropertyInt("Count"); i++)
    	{
			if(getPropertyValue("Value"+i).Equals(pil))
			{
				propagate("Out"+i);
			}
		}
		
		return false;
	}
	
	public override void onPropertyValueChange(string name)
	{
		// Only Count or Value0 trigger a rebuild, since only they change the number or type of the
		// values.
		if(name == "Count"||name == "Value0")
		{
			if(getPropertyInt("Count") < 2)
			{
				properties["Count"].intValue = 2;
			}
			rebuildProperties();
		}
	}
	
	public override string stringInfo()
	{
		return ("Signal Demixer");
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
