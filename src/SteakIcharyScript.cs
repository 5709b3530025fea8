using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Rolls the "IcharyBowBoss" loot once on Start and drops it at this character's feet.
/// </summary>
public class SteakIcharyScript : PerkScript
{
	private void Start()
	{
		LootSystem.rollAndDropLoot("IcharyBowBoss", characterController.myTransform.position, characterController);
	}
}
