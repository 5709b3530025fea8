/*
 * Keeps the character's mud drip effect counter raised while this perk component exists.
 */
using UnityEngine;

public class MudDripEffectScript : PerkScript {

	private void Start () {
		characterController.characterPrefab.mudDripCharEffect.counter++;
	}

	private void OnDestroy () {
		characterController.characterPrefab.mudDripCharEffect.counter--;
	}
}
