/*
 * Catches incoming messages, and also a message passed as the state's active parameter when
 * UseSocketMessage is set. It fires OnMessage with the message whenever that message passes the
 * type and data filter.
 */
using UnityEngine;

[System.Serializable]
public class LEBReceiveMessage : LEBlock
{
    public override void setup()
    {
    	addProperty("MessageType",LEBlockPropertyType.PTString);
    	addProperty("MessageData",LEBlockPropertyType.PTString);
    	addProperty("DisableAfterReceive",LEBlockPropertyType.PTBool);
    	addProperty("UseSocketMessage",LEBlockPropertyType.PTBool);
    	
    	addSocket("OnMessage",LESocketType.Multiple,typeof(MDMessage),LESocketMode.Out);
    	
    	messageCatcher = true;
    }
    
	public override bool onActivate()
	{
		//capture received message on activate instead of inbound message
		if(getPropertyBool("UseSocketMessage") && parentState.activeParam != null && parentState.activeParam.GetType() == typeof(MDMessage))
		{
			onMessageReceived((MDMessage)parentState.activeParam);
		}
				
		return false;
	}
	
	public override void onMessageReceived(MDMessage message)
	{
		string type = getPropertyString("MessageType");
		string data = getPropertyString("MessageData");
		bool disable = getPropertyBool("DisableAfterReceive");
		
		// An empty type and data accept any message. A type with empty data accepts any message of
		// that type. A type with data needs both to match, so for type Door and data Open, a
		// Door/Close message is ignored.
		if(type == string.Empty && data == string.Empty)
		{
			// DisableAfterReceive is handed to propagate, with the message as the payload.
			propagate("OnMessage",disable,message);
		}
		else if(type == message.messageType && data == string.Empty)
		{
			propagate("OnMessage",disable,message);
		}
		else if(type == message.messageType && data == message.messageDataString)
		{
			propagate("OnMessage",disable,message);
		}
	}
	
	public override string stringInfo()
	{
		return ("MSG: " + getPropertyString("MessageType") + "\n" + getPropertyString("MessageData"));
	}
}
