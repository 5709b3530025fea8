/*
 * Waits a random time between Min and Max seconds after each activation, then fires Propagate. The
 * wait is a linear easing on the LEBRandomDelay channel. Activating again while a wait is running
 * logs an error, cancels that easing and starts a fresh wait.
 */
using UnityEngine;

[System.Serializable]
public class LEBRandomDelay : LEBlock
{
	public int myID;
	[System.NonSerialized]
	private Easing easing;
	public static int delayID = 0;

    public override void setup()
    {
		addProperty("Min",LEBlockPropertyType.PTFloat);
		addProperty("Max",LEBlockPropertyType.PTFloat);
		addSocket("Propagate",LESocketType.Multiple,null,LESocketMode.Out);
    }
    
	public override bool onActivate()
	{
		if(easing != null && !easing.completed)
		{
			Debug.LogError("easing already running");
			EasingManager.removeEasingImmediate(easing,false);
		}
		
		// Float Range can return either bound, so Min 1 and Max 3 give a wait of 1 to 3 seconds
		// inclusive.
		easing = Easing.easeFloat(0f,1f,UnityEngine.Random.Range(getPropertyFloat("Min"),getPropertyFloat("Max")),EasingType.Linear,"LEBRandomDelay")
		.setOnEasingComplete(delegate(Easing es)
		                                   {
		                                   		LEBRandomDelay me = es.param as LEBRandomDelay;
		                                   		me.propagate("Propagate",true);
		                                    }
		                                   );
		easing.param = this;
		
		return false;
	}
	
	public override string stringInfo()
	{
		return ("RandomDelay: " + getPropertyFloat("Min") + "-" + getPropertyFloat("Max"));
	}
	
	public override void reset(bool reinitialize)
	{
		// Only an unfinished easing is removed, but the reference is cleared either way.
		if(easing != null && !easing.completed)
		{
			EasingManager.removeEasingImmediate(easing,false);
		}
		easing = null;
	}
}
