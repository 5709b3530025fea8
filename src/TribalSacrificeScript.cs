/*
 * For the "Banana" and "DogAnognona" units only, removes the banana hat with
 * takeBananaHatOffPretty on Start and with takeBananaHatOff on destroy. The destroy step is
 * skipped if the character is gone.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class TribalSacrificeScript : PerkScript
{
	private void Start()
	{
		if (characterController.connector.gameUnit.gameUnitName == "Banana" || characterController.connector.gameUnit.gameUnitName == "DogAnognona")
		{
			characterController.characterPrefab.takeBananaHatOffPretty();
		}
	}

	private void OnDestroy()
	{
		if (characterController == null)
		{
			return;
		}
		if (characterController.connector.gameUnit.gameUnitName == "Banana" || characterController.connector.gameUnit.gameUnitName == "DogAnognona")
		{
			characterController.characterPrefab.takeBananaHatOff();
		}
	}
}
