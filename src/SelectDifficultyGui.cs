/*
 * Runs the difficulty-selection screen. create wires the accept and cancel buttons. Start builds
 * four cards into child slots and sets up two keyboard selectors, one for the cards and one for
 * the bottom menu, which hand focus to each other when moved past their edge. Picking a card
 * records its index and marks only that card. Accept passes the index to onComplete and cancel
 * calls onCancel; both then destroy the screen. Update also treats a Cancel press from the system
 * player or any playing player as cancel.
 */
using UnityEngine;

public class SelectDifficultyGui : MonoBehaviour 
{
	public delegate void OnComplete(int difficulty);
	public delegate void OnCancel();

	OnComplete onComplete;
	OnCancel onCancel;

	public Transform difficultyContainer;
	public Transform menuContainer;
	public SimpleGameMenuButtonBehaviour acceptButton;
	public SimpleGameMenuButtonBehaviour cancelButton;
	
	UISelectButtonWithKeys[] selectors;
	SelectDifficultyButton[] buttons;
	
	int difficulty = 0;

	public static SelectDifficultyGui create(OnComplete onComplete, OnCancel onCancel)
	{
		GameObject go = GameObject.Instantiate<GameObject>((GameObject)Resources.Load("GuiPrefabs/SelectDifficultyGui"));
		SelectDifficultyGui sdg = go.GetComponent<SelectDifficultyGui>();
		sdg.onComplete = onComplete;
		sdg.onCancel = onCancel;

		sdg.acceptButton.setOnClick(delegate(GameObject sender) {
			sdg.onConfirmButton();
		});

		sdg.cancelButton.setOnClick(delegate(GameObject sender) {
			sdg.onCancelButton();
		});

		return sdg;
	}

	void Start () 
	{
		selectors = new UISelectButtonWithKeys[2];
		selectors[0] = difficultyContainer.GetComponent<UISelectButtonWithKeys>();
		selectors[1] = menuContainer.GetComponent<UISelectButtonWithKeys>();
	
		buttons = new SelectDifficultyButton[4];

		for (int i = 0; i < 4; i++)
		{
			// Card i is placed under the slot named i+1, so the slots "1" to "4" must exist under
			// difficultyContainer.
			buttons[i] = SelectDifficultyButton.create(difficultyContainer.Find((i+1).ToString()), i, onDifficultySelection);

			SimpleGameMenuButtonBehaviour b = buttons[i].GetComponent<SimpleGameMenuButtonBehaviour>();
			b.masterSelector = selectors[0];
		}
		
		// The card selector starts active and the menu selector starts disabled.
		selectors[0].restart();
		selectors[0].select(0, 1, false, true);
		selectors[1].disableSelector();
		
		selectors[0].outOfBoundBottom = delegate(UISelectButtonWithKeys selector) {
			selectors[0].disableSelector();
			selectors[1].enableSelector();
		};
		
		selectors[1].outOfBoundTop = delegate(UISelectButtonWithKeys selector) {
			selectors[1].disableSelector();
			selectors[0].enableSelector();
			selectors[0].select(0, 3, false, true);
		};

		// Preselects difficulty 1 (the second card) once the buttons exist. This also re-enables
		// the card selector.
		onDifficultySelection(1);
	}

	void onDifficultySelection(int _difficulty)
	{
		selectors[1].disableSelector();
		selectors[0].enableSelector();

		this.difficulty = _difficulty;
		
		// Clears every confirm mark first, so exactly one card, the chosen one, shows it.
		foreach (SelectDifficultyButton b in buttons)
		{
			b.reset();
		}
		buttons[difficulty].enable();
	}

	public void onCancelButton()
	{
		selectors[0].disableSelector();
		selectors[1].enableSelector();

		if (onCancel != null)
		{
			onCancel();
		}
		close();
	}

	public void onConfirmButton()
	{
		selectors[0].disableSelector();
		selectors[1].enableSelector();

		if (onComplete != null)
		{
			onComplete(difficulty);
		}
		close();
	}
	
	void close()
	{
		GameObject.Destroy(gameObject);
	}
	
	void Update () 
	{
		// The system player is checked first; the else and the break make cancel run at most once
		// per frame.
		if (Rewired.ReInput.players.SystemPlayer.GetButtonDown("Cancel"))
		{
			EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
			this.onCancelButton();
		}
		else
		{
			foreach(GamePlayManager.PlayerEntity p in GamePlayManager.Self.playingPlayers) 
			{
				if (p.playerRewiredInput.GetButtonDown("Cancel"))
				{
					EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
					this.onCancelButton();
					break;
				}
			}
		}
	}
}
