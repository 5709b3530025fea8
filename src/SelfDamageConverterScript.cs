using System;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Gives energy to each controlled character from a 1 to 8 roll that scales with level.
/// </summary>
public class SelfDamageConverterScript : PerkScript
{
	public static void mean(CharacterController character)
	{
		// The int Range excludes its top, so the roll is 1 to 8.
		int num = UnityEngine.Random.Range(1, 9);
		// A roll of 4 at level 11 gives 4 + 4*0.05*10 = 6.
		float num2 = (float)num + (float)num * 0.05f * (float)(character.level - 1);
		for (int i = 0; i < character.controlledCharacters.Count; i++)
		{
			CharacterController characterController = character.controlledCharacters[i];
			if (!(characterController.energyCore is OcNoEnergy))
			{
				// A basic core gets the level-scaled amount. Other cores get double the roll, and
				// OcNoEnergy cores get none.
				characterController.modifyEnergyPoints((!(characterController.energyCore is BasicEnergyCore)) ? Mathf.RoundToInt(num * 2) : Mathf.RoundToInt(num2));
			}
		}
	}
}
