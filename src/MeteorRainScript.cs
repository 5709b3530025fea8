/*
 * The static fireOneAimedMeteor, which the meteor perks call, spawns a meteor bullet prefab chosen
 * by the caller near a target point. It fills the bullet's dealer, optional dropper, damage, stun,
 * side tag and effect, and aims it at the point itself.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MeteorRainScript : RetaliationScript
{
	public bool shootFollowingTarget;

	public bool fireAtTwo;

	public float damageReductionWhenFireAtTwo;

	public int additionnalAutoShot;

	public static void fireOneAimedMeteor(Vector3 point, string friendOrFoe, string meteorBullet, int damage, int stun, string effect, CharacterController dealer, List<GameUnit> dropper)
	{
		// A coin flip picks the spawn quadrant. With aimRadius 2 and rolls 0.5 and 0.25, the spawn
		// is the point plus (-1, 0, -0.5) on one side or (1, 0, 0.5) on the other.
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/" + meteorBullet, point + new Vector3(-GameOptions.Self.aimRadius * UnityEngine.Random.Range(0f, 1f), 0f, -GameOptions.Self.aimRadius * UnityEngine.Random.Range(0f, 1f)), Quaternion.identity, null);
			MeteorBullet component = gameObject.gameObject.GetComponent<MeteorBullet>();
			component.trueDealer = dealer;
			if (dropper != null)
			{
				// Only the first unit in dropper is used.
				component.dropper = dropper[0];
			}
			component.damageToDeal = damage;
			component.target = point;
			component.friendOrFoeTag = friendOrFoe;
			component.element = effect;
			component.stunToDeal = stun;
			return;
		}
		GameObject gameObject2 = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/" + meteorBullet, point + new Vector3(GameOptions.Self.aimRadius * UnityEngine.Random.Range(0f, 1f), 0f, GameOptions.Self.aimRadius * UnityEngine.Random.Range(0f, 1f)), Quaternion.identity, null);
		MeteorBullet component2 = gameObject2.gameObject.GetComponent<MeteorBullet>();
		component2.trueDealer = dealer;
		if (dropper != null)
		{
			component2.dropper = dropper[0];
		}
		component2.damageToDeal = damage;
		component2.target = point;
		component2.friendOrFoeTag = friendOrFoe;
		component2.element = effect;
		component2.stunToDeal = stun;
	}
}
