/*
 * Resets the whole parent graph on activation and, when CallInitState is set, restarts the engine
 * at InitState.
 */
using UnityEngine;

[System.Serializable]
public class LEBResetGraph : LEBlock
{
	public int myID;
	public static int delayID = 0;
	
    public override void setup()
    {
    	addProperty("CallInitState",LEBlockPropertyType.PTBool);	
    }
    
	public override bool onActivate()
	{
		// The reset runs first so the restart begins from a reset graph.
		parentState.parentGraph.reset(false);
		
		if(getPropertyBool("CallInitState"))
		{
			parentState.parentGraph.myEngine.startEngine("InitState");
		}
		
		return false;
	}
	
	public override string stringInfo()
	{
		return ("ResetGraph");
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
