/*
 * Audio options menu with volume rows for master, music and effects, two mute toggles and a back
 * button. Each volume row's up and down callbacks move the level by 0.05, relabel the pressed
 * button from the value read back from the audio manager, and save the settings at once. The mute
 * toggles and the back button do nothing while changingState is set. onStateEnter clears that flag
 * and builds the menu, and onStateExit clears the menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class State_AudioOptions : MenuState
{
	private ControlsMenuGui controlsGui;

	private bool fullScreen;

	public static bool loaded = false;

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
		// Each volume label is the localized title, a newline, then the linear volume rounded to
		// two decimals and multiplied by 100, so 0.75 shows as 75.
		list.Add(new GameMenuButton(@default["MENU_MASTER_VOLUME"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.masterAudioVolume, 2) * 100f, null, SimpleGameMenu.MenuBlueprints.StandardMenuButtonOperators, "confirm", masterUp_CB, masterDown_CB));
		list.Add(new GameMenuButton(@default["MENU_MUSIC"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.getLinearMusicMaxVolume(), 2) * 100f, null, SimpleGameMenu.MenuBlueprints.StandardMenuButtonOperators, "confirm", musicUp_CB, musicDown_CB));
		// SFX group 0 stands in for every effects group. The sfx callbacks read it and then set
		// all groups from that value.
		list.Add(new GameMenuButton(@default["MENU_EFFECTS"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.SFXS[0].GetLinearGroupMaxVolume(), 2) * 100f, null, SimpleGameMenu.MenuBlueprints.StandardMenuButtonOperators, "confirm", sfxUp_CB, sfxDown_CB));
		// The label reads ON when muted and OFF otherwise; the toggle callbacks use the same rule.
		string text = ((!EvilAudioManager.Self.mutedMusic) ? "OFF" : "ON");
		list.Add(new GameMenuButton(@default["MENU_MUTE_MUSIC"] + " " + text, toggleMuteMusic_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		string text2 = ((!EvilAudioManager.Self.mutedAllSfx) ? "OFF" : "ON");
		list.Add(new GameMenuButton(@default["MENU_MUTE_SFX"] + " " + text2, toggleMuteSfx_CB, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm"));
		list.Add(new GameMenuButton(@default["MENU_BACK"], back_CB, SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel"));
		myMenu = new SimpleGameMenu("MainMenu", list, string.Empty, SimpleGameMenu.MenuBlueprints.StandardMenuButton);
		myMenu.draw();
	}

	/// <summary>
	/// The label is re-read from the manager after the change, so it shows whatever value the
	/// manager actually holds after the 0.05 step.
	/// </summary>
	private void masterUp_CB(GameObject sender)
	{
		EvilAudioManager.Self.masterAudioVolume += 0.05f;
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MASTER_VOLUME"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.masterAudioVolume, 2) * 100f);
		AudioSettings.saveCurrentAudioSettings();
	}

	private void masterDown_CB(GameObject sender)
	{
		EvilAudioManager.Self.masterAudioVolume -= 0.05f;
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MASTER_VOLUME"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.masterAudioVolume, 2) * 100f);
		AudioSettings.saveCurrentAudioSettings();
	}

	private void musicUp_CB(GameObject sender)
	{
		// The step is applied to the linear maximum returned by the getter, and the result is
		// written to maxMusicVolume.
		EvilAudioManager.Self.maxMusicVolume = EvilAudioManager.Self.getLinearMusicMaxVolume() + 0.05f;
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MUSIC"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.getLinearMusicMaxVolume(), 2) * 100f);
		AudioSettings.saveCurrentAudioSettings();
	}

	private void musicDown_CB(GameObject sender)
	{
		EvilAudioManager.Self.maxMusicVolume = EvilAudioManager.Self.getLinearMusicMaxVolume() - 0.05f;
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MUSIC"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.getLinearMusicMaxVolume(), 2) * 100f);
		AudioSettings.saveCurrentAudioSettings();
	}

	private void sfxUp_CB(GameObject sender)
	{
		// Writes every effects group from group 0's value plus 0.05, which realigns any groups
		// that had drifted apart.
		EvilAudioManager.Self.SetAllSfxGroupsMaxVolume(EvilAudioManager.Self.SFXS[0].GetLinearGroupMaxVolume() + 0.05f);
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_EFFECTS"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.SFXS[0].GetLinearGroupMaxVolume(), 2) * 100f);
		AudioSettings.saveCurrentAudioSettings();
	}

	private void sfxDown_CB(GameObject sender)
	{
		EvilAudioManager.Self.SetAllSfxGroupsMaxVolume(EvilAudioManager.Self.SFXS[0].GetLinearGroupMaxVolume() - 0.05f);
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_EFFECTS"] + "\n" + UtilityMethods.RoundToDigit(EvilAudioManager.Self.SFXS[0].GetLinearGroupMaxVolume(), 2) * 100f);
		AudioSettings.saveCurrentAudioSettings();
	}

	public void toggleMuteMusic_CB(GameObject sender)
	{
		if (!changingState)
		{
			// Toggles first and saves second, so the stored settings include the new mute state;
			// the label is then read back from the manager.
			AudioSettings.toggleMuteMusic();
			AudioSettings.saveCurrentAudioSettings();
			string text = ((!EvilAudioManager.Self.mutedMusic) ? "OFF" : "ON");
			sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MUTE_MUSIC"] + " " + text);
		}
	}

	public void toggleMuteSfx_CB(GameObject sender)
	{
		if (!changingState)
		{
			AudioSettings.toggleMuteSfx();
			AudioSettings.saveCurrentAudioSettings();
			string text = ((!EvilAudioManager.Self.mutedAllSfx) ? "OFF" : "ON");
			sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(CatalogManager.Self["MENU_MUTE_SFX"] + " " + text);
		}
	}

	public override void back_CB(GameObject sender)
	{
		if (!changingState)
		{
			// Set before goToState so that repeated presses during the transition are ignored.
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
		// Closes the background opened in onStateEnter once the state change finishes.
		BackgroundGui.close();
	}

	public void destroyGUI()
	{
		if (controlsGui != null)
		{
			controlsGui.destroy();
		}
		// Clears the menu built by createGUI; onStateExit calls this.
		myMenu.clear();
	}
}
