/// <summary>
/// Plays the attract videos in rotation: the static counter survives between entries and cycles 1,
/// 2, 3, then back to 1, and the end of each video switches to MainMenu.
/// </summary>
public class State_AttractModeVideo : State
{
	private static int lastVideo = 1;

	public override void resetState()
	{
	}

	public override void onStateEnter()
	{
		TorletraVideoPlayer.OnVideoEnd onVideoEnd = delegate
		{
			DaldaDexManager.Self.gameStates.changeToState("MainMenu");
		};
		TorletraVideoPlayer.Self.playVideo("AttractVideo" + lastVideo.ToString(), null, onVideoEnd, 0f);
		lastVideo++;
		if (lastVideo > 3)
		{
			lastVideo = 1;
		}
	}

	public override void onStateAdded()
	{
	}

	public void createGUI()
	{
	}

	public override void update()
	{
	}

	public override void onStateExit()
	{
		MouseManager.Self.ShowCursor();
	}
}
