/*
 * Applies an armor belief perk to the character each time its damage receiver reports a full
 * damage effect, whatever the amount, type or critical flag.
 */
using UnityEngine;

public class Belief_ArmorOnHitReceivedScript : PerkScript {
	private void Start () {
		characterController.damageReceiver.onFullDamageEffect += giveBoost;
	}

	void giveBoost(int damage, DamageReceiver.GameDamageTypes damageType,float stopTimeInflicted, CharacterController trueDealer, bool isCriticalHit, DamageDealer.HitFlags flags){
		characterController.applyPerk("onHitReceivedArmor_belief",characterController,true);
	}
	void OnDestroy () {
		characterController.damageReceiver.onFullDamageEffect -= giveBoost;
	}

}
