/*
 * Heals the character when the animated action activates, by dealing a random negative amount of
 * damage to itself scaled by item tier.
 */
using UnityEngine;
using System;

public class CharacterActionSuperSnack : CharacterActionAnimated {
	
	protected override void _animatedActionActivation () {
        
        EvilAudioManager.Self.PlaySFX("3DSOUND", itemActionSfx, EvilAudioManager.LoopType.NoLoop);

		// The integer Random.Range excludes its upper bound, so tier 2 draws 2 to 20 and then
		// negates it. The hit skips the hit animation and cannot crit.
		controller.damageReceiver.dealGenericDamage(-UnityEngine.Random.Range(itemTier, itemTier*10+1), 0, string.Empty, 19, controller, controller.connector.gameUnit, DamageDealerTypes.Self, (DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.CannotBeCritical), 0);
	}
	
}
