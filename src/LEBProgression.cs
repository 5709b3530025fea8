/*
 * Counts activations and fires Stepping until the count reaches Steps, then fires LastStep and
 * starts over. The running count can also be written into a graph local named by DriveIntStat.
 */
using UnityEngine;

[System.Serializable]
public class LEBProgression : LEBlock
{
	public int pos;
	
    public override void setup()
    {
    	addProperty("Steps",LEBlockPropertyType.PTInt,1);
    	addProperty("DriveIntStat",LEBlockPropertyType.PTString);
    	
    	addSocket("Stepping",LESocketType.Multiple,null,LESocketMode.Out);
    	addSocket("LastStep",LESocketType.Multiple,null,LESocketMode.Out);
    }

	public override string stringInfo()
	{
		return ("Progression");
	}
	
	public override bool onActivate()
	{
		pos++;
		
		string driveStat = getPropertyString("DriveIntStat");
		if(!string.IsNullOrEmpty(driveStat))
		{
			LEBProperty lep = getProperty(driveStat);
			if(lep != null)
			{
				lep.setValue(pos);
			}
		}

		
		// With Steps set to 3, the activations fire Stepping, Stepping, then LastStep, writing 1,
		// 2 and 3 to the local before pos returns to 0.
		if(pos >= getPropertyInt("Steps"))
		{
			pos = 0;
			propagate("LastStep");
		}
		else
		{			
			propagate("Stepping");
		}
		
		return false;
	}
	
	/// <summary>
	/// Looks up a graph element by name and returns its Value property as a local. It logs an error
	/// and returns null when the name is absent.
	/// </summary>
	LEBProperty getProperty(string name)
	{
		if(!parentState.parentGraph.graphElements.ContainsKey(name))
		{
			Debug.LogError("Graph element not found: " + name);
			return(null);
		}
		
		LEGraphElement elem = parentState.parentGraph.graphElements[name];
		if(elem.GetType() != typeof(LEVLocal))
		{
			Debug.LogError("Element type incompatible: " + name);
		}
		
		return(((LEVLocal)elem).properties["Value"]);
	}
}
