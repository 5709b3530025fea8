/*
 * Freezing aura that ticks every half second while the owner is visible. Each tick deals ice
 * damage with the iceSlow perk to opposite-faction units within 0.7 of the owner. Damage is scaled
 * once at setup by the owner's enemy power.
 */
using UnityEngine;

/// <summary>
/// A script extension that hits all enemies within some distance with a freezy DoT
/// </summary>
public class ColdAuraScript : GenericTickingScript
{

    //params
    private float range = 0.7f;
    private bool includeSelf;
    private int damage;
    private int stunPower;
    private string hitTags = "OPPOSITE";
    private string perks = "iceSlow";
    private DamageReceiver.GameElementTypes damageElementInt = DamageReceiver.GameElementTypes.Ice;
    private DamageDealer.HitFlags hitFlags = (DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned);
    
    //flags
    private int scaledDamage;
    
    protected override void setupDot()
    {
        tickingTime = 0.5f;
        scaledDamage = Mathf.RoundToInt(damage * characterController.s_enemyPower._valueF);
    }

    protected override void dotTick()
    {
        // A hidden owner skips the whole tick, so no damage or slow lands while it is invisible.
        if (!characterController.visible) {
            return;
        }
        DamageDealer.dealGenericSphereDamage(characterController, characterController.connector.gameUnit, characterController.myTransform.position, range, hitTags, includeSelf, scaledDamage, stunPower, perks, (int)damageElementInt, hitFlags);
    }
    
}
