/*
 * Applies a dodge belief perk when the damage receiver reports full damage from a critical hit.
 */
using UnityEngine;

public class Belief_DodgeBoostOnCriticalReceivedScript : PerkScript {
	private void Start () {
		characterController.damageReceiver.onFullDamageEffect += giveBoost;
	}

	void giveBoost(int damage, DamageReceiver.GameDamageTypes damageType,float stopTimeInflicted, CharacterController trueDealer, bool isCriticalHit, DamageDealer.HitFlags flags){
		// Non-critical damage, whatever its amount or type, does not trigger the perk.
		if(isCriticalHit){
			characterController.applyPerk("onCriticalReceivedDodge_belief",characterController,true);
		}
	}
	void OnDestroy () {
		characterController.damageReceiver.onFullDamageEffect -= giveBoost;
	}

}
