/*
 * Base for sequence steps; next() advances the owning sequence.
 */
using UnityEngine;

public class SequenceState : State
{
	public SequenceState ()
	{}
	
	public  void next ()
	{
		((SequenceStateManager)myManager).nextState ();
	}
	
	public virtual void pause ()
	{}
	
	public virtual void play ()
	{}
	
}
