/*
 * Rolls a spawn preset once at the caster's tier, with no tagset, and registers every unit it
 * drops as a counted child of the caster's targeting behaviour in addChildrenToGroup.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterActionSpawnNpcPack : CharacterActionAnimated
{
	public string spawnPreset;

	public string addChildrenToGroup;

	protected override void _animatedActionActivation()
	{
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "spawnItem", base.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		// An empty preset falls back to itemSpawnBullet and stays stored in the field.
		if (this.spawnPreset.IsNullOrEmpty())
		{
			this.spawnPreset = this.itemSpawnBullet;
		}
		List<GameUnit> list = LootSystem.rollAndDropLoot(this.spawnPreset, base.controller.myTransform.position, base.controller, string.Empty, base.controller.tier, -1, true);
		foreach (GameUnit gameUnit in list)
		{
			base.npcController.targetingBehaviour.addCountedChild(gameUnit.gameObject.GetComponent<ObjectController>(), this.addChildrenToGroup);
		}
	}
}
