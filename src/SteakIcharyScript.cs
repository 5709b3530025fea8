using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Rolls the "IcharyBowBoss" loot once on Start and adds it to this character.
/// </summary>
public class SteakIcharyScript : PerkScript
{
	private void Start()
	{
		LootSystem.rollAndAddLoot(characterController, "IcharyBowBoss");
	}
}
