/*
 * Raises the star dust effect counter by one on Start and lowers it again on destroy.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class StarDustEffectScript : PerkScript
{
	private void Start()
	{
		characterController.characterPrefab.starDustCharEffect.counter++;
	}

	private void OnDestroy()
	{
		characterController.characterPrefab.starDustCharEffect.counter--;
	}
}
