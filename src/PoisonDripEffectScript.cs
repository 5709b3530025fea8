/*
 * Raises the character's poison drip effect counter while present and lowers it on destroy.
 */
using UnityEngine;

public class PoisonDripEffectScript : PerkScript {

	private void Start () {
		characterController.characterPrefab.poisoneDripCharEffect.counter++;
	}

	private void OnDestroy () {
		characterController.characterPrefab.poisoneDripCharEffect.counter--;
	}
}
