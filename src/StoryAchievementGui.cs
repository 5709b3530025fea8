/*
 * Shows a modal achievement popup. spawn activates it, pauses gameplay if it was not already
 * paused, fills the title, prompt and text, and starts a fade-in. For minDuration seconds of
 * interface time, Update only fades the widget in. After that it flashes the prompt and closes on
 * any button from a playing player or the system player, calling the close callback before hiding.
 */
using UnityEngine;

public class StoryAchievementGui : MonoBehaviour 
{
	public delegate void OnClose();

	public UILabel title;

	public UILabel subtitle;

	public UILabel pressAnyKey;

	public float inFadeTime = 0.1f;

	private OnClose onClose;

	private float startTime;
	private float minDuration = 1.25f;

	private UIWidget widget;

	private bool managingPause;

	void Awake()
	{
		widget = GetComponent<UIWidget>();
	}

	public void spawn(string content, OnClose _onClose)
	{
		gameObject.SetActive(true);
		pressAnyKey.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);

		// Only a popup that paused the game unpauses it, so a game already paused elsewhere stays
		// paused after close.
		if(!GamePlayManager.gamePaused)
		{
			GamePlayManager.gamePaused = true;
			managingPause = true;
		}

		
		onClose = _onClose;
		widget.alpha = 0.0f;
		title.text = CatalogManager.Self["OMG_ACHIEVEMENT_TITLE"];
		pressAnyKey.text = CatalogManager.Self ["PRESS_ANY_KEY"];
		subtitle.text = content;
		startTime = EvilTimer.interfaceTimer.time;

		EvilAudioManager.Self.PlaySFX("GLOBAL", "OmgGuiOpen", EvilAudioManager.LoopType.NoLoop);
	}

	void Update()
	{
		float time = EvilTimer.interfaceTimer.time;
		if(time < startTime + minDuration)
		{
			float dt = time - startTime;
			// Fades in over inFadeTime: with 0.1 and dt 0.05, alpha is 0.5. InverseLerp holds it
			// at 1 for the rest of minDuration, and input is ignored until then.
			widget.alpha = Mathf.InverseLerp(0.0f, inFadeTime, dt);
			return;
		}
		
		FlasherUtility.flashToColor(pressAnyKey.gameObject, new Color(0.0f, 0.0f, 0.0f, 0.0f), Color.black, 2.0f, "GraceFlashing", FlasherUtility.FlashingElement.UIWidget, false, string.Empty);
		
		bool buttonDown = false;
		
		foreach(var player in GamePlayManager.Self.playingPlayers)
		{
			if(player.playerRewiredInput.GetAnyButtonDown())
			{
				buttonDown = true;
				break;
			}
		}
		
		if(buttonDown || Rewired.ReInput.players.SystemPlayer.GetAnyButtonDown())
		{
			if(onClose != null)
			{
				onClose();
			}
			
			gameObject.SetActive(false);

			if(managingPause)
			{
				GamePlayManager.gamePaused = false;
			}

			managingPause = false;
		}
	}
}
