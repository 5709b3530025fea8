/*
 * Fires one randomly chosen Propagate_i output on each activation, after taking the owning game
 * unit from the message. Count sets how many outputs exist. refreshSockets disconnects and removes
 * outputs at or above Count and adds the missing ones up to it, both at init and when Count
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LEBRandom : LEBlockGameUnitOwned
{
	/// <summary>
	/// Index of the most recently chosen output, shown by stringInfo and set to zero by reset.
	/// </summary>
	[System.NonSerialized]
	public int pos;
	public int numSlots = 3;

    public override void setup()
    {    	
    	addProperty("Count",LEBlockPropertyType.PTInt,numSlots);
    }
    
    public override void init()
	{
		refreshSockets();
    }
    
    private void refreshSockets()
    {
    	numSlots = getPropertyInt("Count");
    	List<LESocket> removeList = new List<LESocket>();
    	for(int i = numSlots; i < sockets.Count; i++)
    	{
    		if(sockets.ContainsKey("Propagate_"+i))
    		{
    			removeList.Add(sockets["Propagate_"+i]);
    		}
    	}
    	
    	foreach(LESocket rem in removeList)
    	{
    		rem.disconnect();
    		sockets.Remove(rem.name);
    	}
    	
    	for(int i = sockets.Count; i < numSlots; i++)
    	{
    		addSocket("Propagate_"+i,LESocketType.Multiple,null,LESocketMode.Out);
    	}
    }
    
	public override bool onActivate()
	{
		readGameUnitOwnerFromMessage();
		
		// The integer Range excludes its upper bound, so Count 3 picks 0, 1 or 2, matching
		// Propagate_0 to Propagate_2.
		pos = UnityEngine.Random.Range(0,getPropertyInt("Count"));
		propagate("Propagate_"+pos,false);
		
		return false;
	}
	
	public override string stringInfo()
	{
		return ("Random: "+pos+"/"+(getPropertyInt("Count")-1));
	}
	
	public override void reset(bool reinitialize)
	{
		pos = 0;
	}
	
	public override void onPropertyValueChange(string name)
	{
		if(name == "Count")
		{
			refreshSockets();
		}
	}
	
	public override string getDescription()
	{
		return "When actived enables a random exit";
	}
}
