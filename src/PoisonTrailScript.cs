using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Poison variant of TrailScript. On each move that passes the chance roll, it drops a
/// "PoisonDropBullet" at every bullet fire point, which applies "poison" to the opposite side.
/// Damage is 8.
/// </summary>
public class PoisonTrailScript : TrailScript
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
			DroppedBulletBehaviour.create("PoisonDropBullet", characterController, characterController.characterPrefab.bulletFirePoints[i].position, bulletDamage, 0, "poison", DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), 0f);
		}
	}
}
