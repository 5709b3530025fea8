/*
 * At activation, spawns spawnCount units from a tiered loot table next to the caster, offset
 * toward its target. Each unit is registered with the targeting behaviour's named child group.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterActionDeployItem : CharacterActionAnimated
{
	public string itemName;

	public int spawnCount;

	public int itemToDeployTier;

	public string addChildrenToGroup;

	protected override void _animatedActionActivation()
	{
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "spawnItem", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		if (StringExt.IsNullOrEmpty(itemName))
		{
			// Fallbacks are written back to the fields, so they persist for later activations.
			itemName = itemSpawnBullet;
		}
		if (itemToDeployTier == 0)
		{
			itemToDeployTier = controller.tier;
		}
		// Adds the tier to a local copy of the name, e.g. "x" becomes "x1".
		string lootName = itemName + itemToDeployTier.ToString();
		for (int i = 0; i < spawnCount; i++)
		{
			List<GameUnit> list = LootSystem.rollAndDropLoot(lootName, controller.myTransform.position, controller, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset);
			Vector2 direction = npcController.target.getDirection();
			// Only the first dropped unit is moved and registered, so each roll must drop at least
			// one unit. npcController must not be null.
			list[0].gameObject.transform.position = controller.myTransform.position + new Vector3(direction.x, 0f, direction.y);
			npcController.targetingBehaviour.addCountedChild(list[0].gameObject.GetComponent<ObjectController>(), addChildrenToGroup);
		}
	}
}
