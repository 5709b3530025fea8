/*
 * When the player eats an item whose name contains "superCharger", this releases a zero-damage
 * medium slime explosion that applies "jellySlow" to the opposite side. It then drops one
 * "PescemanFriend1" unit, places it near the character, makes it same-side and owned by this
 * character, and sets four of its stats before recalculating its perks. Start adds the onEating
 * subscription and OnDestroy removes it.
 */
using System;
using UnityEngine;

public class FishyScript : PerkScript
{
	private void Start()
	{
		playerController.onEating += fishyStuff;
	}

	private void fishyStuff(EatableBehaviour eb, DamageReceiver dr, ref DamageOutcome outcome)
	{
		if (eb.name.Contains("superCharger"))
		{
			ExplosionBehaviour explosion = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", base.transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();
			explosion.setupExplosionParameters(0, 0, "jellySlow", ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Slime, 3, characterController, characterController.connector.gameUnit, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null, false);
			string lootName = "PescemanFriend1";
			// Takes the first unit returned by the roll, so the roll must return at least one.
			GameUnit friend = LootSystem.rollAndDropLoot(lootName, characterController.myTransform.position, characterController, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, 1, -1, true)[0];
			Vector2 offset = UtilityMethods.getPointInsideThorus2D(0f, 1.2f);
			friend.gameObject.transform.position = characterController.myTransform.position + new Vector3(offset.x, 0f, offset.y);
			DamageDealer.friendOrFoeTagSet(characterController.connector.gameUnit, friend, "SAME", null);
			friend.gameObject.GetComponent<CharacterPrefab>().myOwner = characterController;
			// Three values scale with skillPower. With 40 they are 40, 80 and 4, and the first
			// stat is fixed at 3.
			friend.rpgUnit.objectStats[7][53].asFloat = 3f;
			friend.rpgUnit.objectStats[10000][71].asFloat = characterController.skillPower * 1f;
			friend.rpgUnit.objectStats[10001][160].asFloat = characterController.skillPower * 2f;
			friend.rpgUnit.objectStats[10000][86].asFloat = characterController.skillPower * 0.1f;
			// Each written stat is flagged to override its default before recalcPerks runs.
			friend.rpgUnit.objectStats[7][53].overwriteDefault = true;
			friend.rpgUnit.objectStats[10000][71].overwriteDefault = true;
			friend.rpgUnit.objectStats[10001][160].overwriteDefault = true;
			friend.rpgUnit.objectStats[10000][86].overwriteDefault = true;
			friend.rpgUnit.recalcPerks(true);
		}
	}

	private void OnDestroy()
	{
		playerController.onEating -= fishyStuff;
	}
}
