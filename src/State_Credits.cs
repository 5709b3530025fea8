/// <summary>
/// Credits screen: onStateEnter starts the leaderboards music, and the curtain callback rolls the
/// credits with backToMain as the finish handler. backToMain moves to MainMenu only once, and
/// update also runs demoModeVideoCheck each frame.
/// </summary>
public class State_Credits : MenuState
{
	public static bool loaded = false;

	public override void update()
	{
		base.update();
		demoModeVideoCheck();
	}

	public override void resetState()
	{
		changingState = false;
	}

	public override void onStateEnter()
	{
		EvilAudioManager.Self.setListeningCamera(UnityEngine.Camera.main);
		BackgroundGui.open();
		EvilAudioManager.Self.PlayMusic("leaderboards", true, true);
		BlackCurtainManager.Self.toggleCurtain(true, 0f, delegate
		{
			GameOptions.Self.creditsScroller.RollCredits(backToMain, true, true);
		});
		changingState = false;
	}

	public override void onStateExit()
	{
	}

	public override void onStateAdded()
	{
	}

	public void backToMain()
	{
		if (!changingState)
		{
			changingState = true;
			goToState("MainMenu");
		}
	}

	protected override void changeStateEnd()
	{
		BackgroundGui.close();
	}
}
