/*
 * Runs SequenceStates in the order they were added, by list position rather than by name.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;

public class SequenceStateManager : StateManager
{
	private  List<SequenceState> states;
	private int _statePos;
	public event sequenceEndReached onSequenceEnd;
	
	public SequenceStateManager ()
	{
		states = new List<SequenceState> ();
		reset ();
	}
	
	public  void pauseState ()
	{
		((SequenceState)currentState).pause ();
	}
	
	public  void playState ()
	{
		((SequenceState)currentState).play ();
	}

	public void reset ()
	{
		// Minus one means not started, so the next nextState call moves to index 0.
		_statePos = -1;
		currentState = null;
	}
	
	public  void addState (SequenceState _state)
	{
		states.Add (_state);
		_state.myManager = this;
		_state.onStateAdded ();
	}
	
	public  void start ()
	{
		reset ();
		nextState ();
	}

	/// <summary>
	/// Exits the current step, then resets and enters the next one. Past the last step it fires
	/// onSequenceEnd and leaves currentState on the exited last step.
	/// </summary>
	public  void nextState ()
	{
		if (currentState != null) {
			currentState._onStateExit ();
		}
		
		if (++_statePos < states.Count) {

			currentState = states [_statePos];
			currentState.resetState ();
			currentState._onStateEnter ();
		} else {

			//SEQUENCE END, TIME TO CALLBACK
			if (onSequenceEnd != null) {
				onSequenceEnd ();
			}

		}
	}
}
