using UnityEngine;
using Rewired;

public class MenuState : State
{
	protected  bool changingState;
	protected SimpleGameMenu myMenu;
	public static  float demoModeVideoLastInput;
	public static  float demoModeVideoWait = 30.0f;
	
	public override void update ()
	{
		// changingState stays true once goToState begins, so Cancel cannot start a second
		// transition.
		if (!changingState && Rewired.ReInput.players.SystemPlayer.GetButtonDown ("Cancel")) {
			EvilAudioManager.Self.PlaySFX ("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
			back_CB (null);
		}
	}

	/// <summary>
	/// The button selector is flagged before the menu is destroyed, and the state switch comes
	/// last.
	/// </summary>
	override public void goToState (string stateName)
	{
		changingState = true;
		changeStateBegin ();

		if (myMenu != null) {
			myMenu.buttonSelector.menuStateIsChanging = true;
		}

		changeStateEnd ();

		if (myMenu != null) {
			myMenu.destroy ();
		}

		myManager.changeToState (stateName);
	}

	protected virtual void changeStateBegin ()
	{
	}

	protected virtual void changeStateEnd ()
	{
	}

	virtual public void back_CB (GameObject sender)
	{
		Debug.LogWarning ("Back Function Not Implemented for this State");
	}

	/// <summary>
	/// Outside demo mode the idle time always refreshes. In demo mode only a held button refreshes
	/// it, and a menu left idle for demoModeVideoWait seconds goes to the attract video.
	/// </summary>
	protected void demoModeVideoCheck ()
	{
		if (!GameOptions.Self.demoMode) {
			demoModeVideoLastInput = EvilTimer.interfaceTimer.time;
		} else {
			if (Rewired.ReInput.players.SystemPlayer.GetAnyButton () == true) {
				demoModeVideoLastInput = EvilTimer.interfaceTimer.time;
			} else if (EvilTimer.interfaceTimer.time - demoModeVideoLastInput > demoModeVideoWait) {
				goToState ("AttractModeVideo");
			}
		}
	}
}
