using UnityEngine;

public class CharacterActionShootMissile : CharacterActionMeleeAttack
{
	protected override void _setupAttack()
	{
		this.bulletName = this.itemSpawnBullet;
		this.attackType = "flingHeavy";
		this.aimedBulletAngle = true;
		this.usageLocalizedArea = new LocalizedArea("Ranged360");
	}
}
