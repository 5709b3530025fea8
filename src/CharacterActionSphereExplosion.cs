/*
 * Deals an explosion around the character when the animated action reaches its activation point.
 * _initAction loads the item stats and element names into the fields. _animatedActionActivation
 * plays the sound, spawns a shockwave scaled to the radius, runs the area query with inflictEffect
 * as the per-target callback and optionally spawns a decal. Unlike the instant variants, this
 * class does not end the action here; ending is left to the animated base.
 */
using UnityEngine;
using System;

public class CharacterActionSphereExplosion : CharacterActionAnimated {
	
	public float radius;
	public int impactPower;
	public int stunPower;
	public string onHitPerks;
	public string[] hitTags;
    public int element;

    private string gfxElement;
    private string sfxElement;
	
    /// <summary>
    /// Item values replace the serialized fields only with an item connector present. The element
    /// lookup follows so its names match the final element.
    /// </summary>
    protected override void _initAction () {
        base._initAction();
        if (hasItemConnector) {
	        radius = itemBaseAreaOfEffect;
	        impactPower = itemBaseDamage;
            stunPower = itemBaseStun;
    		onHitPerks = itemOnHitPerks;
    		hitTags = itemHitTags;
    		element = itemBaseElement;
	    }

        getElementalEffects(element, out sfxElement, out gfxElement);
    }
	
	protected override void _animatedActionActivation () {
        
        // A custom item sound takes priority. The elemental explosion sound needs a non-null
        // sfxElement.
        if (!itemActionSfx.IsNullOrEmpty()) {
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", itemActionSfx, controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
        } else if (sfxElement != null) {
		    EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion"+sfxElement+"M", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
        }
		
        //spawn area of effect
        if (!itemActionGfx.IsNullOrEmpty()) {
            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/"+itemActionGfx, controller.myTransform.position + Vector3.forward * 0.2f, Quaternion.identity);
        } else {
            // The shockwave is rotated 90° on X to lie flat, with a random whole-degree spin.
            var gfx = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwave"+gfxElement, controller.myTransform.position + new Vector3(0f,0.1f,0f), Quaternion.Euler(90, 0, UnityEngine.Random.Range(0,360)));
            var areaTween = gfx.GetComponent<ExplosionAreaTween>();
            // Sets the ring to the same radius as the damage query that follows.
            areaTween.setRadius(radius);
        }
        
        // Each receiver within radius matching hitTags is handed to inflictEffect.
        DamageDealer.getDamageReceiversInArea(controller.myTransform.position, radius, hitTags, inflictEffect);

        if (hasItemConnector && !itemSpawnBullet.IsNullOrEmpty()) {
    		// Spawned 3 units above the character, and setupDecal receives this controller.
    		var decal = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/"+ itemSpawnBullet, controller.myTransform.position + new Vector3(0,3f,0), Quaternion.Euler(90, 0, UnityEngine.Random.Range(0,360))).gameObject; 
    		var standardZone = decal.GetComponent<StandardZoneDecal>();
    		standardZone.setupDecal(controller);
        }
		
	}
	
	void inflictEffect(DamageReceiver dr) {
		// Undodgeable area damage from this controller's unit, passing itemStopTimeInflicted.
		DamageOutcome damageOutcome = dr.dealGenericDamage(impactPower, stunPower, onHitPerks, element, controller, controller.connector.gameUnit, DamageDealerTypes.AreaEffect, DamageDealer.HitFlags.CannotBeDodged, itemStopTimeInflicted);
		if (itemKnockback > 0) {
			// Knockback needs both a positive itemKnockback and damage actually inflicted.
			if (damageOutcome.hasInflictedDamage()) {
				var knockDirection = (dr.transform.position - controller.myTransform.position);
				// The unnormalized offset means a target at (0,0,2) with knockback 3 is pushed by
				// (0,0,6).
				dr.characterController.knockForce = knockDirection * itemKnockback;
			}
		}
	}	
}
