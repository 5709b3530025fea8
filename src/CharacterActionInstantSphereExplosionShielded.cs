/*
 * Performs an instant explosion around the character that first applies the "slamBlocking" perk to
 * the character itself and then damages everything in range. _initAction loads the item stats and
 * element effect names into fields. _startAction then plays the sound, spawns a shockwave scaled
 * to the radius, applies the perk, runs the area query, triggers an optional animation and decal,
 * and ends the action in the same call. inflictEffect is the per-target damage and knockback step
 * passed to the area query.
 */
using UnityEngine;
using System;

public class CharacterActionInstantSphereExplosionShielded : CharacterController.Action {
	
	public float radius;
	public int impactPower;
	public int stunPower;
	public string onHitPerks;
	public string[] hitTags;
    public int element;

    private string gfxElement;
    private string sfxElement;

    /// <summary>
    /// When hasItemConnector is false, the inspector values for radius, power, perks, tags and
    /// element are used as they are. The element effect lookup always runs afterwards.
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
	
	protected override void _startAction () {
        
        // Item sound first. The elemental fallback plays only if sfxElement was resolved to a
        // non-null name.
        if (!itemActionSfx.IsNullOrEmpty()) {
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", itemActionSfx, controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
        } else if (sfxElement != null) {
		    EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion"+sfxElement+"M", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
        }
		
        //spawn area of effect
        if (!itemActionGfx.IsNullOrEmpty()) {
            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/"+itemActionGfx, controller.myTransform.position + Vector3.forward * 0.2f, Quaternion.identity);
        } else {
            // The shockwave rests 0.1 above the character, flattened by 90° on X and spun a random
            // whole number of degrees from 0 to 359.
            var gfx = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwave"+gfxElement, controller.myTransform.position + new Vector3(0f,0.1f,0f), Quaternion.Euler(90, 0, UnityEngine.Random.Range(0,360)));
            var areaTween = gfx.GetComponent<ExplosionAreaTween>();
            // Sized to match radius, so the ring shows the actual damage reach.
            areaTween.setRadius(radius);
        }
        // The perk goes on the caster before the area query, so it is already in place when the
        // targets are hit.
        controller.applyPerk("slamBlocking", controller, true);
        DamageDealer.getDamageReceiversInArea(controller.myTransform.position, radius, hitTags, inflictEffect);

        if (hasItemConnector) {
            // The trigger fires only for non-empty names on controllers that have the Combat
            // animation subset.
            var animTrigger = itemControllerFixedGroup[179].asString;
            if (!animTrigger.IsNullOrEmpty() && controller.hasAnimFlag(CharacterController.AnimationSubsets.Combat)) {
                controller.anim.SetTrigger(animTrigger);
            }
            if (!itemSpawnBullet.IsNullOrEmpty()) {
        		// Optional zone decal, spawned 3 units up and set up with this controller.
        		var decal = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/"+ itemSpawnBullet, controller.myTransform.position + new Vector3(0,3f,0), Quaternion.Euler(90, 0, UnityEngine.Random.Range(0,360))).gameObject; 
        		var standardZone = decal.GetComponent<StandardZoneDecal>();
        		standardZone.setupDecal(controller);
            }
        }
        //insta action
        animStateBusy = false;
        actionIsActive = false;
        // With the busy and active flags already cleared, finishAction closes the action within
        // this single call.
        finishAction();
	}
	
	void inflictEffect(DamageReceiver dr) {
		// Each receiver takes undodgeable area damage from this controller's unit.
		DamageOutcome damageOutcome = dr.dealGenericDamage(impactPower, stunPower, onHitPerks, element, controller, controller.connector.gameUnit, DamageDealerTypes.AreaEffect, DamageDealer.HitFlags.CannotBeDodged, itemStopTimeInflicted);
		if (itemKnockback > 0) {
			if (damageOutcome.hasInflictedDamage()) {
				var knockDirection = (dr.transform.position - controller.myTransform.position);
				// knockForce is the raw offset times itemKnockback: a target at offset (3,0,0)
				// with knockback 2 gets (6,0,0).
				dr.characterController.knockForce = knockDirection * itemKnockback;
			}
		}
	}	
}
