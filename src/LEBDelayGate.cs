/*
 * Gates a signal on a timer. The first activation starts a Delay-second easing and fires
 * GateWaiting, and activations while it runs fire GateWaiting again. The first activation after
 * the easing completes fires GateDone and returns the gate to Off. The completion callback only
 * moves myTimer to Done, so nothing fires until the next activation.
 */
using UnityEngine;

[System.Serializable]
public class LEBDelayGate : LEBlock
{
	public int myID;
	[System.NonSerialized]
	private Easing easing;
	public static int delayID = 0;
	
	private TimerState myTimer = TimerState.Off;
	enum TimerState{Off,Waiting,Done};	

    public override void setup()
    {
		addProperty("Delay",LEBlockPropertyType.PTFloat);
		addProperty("Pausable",LEBlockPropertyType.PTBool);
		
		addSocket("GateWaiting",LESocketType.Multiple,null,LESocketMode.Out);
		addSocket("GateDone",LESocketType.Multiple,null,LESocketMode.Out);
    }
    
	public override bool onActivate()
	{
		switch(myTimer)
		{
		case TimerState.Off:
			string render = "LEBLogics";
			if(getPropertyBool("Pausable"))
			{
				render += "_Pausable";
			}
			
			if(easing != null && !easing.completed)
			{
				Debug.LogError("easing already running");
				EasingManager.removeEasingImmediate(easing,false);
			}
			
			easing = Easing.easeFloat(0f,1f,getPropertyFloat("Delay"),EasingType.Linear,render)
			.setOnEasingComplete(delegate(Easing es)
			                                   {
			                                   		// The delegate captures this block directly, so only
			                                   		// the state changes when the easing completes.
			                                   		myTimer = TimerState.Done;
			                                    }
			                                   );
			myTimer = TimerState.Waiting;
			propagate("GateWaiting",true);
			
			return false;
		case TimerState.Waiting:
			propagate("GateWaiting",true);
			return false;
		case TimerState.Done:
			myTimer = TimerState.Off;
			propagate("GateDone",true);
			return false;
		}
		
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
		
		// A reinitializing reset always returns to Off. Otherwise only Waiting is cleared, because
		// its easing was just removed and would never reach Done, while a Done state is kept until
		// an activation consumes it.
		if(reinitialize)
		{
			myTimer = TimerState.Off;
		}
		else
		if(myTimer == TimerState.Waiting)
		{
			myTimer = TimerState.Off;
		}
	}
}
