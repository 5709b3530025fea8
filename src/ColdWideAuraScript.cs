/*
 * Wider freezing aura that ticks every half second while the owner is visible. Each tick hits
 * opposite-faction units within 1.2 of the owner with ice damage and the iceSlow perk. Scaled
 * damage is fixed at setup from the owner's enemy power.
 */
using UnityEngine;

/// <summary>
/// A script extension that hits all enemies within some distance with a freezy DoT
/// </summary>
public class ColdWideAuraScript : GenericTickingScript
{

    //params
    private float range = 1.2f;
    private bool includeSelf;
    private int damage;
    private int stunPower;
    private string hitTags = "OPPOSITE";
    private string perks = "iceSlow";
    private DamageReceiver.GameElementTypes damageElementInt = DamageReceiver.GameElementTypes.Ice;
    /// <summary>
    /// Hits ignore dodge and still damage stunned targets.
    /// </summary>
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
        // An invisible owner skips the tick instead of delaying it.
        if (!characterController.visible) {
            return;
        }
        DamageDealer.dealGenericSphereDamage(characterController, characterController.connector.gameUnit, characterController.myTransform.position, range, hitTags, includeSelf, scaledDamage, stunPower, perks, (int)damageElementInt, hitFlags);
    }
}
