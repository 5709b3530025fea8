/*
 * When the character dies, sets off a burst that heals allies and damages foes. It then leaves a
 * zone whose two area traps keep doing the same for a while. Both amounts scale with the profile's
 * experience level.
 */
using UnityEngine;

public class Belief_HealingExplosionOnDeathScript : PerkScript {

	/// <summary>
	/// Radius for the shockwave visual and the zone decal only; the damage spheres pass their own
	/// radius of 2.
	/// </summary>
	float radius = 2.5f;
	/// <summary>
	/// Zone lifetime in seconds; the decal fades at 12 and 12.5, and the zone is recycled at 14.
	/// </summary>
	float skillTime = 12;

	// Use this for initialization
	void Start () {
		characterController.onCharacterDeath += healingExplosion;
	}

	void healingExplosion(){
		// For example, experience level 5 gives heat 10 and heal 40.
		int heat = Mathf.RoundToInt(TorletraProfileSavegame.getExperienceLevel()*2);
		int heal = heat*4;

		EvilAudioManager.Self.PlaySFX3D("3DSOUND","explosionMagicL",characterController.myTransform.position,EvilAudioManager.LoopType.NoLoop);
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveMagic",
		                                   characterController.myTransform.position+new Vector3(0,0.1f,0),
		                                   Quaternion.Euler(90,0,Random.Range(0,360)),null).GetComponent<ExplosionAreaTween>().setRadius(radius);

		// Units on the same side receive the heal amount negated, with the Light element. Units on
		// the opposite side receive it positive, with the Fear element. Neither hit can be dodged,
		// and both can hit stunned targets.
		DamageDealer.dealGenericSphereDamage(characterController,characterController.connector.gameUnit,
		                                     characterController.myTransform.position,2,
		                                     "SAME",true,-heal,0,string.Empty,(int)ElementColour.Light,
		                                     DamageDealer.HitFlags.CanDamageStunned|DamageDealer.HitFlags.CannotBeDodged
		                                     );
		DamageDealer.dealGenericSphereDamage(characterController,characterController.connector.gameUnit,
		                                     characterController.myTransform.position,2,
		                                     "OPPOSITE",true,heal,0,string.Empty,(int)ElementColour.Fear,
		                                     DamageDealer.HitFlags.CanDamageStunned|DamageDealer.HitFlags.CannotBeDodged
		                                     );
		
		// The zone is spawned 3 units above the death point with a random spin.
		GameObject obj = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/TragiComicZone",
		                                                    characterController.myTransform.position+new Vector3(0,3,0),
		                                                    Quaternion.Euler(90,0,Random.Range(0,360)),null).gameObject;
		obj.GetComponent<EffectRecycler>().setRecycleTime(skillTime+2,false);
		DecalAutoRemover deaut = obj.GetComponent<DecalAutoRemover>();
		deaut.setRadius(radius);
		deaut.setFadeTimes(skillTime,skillTime+0.5f);

		// The prefab must carry at least two AreaTrap components, in order: the first is set up
		// for allies, the second for foes.
		AreaTrap[] traps = obj.GetComponents<AreaTrap>();
		
		traps[0].setTrapTrueDealer(characterController);
		// The traps use heat rather than heal, so at level 5 the ally trap gets -10 and the foe
		// trap gets 10.
		traps[0].overrideTrapValues(1,0,-heat,0,string.Empty,(int)ElementColour.Light);
		traps[0].hittableTags = DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit,"SAME");
		
		traps[1].setTrapTrueDealer(characterController);
		traps[1].overrideTrapValues(1,0,heat,0,string.Empty,(int)ElementColour.Fear);
		traps[1].hittableTags = DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit,"OPPOSITE");
	}


	void OnDestroy () {
		if(characterController == null)
			return;
		playerController.onCharacterDeath -= healingExplosion;
	}
}
