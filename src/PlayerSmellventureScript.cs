/*
 * Colors the health bar purple over grey, dividing the 0–255 channels by 255. On destroy, empties
 * the bar and unsets it as the main bar.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlayerSmellventureScript : PerkScript
{
	private void Start()
	{
		characterController.healthBar.setPlayerColor(new Color(82f, 27f, 202f) / 255f, new Color(118f, 118f, 118f) / 255f);
	}

	private void OnDestroy()
	{
		if (!(characterController == null))
		{
			characterController.healthBar.setHealth(0f);
			characterController.healthBar.setAsMainBar(false);
		}
	}
}
