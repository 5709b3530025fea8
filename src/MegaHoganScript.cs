using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Shows the MegaHogan model and hides it on death, on player death or on removal, whichever comes
/// first.
/// </summary>
public class MegaHoganScript : PerkScript
{
	private void Start()
	{
		playerController.characterPrefab.MegaHoganModel.SetActive(true);
		characterController.onDeath += endMegaHogan;
		if (playerController.connector.gameOverhead as SimpleOverhead != null)
		{
			(playerController.connector.gameOverhead as SimpleOverhead).whenPlayerDies += new SimpleOverhead.WhenPlayerDies(endMegaHogan);
		}
	}

	private void OnDestroy()
	{
		// Removal calls the same teardown as death. Unsubscribing twice does nothing.
		endMegaHogan(playerController);
	}

	private void endMegaHogan(CharacterController something)
	{
		if (playerController != null)
		{
			playerController.characterPrefab.MegaHoganModel.SetActive(false);
			characterController.onDeath -= endMegaHogan;
			if (playerController.connector.gameOverhead as SimpleOverhead != null)
			{
				(playerController.connector.gameOverhead as SimpleOverhead).whenPlayerDies -= new SimpleOverhead.WhenPlayerDies(endMegaHogan);
			}
		}
	}
}
