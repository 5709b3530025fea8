/*
 * Catches messages whose type equals MessageType and routes each one to a single OnMessage output
 * chosen by its data string. Count sets how many MessageData properties and OnMessage sockets
 * exist, and they are rebuilt at init and whenever Count changes.
 */
using UnityEngine;

[System.Serializable]
public class LEBMessageSwitch : LEBlock
{
	/// <summary>
	/// Mirrors Count and is reloaded from the property on every received message.
	/// </summary>
	public int numSlots=2;
	
    public override void setup()
    {
    	addProperty("MessageType",LEBlockPropertyType.PTString);
    	addProperty("DisableAfterReceive",LEBlockPropertyType.PTBool);
    	
    	addProperty("Count",LEBlockPropertyType.PTInt,numSlots);
    	
    	messageCatcher = true;
    }
    
    public override void init()
	{
		refreshSockets("OnMessage_","Count");
		refreshProperties("MessageData_","Count",LEBlockPropertyType.PTString);
    }
    
	public override void onMessageReceived(MDMessage message)
	{
		string type = getPropertyString("MessageType");
		bool disable = getPropertyBool("DisableAfterReceive");
		numSlots = getPropertyInt("Count");
		
		if(type != message.messageType)
		{
			return;
		}
		
		// Slots are checked from 1 upward and only the first hit fires. A slot with empty data
		// matches any message, so for slot data A, empty, B, a message with data B fires slot 2.
		for(int i = 1; i <= numSlots; i++)
    	{
    		string data = getPropertyString("MessageData_"+i);
    		
    		Debug.LogWarning("data: "+data);
    		Debug.LogWarning("string: "+message.messageDataString);

    		
    		if(data == string.Empty)
	    	{
	    		Debug.LogWarning("Propagate: OnMessage_"+i);
    			propagate("OnMessage_"+i,disable);
    			return;
    		}
    		else if(data == message.messageDataString)
    		{
    			propagate("OnMessage_"+i,disable);
    			return;
    		}
    	}
	}
	
	public override void onPropertyValueChange(string name)
	{
		if(name == "Count")
		{
			refreshSockets("OnMessage_","Count");
			refreshProperties("MessageData_","Count",LEBlockPropertyType.PTString);
		}
	}
	
	public override string stringInfo()
	{
		return ("SWC: " + getPropertyString("MessageType"));
	}
}
