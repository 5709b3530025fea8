/*
 * Each frame, shows the loot display of every game unit with a CharacterController that is within
 * currentRadius of the leader player. Vector2.Distance measures on X and Y only. currentRadius
 * starts at baseRadius and, while below checkDistance, is reset to baseRadius plus the jump perk
 * buff.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class TrouvaScript : PerkScript
{
	private void Start()
	{
		currentRadius = baseRadius;
	}

	private void Update()
	{
		if (currentRadius < checkDistance)
		{
			currentRadius = baseRadius + characterController.jumpPerkBuff;
		}
		PlayerController playerController = BelsalorGameplay.Self.getLeaderPlayerPC();
		List<GameUnit> gameUnitList = new List<GameUnit>(SceneManager.Self.gameUnits);
		if (gameUnitList != null)
		{
			for (int i = 0; i < gameUnitList.Count; i++)
			{
				GameUnit gameUnit = gameUnitList[i];
				if (gameUnit != null && gameUnit.gameObject != null && (bool)gameUnit.gameObject.GetComponent<CharacterController>() && Vector2.Distance(gameUnit.gameObject.transform.position, playerController.myTransform.position) < currentRadius)
				{
					LootItem.updateLootDisplay(gameUnit.gameUnitLogicID, true);
				}
			}
		}
		else
		{
			Debug.LogError("activeLevel's currentLevel variable is null, CurrentPlanet and CurrentLevel were never set");
		}
	}

	private float currentRadius;
}
