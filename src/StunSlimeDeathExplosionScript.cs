/*
 * When the character dies, this spawns an air shockwave of radius 1 just above its feet, a stun
 * splash-zone decal and a 3D slime-explosion sound. OnDeathExplosion supplies the death hook.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class StunSlimeDeathExplosionScript : OnDeathExplosion
{
	protected override void explodeOnDeath()
	{
		float num = 1f;
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveAir", characterController.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, UnityEngine.Random.Range(0, 360)), null).GetComponent<ExplosionAreaTween>().setRadius(num);
		// The splash zone spawns 3 units up, while the shockwave sits at 0.1. setupDecal receives
		// this character.
		GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/StunSlimeSplashZone", characterController.myTransform.position + new Vector3(0f, 3f, 0f), Quaternion.Euler(90f, 0f, UnityEngine.Random.Range(0, 360)), null).gameObject;
		StandardZoneDecal component = gameObject.GetComponent<StandardZoneDecal>();
		component.setupDecal(characterController);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionSlimeL", base.transform.position, EvilAudioManager.LoopType.NoLoop);
	}
}
