/*
 * Deals one direct, undodgeable hit to the NPC's currently pointed target when the animation
 * activates, spawning an elemental cast effect at both caster and target. The element's effect
 * names are looked up once at init. With no pointed target, the action fails without effects.
 */
using UnityEngine;
using System;

[CreateAssetMenu]
public class NpcActionSingleTargetHit : CharacterActionAnimated {
	public float radius;
	public int impactPower;
    public int stunPower;
	public string onHitPerks;
	public string[] hitTags;
	public int element;

    private string gfxElement;
    private string sfxElement;

    protected override void _initAction() {
        base._initAction();
        // The element's effect suffixes are resolved once here and reused by every activation.
        getElementalEffects(element, out sfxElement, out gfxElement);
    }

    protected override void _animatedActionActivation() {

		var target = npcController.targetingBehaviour.pointedTarget;
		if (target != null) {
			// The activation trigger plays only for a movable NPC that has the combat animation
			// subset.
			if ( ! controller.characterPrefab.immovable && controller.hasAnimFlag(CharacterController.AnimationSubsets.Combat)) {
				controller.anim.SetTrigger("powerActivation");
			}
            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_" + gfxElement, controller.myTransform.position + new Vector3(0, 0.1f, 0), Quaternion.Euler(90, 0, UnityEngine.Random.Range(0, 360)), null);

            // The explosion sound is skipped when the element has no sound suffix, while the cast
            // wave prefabs spawn regardless.
            if (sfxElement != null) {
                EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion" + sfxElement + "S", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
            }
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_" + gfxElement, target.myTransform.position + new Vector3(0, 0.1f, 0), Quaternion.Euler(90, 0, UnityEngine.Random.Range(0, 360)), null);	

            // Damage is dealt as a bullet hit flagged as impossible to dodge, attributed to this
            // controller and its game unit.
            DamageDealer.dealGenericDamage(target.damageReceiver, impactPower, stunPower, onHitPerks, element, controller, controller.connector.gameUnit, DamageDealerTypes.Bullet, DamageDealer.HitFlags.CannotBeDodged, 0);
		} else {
			finishAction(false);
			return;
		}
		
        finishAction(true);
	}

}
