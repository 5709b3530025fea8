/*
 * Base state with overridable hooks. Managers call _onStateEnter and _onStateExit, which set
 * running before calling the onStateEnter and onStateExit hooks that subclasses override.
 */
using UnityEngine;

public class State
{
	public  StateManager myManager;
	public  bool running;
	
	public State ()
	{}
	
	public  void initState ()
	{
		resetState ();
	}
	
	virtual public void update ()
	{}
	
	virtual public void resetState ()
	{}
	
	public  void _onStateEnter ()
	{
		running = true;
		onStateEnter ();
	}
	
	public  void _onStateExit ()
	{
		running = false;
		onStateExit ();
	}
	
	virtual public void onStateEnter ()
	{}
	
	virtual public void onStateExit ()
	{}
	
	virtual public void onStateAdded ()
	{}
	
	virtual public void goToState (string stateName)
	{
		myManager.changeToState (stateName);
	}
}
