/*
 * Sets up a bite: the meleeBite preset (frame 5, 0.4 s, dash 1.3), the item's bullet and the Melee
 * area, with no combo.
 */
using UnityEngine;

public class CharacterActionMeleeBite : CharacterActionMeleeAttack
{
	protected override void _setupAttack()
	{
		this.bulletName = this.itemSpawnBullet;
		this.attackType = "meleeBite";
		this.aimedBulletAngle = false;
		this.usageLocalizedArea = new LocalizedArea("Melee");
	}
}
