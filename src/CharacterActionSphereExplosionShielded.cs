/*
 * Runs an animated area explosion that applies the "slamBlocking" perk to the character as soon as
 * the action starts. The damage itself waits for the animation's activation point. _initAction
 * caches the item stats and element names. _startAction runs the base start and then the perk.
 * _animatedActionActivation later plays the sound, spawns a radius-scaled shockwave, hits the
 * receivers in the area through inflictEffect and optionally spawns a decal.
 */
using UnityEngine;
using System;

public class CharacterActionSphereExplosionShielded : CharacterActionAnimated {
	
	public float radius;
	public int impactPower;
	public int stunPower;
	public string onHitPerks;
	public string[] hitTags;
    public int element;

    private string gfxElement;
    private string sfxElement;

    /// <summary>
    /// Without an item connector the inspector values are kept. The element lookup runs either way.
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
    
    protected override void _startAction()
    {
        // The base start runs before the perk is applied, so the perk is in place from the start
        // of the animation through to the blast.
        base._startAction();
        controller.applyPerk("slamBlocking", controller, true);
    }
	
	protected override void _animatedActionActivation () {
        
        // Item sound first. The elemental fallback is skipped when sfxElement is null.
        if (!itemActionSfx.IsNullOrEmpty()) {
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", itemActionSfx, controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
        } else if (sfxElement != null) {
		    EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion"+sfxElement+"M", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
        }
		
        //spawn area of effect
        if (!itemActionGfx.IsNullOrEmpty()) {
            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/"+itemActionGfx, controller.myTransform.position + Vector3.forward * 0.2f, Quaternion.identity);
        } else {
            // Default shockwave, flattened and randomly spun, then sized to radius below.
            var gfx = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwave"+gfxElement, controller.myTransform.position + new Vector3(0f,0.1f,0f), Quaternion.Euler(90, 0, UnityEngine.Random.Range(0,360)));
            var areaTween = gfx.GetComponent<ExplosionAreaTween>();
            areaTween.setRadius(radius);
        }
        
        // Receivers within radius and matching hitTags get inflictEffect.
        DamageDealer.getDamageReceiversInArea(controller.myTransform.position, radius, hitTags, inflictEffect);

        // The decal spawns only with an item connector and a non-empty bullet name.
        if (hasItemConnector && !itemSpawnBullet.IsNullOrEmpty()) {
    		var decal = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/"+ itemSpawnBullet, controller.myTransform.position + new Vector3(0,3f,0), Quaternion.Euler(90, 0, UnityEngine.Random.Range(0,360))).gameObject; 
    		var standardZone = decal.GetComponent<StandardZoneDecal>();
    		standardZone.setupDecal(controller);
        }
		
	}
	
	void inflictEffect(DamageReceiver dr) {
		// Each hit is undodgeable area damage that carries the item's stop time.
		DamageOutcome damageOutcome = dr.dealGenericDamage(impactPower, stunPower, onHitPerks, element, controller, controller.connector.gameUnit, DamageDealerTypes.AreaEffect, DamageDealer.HitFlags.CannotBeDodged, itemStopTimeInflicted);
		if (itemKnockback > 0) {
			if (damageOutcome.hasInflictedDamage()) {
				var knockDirection = (dr.transform.position - controller.myTransform.position);
				// The offset is unnormalized, so a target 2 units away with knockback 2.5 gets a
				// force of length 5.
				dr.characterController.knockForce = knockDirection * itemKnockback;
			}
		}
	}	
}
