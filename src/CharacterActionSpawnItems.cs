/*
 * Drops loot spawnCount times at the caster, one roll each, using the level's signature tagset.
 * For a non-player with a targeting behaviour, each dropped unit is registered as a counted child
 * in addChildrenToGroup.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterActionSpawnItems : CharacterActionAnimated
{
	public string lootPreset;

	public int spawnCount = 1;

	public string addChildrenToGroup;

	protected override void _animatedActionActivation()
	{
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "spawnItem", base.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		// An empty preset falls back to itemSpawnBullet and is stored, so later activations keep
		// using it.
		if (this.lootPreset.IsNullOrEmpty())
		{
			this.lootPreset = this.itemSpawnBullet;
		}
		for (int i = 0; i < this.spawnCount; i++)
		{
			// Each roll asks for one unit.
			List<GameUnit> list = LootSystem.rollAndDropLoot(this.lootPreset, base.controller.myTransform.position, base.controller, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, 1, -1, true);
			if (base.controller.characterType != CharacterController.CharacterType.Player && base.npcController.targetingBehaviour != null)
			{
				foreach (GameUnit gameUnit in list)
				{
					base.npcController.targetingBehaviour.addCountedChild(gameUnit.gameObject.GetComponent<ObjectController>(), this.addChildrenToGroup);
				}
			}
		}
	}
}
