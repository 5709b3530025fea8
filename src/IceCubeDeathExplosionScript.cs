/*
 * On death, this sets off a small ice explosion for 40% of skill power with "iceSlow", then leaves
 * an ice slow-zone decal set up from this character.
 */
using System;
using UnityEngine;

public class IceCubeDeathExplosionScript : OnDeathExplosion
{
	protected override void explodeOnDeath()
	{
		// A skillPower of 30 gives RoundToInt(12), which is 12 damage.
		int damage = Mathf.RoundToInt(0.4f * characterController.skillPower);
		int stun = 101;
		ExplosionBehaviour explosion = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", base.transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();
		// Unlike the burst explosions, this call passes no side tag and no ignore list.
		explosion.setupExplosionParameters(damage, stun, "iceSlow", ExplosionBehaviour.AreaOfEffect.Small, ExplosionBehaviour.ExplosionType.Ice, 17, characterController, characterController.connector.gameUnit, null, null, false);
		GameObject slowZone = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/IceCubeIceSlowZone", characterController.myTransform.position + new Vector3(0f, 3f, 0f), Quaternion.Euler(90f, 0f, UnityEngine.Random.Range(0, 360)), null).gameObject;
		StandardZoneDecal decal = slowZone.GetComponent<StandardZoneDecal>();
		decal.setupDecal(characterController);
	}
}
