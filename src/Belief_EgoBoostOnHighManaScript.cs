/*
 * Keeps an ego boost perk on the character while it is alive with mana at or above 90%, and
 * removes the perk once mana drops below that. It re-checks on every mana change and on every
 * timed stats recalculation.
 */
using UnityEngine;

public class Belief_EgoBoostOnHighManaScript : PerkScript {

	float manaPercentage = 0.9f;

	private void Start () {
		characterController.onManaPointsChanged += manageEgoBoost;
		characterController.connector.gameUnit.rpgUnit.onTimedStatsRecalc += manageEgoBoost;
	}

	void manageEgoBoost(){
		// The hasPerk checks stop double application and double removal. For example, 0.95 applies
		// the perk once, and a later 0.89 removes it; a dead character with high mana keeps it.
		if(characterController.manaPercentage >= manaPercentage &&
			!characterController.isDead() && !characterController.connector.gameUnit.rpgUnit.hasPerk("egoBoostHighMana_belief")){
			characterController.applyPerk("egoBoostHighMana_belief",characterController,true);
		}
		else if(characterController.manaPercentage < manaPercentage &&
				characterController.connector.gameUnit.rpgUnit.hasPerk("egoBoostHighMana_belief")){
			characterController.removePerk("egoBoostHighMana_belief",characterController,false);
		}
	}

	void OnDestroy () {
		playerController.onManaPointsChanged -= manageEgoBoost;
		if(playerController == null || playerController.connector == null)
			return;
		playerController.connector.gameUnit.rpgUnit.onTimedStatsRecalc -= manageEgoBoost;
	}

}
