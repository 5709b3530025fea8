/*
 * Takes an LEBPropertyValue from the state's active parameter and, when its id equals DesiredId,
 * fires its value on the Value output. The type of DefaultValue, which can be changed, sets the
 * socket's value type. updateBlock disconnects and drops the socket when that type changes, then
 * adds it again.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LEBReciveValue : LEBlock
{
    public override void setup()
    {
    	addProperty("DesiredId",LEBlockPropertyType.PTString);
    	addProperty("DefaultValue",LEBlockPropertyType.PTFloat);
    	properties["DefaultValue"].canChangeType = true;
    	properties["DefaultValue"].canLinkVaraible = false;
    	
    	updateBlock();
    }
    
    private void updateBlock()
    {
    	//remove the socket if the type is different
	    if(sockets.ContainsKey("Value"))
	    {
		    // getPropertyType maps the socket's value type back to a property type. When there is
		    // no mapping, the socket is kept.
		    LEBlockPropertyType? existingType = LEBProperty.getPropertyType(sockets["Value"].valueType);    	
		    if(existingType.HasValue && existingType.Value != properties["DefaultValue"].propertyType)
		    {
		    	sockets["Value"].disconnect();
		    	sockets.Remove("Value");
		    }
	    }
    	
	    addSocket("Value",LESocketType.Multiple,LEBProperty.getPropertyType(properties["DefaultValue"].propertyType),LESocketMode.Out);
    }
    
	public override bool onActivate()
	{
		//readProperty when activeParam is property, pass on to propagation
		if(parentState.activeParam != null)
		{
			// Active parameters of any other type are ignored.
			if(parentState.activeParam.GetType() != typeof(LEBPropertyValue))
			{
				return false;
			}
			
			LEBPropertyValue pv = (LEBPropertyValue)parentState.activeParam;
			
			//get the correct values
			if(pv.id == getPropertyString("DesiredId"))
			{
				// A value of a different type is replaced by DefaultValue, so the output carries
				// the socket's type.
				if(pv.value.propertyType == properties["DefaultValue"].propertyType)
				{
					propagate("Value",true,pv.value.getValue());
				}
				else
				{
					propagate("Value",true,getPropertyValue("DefaultValue"));
				}
			}
		}
				
		return false;
	}
	
	public override void onPropertyValueChange(string name)
	{
		if(name == "DefaultValue")
		{
			updateBlock();
		}
	}
	
	public override string stringInfo()
	{
		return ("Recive: " + getPropertyString("DesiredId"));
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
