/*
 * Grants water walking for a limited time in water. The perk is applied on start and removed once
 * the timer, built up during water updates, reaches activeTime. It is reapplied after any update
 * for a different liquid, and death removes it.
 */
using UnityEngine;

public class Belief_TimedWalkOnWaterScript : PerkScript {
	bool hasPerkActive;
	TimeBuildupEvent perkActiveTimer = new TimeBuildupEvent();
	float activeTime = 10;

	void Start () {
		characterController.onLiquidInteractionUpdate += waterWalkingCheck;
		// The flag mirrors whether the perk is currently applied, so apply and remove calls stay
		// paired.
		hasPerkActive = true;
		characterController.applyPerk("cometWaterWalking",characterController,true);
		characterController.onCharacterDeath += clearOnDeath;
	}

	void clearOnDeath(){
		hasPerkActive = false;
		characterController.removePerk("cometWaterWalking",characterController,false);
	}

	void waterWalkingCheck(float deltaTime, int liquidElementInt, bool isLiquidShallow, bool isLiquidWalkable){
		if(liquidElementInt == (int)ElementColour.Water){
			// Once hasPerkActive is false, the timer stops being fed until a non-water update
			// re-enables the perk.
			if(hasPerkActive && perkActiveTimer.iterateEvent(deltaTime,activeTime)){
				hasPerkActive = false;
				characterController.removePerk("cometWaterWalking",characterController,false);
			}
		}
		else{
			// Cancelling here makes the next water stay start from an empty timer.
			perkActiveTimer.CancelEvent();
			if(!hasPerkActive){
				hasPerkActive = true;
				characterController.applyPerk("cometWaterWalking",characterController,true);
			}
		}
	}

	void OnDestroy () {
		characterController.onCharacterDeath -= clearOnDeath;
		characterController.onLiquidInteractionUpdate -= waterWalkingCheck;
	}
}
