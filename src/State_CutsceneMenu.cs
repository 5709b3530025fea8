/*
 * Cutscene gallery with six entries. Each entry plays its video only if the profile has the
 * matching cutsceneSeen flag; otherwise it shows a locked label bound to doNothing. Picking an
 * unlocked entry clears the menu, plays the video, and when the video ends calls onStateEnter
 * again. That call restarts the theme music, clears changingState and rebuilds the menu. Back goes
 * to PlayMenu.
 */
using System.Collections.Generic;

public class State_CutsceneMenu : MenuState
{
	public static bool loaded = false;

	/// <summary>
	/// Row index is the 0-based cutscene number. Column 0 is the video name passed to the player,
	/// and column 1 is the catalog key whose text is passed with it.
	/// </summary>
	private readonly string[,] cutsceneStrings = new string[6, 2]
	{
		{ "Cutscene1", "CUTSCENE1" },
		{ "Cutscene2", "CUTSCENE2" },
		{ "Cutscene3", "CUTSCENE3" },
		{ "Cutscene4", "CUTSCENE4" },
		{ "Cutscene5", "CUTSCENE5" },
		{ "Cutscene6", "CUTSCENE6" }
	};

	public override void update()
	{
		base.update();
		demoModeVideoCheck();
	}

	public override void resetState()
	{
		changingState = false;
	}

	public override void onStateEnter()
	{
		EvilAudioManager.Self.setListeningCamera(UnityEngine.Camera.main);
		State_MainMenu.playThemeMusic();
		BackgroundGui.open();
		changingState = false;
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
		// The same check repeats for flags 1 through 6, so button order always matches cutscene
		// order, whether an entry is locked or not.
		if (TorletraProfileSavegame.GetSavedBool("cutsceneSeen1"))
		{
			list.Add(new GameMenuButton(@default["CUTSCENE1_NAME"], playCutscene1, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		else
		{
			// Locked entries stay selectable but do nothing, which keeps the layout fixed at seven
			// buttons.
			list.Add(new GameMenuButton(@default["CUTSCENE_LOCKED"], doNothing, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		if (TorletraProfileSavegame.GetSavedBool("cutsceneSeen2"))
		{
			list.Add(new GameMenuButton(@default["CUTSCENE2_NAME"], playCutscene2, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		else
		{
			list.Add(new GameMenuButton(@default["CUTSCENE_LOCKED"], doNothing, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		if (TorletraProfileSavegame.GetSavedBool("cutsceneSeen3"))
		{
			list.Add(new GameMenuButton(@default["CUTSCENE3_NAME"], playCutscene3, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		else
		{
			list.Add(new GameMenuButton(@default["CUTSCENE_LOCKED"], doNothing, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		if (TorletraProfileSavegame.GetSavedBool("cutsceneSeen4"))
		{
			list.Add(new GameMenuButton(@default["CUTSCENE4_NAME"], playCutscene4, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		else
		{
			list.Add(new GameMenuButton(@default["CUTSCENE_LOCKED"], doNothing, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		if (TorletraProfileSavegame.GetSavedBool("cutsceneSeen5"))
		{
			list.Add(new GameMenuButton(@default["CUTSCENE5_NAME"], playCutscene5, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		else
		{
			list.Add(new GameMenuButton(@default["CUTSCENE_LOCKED"], doNothing, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		if (TorletraProfileSavegame.GetSavedBool("cutsceneSeen6"))
		{
			list.Add(new GameMenuButton(@default["CUTSCENE6_NAME"], playCutscene6, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		else
		{
			list.Add(new GameMenuButton(@default["CUTSCENE_LOCKED"], doNothing, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		list.Add(new GameMenuButton(@default["MENU_BACK"], back_CB, SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel"));
		// Unlike the other menus in these states, this one passes "Cutscenes" as its third
		// argument.
		myMenu = new SimpleGameMenu("MainMenu", list, "Cutscenes", SimpleGameMenu.MenuBlueprints.StandardMenuButton);
		myMenu.draw();
	}

	public override void back_CB(UnityEngine.GameObject sender)
	{
		if (!changingState)
		{
			changingState = true;
			goToState("PlayMenu");
		}
	}

	public void doNothing(UnityEngine.GameObject sender)
	{
	}

	/// <summary>
	/// changingState blocks a second selection while a video is playing. onStateExit clears the
	/// menu before playback, and the end callback's onStateEnter resets changingState and rebuilds
	/// the menu. For example, playCutscene(2) plays "Cutscene3" with the "CUTSCENE3" text.
	/// </summary>
	public void playCutscene(int cutsceneNumber)
	{
		if (!changingState)
		{
			changingState = true;
			onStateExit();
			TorletraVideoPlayer.Self.playVideo(cutsceneStrings[cutsceneNumber, 0], CatalogManager.Self[cutsceneStrings[cutsceneNumber, 1]], delegate
			{
				onStateEnter();
			}, 1.2f);
		}
	}

	/// <summary>
	/// Converts the 1-based button number to the 0-based table row.
	/// </summary>
	public void playCutscene1(UnityEngine.GameObject sender)
	{
		playCutscene(0);
	}

	public void playCutscene2(UnityEngine.GameObject sender)
	{
		playCutscene(1);
	}

	public void playCutscene3(UnityEngine.GameObject sender)
	{
		playCutscene(2);
	}

	public void playCutscene4(UnityEngine.GameObject sender)
	{
		playCutscene(3);
	}

	public void playCutscene5(UnityEngine.GameObject sender)
	{
		playCutscene(4);
	}

	public void playCutscene6(UnityEngine.GameObject sender)
	{
		playCutscene(5);
	}

	protected override void changeStateEnd()
	{
		// The background is closed only when leaving the state, not around each video, because
		// playCutscene calls onStateExit and onStateEnter directly instead of changing state.
		BackgroundGui.close();
	}

	public void destroyGUI()
	{
		myMenu.clear();
	}
}
