/*
 * Sends a message of MessageType with MessageData to the groups named in CategoriesTag. It passes
 * the dispatcher the ID of the game unit on the engine's object.
 */
using UnityEngine;

[System.Serializable]
public class LEBSendMessage : LEBlock
{
    public override void setup()
    {
    	addProperty("CategoriesTag",LEBlockPropertyType.PTString);
    	addProperty("MessageType",LEBlockPropertyType.PTString);
    	addProperty("MessageData",LEBlockPropertyType.PTString);
    }
    
	public override bool onActivate()
	{
		int gameUnitID = parentState.parentGraph.myEngine.GetComponent<GameUnitConnector>().gameUnit.getID();
		
		// CategoriesTag is comma-separated, so A,B becomes the two tags A and B.
		MessageDispatcher.Self.sendMessageToGroup(gameUnitID,getPropertyString("MessageType"),getPropertyString("MessageData"),getPropertyString("CategoriesTag").Split(','));
		
		return false;
	}
	
	public override string stringInfo()
	{
		return ("SendMessage: " + getPropertyString("MessageType"));
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
