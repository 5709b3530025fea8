/*
 * Keeps an ego boost perk on the character while it is alive with health at or below 20%, and
 * removes the perk once health rises above that. It re-checks on every health change and on every
 * timed stats recalculation.
 */
using UnityEngine;

public class Belief_EgoBoostOnLowHpScript : PerkScript {

	float hpPercentage = 0.2f;

	private void Start () {
		characterController.onHealthPointsChanged += manageEgoBoost;
		characterController.connector.gameUnit.rpgUnit.onTimedStatsRecalc += manageEgoBoost;
	}

	void manageEgoBoost(){
		// The hasPerk checks stop double application and double removal. For example, 0.15 applies
		// the perk once, and a later 0.25 removes it; at exactly 0.2 the perk still applies.
		if(characterController.healthPercentage <= hpPercentage &&
		   !characterController.isDead() && !characterController.connector.gameUnit.rpgUnit.hasPerk("egoBoostLowHp_belief")){
			characterController.applyPerk("egoBoostLowHp_belief",characterController,true);
		}
		else if(characterController.healthPercentage > hpPercentage &&
		        characterController.connector.gameUnit.rpgUnit.hasPerk("egoBoostLowHp_belief")){
			characterController.removePerk("egoBoostLowHp_belief",characterController,false);
		}
	}

	void OnDestroy () {
		playerController.onHealthPointsChanged -= manageEgoBoost;
		if(playerController == null || playerController.connector == null)
			return;
		playerController.connector.gameUnit.rpgUnit.onTimedStatsRecalc -= manageEgoBoost;
	}

}
