/*
 * Menu for choosing one of three save slots. refreshSavegamesInfo loads each slot into the
 * parallel static arrays. createGUI uses the results for error text, and setSavegameToButton binds
 * each loaded save to its button. Picking an empty slot creates a save, asks for a difficulty and
 * goes to PlayMenu. Picking a filled slot loads it as the main save and goes to PlayMenu. While
 * this state is active, saveLoadErrorFeedbackManagedExternally is true.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class State_LoadMenu : MenuState
{
    // A static array of TorletraProfileSavegame.
    public static TorletraProfileSavegame[] savegames = new TorletraProfileSavegame[3];
    /// <summary>
    /// Index i holds the outcome for slot i + 1, matching savegames at the same index.
    /// </summary>
    public static SavegameUtility.LoadSaveOutcome[] savegamesLoadOutcomes = new SavegameUtility.LoadSaveOutcome[3];

    // Managed static
    public static bool loaded = false;

    public State_LoadMenu()
    {
    }

    public override void update()
    {
        // The base update runs first, then the idle check for demo mode video.
        base.update();

        demoModeVideoCheck();
    }

    public override void resetState()
    {
        changingState = false;
    }

    public override void onStateEnter()
    {
        EvilAudioManager.Self.setListeningCamera(Camera.main);
        State_MainMenu.playThemeMusic();

        BackgroundGui.open();

        changingState = false;
        createGUI();

        // Set on entry and cleared in onStateExit, so the flag is true only while this menu is
        // open.
        SavegameUtility.saveLoadErrorFeedbackManagedExternally = true;
    }

    public override void onStateExit()
    {
        destroyGUI();

        SavegameUtility.saveLoadErrorFeedbackManagedExternally = false;
    }

    public override void onStateAdded()
    {
    }

    /// <summary>
    /// Loads slots "1" to "3" in order. CorruptedMountPoint and NoSpaceOnDisk both stop the loop,
    /// clear all three loaded saves and show an error window. Only NoSpaceOnDisk returns false,
    /// which makes createGUI go back to MainMenu. For example, if slot 2 reports NoSpaceOnDisk,
    /// slot 1 is loaded, then all entries are nulled and the method returns false.
    /// </summary>
    public static bool refreshSavegamesInfo()
    {
        for (int i = 0; i < savegamesLoadOutcomes.Length; i++)
        {
            savegamesLoadOutcomes[i] = SavegameUtility.loadSaveGame((i + 1).ToString(), out savegames[i]);

            if (GameOptions.Self.demoMode && savegames[i] != null)
            {
                // In demo mode the playtime on each loaded save is zeroed before it is shown.
                savegames[i].playtime = 0d;
            }

            if (savegamesLoadOutcomes[i] == SavegameUtility.LoadSaveOutcome.CorruptedMountPoint)
            {
                for (int j = 0; j < savegamesLoadOutcomes.Length; j++)
                {
                    savegames[j] = null;
                }
                SavingGui.Self.showErrorWindow(CatalogManager.Self["LoadError_currupted_PS4"]);
                return true;    //NOTE: We block the game for other errors,but here we can continue the play
            }
            else if (savegamesLoadOutcomes[i] == SavegameUtility.LoadSaveOutcome.NoSpaceOnDisk)
            {
                for (int j = 0; j < savegamesLoadOutcomes.Length; j++)
                {
                    savegames[j] = null;
                }
                SavingGui.Self.showErrorWindow(CatalogManager.Self["PS4_savegame_nospace_error"]);
                return false;   //NOTE: We block the game
            }
        }

        return true;
    }

    public void createGUI()
    {
        CatalogManager catalog = CatalogManager.Self;
        List<GameMenuButton> buttons = new List<GameMenuButton>();

        // Reload all savegames.
        if (!refreshSavegamesInfo())
        {
            goToState("MainMenu");
            return;
        }

        bool reportErrors = false;
        string reportErrorText = string.Empty;

        for (int a = 0; a < savegamesLoadOutcomes.Length; a++)
        {
            // Ok and Missing are normal outcomes; a missing slot simply shows as empty.
            if (savegamesLoadOutcomes[a] != SavegameUtility.LoadSaveOutcome.Ok && savegamesLoadOutcomes[a] != SavegameUtility.LoadSaveOutcome.Missing)
            {
                reportErrors = true;

                // Some error occurred while loading the savegame.
                string loadError = string.Empty;

                // Convert from outcome to PP key.
                switch (savegamesLoadOutcomes[a])
                {
                case SavegameUtility.LoadSaveOutcome.HadToBeWiped:
                    reportErrorText += CatalogManager.Self["LoadError1"].Replace("[1]", (a + 1).ToString()) + "\n\n";
                    break;

                case SavegameUtility.LoadSaveOutcome.Malformed:
                    reportErrorText += CatalogManager.Self["LoadError2"].Replace("[1]", (a + 1).ToString()) + "\n\n";
                    break;

                case SavegameUtility.LoadSaveOutcome.CorruptOrMissing_LoadedBackup:
                    reportErrorText += CatalogManager.Self["LoadError3"].Replace("[1]", (a + 1).ToString()) + "\n\n";
                    break;

                case SavegameUtility.LoadSaveOutcome.CorruptedMountPoint:
                    break;
                }
            }
        }

        // The names "1" to "3" are the keys that setSavegameToButton switches on to pick
        // savegames[0] to savegames[2].
        buttons.Add(new GameMenuButton("1", confirm_CB1, SimpleGameMenu.MenuBlueprints.SavegameMenuButton, "confirm"));
        buttons.Add(new GameMenuButton("2", confirm_CB2, SimpleGameMenu.MenuBlueprints.SavegameMenuButton, "confirm"));
        buttons.Add(new GameMenuButton("3", confirm_CB3, SimpleGameMenu.MenuBlueprints.SavegameMenuButton, "confirm"));
        buttons.Add(new GameMenuButton(catalog["MENU_BACK"], back_CB, SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel"));

        myMenu = new SimpleGameMenu("MainMenu", buttons, "LoadSavegames", SimpleGameMenu.MenuBlueprints.StandardMenuButton);
        myMenu.draw(setSavegameToButton);
    }

    /// <summary>
    /// Called for each drawn button. Buttons without a SavegameButtonBehaviour, such as Back,
    /// return early; any other name leaves savegameRead unchanged.
    /// </summary>
    private void setSavegameToButton(SimpleGameMenuButtonBehaviour beh, string buttonName)
    {
        SavegameButtonBehaviour savegame = beh.GetComponent<SavegameButtonBehaviour>();
        if (savegame == null)
            return;
        
        switch (buttonName)
        {
        case "1":
            savegame.savegameRead = savegames[0];
            break;

        case "2":
            savegame.savegameRead = savegames[1];
            break;

        case "3":
            savegame.savegameRead = savegames[2];
            break;
        }
    }

    public override void back_CB(GameObject sender)
    {
        if (changingState)
            return;

        changingState = true;
        goToState("MainMenu");
    }

    public void confirm_CB1(GameObject sender)
    {
        tryLoadSave(1);
    }

    public void confirm_CB2(GameObject sender)
    {
        tryLoadSave(2);
    }

    public void confirm_CB3(GameObject sender)
    {
        tryLoadSave(3);
    }

    /// <summary>
    /// saveIndex is 1-based, so slot 1 reads savegames[0]. changingState and the disabled selector
    /// block further clicks until a path below restores them.
    /// </summary>
    public void tryLoadSave(int saveIndex)
    {
        if (changingState)
            return;

        changingState = true;

        // Disable all savegame buttons.
        // Reactivate them is optional based on closing method (back or confirm).
        myMenu.buttonSelector.disableSelector();

        if (savegames[saveIndex - 1] == null)
        {
            // Create a new savegame.
            // If successful the method returns 0.
            int loadError = SavegameUtility.createSavegameAndLoadAsMain(saveIndex.ToString());
            if (loadError == 0)
            {
                // Savegame creation and then reload was successful.
                // Go to difficulty choice menu.
                SelectDifficultyGui.create((difficulty) => {
                    TorletraProfileSavegame.setDifficulty(difficulty);
                    // The lives were set for the default difficulty when the profile was made:
                    // they become those of the chosen one, which is saved with the profile.
                    TorletraProfileSavegame.resetCurrentChallengeLives(true);
                    // Saving here persists the chosen difficulty and lives before PlayMenu opens.
                    SavegameUtility.saveAll(true, true);
                    goToState("PlayMenu");
                }, () => { // This is called when the use press back in the difficulty menu.
                    // Backing out of the difficulty choice deletes the save just created, so the
                    // slot is empty again, and re-enables the menu.
                    SavegameUtility.deleteSavegame(saveIndex.ToString());
                    myMenu.buttonSelector.enableSelector(false);     // false: no fake click.
                    changingState = false;
                });
            }
            else
            {
                // Savegame creation or reload failed.
                myMenu.buttonSelector.enableSelector(false);     // false: no fake click.
                // On failure the menu stays on this state and becomes usable again.
                changingState = false;
            }
        }
        else
        {
            // Load the proper savegame.
            SavegameUtility.loadSavegameAsMain(savegames[saveIndex - 1]);
            goToState("PlayMenu");
        }
    }

    protected override void changeStateEnd()
    {
        BackgroundGui.close();
    }

    public void destroyGUI()
    {
        // myMenu can be null if createGUI left early for MainMenu.
        if (myMenu != null)
            myMenu.clear();
    }
}
