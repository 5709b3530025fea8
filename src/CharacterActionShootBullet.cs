using UnityEngine;

public class CharacterActionShootBullet : CharacterActionMeleeAttack
{
	protected override void _setupAttack()
	{
		this.bulletName = this.itemSpawnBullet;
		this.attackType = "pistol";
		this.aimedBulletAngle = true;
		this.aimedBulletRange = true;
		this.usageLocalizedArea = new LocalizedArea("Ranged");
	}
}
