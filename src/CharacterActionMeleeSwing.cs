/*
 * Sets up a swing: the meleeMedium preset with a two-step combo (0, 1, 0...) and the Melee area.
 */
using UnityEngine;

public class CharacterActionMeleeSwing : CharacterActionMeleeAttack
{
	protected override void _setupAttack()
	{
		this.bulletName = this.itemSpawnBullet;
		this.attackType = "meleeMedium";
		this.aimedBulletAngle = false;
		this.maxComboCounter = 2;
		this.usageLocalizedArea = new LocalizedArea("Melee");
	}
}
