/*
 * BurstScript variant whose effect is an energy shockwave of the public radius plus matching
 * sphere damage. It deals bulletDamage with stun 100 to opposite-side units around the character,
 * with no hit animation and without waking stunned targets. init sets chance 1 and 3 damage per
 * level.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class RadiusBurstScript : BurstScript
{
	public float radius;

	protected override void init()
	{
		effectChance = 1f;
		perLevelDamage = 3f;
	}

	protected override void fireEffect()
	{
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveEnergy", characterController.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, UnityEngine.Random.Range(0, 360)), null).GetComponent<ExplosionAreaTween>().setRadius(radius);
		DamageDealer.dealGenericSphereDamage(characterController, characterController.connector.gameUnit, characterController.myTransform.position, radius, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), true, bulletDamage, 100, string.Empty, 2, DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.DontWakeStunned);
	}
}
