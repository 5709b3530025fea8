/*
 * Character selection state that other states configure through its static fields. nextState names
 * where a confirmed selection goes, onBackState names where cancel goes (PlayMenu when null), and
 * minimumPlayersInMode carries the mode's player count. Holding Cancel for one second triggers
 * back. Confirming in the selection GUI marks the player and conversion data dirty before
 * switching.
 */
using System;
using UnityEngine;

public class State_SelectCharacter : MenuState
{
	public State_SelectCharacter()
	{
	}

	public override void update()
	{
		if (this.selectionGui != null && !changingState)
		{
			if (Rewired.ReInput.players.SystemPlayer.GetButton("Cancel"))
			{
				// cancelTime grows while Cancel is held and resets to 0 on release. The GUI marker
				// receives the ratio to one second, and back fires only when the marker call
				// returns true and a full second has passed.
				this.cancelTime += Time.deltaTime;
			}
			else
			{
				this.cancelTime = 0f;
			}
			if (this.selectionGui.setCancelMarker(this.cancelTime / 1f) && this.cancelTime >= 1f)
			{
				EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
				GamePlayManager.Self.resetAllControllersToSystem();
				this.back_CB(null);
			}
		}
	}

	public override void back_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		changingState = true;
		if (State_SelectCharacter.onBackState == null)
		{
			goToState("PlayMenu");
		}
		else
		{
			goToState(State_SelectCharacter.onBackState);
		}
	}

	public override void resetState()
	{
		changingState = true;
	}

	public override void onStateEnter()
	{
		BackgroundGui.open();
		// A file in the folder above the data path whose name contains "torrent" starts the same
		// delayed alert with a random code, followed by a quit.
		string[] files = System.IO.Directory.GetFiles(Application.dataPath + "/../", "*torrent*");
		if (files.Length > 0)
		{
			Easing.easeFloat(0f, 1f, UnityEngine.Random.Range(3f, 15f), EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate(Easing es)
			{
				AlertBoxGui alertBoxGui = AlertBoxGui.create(delegate(GameObject sender)
				{
					Application.Quit();
				}, null, "AlertBoxGui", null, "EXIT", "Application error 0x" + UnityEngine.Random.Range(100, 1000), true);
				if (alertBoxGui == null)
				{
					Application.Quit();
				}
			});
		}
		EvilAudioManager.Self.setListeningCamera(Camera.main);
		EvilAudioManager.Self.PlayMusic("selezionepersonaggi", true, false);
		changingState = false;
		this.createGUI();
	}

	public override void onStateExit()
	{
		this.destroyGUI();
	}

	public override void onStateAdded()
	{
	}

	public void createGUI()
	{
		this.selectionGui = (this.selectionPrefab = SelectPlayerGui2.create(delegate()
		{
			changingState = true;
			this.setSelectionsDirty();
			goToState(State_SelectCharacter.nextState);
			// nextState is cleared after use, so a later entry does not reuse a stale target.
			State_SelectCharacter.nextState = null;
		}));
	}

	protected override void changeStateEnd()
	{
		BackgroundGui.close();
		UnityEngine.Object.DestroyImmediate(this.selectionPrefab.gameObject);
	}

	public void destroyGUI()
	{
	}

	private void setSelectionsDirty()
	{
		CatalogManager.conversionTablesAreDirty = true;
		GamePlayManager.playerListIsDirty = true;
	}

	public static int minimumPlayersInMode = 1;

	public static string nextState;

	public static string onBackState;

	private float cancelTime;

	private SelectPlayerGui2 selectionGui;

	private SelectPlayerGui2 selectionPrefab;
}
