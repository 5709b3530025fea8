/*
 * Shows the player circle gang and spawns one gang puff for each of the shooting slots -2, -1, 1
 * and 2 of the player's current position, kept in the player's puff list. When the circle gang
 * fires onDeath, or this perk is destroyed, destroyAllGangstas empties that list, hides the circle
 * and destroys this component.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class NanaGangstaScript : PerkScript
{
	private void Start()
	{
		characterController.characterPrefab.playerCircleGang.gameObject.SetActive(true);
		playerController.playerCircleGangPuffs.Clear();
		createGangstaForSlot(-2);
		createGangstaForSlot(-1);
		createGangstaForSlot(1);
		createGangstaForSlot(2);
		PlayerCircleGang playerCircleGang = characterController.characterPrefab.playerCircleGang;
		playerCircleGang.onDeath += destroyAllGangstas;
	}

	private void OnDestroy()
	{
		PlayerCircleGang playerCircleGang = characterController.characterPrefab.playerCircleGang;
		playerCircleGang.onDeath -= destroyAllGangstas;
		destroyAllGangstas(null);
	}

	public void createGangstaForSlot(int slot)
	{
		if (playerController.currentPosition != null && playerController.currentPosition.shootingSlots != null)
		{
			PlayerCircleGangPuff component = SceneManager.Self.NewAddGamePrefab("Prefab_Player/CombatPrefabs/PlayerCircleGangPuff", Vector3.zero, Quaternion.identity, null).GetComponent<PlayerCircleGangPuff>();
			component.target = characterController.characterPrefab.playerGangTargetRef;
			component.startingRef = characterController.characterPrefab.playerGangStartingRef;
			playerController.playerCircleGangPuffs.Add(component);
			Transform finalOffsetTransform = playerController.currentPosition.shootingSlots[slot];
			component.finalOffsetTransform = finalOffsetTransform;
		}
	}

	public void destroyAllGangstas(CharacterController thing)
	{
		if (playerController != null)
		{
			// Index 0 is always removed, null or not, so entries for already-destroyed puffs
			// cannot stall the loop.
			while (playerController.playerCircleGangPuffs.Count > 0)
			{
				if (playerController.playerCircleGangPuffs[0] != null)
				{
					playerController.playerCircleGangPuffs[0].destroySit();
				}
				playerController.playerCircleGangPuffs.RemoveAt(0);
			}
			playerController.characterPrefab.playerCircleGang.gameObject.SetActive(false);
		}
		else
		{
			characterController.characterPrefab.playerCircleGang.gameObject.SetActive(false);
		}
		// After an onDeath call, destroying this component runs OnDestroy. OnDestroy unsubscribes
		// and calls this method once more, now on an empty list.
		Destroy(this);
	}
}
