/*
 * Deals area damage around the character at the animated action's activation point, rather than
 * when the action starts. Item stats and element effect names are cached in _initAction.
 * _animatedActionActivation reads them to play a sound, spawn a wave effect, query receivers
 * within radius and optionally drop a decal. inflictEffect applies damage and knockback to each
 * receiver found. isBuff only changes which fallback sound plays.
 */
using UnityEngine;
using System;

public class CharacterActionSphereCast : CharacterActionAnimated {
	
	public float radius;
	public int impactPower;
	public int stunPower;
	public string onHitPerks;
	public string[] hitTags;
    public int element;
    /// <summary>
    /// When set and no item sound exists, the fixed "actionBullhorn" sound replaces the elemental
    /// explosion sound. It does not change damage.
    /// </summary>
    public bool isBuff;

    private string gfxElement;
    private string sfxElement;
	
    /// <summary>
    /// Item stats override the fields only when an item connector exists. The element lookup
    /// afterwards sets the names used for the sound and the wave effect.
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
        
        if (!itemActionSfx.IsNullOrEmpty()) {
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", itemActionSfx, controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
        } else if (sfxElement != null) {
            // This branch is reached only when sfxElement is non-null, even though the buff sound
            // does not use it.
            if (isBuff) {
                EvilAudioManager.Self.PlaySFX3D("3DSOUND", "actionBullhorn", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
            } else {
                EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion"+sfxElement+"M", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
            }
        }
		
        //spawn area of effect
        if (!itemActionGfx.IsNullOrEmpty()) {
            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/"+itemActionGfx, controller.myTransform.position + Vector3.forward * 0.2f, Quaternion.identity);
        } else {
            // Default wave: 0.1 above the character, laid flat, with a random 0 to 359° spin on Z.
            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_"+ gfxElement, controller.myTransform.position + new Vector3(0f,0.1f,0f), Quaternion.Euler(90, 0, UnityEngine.Random.Range(0,360)));
        }
        
        // Receivers within radius whose tags match hitTags each go through inflictEffect.
        DamageDealer.getDamageReceiversInArea(controller.myTransform.position, radius, hitTags, inflictEffect);

        // The decal needs both an item connector and a non-empty bullet name.
        if (hasItemConnector && !itemSpawnBullet.IsNullOrEmpty()) {
    		var decal = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/"+ itemSpawnBullet, controller.myTransform.position + new Vector3(0,3f,0), Quaternion.Euler(90, 0, UnityEngine.Random.Range(0,360))).gameObject; 
    		var standardZone = decal.GetComponent<StandardZoneDecal>();
    		standardZone.setupDecal(controller);
        }
		
	}
	
	void inflictEffect(DamageReceiver dr) {
		// The damage is marked as area effect and undodgeable, with the item's stop time passed
		// along.
		DamageOutcome damageOutcome = dr.dealGenericDamage(impactPower, stunPower, onHitPerks, element, controller, controller.connector.gameUnit, DamageDealerTypes.AreaEffect, DamageDealer.HitFlags.CannotBeDodged, itemStopTimeInflicted);
		if (itemKnockback > 0) {
			if (damageOutcome.hasInflictedDamage()) {
				var knockDirection = (dr.transform.position - controller.myTransform.position);
				// Because the offset is not normalized, distance scales the push: 1.5 units away
				// with knockback 4 gives length 6.
				dr.characterController.knockForce = knockDirection * itemKnockback;
			}
		}
	}	
	
}
