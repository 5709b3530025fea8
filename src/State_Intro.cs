/*
 * Plays the intro. IntroGui gets a map from frame index to callback: frames 0, 2 and 4 play an
 * impact sound, frame 6 a bark, and frame 7 marks the intro as done and starts the menu theme. In
 * update, a released button on the system player moves to SavingInfo. Until that happens, each
 * update after the intro ends asks for delayed levels and baked meshes to load.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class State_Intro : MenuState
{
	IntroGui gui = null;
	bool introDone = false;
	
	public State_Intro()
	{
	}
	
	public override void resetState() { }
	
	public override void onStateEnter()
	{
        EvilAudioManager.Self.setListeningCamera(Camera.main);
        gui = IntroGui.create(
            new Dictionary<int, IntroGui.OnSequenceFrame>()
            {
                { 0, () =>      { EvilAudioManager.Self.PlaySFX ("3DSOUND", "impattoGeneric", EvilAudioManager.LoopType.NoLoop); } },
                { 2, () =>      { EvilAudioManager.Self.PlaySFX ("3DSOUND", "impattoGeneric", EvilAudioManager.LoopType.NoLoop); } },
                { 4, () =>      { EvilAudioManager.Self.PlaySFX ("3DSOUND", "impattoGeneric", EvilAudioManager.LoopType.NoLoop); } },
                { 6, () =>      { EvilAudioManager.Self.PlaySFX ("GLOBAL", "Bark", EvilAudioManager.LoopType.NoLoop); } },
                { 7, () =>      { introDone = true;
                                    State_MainMenu.playThemeMusic();}
                }
            });
        BackgroundGui.open();
        createGUI();
	}
	
	public override void onStateAdded()
	{
	}
	
	public void createGUI()
	{
	}
	
	public override void update()
	{
		// The changingState guard makes one press cause only one transition, because update keeps
		// running while the state change is in progress.
		if (changingState)
			return;

		if (ReInput.players.SystemPlayer.GetAnyButtonUp())
		{
			changingState = true;

            EvilAudioManager.Self.PlaySFX("GLOBAL", "startConfirm", EvilAudioManager.LoopType.NoLoop);
			goToState("SavingInfo");
		}
		else if (introDone)
		{
			// These calls run on every update after frame 7 until a button is pressed.
			DaldaDexManager.Self.loadDelayedLevelsAsync();
			DaldaDexManager.Self.loadDelayedBakedMeshesAsync();
		}
	}

	/// <summary>
	/// onStateExit runs at the start of the change, but the intro GUI object and the background are
	/// only destroyed in changeStateEnd.
	/// </summary>
	protected override void changeStateBegin()
	{
		base.changeStateBegin();

		onStateExit();
	}
	
	public override void onStateExit()
	{
        destroyGUI();
        MouseManager.Self.ShowCursor();
	}

	protected override void changeStateEnd()
	{
		BackgroundGui.close();
        if (gui != null)
            GameObject.Destroy(gui.gameObject);
    }

	public void destroyGUI()
	{
	}
	
	// Managed static
	public static bool loaded = false;
}
