/*
 * Applies a healing buff belief perk each time the player eats, whatever the food or the outcome.
 */
using UnityEngine;

public class Belief_HealingBoostOnEatScript : PerkScript {
	void Start () {
		playerController.onEating += healingBuff;
	}

	void healingBuff(EatableBehaviour eb, DamageReceiver dr, ref DamageOutcome outcome){
		characterController.applyPerk("onEatHealingBuff_belief",characterController,true);
	}

	void OnDestroy () {
		playerController.onEating -= healingBuff;
	}

}
