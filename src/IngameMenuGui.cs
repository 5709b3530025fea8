/*
 * Runs an in-game pause menu as one Unity component that switches between button pages: top-level
 * options, audio, gameplay, paged cheats and video. To switch, it destroys the current
 * SimpleGameMenu and builds the next one. create instantiates the prefab once, stores the exit,
 * resume and travel callbacks and opens the options page; Awake and OnDestroy keep a static
 * reference, so while the menu exists create returns it. The changingState flag is shared by
 * nearly every handler: page switches and confirmation dialogs set it, page builders and dialog
 * callbacks clear it, and while it is set Update ignores cancel input and most buttons do nothing.
 * Each page builder reassigns back_CB, so Cancel resumes play from the top page and returns to it
 * from a sub page.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class IngameMenuGui : MonoBehaviour
{
	/// <summary>
	/// Parameterless form, so Update can run the current back action without a sender object.
	/// </summary>
	private delegate void BackCallback();

	public delegate void OnClose();

	/// <summary>
	/// When null, Update accepts Cancel or Open Menu from the system player and from every playing
	/// player; when set, only this player's input is read. It is also handed to every menu and
	/// dialog created here.
	/// </summary>
	private GamePlayManager.PlayerEntity ownerPlayerEntity;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; while non-null, create returns it instead of
	/// instantiating a second menu.
	/// </summary>
	protected static IngameMenuGui _self;

	/// <summary>
	/// Non-null only while the controls screen is open; destroyGUI tears it down, and the close
	/// callback given to ControlsMenuGuiRewired.create nulls it.
	/// </summary>
	private ControlsMenuGuiRewired controlsGui;

	/// <summary>
	/// When true, the options page omits the cheats and travel buttons.
	/// </summary>
	private bool isMapMenu;

	/// <summary>
	/// The page currently shown; each builder replaces it, and destroyGUI clears it before the next
	/// page is built.
	/// </summary>
	public SimpleGameMenu menu;

	private Resolution[] resolutions;

	/// <summary>
	/// Index into resolutions of the pending choice. -1 means the live screen size was not matched,
	/// so resolutionString and apply_CB fall back to the current screen values.
	/// </summary>
	private int currentResolution = -1;

	private string[] qualities;

	/// <summary>
	/// Index into qualities; filled by createCheatsGUI and createVideoGUI before any quality label
	/// is built.
	/// </summary>
	private int currentQuality = -1;

	/// <summary>
	/// Pending screen-mode choice; it reaches the screen only through apply_CB.
	/// </summary>
	private bool fullScreen;

	private OnClose onExit;

	private OnClose onResume;

	/// <summary>
	/// create sets this to onExit when no travel callback is given, so confirming travel then
	/// behaves like confirming quit.
	/// </summary>
	private OnClose onTravel;

	/// <summary>
	/// Guards against overlapping transitions. It is set by page switches, confirmation dialogs and
	/// the controls screen. It is cleared by the page builders, by dialog callbacks or by the
	/// controls close callback. It is not cleared on resume, travel or quit, because the object is
	/// destroyed then.
	/// </summary>
	private bool changingState;

	public static IngameMenuGui Self => _self;

	/// <summary>
	/// Action run by Update on Cancel or Open Menu: resume_CB2 on the options page,
	/// backToTier1Menu_CB2 on every sub page.
	/// </summary>
	private IngameMenuGui.BackCallback back_CB;

	private void Awake()
	{
        _self = this;
	}

	/// <summary>
	/// Builds the top-level page and clears changingState, which the switching handler set before
	/// calling this.
	/// </summary>
	public void createOptionsGUI()
	{
		changingState = false;

		CatalogManager catalogManager = CatalogManager.Self;
		List<GameMenuButton> menuButtons = new List<GameMenuButton>();

		menuButtons.Add(new GameMenuButton(catalogManager["MENU_RESUME"], resume_CB, SimpleGameMenu.MenuBlueprints.ResumeMenuButton, "confirm"));
		// num counts blank filler buttons. It drops by one for the video button and by one for the
		// travel button, which keeps the page at six entries when cheats are hidden. Example: no
		// video and no travel gives Resume, Audio, Gameplay, two blanks, Quit; both present gives
		// Resume, Video, Audio, Gameplay, Travel, Quit. The cheats button is not offset, so it
		// makes a seventh entry.
		int num = 2; // indentation on system with missing elements
		// The video button appears only when no CameraController singleton exists.
		if (!CameraController.singletonExists)
		{
			num--;
			menuButtons.Add(new GameMenuButton(catalogManager["MENU_VIDEO"], video_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		// Cheats need the cheatsMenu option, and they stay hidden on the map menu.
		bool flag = GameOptions.Self.cheatsMenu && !isMapMenu;
		menuButtons.Add(new GameMenuButton(catalogManager["MENU_AUDIO"], audio_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		menuButtons.Add(new GameMenuButton(catalogManager["MENU_GAMEPLAY"], gameplay_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		if (flag)
		{
			menuButtons.Add(new GameMenuButton(catalogManager["MENU_CHEATS"], cheats_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		// Travel needs three things: no arena running, a non-map menu, and the saved "jailTravel"
		// flag.
		if (ArenaGameplay.Self == null && !isMapMenu && TorletraProfileSavegame.GetSavedBool("jailTravel"))
		{
			num--;
			// In this mode Travel is drawn with the grey blueprint and a null callback, so it does
			// nothing when pressed.
			if (GameOptions.blockCharactersSavingMode)
			{
				menuButtons.Add(new GameMenuButton(catalogManager["MENU_TRAVEL"], null, SimpleGameMenu.MenuBlueprints.GreyTravelMenuButton, "cancel"));
			}
			else
			{
				menuButtons.Add(new GameMenuButton(catalogManager["MENU_TRAVEL"], travel_CB, SimpleGameMenu.MenuBlueprints.TravelMenuButton, "cancel"));
			}
		}
		// Fills the gap so Quit keeps its position, as traced above.
		for (int i = 0; i < num; i++)
		{
			menuButtons.Add(new GameMenuButton(string.Empty, null, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		menuButtons.Add(new GameMenuButton(catalogManager["MENU_QUIT"], quit_CB, SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel"));

		// From the top page, Cancel resumes play rather than going back.
		back_CB = resume_CB2;
		// With cheats visible, the page uses the "MainMenu" layout with the "Cutscenes" argument;
		// otherwise it uses "InGameMenu" with an empty one.
		if (flag)
		{
			menu = SimpleGameMenu.createSimpleMenu("MainMenu", menuButtons, ownerPlayerEntity, "Cutscenes");
		}
		else
		{
			menu = SimpleGameMenu.createSimpleMenu("InGameMenu", menuButtons, ownerPlayerEntity, string.Empty);
		}
	}

	/// <summary>
	/// Builds the audio page. Each volume row shows a number and has up and down handlers; the two
	/// mute rows are toggles. Back returns to the options page.
	/// </summary>
	public void createAudioGUI()
	{
		changingState = false;

		CatalogManager catalogManager = CatalogManager.Self;
		List<GameMenuButton> menuButtons = new List<GameMenuButton>();

		// Label shows the volume rounded to two digits and scaled by 100; for example, 0.75 shows
		// as 75. The same formula is rebuilt in masterUp_CB and masterDown_CB after each step.
		menuButtons.Add(new GameMenuButton(catalogManager["MENU_MASTER_VOLUME"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.masterAudioVolume, 2) * 100.0f, null, SimpleGameMenu.MenuBlueprints.StandardMenuButtonOperators, "confirm", masterUp_CB, masterDown_CB));
		menuButtons.Add(new GameMenuButton(catalogManager["MENU_MUSIC"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.getLinearMusicMaxVolume(), 2) * 100.0f, null, SimpleGameMenu.MenuBlueprints.StandardMenuButtonOperators, "confirm", musicUp_CB, musicDown_CB));
		// The first SFX group's level is shown on behalf of all groups, since sfxUp_CB and
		// sfxDown_CB set every group from this value.
		menuButtons.Add(new GameMenuButton(catalogManager["MENU_EFFECTS"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.SFXS[0].GetLinearGroupMaxVolume(), 2) * 100.0f, null, SimpleGameMenu.MenuBlueprints.StandardMenuButtonOperators, "confirm", sfxUp_CB, sfxDown_CB));
        // The word shows the mute state: "ON" when music is muted, "OFF" when it plays.
        string text = ((!EvilAudioManager.Self.mutedMusic) ? "OFF" : "ON");
        menuButtons.Add(new GameMenuButton(catalogManager["MENU_MUTE_MUSIC"] + " " + text, toggleMuteMusic_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		string text2 = ((!EvilAudioManager.Self.mutedAllSfx) ? "OFF" : "ON");
		menuButtons.Add(new GameMenuButton(catalogManager["MENU_MUTE_SFX"] + " " + text2, toggleMuteSfx_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		menuButtons.Add(new GameMenuButton(catalogManager["MENU_BACK"], backToTier1Menu_CB, SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel"));
        
		back_CB = backToTier1Menu_CB2;
		menu = SimpleGameMenu.createSimpleMenu("MainMenu", menuButtons, ownerPlayerEntity, string.Empty);
	}

	/// <summary>
	/// Builds the gameplay page. Its rows depend on whether a CameraController singleton exists:
	/// zoom and minimap rows with one, a difficulty row without. num pads the page to six entries
	/// either way, e.g. Controls, Zoom, Minimap, Vibration, one blank, Back; or Controls,
	/// Difficulty, Vibration, two blanks, Back.
	/// </summary>
	public void createGameplayGUI()
	{
		changingState = false;

		CatalogManager catalogManager = CatalogManager.Self;
		List<GameMenuButton> menuButtons = new List<GameMenuButton>();

		int num = 2;
		menuButtons.Add(new GameMenuButton(catalogManager["MENU_CONTROLS"], startControls_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		if (CameraController.singletonExists)
		{
            // Zoom can be changed only in single player and while no dialog pause is active.
            // Otherwise the row reads Auto and has no up or down handlers.
            if (BelsalorGameplay.Self.isSingleplayer && !GamePlayManager.dialogPauseActive)
            {
                // zoomLevel is shown plus one, so level 0 reads as 1.
                menuButtons.Add(new GameMenuButton(catalogManager["MENU_ZOOM_LEVEL"] + "\n" + (CameraController.Self.zoomLevel + 1), null, SimpleGameMenu.MenuBlueprints.StandardMenuButtonOperators, "confirm", zoomUp_CB, zoomDown_CB));
            }
            else
            {
                menuButtons.Add(new GameMenuButton(catalogManager["MENU_ZOOM_LEVEL"] + "\n" + catalogManager["MENU_AUTO"], null, SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm"));
            }

            menuButtons.Add(new GameMenuButton(catalogManager["MENU_MINIMAP"] + "\n" + TorletraProfileSavegame.getMinimapOpacity100().ToString(), null, SimpleGameMenu.MenuBlueprints.StandardMenuButtonOperators, "confirm", minimapOpacityUp_CB, minimapOpacityDown_CB));

            num--;
		}
		else
		{
			// The difficulty row appears only without a CameraController singleton. Its handlers
			// ask for confirmation before the first change.
			menuButtons.Add(new GameMenuButton(catalogManager["MENU_DIFFICULTY"] + "\n" + GameDifficulty.getCurrentDifficultyName(), null, SimpleGameMenu.MenuBlueprints.StandardMenuButtonOperators, "confirm", difficultyUp_CB, difficultyDown_CB));
		}
        
        menuButtons.Add(new GameMenuButton(catalogManager["MENU_VIBRATION"] + "\n" + getVibrationName(), null, SimpleGameMenu.MenuBlueprints.StandardMenuButtonOperators, "confirm", vibrationUp_CB, vibrationDown_CB));

		for (int i = 0; i < num; i++)
		{
			menuButtons.Add(new GameMenuButton(string.Empty, null, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		}
		menuButtons.Add(new GameMenuButton(catalogManager["MENU_BACK"], backToTier1Menu_CB, SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel"));

		back_CB = backToTier1Menu_CB2;
		menu = SimpleGameMenu.createSimpleMenu("MainMenu", menuButtons, ownerPlayerEntity, string.Empty);
    }

	/// <summary>
	/// Builds one of four cheat pages by index. Pages 0 to 2 end with Next, which moves to the
	/// following page; page 3 ends with Back. Any other index yields a page with no buttons.
	/// </summary>
	public void createCheatsGUI(int page)
	{
		changingState = false;

		CatalogManager catalogManager = CatalogManager.Self;
		List<GameMenuButton> menuButtons = new List<GameMenuButton>();

		// Loaded on every page because page 3's quality button reads them through qualityString.
		qualities = QualitySettings.names;
		currentQuality = QualitySettings.GetQualityLevel();

		if (page == 0)
		{
			// Top line is the flag's current value as text, e.g. "True"; godMode_CB rebuilds it
			// after toggling.
			menuButtons.Add(new GameMenuButton(ConsoleGenericCommands.godmode.ToString() + "\n" + catalogManager["GOD_MODE"], godMode_CB, SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(ConsoleGenericCommands.killfield.ToString() + "\n" + catalogManager["KILL_FIELD"], killField_CB, SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(DoorBehaviour.openOnTriggerCheat.ToString() + "\n" + catalogManager["OPEN_DOORS"], openDoors_CB, SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(catalogManager["SPAWN_EQUIP"], spawnEquip_CB, SimpleGameMenu.MenuBlueprints.StandardMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(catalogManager["REOURCES_AND_EXP"], resourcesAndExp_CB, SimpleGameMenu.MenuBlueprints.StandardMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(catalogManager["MENU_NEXT"], cheatsNext_CB, SimpleGameMenu.MenuBlueprints.TravelMenuButton, "confirm"));
		}
		if (page == 1)
		{
			menuButtons.Add(new GameMenuButton(catalogManager["UNLOCK_MAP"], unlockMap_CB, SimpleGameMenu.MenuBlueprints.StandardMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(catalogManager["UNLOCK_VILLAGE"], unlockVillage_CB, SimpleGameMenu.MenuBlueprints.StandardMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(catalogManager["LOCK_VILLAGE"], lockVillage_CB, SimpleGameMenu.MenuBlueprints.StandardMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(catalogManager["SKIP_INTRO"], skipIntro_CB, SimpleGameMenu.MenuBlueprints.StandardMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(catalogManager["UNLOCK_MAGES"], unlockMages_CB, SimpleGameMenu.MenuBlueprints.StandardMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(catalogManager["MENU_NEXT"], cheatsNext_CB, SimpleGameMenu.MenuBlueprints.TravelMenuButton, "confirm"));
		}
		if (page == 2)
		{
			menuButtons.Add(new GameMenuButton(catalogManager["UNLOCK_CHARACTERS"], unlockCharacters_CB, SimpleGameMenu.MenuBlueprints.StandardMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(catalogManager["MENU_NEXT"], cheatsNext_CB, SimpleGameMenu.MenuBlueprints.TravelMenuButton, "confirm"));
		}
		if (page == 3)
		{
			// Page 3 mixes two video settings: vsync, and quality, which quality_CB applies at
			// once.
			menuButtons.Add(new GameMenuButton(catalogManager["VSYNC"] + "\n" + getVsyncState(), toggleVsync_CB, SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(qualityString() + "\n" + catalogManager["MENU_QUALITY"], quality_CB, SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm"));
			menuButtons.Add(new GameMenuButton(catalogManager["MENU_BACK"], backToTier1Menu_CB, SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel"));
		}
		back_CB = backToTier1Menu_CB2;
		menu = SimpleGameMenu.createSimpleMenu("MainMenu", menuButtons, ownerPlayerEntity, string.Empty);
    }

	/// <summary>
	/// Builds the video page. It snapshots the screen state into the pending fields, which the
	/// resolution and screen-mode buttons change; those two settings reach the screen only through
	/// Apply. The quality button applies at once.
	/// </summary>
	public void createVideoGUI()
	{
		changingState = false;

		fullScreen = Screen.fullScreen;
		resolutions = Screen.resolutions;

		// Picks the first entry whose width and height match the current screen; refresh rate is
		// not compared. If none matches, currentResolution keeps its previous value.
		for (int i = 0; i < resolutions.Length; i++)
		{
			if (Screen.width == resolutions[i].width && Screen.height == resolutions[i].height)
			{
				currentResolution = i;
				break;
			}
		}

		qualities = QualitySettings.names;
		currentQuality = QualitySettings.GetQualityLevel();

		CatalogManager catalogManager = CatalogManager.Self;
		List<GameMenuButton> menuButtons = new List<GameMenuButton>();

		menuButtons.Add(new GameMenuButton(qualityString() + "\n" + catalogManager["MENU_QUALITY"], quality_CB, SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm"));
		menuButtons.Add(new GameMenuButton(resolutionString() + "\n" + catalogManager["MENU_RESOLUTION"], resolution_CB, SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm"));
		menuButtons.Add(new GameMenuButton(fullscreenString() + "\n" + catalogManager["MENU_SCREEN_MODE"], fullscreen_CB, SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm"));
		// Blank spacer that separates Apply and Back from the settings rows.
		menuButtons.Add(new GameMenuButton(string.Empty, null, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		menuButtons.Add(new GameMenuButton(catalogManager["MENU_APPLY"], apply_CB, SimpleGameMenu.MenuBlueprints.ResumeMenuButton, "confirm"));
		menuButtons.Add(new GameMenuButton(catalogManager["MENU_BACK"], backToTier1Menu_CB, SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel"));

		back_CB = backToTier1Menu_CB2;
		menu = SimpleGameMenu.createSimpleMenu("MainMenu", menuButtons, ownerPlayerEntity, string.Empty);
	}

	/// <summary>
	/// Tears down the current page, and the controls screen if it is open; callers build the next
	/// page or close right after.
	/// </summary>
	public void destroyGUI()
	{
		if (controlsGui != null)
		{
			controlsGui.destroy();
		}
		menu.clear();
	}

	/// <summary>
	/// Returns the existing instance when there is one, without replaying the sound or changing its
	/// callbacks. Otherwise it instantiates the prefab from Resources and fills its fields.
	/// </summary>
	public static IngameMenuGui create(OnClose onExit, OnClose onResume, bool _isMapMenu, GamePlayManager.PlayerEntity ownerPlayerEntity = null, OnClose onTravel = null)
	{
		if (_self != null)
		{
			return _self;
		}
		EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GuiPrefabs/IngameMenuGui"));
		IngameMenuGui component = gameObject.GetComponent<IngameMenuGui>();
		// These fields must be set before createOptionsGUI, which reads isMapMenu and
		// ownerPlayerEntity.
		component.isMapMenu = _isMapMenu;
		component.ownerPlayerEntity = ownerPlayerEntity;
		component.onExit = onExit;
		if (onTravel == null)
		{
			component.onTravel = onExit;
		}
		else
		{
			component.onTravel = onTravel;
		}
		component.onResume = onResume;
		component.createOptionsGUI();
		return component;
	}

	/// <summary>
	/// Polls the back inputs each frame. Returning after the first match means one press runs
	/// back_CB once, even if several players press in the same frame.
	/// </summary>
	private void Update()
	{
		if (changingState)
		{
			return;
		}
		if (ownerPlayerEntity == null)
		{
			if (ReInput.players.SystemPlayer.GetButtonDown("Cancel") || ReInput.players.SystemPlayer.GetButtonDown("Open Menu"))
			{
				EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
				back_CB();
				return;
			}
			foreach (GamePlayManager.PlayerEntity playingPlayer in GamePlayManager.Self.playingPlayers)
			{
				if (playingPlayer.playerRewiredInput.GetButtonDown("Cancel") || playingPlayer.playerRewiredInput.GetButtonDown("Open Menu"))
				{
					EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
					back_CB();
					return;
				}
			}
		}
		else if (ownerPlayerEntity.playerRewiredInput.GetButtonDown("Cancel") || ownerPlayerEntity.playerRewiredInput.GetButtonDown("Open Menu"))
		{
			EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
			back_CB();
		}
	}

	/// <summary>
	/// Disables the page and sets changingState, so Update ignores Cancel while the controls screen
	/// takes input. The close callback undoes all three steps: it clears the flag, drops the
	/// reference and re-enables the page.
	/// </summary>
	public void startControls_CB(GameObject sender)
	{
		menu.disable();

		if (changingState)
		{
			return;
		}
		changingState = true;

		controlsGui = ControlsMenuGuiRewired.create(delegate
        {
            changingState = false;
            controlsGui = null;
            menu.enable();
        }, ownerPlayerEntity);
        return;
	}

	public void save_CB(GameObject sender)
	{
		SavegameUtility.scheduleSave("In Game Menu Button");
	}

	public void toggleVsync_CB(GameObject sender)
	{
		if (UnityEngine.QualitySettings.vSyncCount == 0)
		{
			UnityEngine.QualitySettings.vSyncCount = 1;
		}
		else
		{
			UnityEngine.QualitySettings.vSyncCount = 0;
		}
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["VSYNC"] + "\n" + getVsyncState());
	}

	private string getVsyncState()
	{
		if (UnityEngine.QualitySettings.vSyncCount == 1)
		{
			return "ON";
		}
		return "OFF";
	}

	public void toggleQuality_CB(GameObject sender)
	{
		do
		{
			currentQuality = (currentQuality + 1) % qualities.Length;
		}
		while (qualities[currentQuality][0] == '_');
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(qualityString() + "\n" + CatalogManager.Self["MENU_QUALITY"]);
	}

	/// <summary>
	/// Shows a yes/no box over the current menu. Yes closes and destroys the menu, then calls
	/// onTravel; No only clears changingState so the page responds again.
	/// </summary>
	public void travel_CB(GameObject sender = null)
	{
        if (changingState) return;
		changingState = true;

		AreYouSureBoxGui.create(delegate
		{
			close();
			destroyGUI();
			if (onTravel != null)
			{
				onTravel();
			}
		}, delegate
		{
			changingState = false;
		}, ownerPlayerEntity, "AreYouSureBoxGui", menu, CatalogManager.Self["MENU_YES"], CatalogManager.Self["MENU_NO"], CatalogManager.Self["MENU_WANT_TO_TRAVEL"] + "\n" + CatalogManager.Self["LEVEL_PROGRESS_LOST_WARNING"]);
    }

	/// <summary>
	/// Same confirmation flow as travel_CB but ends in onExit. While an arena is running, it also
	/// reports arena completion with the reason "quit".
	/// </summary>
	public void quit_CB(GameObject sender = null)
	{
		if (changingState)
		{
			return;
		}
		changingState = true;

		AreYouSureBoxGui.create(delegate
		{
			close();
			if (ArenaGameplay.Self != null)
			{
				AnalyticsHelper.ArenaComplete("quit");
			}
			destroyGUI();
			if (onExit != null)
			{
				onExit();
			}
		}, delegate
		{
			changingState = false;
		}, ownerPlayerEntity, "AreYouSureBoxGui", menu, CatalogManager.Self["MENU_YES"], CatalogManager.Self["MENU_NO"], CatalogManager.Self["MENU_WANT_TO_QUIT"] + "\n" + CatalogManager.Self["LEVEL_PROGRESS_LOST_WARNING"]);
	}

	/// <summary>
	/// Button form of resume: it closes, tears down the page and calls onResume. changingState
	/// stays set because the object is being destroyed.
	/// </summary>
	public void resume_CB(GameObject sender = null)
	{
		if (changingState)
		{
			return;
		}
        changingState = true;

		close();
		destroyGUI();
		if (onResume != null)
		{
			onResume();
		}
	}

	/// <summary>
	/// Parameterless twin of resume_CB, so it fits BackCallback for Cancel input.
	/// </summary>
	public void resume_CB2()
	{
		if (changingState)
		{
			return;
		}
        changingState = true;

		close();
		destroyGUI();
		if (onResume != null)
		{
			onResume();
		}
	}

	/// <summary>
	/// Sets changingState before swapping pages; createAudioGUI clears it once the new page exists.
	/// The gameplay, cheats and video handlers below follow the same pattern.
	/// </summary>
	public void audio_CB(GameObject sender = null)
	{
		if (changingState)
		{
			return;
		}
		changingState = true;
		destroyGUI();
		createAudioGUI();
    }

	public void gameplay_CB(GameObject sender = null)
	{
		if (changingState)
		{
			return;
		}
        changingState = true;
		destroyGUI();
		createGameplayGUI();
    }

	/// <summary>
	/// Index of the cheats page to build. Next increments it; backToTier1Menu_CB resets it to 0.
	/// Cancel input goes through backToTier1Menu_CB2, which leaves it unchanged.
	/// </summary>
	private int cheatPage;

	/// <summary>
	/// Advances the page index, then rebuilds through cheats_CB. Example: from page 1, Next builds
	/// page 2.
	/// </summary>
	public void cheatsNext_CB(GameObject sender = null)
	{
		cheatPage++;
		cheats_CB(sender);
    }

	public void cheats_CB(GameObject sender = null)
	{
		if (changingState)
		{
			return;
		}
        changingState = true;
		destroyGUI();
		createCheatsGUI(cheatPage);
    }

	public void video_CB(GameObject sender = null)
	{
		if (changingState)
		{
			return;
		}
        changingState = true;
		destroyGUI();
		createVideoGUI();
    }

	/// <summary>
	/// Back button for sub pages: it resets the cheats page index and rebuilds the options page.
	/// </summary>
	public void backToTier1Menu_CB(GameObject sender = null)
	{
		if (changingState)
		{
			return;
		}
		cheatPage = 0;
        changingState = true;
		destroyGUI();
		createOptionsGUI();
    }

	/// <summary>
	/// Parameterless back used by Update on sub pages; it rebuilds the options page without
	/// touching cheatPage.
	/// </summary>
	public void backToTier1Menu_CB2()
	{
		if (changingState)
		{
			return;
		}
        changingState = true;
		destroyGUI();
		createOptionsGUI();
	}

	/// <summary>
	/// Adds a UIFadeOut component, then destroys this GameObject, which in turn runs OnDestroy and
	/// clears _self.
	/// </summary>
	private void close()
	{
		base.gameObject.AddComponent<UIFadeOut>();

		if (gameObject != null)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	private void zoomUp_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		CameraController.Self.zoomLevel++;
		// Shown one higher than the stored level, matching createGameplayGUI.
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_ZOOM_LEVEL"] + "\n" + (CameraController.Self.zoomLevel + 1));
    }
	private void zoomDown_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		CameraController.Self.zoomLevel--;
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_ZOOM_LEVEL"] + "\n" + (CameraController.Self.zoomLevel + 1));
    }

	private void fovUp_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		CameraController.Self.fovLevel++;
		// The label reads "2D" when fovLevel is 0 and "3D" for any other value.
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_FOV_LEVEL"] + "\n" + ((CameraController.Self.fovLevel == 0) ? "2D" : "3D"));
    }
	private void fovDown_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		CameraController.Self.fovLevel--;
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_FOV_LEVEL"] + "\n" + ((CameraController.Self.fovLevel == 0) ? "2D" : "3D"));
    }

	/// <summary>
	/// Once the player confirms a difficulty change, later changes on this instance skip the
	/// dialog.
	/// </summary>
	private bool difficultyResetAsked;

	/// <summary>
	/// Returns early at maximum difficulty before any dialog appears. The first change goes through
	/// a yes/no box; Yes raises the difficulty, resets the current challenge lives and refreshes
	/// the label.
	/// </summary>
	private void difficultyUp_CB(GameObject sender)
	{
		if (TorletraProfileSavegame.isCurrentDifficultyMax())
		{
			return;
		}
		if (changingState)
		{
			return;
		}
		if (!difficultyResetAsked)
		{
			// changingState stays true while the box is open; both paths clear it.
			changingState = true;
			AreYouSureBoxGui.create(delegate
			{
				changingState = false;
				difficultyResetAsked = true;
				TorletraProfileSavegame.riseDifficulty();
				TorletraProfileSavegame.resetCurrentChallengeLives(true);
				sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_DIFFICULTY"] + "\n" + GameDifficulty.getCurrentDifficultyName());
			}, delegate
			{
				changingState = false;
			}, ownerPlayerEntity, "AreYouSureBoxGui", menu, CatalogManager.Self["MENU_YES"], CatalogManager.Self["MENU_NO"], CatalogManager.Self["MENU_WANT_TO_CHANGE_DIFFICULTY"]);
		}
		else
		{
			TorletraProfileSavegame.riseDifficulty();
			TorletraProfileSavegame.resetCurrentChallengeLives(true);
			sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_DIFFICULTY"] + "\n" + GameDifficulty.getCurrentDifficultyName());
		}
	}

	/// <summary>
	/// Mirror of difficultyUp_CB: it stops at minimum difficulty and lowers the level after the
	/// same one-time confirmation.
	/// </summary>
	private void difficultyDown_CB(GameObject sender)
	{
		if (TorletraProfileSavegame.isCurrentDifficultyMin())
		{
			return;
		}
		if (changingState)
		{
			return;
		}
		if (!difficultyResetAsked)
		{
			changingState = true;
			AreYouSureBoxGui.create(delegate
			{
				changingState = false;
				difficultyResetAsked = true;
				TorletraProfileSavegame.lowerDifficulty();
				TorletraProfileSavegame.resetCurrentChallengeLives(true);
				sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_DIFFICULTY"] + "\n" + GameDifficulty.getCurrentDifficultyName());
			}, delegate
			{
				changingState = false;
			}, ownerPlayerEntity, "AreYouSureBoxGui", menu, CatalogManager.Self["MENU_YES"], CatalogManager.Self["MENU_NO"], CatalogManager.Self["MENU_WANT_TO_CHANGE_DIFFICULTY"]);
		}
		else
		{
			TorletraProfileSavegame.lowerDifficulty();
			TorletraProfileSavegame.resetCurrentChallengeLives(true);
			sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_DIFFICULTY"] + "\n" + GameDifficulty.getCurrentDifficultyName());
		}
	}

	private void vibrationUp_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		// Reads the stored level with a default of 3 and steps it by one; setVibrationAmount
		// clamps the result.
		int vibrationLevel = EvilFileSystem.Self.PPGetInt("ControllerVibration", 3);
		setVibrationAmount(vibrationLevel + 1);
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_VIBRATION"] + "\n" + getVibrationName());
	}

	private void vibrationDown_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		int iNewVibration = EvilFileSystem.Self.PPGetInt("ControllerVibration", 3);
		setVibrationAmount(iNewVibration - 1);
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_VIBRATION"] + "\n" + getVibrationName());
	}

	/// <summary>
	/// Clamps to 0..3, stores the level and scales the multiplier to 0..1. Example: 5 clamps to 3,
	/// giving 1.0; level 2 gives about 0.667.
	/// </summary>
	public static void setVibrationAmount(int vibrationLevel)
	{
		vibrationLevel = Mathf.Clamp(vibrationLevel, 0, 3);
		EvilFileSystem.Self.PPSetInt("ControllerVibration", vibrationLevel);
		GameOptions.Self.vibrationMultiplier = (float)vibrationLevel / 3.0f;
	}

	/// <summary>
	/// Maps stored levels 0 to 3 to catalog names, reading with a default of 2; any other stored
	/// value shows the None name.
	/// </summary>
	public static string getVibrationName()
	{
		switch (EvilFileSystem.Self.PPGetInt("ControllerVibration", 2))
		{
		case 0:
			return CatalogManager.Self["VIBRATION_NONE"];
		case 1:
			return CatalogManager.Self["VIBRATION_LIGHT"];
		case 2:
			return CatalogManager.Self["VIBRATION_MEDIUM"];
		case 3:
			return CatalogManager.Self["VIBRATION_HEAVY"];
		default:
			return CatalogManager.Self["VIBRATION_NONE"];
		}
	}

	private void masterUp_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		// Steps by 0.05, refreshes the label and saves after every press, so each change persists
		// at once.
		EvilAudioManager.Self.masterAudioVolume += 0.05f;
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MASTER_VOLUME"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.masterAudioVolume, 2) * 100.0f);
		AudioSettings.saveCurrentAudioSettings();
	}

	private void masterDown_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		EvilAudioManager.Self.masterAudioVolume -= 0.05f;
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MASTER_VOLUME"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.masterAudioVolume, 2) * 100.0f);
		AudioSettings.saveCurrentAudioSettings();
	}

	private void musicUp_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		// Reads the current linear level and writes the stepped value to maxMusicVolume; the label
		// then re-reads it.
		EvilAudioManager.Self.maxMusicVolume = EvilAudioManager.Self.getLinearMusicMaxVolume() + 0.05f;
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MUSIC"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.getLinearMusicMaxVolume(), 2) * 100.0f);
		AudioSettings.saveCurrentAudioSettings();
	}

	private void musicDown_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		EvilAudioManager.Self.maxMusicVolume = EvilAudioManager.Self.getLinearMusicMaxVolume() - 0.05f;
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MUSIC"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.getLinearMusicMaxVolume(), 2) * 100.0f);
		AudioSettings.saveCurrentAudioSettings();
	}

	private void sfxUp_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		// Sets every SFX group from group 0's level plus 0.05, so all groups end up equal.
		EvilAudioManager.Self.SetAllSfxGroupsMaxVolume(EvilAudioManager.Self.SFXS[0].GetLinearGroupMaxVolume() + 0.05f);
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_EFFECTS"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.SFXS[0].GetLinearGroupMaxVolume(), 2) * 100.0f);
		AudioSettings.saveCurrentAudioSettings();
	}

	private void sfxDown_CB(GameObject sender)
	{
		EvilAudioManager.Self.SetAllSfxGroupsMaxVolume(EvilAudioManager.Self.SFXS[0].GetLinearGroupMaxVolume() - 0.05f);
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_EFFECTS"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.SFXS[0].GetLinearGroupMaxVolume(), 2) * 100.0f);
		AudioSettings.saveCurrentAudioSettings();
	}

	public void toggleMuteMusic_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		// Toggles first, then saves, then reads the new state back for the label, so the label
		// shows the state that was saved.
		AudioSettings.toggleMuteMusic();
		AudioSettings.saveCurrentAudioSettings();
		string text = ((!EvilAudioManager.Self.mutedMusic) ? "OFF" : "ON");
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MUTE_MUSIC"] + " " + text);
	}

	public void toggleMuteSfx_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		AudioSettings.toggleMuteSfx();
		AudioSettings.saveCurrentAudioSettings();
		string text = ((!EvilAudioManager.Self.mutedAllSfx) ? "OFF" : "ON");
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MUTE_SFX"] + " " + text);
	}

    public void minimapOpacityUp_CB(GameObject sender)
    {
        if (changingState)
        {
            return;
        }
        // After the stored opacity changes, the on-screen minimap refreshes only when a GameGui
        // instance exists.
        TorletraProfileSavegame.riseMinimapOpacity();
        sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MINIMAP"] + "\n" + TorletraProfileSavegame.getMinimapOpacity100().ToString());
        if (GameGui.Self != null)
        {
            GameGui.Self.refreshMinimapState();
        }
    }

    public void minimapOpacityDown_CB(GameObject sender)
    {
        if (changingState)
        {
            return;
        }
        TorletraProfileSavegame.lowerMinimapOpacity();
        sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MINIMAP"] + "\n" + TorletraProfileSavegame.getMinimapOpacity100().ToString());
        if (GameGui.Self != null)
        {
            GameGui.Self.refreshMinimapState();
        }
    }

    /// <summary>
    /// Moves to the next quality level in order, wrapping at the end and skipping names that begin
    /// with '_'. The level is applied at once. Example: with names [Low, _Hidden, High] and index
    /// 0, one press lands on 2 and the next wraps to 0.
    /// </summary>
    public void quality_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		do
		{
			currentQuality = (currentQuality + 1) % qualities.Length;
		}
		while (qualities[currentQuality][0] == '_');
		EvilQualityManager.Self.SetQualityLevel(currentQuality);
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(qualityString() + "\n" + CatalogManager.Self["MENU_QUALITY"]);
    }

	/// <summary>
	/// Cycles through the resolutions array, wrapping to 0 after the last entry; from -1 the first
	/// press selects 0. The choice stays pending until apply_CB.
	/// </summary>
	public void resolution_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		currentResolution++;
		if (currentResolution >= resolutions.Length)
		{
			currentResolution = 0;
		}
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(resolutionString() + "\n" + CatalogManager.Self["MENU_RESOLUTION"]);
    }

	public void fullscreen_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		// Only flips the pending mode and its label; apply_CB puts it on the screen.
		fullScreen = !fullScreen;
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(fullscreenString() + "\n" + CatalogManager.Self["MENU_SCREEN_MODE"]);
    }

	public void godMode_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		// Runs the console command, then reads the flag back for the label, so the label reflects
		// the command's result.
		EvilConsole.Self.onCommand("godmode");
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(ConsoleGenericCommands.godmode.ToString() + "\n" + CatalogManager.Self["GOD_MODE"]);
    }

	public void killField_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		EvilConsole.Self.onCommand("killfield");
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(ConsoleGenericCommands.killfield.ToString() + "\n" + CatalogManager.Self["KILL_FIELD"]);
    }

	public void openDoors_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		EvilConsole.Self.onCommand("openDoors");
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(DoorBehaviour.openOnTriggerCheat.ToString() + "\n" + CatalogManager.Self["OPEN_DOORS"]);
    }

	public void spawnEquip_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		// Sends six console commands in order: spawnEquip for indices 0 through 4, then a single
		// spawn.
		EvilConsole.Self.onCommand("spawnEquip 0 1");
		EvilConsole.Self.onCommand("spawnEquip 1 1");
		EvilConsole.Self.onCommand("spawnEquip 2 1");
		EvilConsole.Self.onCommand("spawnEquip 3 1");
		EvilConsole.Self.onCommand("spawnEquip 4 1");
		EvilConsole.Self.onCommand("spawn springTool10 1");
	}

	public void resourcesAndExp_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		// Sends four console commands in sequence; the label is not changed.
		EvilConsole.Self.onCommand("addExp 2000");
		EvilConsole.Self.onCommand("addSalami 2000");
		EvilConsole.Self.onCommand("addCoins 2000");
		EvilConsole.Self.onCommand("addLives 1");
	}

	public void unlockMap_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		EvilConsole.Self.onCommand("unlockTravel");
	}

	public void unlockVillage_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		EvilConsole.Self.onCommand("rebuildVillaggio");
	}

	public void lockVillage_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		EvilConsole.Self.onCommand("resetVillaggio");
	}

	public void skipIntro_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		EvilConsole.Self.onCommand("skipIntro");
	}

	public void unlockMages_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		EvilConsole.Self.onCommand("unlockMages");
	}

	public void unlockCharacters_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		EvilConsole.Self.onCommand("unlockAllChars");
    }

	/// <summary>
	/// Indexes qualities with currentQuality, so a page builder must load both before a label is
	/// built.
	/// </summary>
	private string qualityString()
	{
		return qualities[currentQuality];
    }

	/// <summary>
	/// Formats the pending resolution as width x height, e.g. "1920x1080". When the index is -1, it
	/// uses the live screen size.
	/// </summary>
	private string resolutionString()
	{
		if (currentResolution >= 0)
		{
			return resolutions[currentResolution].width + "x" + resolutions[currentResolution].height + string.Empty;
		}
		return Screen.width + "x" + Screen.height + string.Empty;
    }

	private string fullscreenString()
	{
		if (fullScreen)
		{
			return CatalogManager.Self["FULLSCREEN"];
		}
		return CatalogManager.Self["WINDOW_MODE"];
    }

	/// <summary>
	/// Records the current screen mode, resolution and quality level, then applies the pending
	/// choices. The confirmation box either saves them or restores the recorded values. Either
	/// callback clears changingState, so the page stays inert until the player answers.
	/// </summary>
	public void apply_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
        changingState = true;

		bool lastFullScreen = Screen.fullScreen;
		Resolution lastResolution = Screen.currentResolution;
		// An index of -1 keeps the current resolution and applies only the screen-mode choice.
		if (currentResolution < 0)
		{
			ScreenResolution.apply(Screen.currentResolution, fullScreen);
		}
		else
		{
			ScreenResolution.apply(resolutions[currentResolution], fullScreen);
		}
		int lastQuality = QualitySettings.GetQualityLevel();
		EvilQualityManager.Self.SetQualityLevel(currentQuality);

		ConfirmResolutionChangeGui.create(delegate
		{
			ScreenResolution.saveResolutionAndQuality();
            changingState = false;
        }, delegate
		{
			ScreenResolution.apply(lastResolution, lastFullScreen);
			EvilQualityManager.Self.SetQualityLevel(lastQuality);
            changingState = false;
        }, ownerPlayerEntity, menu);

		// The fade plane is created after the confirmation box is opened.
		EvilCameraManager.Self.CreateFadePlane();
	}

	/// <summary>
	/// Clears the static reference so the next create builds a fresh menu.
	/// </summary>
	private void OnDestroy()
	{
		_self = null;
    }
}
