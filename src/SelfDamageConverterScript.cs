using System;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Gives mana (the energy of this game) to each character that the given one owns, from a 1 to 8
/// roll that scales with tier.
/// </summary>
public class SelfDamageConverterScript : PerkScript
{
	public static void mean(CharacterController character)
	{
		// The int Range excludes its top, so the roll is 1 to 8.
		int num = UnityEngine.Random.Range(1, 9);
		// A roll of 4 at tier 3 gives 4 + 4*0.05*2 = 4.4, rounded to 4.
		float num2 = (float)num + (float)num * 0.05f * (float)(character.tier - 1);
		for (int i = 0; i < character.ownedNpcChildren.Count; i++)
		{
			CharacterController characterController = character.ownedNpcChildren[i].characterController;
			// Every character has the one kind of mana, so each gets the tier-scaled amount, up to
			// its maximum.
			characterController.manaPoints = Mathf.Min(characterController.maxManaPoints, characterController.manaPoints + Mathf.RoundToInt(num2));
		}
	}
}
