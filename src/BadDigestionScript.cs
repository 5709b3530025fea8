/*
 * Makes every eating action count as bad for this player: the eating check is forced to Bad, and
 * the eating outcome is replaced by an inverted heal.
 */
using UnityEngine;

public class BadDigestionScript : PerkScript {
	private void Start () {
		playerController.onEating += allFoodIsBad;
		playerController.eatActionHandler.onEatingCheck += allFoodHurts;
	}

	void allFoodHurts(EatableBehaviour eb, ref CharacterActionEat.EatingCheckResult result){
		result = CharacterActionEat.EatingCheckResult.Bad;
	}

	void allFoodIsBad(EatableBehaviour eb, DamageReceiver dr, ref DamageOutcome outcome){
		// Reverses normal eating: food whose element harms this character heals by its feeding
		// points, and any other food applies them negated.
		if(characterController.damageReceiver.isElementEatingHarmful(eb)){
			outcome = dr.eatHealing(eb.feedingPoints,eb.element,eb.perks);
		}else{
			outcome = dr.eatHealing(-eb.feedingPoints,eb.element,eb.perks);
		}
	}

	void OnDestroy () {
		playerController.onEating -= allFoodIsBad;
		playerController.eatActionHandler.onEatingCheck -= allFoodHurts;
	}
}
