/*
 * Applies a timed belief perk to the character every time it kills a target.
 */
using UnityEngine;

public class Belief_SeeComicbookThingsScript : PerkScript {
	void Start () {
		characterController.onKilledTarget += giveBoost;
	}

	void giveBoost(CharacterController target, DamageDealer.HitFlags flags){
		characterController.applyPerk("timed2dExpBoost_belief",characterController,true);
	}
	void OnDestroy () {
		playerController.onKilledTarget -= giveBoost;
	}

}
