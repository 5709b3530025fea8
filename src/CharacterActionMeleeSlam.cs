/*
 * Sets up a slam: the meleeHeavy preset (frame 7, 0.6 s, knockback 1.25) with the item's bullet
 * and the Melee area.
 */
using UnityEngine;

public class CharacterActionMeleeSlam : CharacterActionMeleeAttack
{
	protected override void _setupAttack()
	{
		this.bulletName = this.itemSpawnBullet;
		this.attackType = "meleeHeavy";
		this.aimedBulletAngle = false;
		this.usageLocalizedArea = new LocalizedArea("Melee");
	}
}
