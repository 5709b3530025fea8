/*
 * Lets a state be built from callbacks instead of a subclass. Each setter stores one delegate and
 * returns the same instance. Each overridden State hook calls its delegate with the state itself,
 * or does nothing if none was set.
 */
using UnityEngine;

/// <summary>
/// Forwards each State hook to a callback set through the chained setters. The callbacks are
/// held per instance, so each CBGenericState runs its own.
/// </summary>
public class CBGenericState : State
{
	/// <summary>
	/// Callbacks get the state as an argument, so one delegate can be shared by several states and
	/// still tell which one fired.
	/// </summary>
	public delegate void CBGenericStateCallback(State myself);
//---ATTRIBUTI---//   
	protected CBGenericState.CBGenericStateCallback _CBOnEnter;
	protected CBGenericState.CBGenericStateCallback _CBOnExit;
	protected CBGenericState.CBGenericStateCallback _CBOnUpdate;
	protected CBGenericState.CBGenericStateCallback _CBOnAdd;
	protected CBGenericState.CBGenericStateCallback _CBReset;

//---COSTRUTTORE---//
	public CBGenericState ()
	{
	}
 	
 	/// <summary>
 	/// Each setter replaces the stored callback rather than adding to it; returning this allows
 	/// chains such as new CBGenericState().setOnEnter(a).setOnExit(b).
 	/// </summary>
 	public CBGenericState setOnEnter(CBGenericState.CBGenericStateCallback _cbonEnter)
 	{
 		_CBOnEnter = _cbonEnter;
 		return this;
 	}
 	
 	public CBGenericState setOnExit(CBGenericState.CBGenericStateCallback _cbonExit)
 	{
 		_CBOnExit = _cbonExit;
 		return this;
 	}
 	
 	public CBGenericState setOnUpdate(CBGenericState.CBGenericStateCallback _cbonUpdate)
 	{
 		_CBOnUpdate = _cbonUpdate;
 		return this;
 	}
 	
 	public CBGenericState setOnAdd(CBGenericState.CBGenericStateCallback _cbonAdd)
 	{
 		_CBOnAdd = _cbonAdd;
 		return this;
 	}
 	
 	public CBGenericState setOnReset(CBGenericState.CBGenericStateCallback _cbonReset)
 	{
 		_CBReset = _cbonReset;
 		return this;
 	}
 	
//---METODI---//
 	override public void update()
 	{
 		if (_CBOnUpdate != null) _CBOnUpdate(this);
 	}
 	
 	override public void resetState()
 	{
 		if (_CBReset != null) _CBReset(this);
 	}
 	
 	override public void onStateEnter()
 	{
 		if (_CBOnEnter != null) _CBOnEnter(this);
 	}
 	
 	override public void onStateExit()
 	{
 		if (_CBOnExit != null) _CBOnExit(this);
 	}
 	
 	override public void onStateAdded()
 	{
 		if (_CBOnAdd != null) _CBOnAdd(this);
 	}
}
