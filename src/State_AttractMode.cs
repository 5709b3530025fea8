/*
 * Title attract screen: on entry it hides the cursor, opens the background, picks one of three
 * theme tracks at random and creates the logo GUI. Any key press moves to MainMenu once.
 * changeStateBegin disables the GUIs and changeStateEnd destroys them and closes the background.
 */
using UnityEngine;

public class State_AttractMode : MenuState
{
	private LeaderboardGui leaderboardGui;

	private LogoGui logoGui;

	public override void update()
	{
		if (changingState)
		{
			return;
		}
		for (int i = 0; i < 4; i++)
		{
			if (Input.anyKeyDown)
			{
				// Set first so that later frames return early and the transition fires only once.
				changingState = true;
				EvilAudioManager.Self.PlaySFX("GLOBAL", "startConfirm");
				goToState("MainMenu");
				break;
			}
		}
	}

	public override void resetState()
	{
	}

	public override void onStateEnter()
	{
		MouseManager.Self.HideCursor();
		BackgroundGui.open();
		// The integer Random.Range excludes its upper bound, so only cases 0, 1 and 2 occur.
		switch (Random.Range(0, 3))
		{
		case 0:
			EvilAudioManager.Self.PlayMusic("ThemeOriginal", true);
			break;
		case 1:
			EvilAudioManager.Self.PlayMusic("ThemeMetal", true);
			break;
		case 2:
			EvilAudioManager.Self.PlayMusic("ThemeOrchestral", true);
			break;
		}
		next();
	}

	private void next()
	{
		logoGui = LogoGui.create();
	}

	public override void onStateExit()
	{
		MouseManager.Self.ShowCursor();
	}

	public override void onStateAdded()
	{
	}

	protected override void changeStateBegin()
	{
		if (leaderboardGui != null)
		{
			((Behaviour)leaderboardGui).enabled = false;
		}
		if (logoGui != null)
		{
			((Behaviour)logoGui).enabled = false;
		}
	}

	protected override void changeStateEnd()
	{
		if (leaderboardGui != null)
		{
			Object.Destroy(((Component)leaderboardGui).gameObject);
		}
		if (logoGui != null)
		{
			Object.Destroy(((Component)logoGui).gameObject);
		}
		BackgroundGui.close();
	}
}
