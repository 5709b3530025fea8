/*
 * Lets the player eat objects whose name contains "giantAtom". The eating check reports them as
 * good, and eating one applies a lava walking perk and marks the outcome as absorbed.
 */
using UnityEngine;

public class Belief_PlutoniumWalkOnLavaScript : PerkScript {
	void Start () {
		playerController.onEating += plutoniumLavaWalking;
		playerController.eatActionHandler.onEatingCheck += setPlutoniumEatingToGood;
	}

	void setPlutoniumEatingToGood(EatableBehaviour eb, ref CharacterActionEat.EatingCheckResult result){
		// The match is a substring test on the object's name, so any name that contains the text
		// qualifies.
		if(eb.name.Contains("giantAtom")){
			result = CharacterActionEat.EatingCheckResult.Good;
		}
	}

	void plutoniumLavaWalking(EatableBehaviour eb, DamageReceiver dr, ref DamageOutcome outcome){
		// Other food passes through untouched, keeping the outcome set elsewhere.
		if(eb.name.Contains("giantAtom")){
			characterController.applyPerk("plutoniumLavaWalking",characterController,true);
			outcome = DamageOutcome.Absorbed;
		}
	}

	void OnDestroy () {
		playerController.onEating -= plutoniumLavaWalking;
		playerController.eatActionHandler.onEatingCheck -= setPlutoniumEatingToGood;
	}

}
