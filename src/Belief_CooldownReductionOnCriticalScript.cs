/*
 * Applies a cooldown reduction belief perk whenever this character's hit ends as a critical hit or
 * a critical kill.
 */
using UnityEngine;

public class Belief_CooldownReductionOnCriticalScript : PerkScript {
	private void Start () {
		characterController.onHittingTarget += giveBoost;
	}

	void giveBoost(CharacterController target, ref DamageOutcome outcome, DamageDealerTypes damageType){
		// Plain hits, kills and dodges are ignored.
		if(outcome == DamageOutcome.CriticalHit || outcome == DamageOutcome.CriticalKilled){
			characterController.applyPerk("onCriticalCdReduction_belief",characterController,true);
		}
	}
	void OnDestroy () {
		characterController.onHittingTarget -= giveBoost;
	}

}
