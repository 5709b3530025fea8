/*
 * Options menu. createGUI builds a platform-dependent list of Video, Controls, Audio and Language,
 * pads it with blank buttons and adds Back, so the layout always has six entries. Video, Audio and
 * Back leave the state. Controls opens an overlay while this menu stays the current state.
 * Language cycles to the next allowed language, reloads the catalog, stores the choice in the
 * preferences and rebuilds the menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class State_Options : MenuState 
{
    /// <summary>
    /// Non-null only while the controls overlay is open; its close callback and the teardown
    /// methods reset or destroy it.
    /// </summary>
    private ControlsMenuGuiRewired controlsGui;
    private bool fullScreen;
    // language stuff
    private int currentLanguage;

	public State_Options()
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
        VersionLabelGui.Self.toggleVersionPanel(true);
    }
	
	public override void onStateExit()
	{
        destroyGUI();
        VersionLabelGui.Self.toggleVersionPanel(false);
    }
	
	public override void onStateAdded()
	{
	}
	
	public void createGUI()
	{
		// Finds the index of the active language. If nothing matches, currentLanguage keeps its
		// previous value, which is 0 on first use.
		for (int i = 0; i < CatalogManager.languages.Length; i++)
		{
			if (CatalogManager.languages[i] == CatalogManager.currentLanguage)
			{
				currentLanguage = i;
				break;
			}
		}

        // Starts at one filler and adds one for each option the platform hides. For example, on
        // PS4 there are 3 fillers: Audio, Language, 3 blanks and Back make 6, the same as the full
        // list.
        int buttonsToBeUnusable = 1;    //Audio

        CatalogManager catalog = CatalogManager.Self;
		List<GameMenuButton> buttons = new List<GameMenuButton>();

		// Video is hidden on four console platforms; Controls is hidden on three, so the Switch
		// still shows Controls.
		if (GameOptions.Self.getBuildPlatform() != GameOptions.BuildPlatform.PS4 &&
            GameOptions.Self.getBuildPlatform() != GameOptions.BuildPlatform.XBOXONE &&
            GameOptions.Self.getBuildPlatform() != GameOptions.BuildPlatform.WIIU &&
            GameOptions.Self.getBuildPlatform() != GameOptions.BuildPlatform.SWITCH)
        {
		    buttons.Add(new GameMenuButton(catalog["MENU_VIDEO"], startVideo_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
        }
        else
        {
            buttonsToBeUnusable++;
        }

        if (GameOptions.Self.getBuildPlatform() != GameOptions.BuildPlatform.PS4 &&
            GameOptions.Self.getBuildPlatform() != GameOptions.BuildPlatform.XBOXONE &&
            GameOptions.Self.getBuildPlatform() != GameOptions.BuildPlatform.WIIU)
        {
            buttons.Add(new GameMenuButton(catalog["MENU_CONTROLS"], startControls_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
        }
        else
        {
            buttonsToBeUnusable++;
        }
        
		buttons.Add(new GameMenuButton(catalog["MENU_AUDIO"], startAudio_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
        buttons.Add(new GameMenuButton(CatalogManager.translatedCurrentLanguage + "\n" + catalog["MENU_LANGUAGE"], language_CB, SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm"));

        for (int i = 0; i < buttonsToBeUnusable; i++)
        {
            buttons.Add(new GameMenuButton(string.Empty, null, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
        }

        buttons.Add(new GameMenuButton(catalog["MENU_BACK"], back_CB, SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel"));

        myMenu = new SimpleGameMenu("MainMenu", buttons, string.Empty, SimpleGameMenu.MenuBlueprints.StandardMenuButton);
		myMenu.draw();
	}
	
	public void startVideo_CB(GameObject sender)
	{
		if (changingState)
			return;

		changingState = true;
		goToState("VideoOptions");
	}

	public void startAudio_CB(GameObject sender)
	{
		if (changingState)
			return;

		changingState = true;
		goToState("AudioOptions");
	}
	
	public void startControls_CB(GameObject sender)
	{
        myMenu.disable();

        if (changingState)
		    return;

		changingState = true;
		// The overlay's close callback clears changingState and controlsGui and enables the menu
		// that was disabled above.
		controlsGui = ControlsMenuGuiRewired.create(() => 
        {
            changingState = false;
            controlsGui = null;
            myMenu.enable();
        });
    }

	public void language_CB(GameObject sender)
	{
		if (changingState)
			return;

		// On TIM the index moves forward with wraparound until it reaches an entry named Italian.
		// If that is the only Italian entry, each press lands back on the same index.
		if (GameOptions.Self.buildPlatform == GameOptions.BuildPlatform.TIM)
		{
            do
            {
                currentLanguage++;
                if (currentLanguage >= CatalogManager.languages.Length)
                {
                    currentLanguage = 0;
                }
            } while (CatalogManager.languages[currentLanguage] != "Italian");
		}
		else
        {
            // With All, every language is allowed: if there are 5 languages and the index is 4, it
            // wraps to 0. Otherwise the index advances with wraparound until it reaches a language
            // in the list for the current setup.
            switch (GameOptions.Self.languagesSetup)
            {
            case GameOptions.LanguageSetup.All:
                currentLanguage++;
                if (currentLanguage >= CatalogManager.languages.Length)
                {
                    currentLanguage = 0;
                }
                break;

            default:
                do
                {
                    currentLanguage++;
                    if (currentLanguage >= CatalogManager.languages.Length)
                    {
                        currentLanguage = 0;
                    }
                } while (!GameOptions.Self.languageSetups[GameOptions.Self.languagesSetup].Contains(CatalogManager.languages[currentLanguage]));
                break;
            }
		}

        // The catalog is reloaded before the rebuild below, so the new buttons get labels in the
        // chosen language; the choice is saved right away.
        CatalogManager.loadCatalog(CatalogManager.languages[currentLanguage]);
        EvilFileSystem.Self.PPSetString("Language", CatalogManager.languages[currentLanguage]);
        EvilFileSystem.Self.PPSave();

        destroyGUI();
        createGUI();

        // reselect first element
        UISelectButtonWithKeys[] selectWithKeys = myMenu.menuRoot.GetComponentsInChildren<UISelectButtonWithKeys>();
        for (int i = 0; i < selectWithKeys.Length; ++i)
            selectWithKeys[i].select(0, 3, false, true /*no TweenPosition on game initialization*/);
    }

	public override void back_CB(GameObject sender)
	{
		if (changingState)
			return;
		
		changingState = true;
		goToState("MainMenu");
	}
	
	protected override void changeStateEnd()
	{
		// Closing the overlay here keeps it from staying on screen after a state change started
		// while it was open.
		if (controlsGui != null)
			controlsGui.destroy();

		BackgroundGui.close();
	}

	public void destroyGUI()
	{
		if (controlsGui != null)
			controlsGui.destroy();

		myMenu.clear();
	}
	
	//Managed static
	public static bool loaded = false;
}
