/*
 * Menu state whose hooks are empty; its only action closes the background when a transition ends.
 */
using UnityEngine;

public class State_Scores : MenuState
{
	public State_Scores()
	{
	}

	public override void update()
	{
	}

	public override void resetState()
	{
	}

	public override void onStateEnter()
	{
	}

	public override void onStateExit()
	{
	}

	public override void onStateAdded()
	{
	}

	protected override void changeStateEnd()
	{
		BackgroundGui.close();
	}
}
