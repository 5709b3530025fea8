/*
 * When the player recovers from stun, applies a mana regen perk for six seconds, with its
 * ManaRegen value derived from max mana.
 */
using UnityEngine;

public class Belief_ManaRegenOnRecoveryScript : PerkScript {

	float manaPercentage = 0.1f;
	float duration = 6;

	void Start () {
		playerController.onUnstunned += manaRegenOnRecovery;
	}

	void manaRegenOnRecovery(){
		// The perk is fetched first; its ManaRegen value and duration are then overwritten here.
		Perk perk = characterController.applyPerk("onRecoveryManaRegen_belief",characterController,false);
		// For example, max mana 100 gives 100 * 0.1 * 60 / 6 = 100.
		perk.hijackStatFloatValue(StatType.add,(int)GameUnit.BaseEffectValues.NORMAL_PRIORITY,(int)Perk.Stats.ManaRegen,
		                           characterController.maxManaPoints*manaPercentage*60/duration,false);
		perk.perkDuration = duration;
	}

	void OnDestroy () {
		playerController.onUnstunned -= manaRegenOnRecovery;
	}

}
