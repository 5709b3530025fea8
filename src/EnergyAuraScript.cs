/*
 * Energy aura that ticks every half second while the owner is visible. Each tick deals energy
 * damage, with no extra perk, to opposite-faction units within 0.7 of the owner.
 */
using UnityEngine;

/// <summary>
/// A script extension that hits all enemies within some distance
/// </summary>
public class EnergyAuraScript : GenericTickingScript
{

    //params
    private float range = 0.7f;
    private bool includeSelf;
    private int damage = 1;
    private int stunPower;
    private string hitTags = "OPPOSITE";
    private string perks = string.Empty;
    private DamageReceiver.GameElementTypes damageElementInt = DamageReceiver.GameElementTypes.Energy;
    /// <summary>
    /// Hits ignore dodge and can damage stunned targets.
    /// </summary>
    private DamageDealer.HitFlags hitFlags = (DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned);
    
    //flags
    private int scaledDamage;

    protected override void setupDot()
    {
        tickingTime = 0.5f;
        // Base damage 1 times the owner's enemy power, rounded once at setup; for example 2.6
        // gives 3.
        scaledDamage = Mathf.RoundToInt(damage * characterController.s_enemyPower._valueF);
    }
    
    protected override void dotTick()
    {
        // An invisible owner skips the tick.
        if (!characterController.visible) {
            return;
        }
        DamageDealer.dealGenericSphereDamage(characterController, characterController.connector.gameUnit, characterController.myTransform.position, range, hitTags, includeSelf, scaledDamage, stunPower, perks, (int)damageElementInt, hitFlags);
    }
    
}
