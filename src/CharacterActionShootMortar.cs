using UnityEngine;

public class CharacterActionShootMortar : CharacterActionMeleeAttack
{
	protected override void _setupAttack()
	{
		this.bulletName = this.itemSpawnBullet;
		this.attackType = "heavyPistol";
		this.aimedBulletAngle = true;
		this.aimedBulletRange = true;
		this.usageLocalizedArea = new LocalizedArea("Boss360");
	}
}
