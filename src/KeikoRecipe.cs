/*
 * Base for the ingredient perks. When the character dies by a slam, every foe damage receiver
 * within radius 1 is offered an ingredient through its KeikoRecipeEnablerScript. An energy
 * shockwave of the same radius and a magic explosion sound then play. Subclasses override only
 * which ingredient addIngredient offers; the default is Egg.
 */
using System;
using UnityEngine;

public abstract class KeikoRecipe : PerkScript
{
	protected float radius = 1f;

	private void Start()
	{
		characterController.onSlammedDeath += recipeMixOnSlam;
	}

	private void OnDestroy()
	{
		characterController.onSlammedDeath -= recipeMixOnSlam;
	}

	protected void recipeMixOnSlam(CharacterController targetOfEvent, DamageDealer.HitFlags damageFlags)
	{
		// addIngredient runs once for each receiver found, and all of those calls finish before
		// explosionEffects plays.
		DamageDealer.getDamageReceiversInArea(base.transform.position, radius, new string[1] { "foe" }, addIngredient);
		explosionEffects();
	}

	protected virtual void addIngredient(DamageReceiver drTarget)
	{
		KeikoRecipeEnablerScript enabler = drTarget.GetComponent<KeikoRecipeEnablerScript>();
		if (enabler != null)
		{
			enabler.attemptToAddIngredient(KeikoRecipeEnablerScript.KeikoIngredients.Egg);
		}
	}

	protected virtual void explosionEffects()
	{
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveEnergy", characterController.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, UnityEngine.Random.Range(0, 360)), null).GetComponent<ExplosionAreaTween>().setRadius(radius);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionMagicM", base.transform.position, EvilAudioManager.LoopType.NoLoop);
	}
}
