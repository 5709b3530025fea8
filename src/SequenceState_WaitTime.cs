/*
 * Pauses a sequence for a number of seconds. An easing over waitTime sets skip when it completes,
 * and the next update advances. resetState clears skip so that a re-entered step waits again.
 */
using UnityEngine;

public class SequenceState_WaitTime : SequenceState
{
	private float waitTime;	
	private bool skip=false;

	public SequenceState_WaitTime (float time)
	{
		waitTime = time;
	}
	
	override public void update ()
	{
		if (skip) {
			next ();
		}
	}
	
	override public void resetState ()
	{
		skip=false;
	}
	
	override public void onStateEnter ()
	{
		Easing.easeFloat(0.0f,1.0f,waitTime,EasingType.Linear,RenderTimerType.UnityUpdate).setOnEasingComplete
		(
			delegate(Easing es) { skip = true; }
		);
	}
	
	override public void onStateExit ()
	{
	}
	
	override public void onStateAdded ()
	{}
}
