/*
 * Shows the saving-info panel over the background and waits 4 seconds. After that, once the
 * starting assets and pools are loaded, each update requests the delayed level and mesh loads. It
 * then moves to MainMenu on any button release, or after another 4 seconds.
 */
using UnityEngine;

public class State_SavingInfo : MenuState
{
	public State_SavingInfo()
	{
	}

	public override void resetState()
	{
	}

	public override void onStateEnter()
	{
		BackgroundGui.open();
		this.createGUI();
	}

	public override void onStateAdded()
	{
	}

	public void createGUI()
	{
		SavingGui.Self.savingInfoPanel.SetActive(true);
	}

	public override void update()
	{
		if (changingState)
		{
			return;
		}
		if (this.timer1 > 0f)
		{
			this.timer1 -= EvilTimer.interfaceTimer.deltaTime;
			return;
		}
		if (!DaldaDexManager.Self.hasLoadedAllStartingAssetsAndPools())
		{
			return;
		}
		DaldaDexManager.Self.loadDelayedLevelsAsync();
		DaldaDexManager.Self.loadDelayedBakedMeshesAsync();
		if (Rewired.ReInput.players.SystemPlayer.GetAnyButtonUp())
		{
			changingState = true;
			goToState("MainMenu");
			return;
		}
		if (this.timer2 > 0f)
		{
			this.timer2 -= EvilTimer.interfaceTimer.deltaTime;
		}
		else
		{
			changingState = true;
			goToState("MainMenu");
		}
	}

	protected override void changeStateBegin()
	{
		base.changeStateBegin();
		// Running the exit steps at the start of the transition hides the panel and shows the
		// cursor before the change completes.
		this.onStateExit();
	}

	public override void onStateExit()
	{
		this.destroyGUI();
		MouseManager.Self.ShowCursor();
	}

	protected override void changeStateEnd()
	{
		BackgroundGui.close();
	}

	public void destroyGUI()
	{
		SavingGui.Self.savingInfoPanel.SetActive(false);
	}

	private bool loadedDelayedAssets;

	private float timer1 = 4f;

	private float timer2 = 4f;
}
