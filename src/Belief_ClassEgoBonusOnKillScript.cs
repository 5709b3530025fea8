/*
 * Applies a timed class ego belief perk to the character every time it kills a target.
 */
using UnityEngine;

public class Belief_ClassEgoBonusOnKillScript : PerkScript {
	void Start () {
		characterController.onKilledTarget += giveBoost;
	}

	void giveBoost(CharacterController target, DamageDealer.HitFlags flags){
		characterController.applyPerk("timedClassEgoBoost_belief",characterController,true);
	}
	void OnDestroy () {
		playerController.onKilledTarget -= giveBoost;
	}
}
