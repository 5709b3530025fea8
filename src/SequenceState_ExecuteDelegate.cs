/*
 * A step that runs its delegate on entry and then advances at once, without waiting for an update.
 */
using UnityEngine;

public class SequenceState_ExecuteDelegate : SequenceState
{
	private sequenceDelegate delegateToExecute;
	
	public SequenceState_ExecuteDelegate (sequenceDelegate _delegateToExecute)
	{
		delegateToExecute = _delegateToExecute;
	}
	
	override public void update ()
	{}
	
	override public void resetState ()
	{}
	
	override public void onStateEnter ()
	{
		delegateToExecute ();
		next ();
	}
}
