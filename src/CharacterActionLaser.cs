/*
 * A laser attack that uses the meleeMedium timing preset and the Sniper usage area. It spawns one
 * LaserBulletBehaviour per fire point.
 */
using UnityEngine;


public class CharacterActionLaser : CharacterActionMeleeAttack
{
	protected override void _setupAttack()
	{
		this.bulletName = this.itemSpawnBullet;
		this.attackType = "meleeMedium";
		this.aimedBulletAngle = false;
		this.usageLocalizedArea = new LocalizedArea("Sniper");
	}

	protected override void _animatedActionActivation()
	{
        Debug.LogWarning("TEST ACTION");
		if (this.dashMultiplier != 0f)
		{
			// Dash along the aim direction; meleeMedium sets dashMultiplier to 0.4.
			base.controller.knockForce = this.bulletDirection * GameOptions.Self.meleeAttackDash * this.dashMultiplier;
		}
		for (int i = 0; i < base.controller.characterPrefab.bulletFirePoints.Length; i++)
		{
			// The spawn point is pushed forward by sizeMultiplier only, with no 1.5 factor and no
			// low-bullet lowering as in the base attack; no range override is applied.
			LaserBulletBehaviour laserBulletBehaviour = LaserBulletBehaviour.create(this.bulletName, base.controller, base.controller.characterPrefab.bulletFirePoints[i].position + this.bulletDirection * base.controller.characterPrefab.sizeMultiplier, this.bulletDirection, this.itemBaseDamage, this.itemBaseStun, this.itemOnHitPerks, this.itemHitTags, 0f);
			laserBulletBehaviour.bulletElement = this.itemBaseElement;
			if (this.knockMultiplier != 0f)
			{
				// Knockback scales the laser knockback option rather than the melee one, and does
				// not add the controller's knockbackAddition.
				laserBulletBehaviour.setupBulletKnockback(true, this.bulletDirection * GameOptions.Self.laserAttackKnockback * this.knockMultiplier);
			}
			else
			{
				laserBulletBehaviour.setupBulletKnockback(false, default(Vector3));
			}
			this.setupBulletSfx(laserBulletBehaviour);
		}
	}
}
