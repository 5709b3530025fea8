/*
 * Routes an activation to every Value output whose property equals the state's active parameter.
 * Count sets how many Value properties and same-named out sockets exist. rebuildProperties grows
 * or trims them and keeps every value on the type of Value0, which is the only one whose type can
 * be changed and defaults to bool.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LEBDemux : LEBlock
{    
    public override void setup()
    {
    	addProperty("Count",LEBlockPropertyType.PTInt,2);
    	properties["Count"].canLinkVaraible = false;
    	rebuildProperties();
    }
    
    private void rebuildProperties()
    {
    	LEBlockPropertyType propType = LEBlockPropertyType.PTBool;
    	// Value0's current type, if it exists, is copied to every other value and socket.
    	if(properties.ContainsKey("Value0"))
	    {
	    	propType = properties["Value0"].propertyType;
	    }
    	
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

    		if(i == 0)
	    	{
    			properties["Value"+i].canChangeType = true;
    		}
    		
    		//local and socket always linked by name
    		if(!sockets.ContainsKey("Value"+i))
	    	{
    			addSocket("Value"+i,LESocketType.Multiple,null,LESocketMode.Out);
    		}
    		else
    		{
    			sockets["Value"+i].valueType = LEBProperty.getPropertyType(propType);
    		}
    	}
    	
    	// Properties hold Count plus the values, so properties.Count - 1 is the old number of
    	// values. For example, going from 5 to 3 values removes Value3 and Value4 and disconnects
    	// their sockets.
    	for(int i = properties.Count - 1, j = getPropertyInt("Count"); j < i; j++)
    	{
    		properties.Remove("Value"+j);
    		sockets["Value"+j].disconnect();
    		sockets.Remove("Value"+j);
    	}
    }
    
	public override bool onActivate()
	{
		object comp = parentState.activeParam;
		
		for(int i = 0; i < getPropertyInt("Count"); i++)
    	{
			object val = getPropertyValue("Value"+i);
			// Type names must match before Equals is tried, and several outputs fire if several
			// values are equal.
			if(val.GetType().ToString() == comp.GetType().ToString() && val.Equals(comp))
			{
				propagate("Value"+i);
			}
		}
		
		return false;
	}
	
	public override void onPropertyValueChange(string name)
	{
		if(getPropertyInt("Count") < 1)
		{
			properties["Count"].intValue = 1;
		}
		rebuildProperties();
	}
	
	public override string stringInfo()
	{
		return ("Demux");
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
