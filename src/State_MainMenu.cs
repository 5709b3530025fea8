/*
 * Main menu. On entry it plays a random menu theme that re-queues itself when the music ends and
 * wires cheat-code callbacks when allowed. On the first entry it may show a controls notice, and
 * it imports demo saves in demo mode. On entry and on exit it may schedule a delayed quit. It
 * always builds six buttons. Each navigation callback checks changingState and moves to LoadMenu,
 * Options, Credits or SceneEditor.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class State_MainMenu : MenuState
{
	private EvilGuiImage logo;

	public State_MainMenu()
	{
	}

    private static readonly List<string> musicMenuCollection = new List<string>()
	{
		"ThemeOriginal",
		"ThemeMetal",
		"ThemeOrchestral",
    };

    /// <summary>
    /// Same list plus the credits track, used once the CreditsMusic preference is above zero.
    /// </summary>
    private static readonly List<string> musicMenuCollectionExtended = new List<string>()
	{
		"ThemeOriginal",
		"ThemeMetal",
		"ThemeOrchestral",
        "FinalCreditsMusic",
    };

    /// <summary>
    /// Returns early when a track from the active list is already playing, unless the previous
    /// state was Credits, so moving between menus does not restart the music. Otherwise it picks an
    /// index in [0, Count). For example, the extended list of four gives 0 to 3.
    /// </summary>
    public static void playThemeMusic()
	{
        if(EvilFileSystem.Self.PPGetInt("CreditsMusic", 0) > 0)
        {
            if ((StateManager.previousStateName != "Credits") && EvilAudioManager.Self.isMusicPlaying && musicMenuCollectionExtended.Contains(EvilAudioManager.Self.currentMusicName))
            {
                return;
            }

            EvilAudioManager.Self.PlayMusic(musicMenuCollectionExtended[UnityEngine.Random.Range(0, musicMenuCollectionExtended.Count)], false, false);
        }
        else
        {
            if ((StateManager.previousStateName != "Credits") && EvilAudioManager.Self.isMusicPlaying && musicMenuCollection.Contains(EvilAudioManager.Self.currentMusicName))
            {
                return;
            }

            EvilAudioManager.Self.PlayMusic(musicMenuCollection[UnityEngine.Random.Range(0, musicMenuCollection.Count)], false, false);
        }

        // Add ourselves to the callback (note: once).
        EvilAudioManager.Self.musicEndEvent += playThemeMusic;
	}

	public override void resetState() 
	{
		changingState = false;
	}
	
	public override void onStateEnter()
	{
        if (GameOptions.Self.allowCheatCodesActivation)
        {
            // The callbacks are only attached when allowCheatCodesActivation is true; otherwise
            // the codes keep whatever callbacks they already had.
            SecretCode.codes["demoMode"].onEnabled = () =>  {
                                                                GameOptions.Self.demoMode = true;
                                                                SavegameUtility.importDemoSavegames();
                                                            };
            SecretCode.codes["cheatMenu"].onEnabled = () => {   GameOptions.Self.cheatsMenu = true; };
        }

        GameOptions.blockCharactersSavingMode = false;

        // Restarts the idle time that demoModeVideoCheck measures from.
        MenuState.demoModeVideoLastInput = EvilTimer.interfaceTimer.time;

		// firstTime is static, so the controls check runs once per application run, not once per
		// visit.
		if (firstTime)
		{
			firstTime = false;

			if (ControlsMenuGuiRewired.controlsVersioningCheck())
            {
                AlertBoxGui.create(null, null, "FreeHeightAlertBoxGui", myMenu, CatalogManager.Self["MENU_OK"], CatalogManager.Self["Controls_VersonUpdate"], false);
			}
		}

        if (GameOptions.Self.demoMode)
        {
            SavegameUtility.importDemoSavegames();
        }

        // Begin anticrack
        if (System.IO.Directory.GetFiles(Application.dataPath + "/../", "steam_api64.cdx").Length > 0)
        {
            // If the file exists, then after a random 3 to 15 second wait an alert with a random
            // code quits when confirmed. If the alert cannot be created, it quits immediately.
            Easing.easeFloat(0, 1, UnityEngine.Random.Range(3f, 15f), EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete((Easing es) =>
            {
                var alert = AlertBoxGui.create(sender =>
                {
                    Application.Quit();
                }, null, "AlertBoxGui", null, "EXIT", "Application error 0x" + UnityEngine.Random.Range(100, 1000), true);
                if (alert == null)
                {
                    Application.Quit();
                }
            });
        }
        // End anticrack

        EvilAudioManager.Self.setListeningCamera(Camera.main);
        playThemeMusic();
        BlackCurtainManager.Self.reset();

        BackgroundGui.open();

		changingState = false;
		createGUI();
	}
	
	public override void onStateExit()
	{
		destroyGUI();

        // Begin anticrack
        if (System.IO.Directory.GetFiles(Application.dataPath + "/../", "steam_api.ini").Length > 0)
        {
            // Same delayed quit on exit for another file. The timer is not tied to this menu, so
            // it can fire in a later state.
            Easing.easeFloat(0, 1, UnityEngine.Random.Range(3f, 15f), EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete((Easing es) =>
            {
                var alert = AlertBoxGui.create(sender =>
                {
                    Application.Quit();
                }, null, "AlertBoxGui", null, "EXIT", "Application error 0x" + UnityEngine.Random.Range(100, 1000), true);
                if (alert == null)
                {
                    Application.Quit();
                }
            });
        }
        // End anticrack
    }
	
	public override void onStateAdded()
	{
	}
	
	public void createGUI()
	{
		CatalogManager catalog = CatalogManager.Self;
		List<GameMenuButton> buttons = new List<GameMenuButton>();
		
		buttons.Add(new GameMenuButton(catalog["MENU_PLAY"], startPlay_CB, SimpleGameMenu.MenuBlueprints.ResumeMenuButton,"confirm"));
		buttons.Add(new GameMenuButton(catalog["MENU_OPTIONS"], startOptions_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		buttons.Add(new GameMenuButton(catalog["MENU_CREDITS"], startCredits_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));

		// Outside the editor a blank entry takes the editor button's place. Together with the next
		// blank, this keeps six buttons, so Quit stays in the same slot.
		if (Application.isEditor)
			buttons.Add(new GameMenuButton(catalog["MENU_EDITOR"], startEditor_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		else
			buttons.Add(new GameMenuButton(string.Empty, null, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));

            buttons.Add(new GameMenuButton(string.Empty, null, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
        buttons.Add(new GameMenuButton(catalog["MENU_QUIT"], quit_CB, SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel"));

		myMenu = new SimpleGameMenu("MainMenu", buttons, string.Empty, SimpleGameMenu.MenuBlueprints.StandardMenuButton);
		myMenu.draw();
	}

    public void quit_CB(GameObject sender)
    {
        Application.Quit();
    }
	
	public void startPlay_CB(GameObject sender)
	{
		if (changingState)
			return;

		changingState = true;

		goToState("LoadMenu");
	}
	
	public void startCredits_CB(GameObject sender)
	{
		if (changingState)
			return;

		changingState = true;
		goToState("Credits");
	}
	
	public void startEditor_CB(GameObject sender)
	{
		if (changingState)
			return;

		// Outside the editor only a disclaimer appears; its close callback destroys it through the
		// disclaimerGui field and clears changingState.
		if (!Application.isEditor)
		{
			disclaimerGui = DisclamerGui.create(() => 
			{	GameObject.Destroy(disclaimerGui.gameObject);
				changingState = false;
			}, 
			CatalogManager.Self["DISCLAMER_EDITOR"],myMenu);
			
			return;
		}
		
        // The static object prefabs are indexed before the scene editor state opens.
        EditorResourcesIndexer.Self.Scan("Assets/Contents/Prefabs/Resources/StaticObjects");
        goToState("SceneEditor");
    }

	public void startOptions_CB(GameObject sender)
	{
		if (changingState)
			return;

		goToState("Options");
	}

	protected override void changeStateEnd()
	{
		BackgroundGui.close();
	}

	public void destroyGUI()
	{
		// Called from onStateExit; myMenu is expected to exist because createGUI always assigns
		// it.
		myMenu.clear();
	}

	public override void update()
	{
		demoModeVideoCheck();
	}

	public override void back_CB(GameObject sender) { /* Pressing 'back' in main menu doesn't do anything. */ }
	
	// Managed static
	public static bool loaded = false;

	/// <summary>
	/// Static, so it survives new instances of this state.
	/// </summary>
	private static bool firstTime = true;
	DisclamerGui disclaimerGui;
}
