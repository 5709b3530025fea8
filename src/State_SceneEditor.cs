/*
 * Editor state that stops the music, fades the camera and GUI in, enables the editor and starts
 * gameplay with null arguments. It tears the game down on exit.
 */
using UnityEngine;

public class State_SceneEditor : State
{
	public State_SceneEditor()
	{
	}

	public override void update()
	{
		this.handleControls();
	}

	public override void resetState()
	{
	}

	public override void onStateEnter()
	{
		EvilAudioManager.Self.StopMusic();
		EvilCameraManager.Self.FadeIn(0.5f, EasingType.Linear, null);
		EvilCameraManager.Self.FadeInGuiEffect(1f, true);
		GamePlayManager.Self.enableEditor();
		GamePlayManager.Self.initializeGamePlay(null, null);
		// A second, slower quadratic fade follows once gameplay is initialized.
		EvilCameraManager.Self.FadeIn(2f, EasingType.InQuadratic, null);
	}

	public override void onStateExit()
	{
		GamePlayManager.Self.tearDownGame();
	}

	public override void onStateAdded()
	{
	}

	public void handleControls()
	{
	}

	public void createGUI()
	{
	}

	public Easing destroyGUI()
	{
		return new Easing();
	}
}
