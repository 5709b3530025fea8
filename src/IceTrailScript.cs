/*
 * Ice variant of TrailScript. On each move that passes the chance roll, it drops an
 * "IceDropBullet" at every bullet fire point, which applies "iceSlow" to the opposite side.
 */
using UnityEngine;

public class IceTrailScript : TrailScript
{
	protected override void init()
	{
		bulletDropGap = 0.2f;
		trailDuration = 4;
		effectChance = 1f;
		perTierDamage = 12f;
	}

	protected override void fireBullet()
	{
		for (int i = 0; i < characterController.characterPrefab.bulletFirePoints.Length; i++)
		{
			DroppedBulletBehaviour.create("IceDropBullet", characterController, characterController.characterPrefab.bulletFirePoints[i].position, bulletDamage, 0, "iceSlow", DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), 0f);
		}
	}
}
