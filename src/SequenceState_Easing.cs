/*
 * Wraps an Easing as a sequence step: the easing is paused when queued and played when the step is
 * entered.
 */
using UnityEngine;
using Rewired;

public class SequenceState_Easing : SequenceState
{
	bool completed;
	private Easing ease;
	
	public SequenceState_Easing (Easing es, bool skip)
	{
		ease = es;
		ease.pause ();
		// With skip, the step is marked done at once and advances on its first update; otherwise
		// it waits for the easing's completion callback.
		if (!skip) {
			es.setOnEasingComplete (delegate(Easing _es) {
				completed = true;
			});
		} else {
			completed = true;
		}
	}
	
	public SequenceState_Easing (Easing es)
	{
		bool skip = false;
		ease = es;
		ease.pause ();
		if (!skip) {
			es.setOnEasingComplete (delegate(Easing _es) {
				completed = true;
			});
		} else { 
			completed = true;
		}
	}
	
	
	
	override public void update ()
	{
		if (completed) {
			next ();
		}
	}
	
	override public void resetState ()
	{}
	
	override public void play ()
	{
		ease.play ();
	}
	
	override public void pause ()
	{
		ease.pause ();
	}

	override public void onStateEnter ()
	{
		ease.play (); 
	}
	
	override public void onStateExit ()
	{}
	
	override public void onStateAdded ()
	{}
}
