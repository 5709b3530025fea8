/*
 * One difficulty card in the selection screen. create instantiates it from a prefab, stores its
 * difficulty index and callback, hides its confirm mark and parents it. Start wires the click to
 * the callback and fills the labels from GameDifficulty.difficulties at that index. Update shows
 * the hint while the selector sprite is enabled.
 */
using UnityEngine;

public class SelectDifficultyButton : MonoBehaviour 
{
	
	public delegate void OnSelection(int difficulty);

	int difficulty;
	OnSelection onSelection;

	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UILabel detailsLabel;
	public GameObject hint;
	public UISprite selector;
	public UITexture confirmTexture;

	public static SelectDifficultyButton create(Transform parent, int difficulty, OnSelection onSelection)
	{
		GameObject go = GameObject.Instantiate<GameObject>((GameObject)Resources.Load("GuiPrefabs/SelectDifficultyButtonGui"));
		SelectDifficultyButton sdb = go.GetComponent<SelectDifficultyButton>();
		sdb.difficulty = difficulty;
		sdb.onSelection = onSelection;
		// Hides the confirm texture right at creation, before Start runs.
		sdb.reset();

		// Passing false keeps the prefab's local position, rotation and scale relative to the new
		// parent.
		go.transform.SetParent(parent, false);

		return sdb;
	}
	
	void Start () 
	{
		this.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
		{
			// A null callback makes the click do nothing.
			if (onSelection != null)
			{
				onSelection(difficulty);
			}
		});

		titleLabel.text = GameDifficulty.getDifficultyName(GameDifficulty.difficulties[difficulty]);
		descriptionLabel.text = GameDifficulty.getDifficultyDescription(GameDifficulty.difficulties[difficulty]);
		detailsLabel.text = GameDifficulty.getDifficultyDetails(GameDifficulty.difficulties[difficulty]);
	}
	
	void Update () 
	{
		hint.SetActive(selector.enabled);
	}

	public void reset()
	{
		confirmTexture.enabled = false;
	}

	public void enable()
	{
		confirmTexture.enabled = true;
	}
}
