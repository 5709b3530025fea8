/*
 * Sets up a stab: the meleeLight preset with a three-step combo, low bullets and the Melee area.
 */
using UnityEngine;

public class CharacterActionMeleeStab : CharacterActionMeleeAttack
{
	protected override void _setupAttack()
	{
		this.bulletName = this.itemSpawnBullet;
		this.attackType = "meleeLight";
		this.aimedBulletAngle = false;
		this.maxComboCounter = 3;
		this.usageLocalizedArea = new LocalizedArea("Melee");
	}
}
