/*
 * Waits Delay seconds after each activation and then fires Propagate. The wait is timed by a
 * linear 0-to-1 float easing on a render channel chosen by Pausable. Activating again before the
 * wait ends cancels the running easing and starts a new one, so only the last activation fires.
 * Reset cancels any pending wait.
 */
using UnityEngine;

[System.Serializable]
public class LEBDelay : LEBlock
{
	public int myID;
	[System.NonSerialized]
	private Easing easing;
	public static int delayID = 0;

    public override void setup()
    {
		addProperty("Delay",LEBlockPropertyType.PTFloat);
		addProperty("Pausable",LEBlockPropertyType.PTBool);
		addSocket("Propagate",LESocketType.Multiple,null,LESocketMode.Out);
    }
    
	public override bool onActivate()
	{
		// Pausable easings run on the LEBLogics_Pausable channel instead of LEBLogics.
		string render = "LEBLogics";
		if(getPropertyBool("Pausable"))
		{
			render += "_Pausable";
		}
		
		if(easing != null && !easing.completed)
		{
			EasingManager.removeEasingImmediate(easing,false);
		}
		
		easing = Easing.easeFloat(0f,1f,getPropertyFloat("Delay"),EasingType.Linear,render)
		.setOnEasingComplete(delegate(Easing es)
		                                   {
		                                   		// The block is read back from the easing's param,
		                                   		// which is set just after the easing is created.
		                                   		LEBDelay me = es.param as LEBDelay;
		                                   		me.propagate("Propagate",true);
		                                    }
		                                   );
		easing.param = this;
		
		return false;
	}
	
	public override string stringInfo()
	{
		return ("Delay: " + getPropertyFloat("Delay"));
	}
	
	public override void reset(bool reinitialize)
	{
		if(easing != null)
		{
			EasingManager.removeEasingImmediate(easing,false);
		}
		easing = null;
	}
}
