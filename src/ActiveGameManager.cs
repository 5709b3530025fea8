/*
 * Registers every menu and gameplay screen as a named state in the inherited gameStates machine,
 * then starts play in the "Intro" state. The string keys given here are the names used to switch
 * states, as startGame does with "Intro", so a key must match its callers exactly. The before and
 * after init hooks do nothing.
 */
using UnityEngine;

public class ActiveGameManager : DaldaDexManager {

    public override void beforeGameInit() {
    }

    public override void afterGameInit() {
    }

    public override void initGameStates() {
        Debug.Log("ActiveGameManager -> InitGameStates");

        // Each state is stored under the string key beside it, and later switches look the state
        // up by that exact key.
        gameStates.addState(new State_Intro(), "Intro");
        gameStates.addState(new State_AttractMode(), "AttractMode");
        gameStates.addState(new State_AttractModeVideo(), "AttractModeVideo");
        gameStates.addState(new State_MainMenu(), "MainMenu");
        gameStates.addState(new State_PlayMenu(), "PlayMenu");
        gameStates.addState(new State_SelectCharacter(), "SelectCharacter");
        gameStates.addState(new State_SelectLevel(), "SelectLevel");
        gameStates.addState(new State_WorldMap(), "WorldMap");
        gameStates.addState(new State_SceneEditor(), "SceneEditor");
        gameStates.addState(new State_Game(), "Game");
        gameStates.addState(new State_Scores(), "Scores");
        gameStates.addState(new State_Options(), "Options");
        gameStates.addState(new State_VideoOptions(), "VideoOptions");
        gameStates.addState(new State_AudioOptions(), "AudioOptions");
        gameStates.addState(new State_Disclamer(), "Disclamer");
        gameStates.addState(new State_ChallengeComplete(), "ChallengeComplete");
        gameStates.addState(new State_LoadMenu(), "LoadMenu");
        gameStates.addState(new State_CutsceneMenu(), "CutsceneMenu");
        gameStates.addState(new State_Credits(),"Credits");
        gameStates.addState(new State_SavingInfo(),"SavingInfo");
    }

    public override void startGame() {
        EvilConsole.log("Welcome to Super Cane Magic ZERO!");

        // "Intro" must be one of the keys registered in initGameStates for this switch to find its
        // state.
        gameStates.changeToState("Intro");


    }
}
