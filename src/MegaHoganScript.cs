using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Shows the MegaHogan model and hides it on death or on removal, whichever comes first.
/// </summary>
public class MegaHoganScript : PerkScript
{
	private void Start()
	{
		playerController.characterPrefab.MegaHoganModel.SetActive(true);
		characterController.onCharacterDeath += endMegaHogan;
	}

	private void OnDestroy()
	{
		// Removal calls the same teardown as death. Unsubscribing twice does nothing.
		endMegaHogan();
	}

	private void endMegaHogan()
	{
		if (playerController != null)
		{
			playerController.characterPrefab.MegaHoganModel.SetActive(false);
			characterController.onCharacterDeath -= endMegaHogan;
		}
	}
}
