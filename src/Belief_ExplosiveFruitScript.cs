/*
 * Turns fruit into bomb-element food for this player. Picked-up fruit has its stats overwritten.
 * The eating check treats fruit as good unless eating bombs harms the character. Eating fruit
 * heals or hurts through the bomb element and marks the outcome as absorbed.
 */
using UnityEngine;

public class Belief_ExplosiveFruitScript : PerkScript {
	void Start () {
		playerController.onPickedItem += setFruitToExplosive;
		playerController.onEating += allowExplosiveFruitEating;
		playerController.eatActionHandler.onEatingCheck += setExplosiveFruitEatingToGood;
	}

	void setExplosiveFruitEatingToGood(EatableBehaviour eb, ref CharacterActionEat.EatingCheckResult result){
		GameUnit obj = eb.connector.gameUnit;
		// This only raises the result to Good; for non-fruit, or when bombs are harmful, whatever
		// other handlers set is kept.
		if(obj.isTagged("fruit") && ! characterController.damageReceiver.isElementEatingHarmful((int)ElementColour.Bomb)){
			result = CharacterActionEat.EatingCheckResult.Good;
		}
	}

	void setFruitToExplosive(ObjectController item){
		GameUnit obj = item.connector.gameUnit;
		if(obj.isTagged("fruit")){
			// Writes fixed values into objectStats[7] and flags each one to override its default.
			// It then recalculates perks so that the element, intensity, feeding points and
			// edibility take effect.
			obj.rpgUnit.objectStats[7][(int)Stats.ElementType].asInt = 1;
			obj.rpgUnit.objectStats[7][(int)Stats.ElementIntensity].asInt = 4;
			obj.rpgUnit.objectStats[7][(int)Stats.FeedingPoints].asInt = 17;
			obj.rpgUnit.objectStats[7][(int)Stats.IsEdible].asInt = 101;
			
			obj.rpgUnit.objectStats[7][(int)Stats.ElementType].overwriteDefault = true;
			obj.rpgUnit.objectStats[7][(int)Stats.ElementIntensity].overwriteDefault = true;
			obj.rpgUnit.objectStats[7][(int)Stats.FeedingPoints].overwriteDefault = true;
			obj.rpgUnit.objectStats[7][(int)Stats.IsEdible].overwriteDefault = true;
			obj.rpgUnit.recalcPerks(true);
		}
	}

	void allowExplosiveFruitEating(EatableBehaviour eb, DamageReceiver dr, ref DamageOutcome outcome){
		if(eb.connector.gameUnit.isTagged("fruit")){
			int element = (int)ElementColour.Bomb;
			// When bomb eating is harmful the feeding points are applied negated; otherwise they
			// heal.
			if(characterController.damageReceiver.isElementEatingHarmful(element)){
				dr.eatHealing(-eb.feedingPoints,element,eb.perks);
			}else{
				dr.eatHealing(eb.feedingPoints,element,eb.perks);
			}
			// The return value of eatHealing is discarded, so the outcome for fruit is always
			// Absorbed.
			outcome = DamageOutcome.Absorbed;
		}
	}

	void OnDestroy () {
		playerController.onPickedItem -= setFruitToExplosive;
		playerController.onEating -= allowExplosiveFruitEating;
		playerController.eatActionHandler.onEatingCheck -= setExplosiveFruitEatingToGood;
	}

}
