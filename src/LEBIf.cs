/*
 * Fires True when every Value property equals Value0 and False otherwise, after taking the owning
 * game unit from the message. Count is kept at 2 or more and sets how many Value properties exist.
 * rebuildProperties adds or trims them and gives them all the type of Value0, the one whose type
 * can be changed, defaulting to bool.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LEBIf : LEBlockGameUnitOwned
{
    public override void setup()
    {
    	addSocket("True",LESocketType.Multiple,null,LESocketMode.Out);
    	addSocket("False",LESocketType.Multiple,null,LESocketMode.Out);
    	addProperty("Count",LEBlockPropertyType.PTInt,2);
    	properties["Count"].canLinkVaraible = false;
    	rebuildProperties();
    }
    
    private void rebuildProperties()
    {
    	//if we've already got a property, use it. else, defailt to bool.
    	LEBlockPropertyType propType = LEBlockPropertyType.PTBool;
    	// Value0's current type is copied to every other value so each comparison is between like
    	// types.
    	if(properties.ContainsKey("Value0"))
	    {
	    	propType = properties["Value0"].propertyType;
	    }
    	
    	int newMax = getPropertyInt("Count");
    	for(int i = 0; i < newMax; i++)
    	{
    		string name = "Value"+i;
    		if(!properties.ContainsKey(name))
	    	{
    			addProperty(name,propType);
    		}
    		else
    		{
    			properties[name].propertyType = propType;
    		}
    		
    		if(i == 0)
	    	{
    			properties[name].canChangeType = true;
    		}
    	}
    	
    	//remove excess properties
    	for(int i = properties.Count - 1, j = newMax; j < i; j++)
    	{
    		// Properties are Count plus the values, so this removes from Value at index Count up
    		// to the old last value. For example, shrinking from 4 to 2 removes Value2 and Value3.
    		properties.Remove("Value"+j);
    	}
    }
    
	public override bool onActivate()
	{
		readGameUnitOwnerFromMessage();
		
		object comp = getPropertyValue("Value0");
		
		// The loop stops at the first mismatch. For values 1, 1, 2 it fires False on Value2.
		for(int i = 1, j = getPropertyInt("Count"); i < j; i++)
    	{
			if(!getPropertyValue("Value"+i).Equals(comp))
			{
				propagate("False");
				return false;
			}
		}
		
		propagate("True");
		return false;
	}
	
	public override void onPropertyValueChange(string name)
	{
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
		return ("IF");
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
