/*
 * Loads the clip named by Sound from Resources and plays it once at the position of the graph
 * engine's transform on each activation.
 */
using UnityEngine;

[System.Serializable]
public class LEBPlaySound : LEBlock
{
    public override void setup()
    {
    	addProperty("Sound",LEBlockPropertyType.PTString);
    }
    
	public override bool onActivate()
	{
		Vector3 pos = parentState.parentGraph.myEngine.transform.position;
		AudioSource.PlayClipAtPoint((AudioClip)Resources.Load(getPropertyString("Sound")),pos);
		
		return false;
	}
	
	public override string stringInfo()
	{
		return ("PlaySound: " + getPropertyString("Sound"));
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
