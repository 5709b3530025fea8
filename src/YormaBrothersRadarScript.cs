/*
 * Start collects every HeroInteraction tagged "BrothersRadarDrop". With chance effectChance, and
 * while fewer than 13 were collected, dropRadar spawns a player radar bullet at a random spot
 * within radarDropZone on X and Z around the character. The radar deals 1 energy damage to the
 * opposite side and self-destructs after radarDestructDuration.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class YormaBrothersRadarScript : PerkScript
{
	private void Start()
	{
		heroInteractionScript = (from e in UnityEngine.Object.FindObjectsOfType<HeroInteraction>()
			where e.signatureTag == "BrothersRadarDrop"
			select e).ToList();
	}

	private void dropRadar(CharacterController target, ref DamageOutcome outcome, DamageDealerTypes damageType)
	{
		if (UnityEngine.Random.Range(0f, 1f) <= effectChance && heroInteractionScript.Count < 13)
		{
			// The radar faces 0° when the leader's current position is a GameBoardRoomCenter and
			// is turned 45° about Y otherwise.
			GameObject gameObject = SceneManager.Self.NewAddGamePrefab("Prefab_Player/CombatPrefabs/PlayerRadar", characterController.myTransform.position + new Vector3(UnityEngine.Random.Range(0f - radarDropZone, radarDropZone), 0f, UnityEngine.Random.Range(0f - radarDropZone, radarDropZone)), (!(BelsalorGameplay.Self.getLeaderPlayerPC().currentPosition is GameBoardRoomCenter)) ? Quaternion.Euler(0f, 45f, 0f) : Quaternion.Euler(0f, 0f, 0f), null);
			PlayerRadarBullet component = gameObject.GetComponent<PlayerRadarBullet>();
			component.damageToDeal = 1;
			component.stunToDeal = 0;
			component.friendOrFoeTag = DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE");
			component.element = "Energy";
			component.dropper = characterController;
			component.selfDestructDuration = radarDestructDuration;
		}
	}

	private void OnDestroy()
	{
		if (characterController != null)
		{
			characterController.onHittingTarget -= dropRadar;
		}
	}
}
