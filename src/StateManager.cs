/*
 * Keeps states by name and switches between them: the old state is exited, then the new one is
 * reset and entered.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateManager
{
	protected  State currentState;
	
	private Dictionary <string,State> registeredStates;
	
	/// <summary>
	/// These are static, so the current and previous names are shared by all StateManager
	/// instances.
	/// </summary>
	public static  string currentStateName;
	public static  string previousStateName = null;
	
	public StateManager ()
	{
		registeredStates = new Dictionary<string, State> ();
	}
	
	public  void update ()
	{
		if (currentState != null) {
			currentState.update ();
		}
	}
	
	public  void addState (State _state, string _stateName)
	{
		registeredStates [_stateName] = _state;
		_state.myManager = this;
		_state.onStateAdded ();
	}
	
	virtual public void changeToState (string _stateName)
	{
		// An unknown name is logged and ignored, leaving the current state and the recorded names
		// unchanged.
		if (!registeredStates.ContainsKey (_stateName)) {
			EvilLogger.log ("StateManager: state not found: [" + _stateName + "]", LogMode.error);
			return;
		}
		
		previousStateName = currentStateName;
		currentStateName = _stateName;
		
		if (currentState != null) {
			currentState._onStateExit ();
		}
		
		currentState = registeredStates [_stateName];
		currentState.resetState (); 
		currentState._onStateEnter ();
	}
}
