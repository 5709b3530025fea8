/*
 * Sets up a rapid shot: the machinegun preset (0.2 s, light knockback), aimed angle and range, and
 * the Boss360 area.
 */
using UnityEngine;

public class CharacterActionQuickShootBullet : CharacterActionMeleeAttack
{
	protected override void _setupAttack()
	{
		this.bulletName = this.itemSpawnBullet;
		this.attackType = "machinegun";
		this.aimedBulletAngle = true;
		this.aimedBulletRange = true;
		this.usageLocalizedArea = new LocalizedArea("Boss360");
	}
}
