/*
 * Burning aura that ticks every half second while the owner is visible. Each tick deals fire
 * damage with the onFire perk to opposite-faction units within 0.7 of the owner. Damage is scaled
 * once at setup by the owner's enemy power.
 */
using UnityEngine;

/// <summary>
/// A script extension that hits all enemies within some distance with a flammable DoT
/// </summary>
public class FireAuraScript : GenericTickingScript
{

    //params
    private float range = 0.7f;
    private bool includeSelf;
    private int damage;
    private int stunPower;
    private string hitTags = "OPPOSITE";
    private string perks = "onFire";
    private DamageReceiver.GameElementTypes damageElementInt = DamageReceiver.GameElementTypes.Fire;
    private DamageDealer.HitFlags hitFlags = (DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned);
    
    //flags
    private int scaledDamage;
    
    protected override void setupDot()
    {
        tickingTime = 0.5f;
        // Rounded once at setup, for example base 4 at enemy power 1.3 gives 5; later power
        // changes are not picked up.
        scaledDamage = Mathf.RoundToInt(damage * characterController.s_enemyPower._valueF);
    }

    protected override void dotTick()
    {
        if (!characterController.visible) {
            return;
        }
        DamageDealer.dealGenericSphereDamage(characterController, characterController.connector.gameUnit, characterController.myTransform.position, range, hitTags, includeSelf, scaledDamage, stunPower, perks, (int)damageElementInt, hitFlags);
    }
    
}
