/*
 * A menu titled "Challenge complete" with a single back button to MainMenu. onStateEnter resets
 * changingState, opens the background and builds the menu. onStateExit clears the menu, and
 * changeStateEnd closes the background.
 */
using System.Collections.Generic;
using UnityEngine;

public class State_ChallengeComplete : MenuState
{
	private ControlsMenuGui controlsGui;

	public static bool loaded = false;

	public override void update()
	{
	}

	public override void resetState()
	{
		changingState = false;
	}

	public override void onStateEnter()
	{
		EvilAudioManager.Self.setListeningCamera(Camera.main);
		changingState = false;
		BackgroundGui.open();
		createGUI();
	}

	public override void onStateExit()
	{
		destroyGUI();
	}

	public override void onStateAdded()
	{
	}

	public void createGUI()
	{
		CatalogManager @default = CatalogManager.Self;
		List<GameMenuButton> list = new List<GameMenuButton>();
		list.Add(new GameMenuButton(@default["MENU_BACK"], back_CB, SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel"));
		myMenu = new SimpleGameMenu("Challenge complete", list, string.Empty, SimpleGameMenu.MenuBlueprints.StandardMenuButton);
		myMenu.draw();
	}

	public override void back_CB(GameObject sender)
	{
		// changingState makes the transition happen only once, however often back is pressed
		// before the state changes.
		if (!changingState)
		{
			changingState = true;
			goToState("MainMenu");
		}
	}

	protected override void changeStateEnd()
	{
		if (controlsGui != null)
		{
			controlsGui.destroy();
		}
		BackgroundGui.close();
	}

	public void destroyGUI()
	{
		if (controlsGui != null)
		{
			controlsGui.destroy();
		}
		myMenu.clear();
	}
}
