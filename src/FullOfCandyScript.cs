/*
 * Each time the character takes a full damage effect, there is a 7% chance to drop one "dawCandy"
 * loot at its position.
 */
using System;
using UnityEngine;

public class FullOfCandyScript : PerkScript
{
	private int rollChance = 7;

	private void Start()
	{
		characterController.damageReceiver.onFullDamageEffect += dropCandy;
	}

	private void dropCandy(int damage, DamageReceiver.GameDamageTypes damageType, float stopTimeInflicted, CharacterController trueDealer, bool isCriticalHit, DamageDealer.HitFlags flags)
	{
		// The integer Range(0, 100) gives 0 to 99, so only rolls 0 to 6 pass, which is 7 in 100.
		if (UnityEngine.Random.Range(0, 100) < rollChance)
		{
			LootSystem.rollAndDropLoot("dawCandy", characterController.myTransform.position, characterController, string.Empty, 1, -1, true);
		}
	}

	private void OnDestroy()
	{
		characterController.damageReceiver.onFullDamageEffect -= dropCandy;
	}
}
