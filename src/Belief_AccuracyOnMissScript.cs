/*
 * Applies an accuracy belief perk to the character whenever one of its hits is dodged.
 */
using UnityEngine;

public class Belief_AccuracyOnMissScript : PerkScript {
	private void Start () {
		characterController.onHittingTarget += giveBoost;
	}

	void giveBoost(CharacterController target, ref DamageOutcome outcome, DamageDealerTypes damageType){
		// Only the Dodged outcome counts; normal and critical hits give nothing.
		if(outcome == DamageOutcome.Dodged){
			characterController.applyPerk("onMissAccuracy_belief",characterController,true);
		}
	}

	void OnDestroy () {
		characterController.onHittingTarget -= giveBoost;
	}

}
