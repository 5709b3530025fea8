/*
 * Ice variant of MeteorScript. Each fire drops one aimed meteor on the target for bulletDamage,
 * stun 150 and "iceSlow" against the opposite side. init picks the player or non-player meteor
 * bullet.
 */
using UnityEngine;

public class IceMeteorScript : MeteorScript
{
	private string meteorBulletName;

	protected override void init()
	{
		perTierDamage = 30f;
		if (characterController.characterType == CharacterController.CharacterType.Player)
		{
			meteorBulletName = "PlayerFallingWaterMeteorBullet";
		}
		else
		{
			meteorBulletName = "FallingWaterMeteorBullet";
		}
	}

	protected override void fireBullet(CharacterController target)
	{
		MeteorRainScript.fireOneAimedMeteor(target.myTransform.position, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), meteorBulletName, bulletDamage, 150, "iceSlow", characterController, null);
	}
}
