/*
 * Keeps the character's slime drip effect counter raised while this perk component exists.
 */
using UnityEngine;

public class SlimeDripEffectScript : PerkScript {
	
	private void Start () {
		characterController.characterPrefab.slimeDripCharEffect.counter++;
	}

	private void OnDestroy () {
		characterController.characterPrefab.slimeDripCharEffect.counter--;
	}
}
