/*
 * Builds a linear sequence of steps (easings, waits, delegates or custom states) in a
 * SequenceStateManager, then lets the Sequencer component drive it each frame. Pause and play are
 * forwarded to the current step.
 */
using UnityEngine;
using Rewired;

public class SequenceManager
{
	public  SequenceStateManager states;
	bool paused;
	bool registered;
	
	public SequenceManager ()
	{
		states = new SequenceStateManager ();
	}

	~SequenceManager ()
	{
		if (registered) {
			Sequencer.unregister (this);
		}
	}
	
	public  void pause ()
	{
		states.pauseState ();
		paused = true;
	}
	
	/// <summary>
	/// Registration and starting at the first step happen only on the first call; later calls just
	/// resume the current step.
	/// </summary>
	public  void play ()
	{
		if(!registered)
		{
			Sequencer.register (this);
			states.start();
		}
		registered = true;
		states.playState ();
		paused = false;
	}
	
	public  bool isPaused ()
	{
		return paused;
	}
	
	public  void queue (Easing es, bool skip)
	{
		states.addState (new SequenceState_Easing (es, skip));
	}
	
	/// <summary>
	/// With skip set to true, this step counts as done at once, so the sequence does not wait for
	/// the easing to finish.
	/// </summary>
	public  void queue (Easing es)
	{
		bool skip = true;
		states.addState (new SequenceState_Easing (es, skip));
	}
	
	public  void queue (sequenceDelegate code)
	{
		states.addState (new SequenceState_ExecuteDelegate (code));
	}
	
	public  void queue (SequenceState state)
	{
		states.addState (state);
	}
	
	public  void queue (float time)
	{
		states.addState (new SequenceState_WaitTime (time));
	}
	
	public void queueEnd (sequenceEndReached end)
	{
		states.addState (new SequenceState_ExecuteDelegate (delegate {Debug.Log ("muoio");Sequencer.unregister (this);}));
		states.onSequenceEnd += end;
	}
	
	public void queueEnd ()
	{
		sequenceEndReached dummyEnd = null;
		states.addState (new SequenceState_ExecuteDelegate (delegate {Debug.Log ("muoio");Sequencer.unregister (this);}));
		states.onSequenceEnd += dummyEnd;
	}
	
	public  void update ()
	{
		states.update ();
	}
}
