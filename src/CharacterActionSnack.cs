/*
 * Plays the item's sound, not positioned, and deals the caster a negative amount from -1 to
 * -itemTier, since Random.Range excludes its upper bound; tier 3 gives -1, -2 or -3.
 */
using System;
using UnityEngine;

public class CharacterActionSnack : CharacterActionAnimated
{
    protected override void _animatedActionActivation()
    {
        EvilAudioManager.Self.PlaySFX("3DSOUND", this.itemActionSfx, EvilAudioManager.LoopType.NoLoop);
        DamageDealer.dealGenericDamage(base.controller.damageReceiver, -UnityEngine.Random.Range(1, this.itemTier + 1), 0, string.Empty, 19, base.controller, base.controller.connector.gameUnit, DamageDealerTypes.Self, DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.CannotBeCritical, 0f);
    }
}
