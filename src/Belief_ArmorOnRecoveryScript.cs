/*
 * Applies an armor belief perk to the character each time the player controller reports recovery
 * from stun.
 */
using UnityEngine;

public class Belief_ArmorOnRecoveryScript : PerkScript {
	private void Start () {
		playerController.onUnstunned += armorOnRecovery;
	}

	void armorOnRecovery(){
		characterController.applyPerk("onRecoveryArmor_belief",characterController,true);
	}
	void OnDestroy () {
		playerController.onUnstunned -= armorOnRecovery;
	}

}
