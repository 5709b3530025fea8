/*
 * When the character dies, this spawns a fire shockwave of radius 1 just above its feet, a fire
 * splash-zone decal and a 3D slime-explosion sound. OnDeathExplosion supplies the death hook.
 */
using System;
using UnityEngine;

public class FireSlimeDeathExplosionScript : OnDeathExplosion
{
	protected override void explodeOnDeath()
	{
		float radius = 1f;
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveFire", characterController.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, UnityEngine.Random.Range(0, 360)), null).GetComponent<ExplosionAreaTween>().setRadius(radius);
		// The splash zone spawns 3 units up, while the shockwave sits at 0.1. setupDecal receives
		// this character.
		GameObject splashZone = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/FireSlimeSplashZone", characterController.myTransform.position + new Vector3(0f, 3f, 0f), Quaternion.Euler(90f, 0f, UnityEngine.Random.Range(0, 360)), null).gameObject;
		StandardZoneDecal decal = splashZone.GetComponent<StandardZoneDecal>();
		decal.setupDecal(characterController);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionSlimeL", base.transform.position, EvilAudioManager.LoopType.NoLoop);
	}
}
