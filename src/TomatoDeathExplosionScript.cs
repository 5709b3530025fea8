/*
 * On death, spawns a fire shockwave and a tomato splash zone at the character's position. The zone
 * hits opposite-side units, fades its decal out from 12 to 12.5 seconds and is recycled at 14.
 * Each trap tick deals a tenth of the character's skill power, so skill power 100 gives 10 per
 * tick. Both the shockwave and the zone use a radius of 1.2, and the zone spawns 3 units up.
 */
using System;
using UnityEngine;

public class TomatoDeathExplosionScript : OnDeathExplosion
{
	protected override void explodeOnDeath()
	{
		int num = Mathf.RoundToInt(0.1f * (float)this.characterController.skillPower);
		float recycleTimer = 12f;
		float num2 = 1.2f;
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveFire", this.characterController.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null).GetComponent<ExplosionAreaTween>().setRadius(num2);
		GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/TomatoSplashZone", this.characterController.myTransform.position + new Vector3(0f, 3f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null).gameObject;
		gameObject.GetComponent<EffectRecycler>().setRecycleTime(recycleTimer + 2f, false);
		DecalAutoRemover component = gameObject.GetComponent<DecalAutoRemover>();
		component.setRadius(num2);
		component.setFadeTimes(recycleTimer, recycleTimer + 0.5f);
		AreaTrap component2 = gameObject.GetComponent<AreaTrap>();
		component2.overrideTrapValues(0.5f, 0f, num, 0, string.Empty, 2);
		component2.hittableTags = DamageDealer.friendOrFoeTagTranslator(this.characterController.connector.gameUnit, "OPPOSITE");
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionSlimeM", base.transform.position, EvilAudioManager.LoopType.NoLoop);
	}
}
