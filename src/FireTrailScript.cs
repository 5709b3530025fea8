/*
 * Fire variant of TrailScript. On each move that passes the chance roll, it drops a
 * "FireDropBullet" at every bullet fire point, which applies "onFire" to the opposite side.
 */
using UnityEngine;

public class FireTrailScript : TrailScript
{
	protected override void init()
	{
		bulletDropGap = 0.2f;
		trailDuration = 4;
		effectChance = 1f;
		perTierDamage = 8f;
	}

	protected override void fireBullet()
	{
		for (int i = 0; i < characterController.characterPrefab.bulletFirePoints.Length; i++)
		{
			DroppedBulletBehaviour.create("FireDropBullet", characterController, characterController.characterPrefab.bulletFirePoints[i].position, bulletDamage, 0, "onFire", DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), 0f);
		}
	}
}
