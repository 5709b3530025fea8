/*
 * Applies a dodge belief perk to the character each time it dodges an attack.
 */
using UnityEngine;

public class Belief_DodgeOnDodgeScript : PerkScript {
	private void Start () {
		characterController.onDodge += giveBoost;
	}

	void giveBoost(CharacterController trueDealer, DamageDealer.HitFlags damageFlags){
		characterController.applyPerk("onDodgeDodge_belief",characterController,true);
	}
	void OnDestroy () {
		characterController.onDodge -= giveBoost;
	}
}
