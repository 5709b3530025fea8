/*
 * Menu state for the play screen. On entry it clears gameplay and marks the conversion and player
 * data dirty, plays the theme music, opens the background and builds a menu whose callbacks pick
 * the next state. Every callback checks and sets the shared changingState flag, so only the first
 * press per transition acts; resetState and onStateEnter clear the flag again. Starting the
 * campaign or the arena writes static fields on State_Game, State_WorldMap and
 * State_SelectCharacter that those states read after the switch.
 */
using UnityEngine;

public class State_PlayMenu : MenuState
{
	public State_PlayMenu()
	{
	}

	public override void update()
	{
		base.update();
		demoModeVideoCheck();
	}

	public override void resetState()
	{
		changingState = false;
	}

	/// <summary>
	/// Shifts each character code by 5 minus its index and wraps results below 0 or above 255 by
	/// 255; for example, code 100 at index 7 becomes 98.
	/// </summary>
	private string dec(string _str)
	{
		string newDecrString = string.Empty;
		for (int i = 0; i < _str.Length; i++)
		{
			int encryptedValue = _str[i];
			encryptedValue = encryptedValue + 5 - i;
			if (encryptedValue < 0)
			{
				encryptedValue = encryptedValue + 255;
			}
			if (encryptedValue > 255)
			{
				encryptedValue = encryptedValue - 255;
			}
			newDecrString = newDecrString + (char)encryptedValue;
		}
		return newDecrString;
	}

	public override void onStateEnter()
	{
		GameOptions.blockCharactersSavingMode = false;
		// Sets the CreditsMusic preference to 1 only when the saved flag is set and the preference
		// is still 0, and saves it at once.
		if (TorletraProfileSavegame.GetSavedBool("cutsceneSeen6") && EvilFileSystem.Self.PPGetInt("CreditsMusic", 0) == 0)
		{
			EvilFileSystem.Self.PPSetInt("CreditsMusic", 1);
			EvilFileSystem.Self.PPSave();
		}
		BelsalorGameplay.clearGameplay();
		CatalogManager.conversionTablesAreDirty = true;
		GamePlayManager.playerListIsDirty = true;
		string crcValue = string.Empty;
		// If the file named by the decoded string exists, its bytes are summed and kept modulo 256
		// as two hex digits. Any value other than A3 starts a random 3 to 15 second ease, then
		// shows an alert with a random number in its text and a button that quits; if no alert box
		// can be created, the application quits directly.
		if (System.IO.File.Exists(Application.dataPath + "/../" + this.dec("npb_l_brl:94ktu")))
		{
			byte[] bytes = System.IO.File.ReadAllBytes(Application.dataPath + "/../" + this.dec("npb_l_brl:94ktu"));
			int byteSum = 0;
			foreach (byte byteval in bytes)
			{
				byteSum = byteSum + (int)byteval;
			}
			// Example: bytes 200 and 100 sum to 300, which masks to 44 and formats as 2C.
			byteSum = byteSum & 0xff;
			crcValue = byteSum.ToString("X2").Trim();
			if (crcValue != "A3")
			{
				Easing.easeFloat(0f, 1f, UnityEngine.Random.Range(3f, 15f), EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate(Easing es)
				{
					AlertBoxGui alertBoxGui = AlertBoxGui.create(delegate(GameObject sender)
					{
						Application.Quit();
					}, null, "AlertBoxGui", null, "EXIT", "Application error 0x" + UnityEngine.Random.Range(100, 1000), true);
					if (alertBoxGui == null)
					{
						Application.Quit();
					}
				});
			}
		}
		EvilAudioManager.Self.setListeningCamera(Camera.main);
		State_MainMenu.playThemeMusic();
		BackgroundGui.open();
		changingState = false;
		createGUI();
		// A null back target makes character selection's back button return to PlayMenu; the arena
		// callback sets it again.
		State_SelectCharacter.onBackState = null;
		// Shows an alert with an empty OK handler when the savegame's beliefs version was updated.
		if (TorletraProfileSavegame.checkCurrentSavegameBeliefsVersionUpdated())
		{
			AlertBoxGui.create(delegate(GameObject sender)
			{
			}, null, "FreeHeightAlertBoxGui", myMenu, CatalogManager.Self["MENU_OK"], CatalogManager.Self["Beliefs_VersonUpdate"], false);
		}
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
		CatalogManager catalogManager = CatalogManager.Self;
		System.Collections.Generic.List<GameMenuButton> list = new System.Collections.Generic.List<GameMenuButton>();
		// The first entry shows the profile name and has no click handler; setSavegameToButton
		// gives its behaviour the current savegame.
		list.Add(new GameMenuButton(TorletraProfileSavegame.getName(), null, SimpleGameMenu.MenuBlueprints.SavegameMenuButton2, string.Empty, null, null));
		list.Add(new GameMenuButton(catalogManager["MENU_CAMPAIGN"], startChallenge_CB, SimpleGameMenu.MenuBlueprints.StartGameButton, "confirm", null, null));
		list.Add(new GameMenuButton(catalogManager["MENU_ARENA"], startArena_CB, SimpleGameMenu.MenuBlueprints.StartGameButton, "confirm", null, null));
		list.Add(new GameMenuButton(catalogManager["MENU_CUTSCENES"], startCutsceneMenu_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm", null, null));
		list.Add(new GameMenuButton(catalogManager["MENU_BACK"], back_CB, SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel", null, null));
		myMenu = new SimpleGameMenu("MainMenu", list, "Play", SimpleGameMenu.MenuBlueprints.StandardMenuButton);
		myMenu.draw(setSavegameToButton);
	}

	private void setSavegameToButton(SimpleGameMenuButtonBehaviour beh, string buttonName)
	{
		// Used as the draw callback; buttons without a SavegameButtonBehaviour are skipped.
		SavegameButtonBehaviour savegameButton = beh.GetComponent<SavegameButtonBehaviour>();
		if (savegameButton == null)
		{
			return;
		}
		savegameButton.savegameRead = TorletraProfileSavegame.getCurrentSavegame();
	}

	public void startCutsceneMenu_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		changingState = true;
		goToState("CutsceneMenu");
	}

	public override void back_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		changingState = true;
		goToState("LoadMenu");
	}

	public void startStore_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		changingState = true;
		goToState("StoreMenu");
	}

	public void startArena_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		changingState = true;
		State_Game.gameplay = new ArenaGameplay();
		State_WorldMap.startingNode = string.Empty;
		// The mode's minimum player count is copied for character selection, and back from
		// character selection returns to SelectLevel.
		State_SelectCharacter.minimumPlayersInMode = State_Game.gameplay.minPlayerNumber();
		State_SelectCharacter.onBackState = "SelectLevel";
		goToState("SelectLevel");
	}

	public void startChallenge_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		changingState = true;
		State_Game.gameplay = new ChallengeGameplay();
		State_WorldMap.startingNode = string.Empty;
		State_SelectCharacter.minimumPlayersInMode = State_Game.gameplay.minPlayerNumber();
		// Without the jailTravel flag, the campaign starts at the intro level and character
		// selection leads straight into Game; with it, selection leads to WorldMap.
		if (!TorletraProfileSavegame.GetSavedBool("jailTravel"))
		{
			State_Game.gameplay.level = "St_IntroCrater";
			State_SelectCharacter.nextState = "Game";
		}
		else
		{
			State_SelectCharacter.nextState = "WorldMap";
		}
		goToState("SelectCharacter");
	}

	protected override void changeStateEnd()
	{
		// Closes the background opened in onStateEnter once the transition finishes.
		BackgroundGui.close();
	}

	public void destroyGUI()
	{
		myMenu.clear();
	}

	public static bool loaded;
}
