/// <summary>
/// Extension forms of DamageDealer.dealGenericDamage and DamageReceiver.hasInflictedDamage, for
/// callers that write them on the receiver or on the outcome.
/// </summary>
public static class DamageExtension
{
    public static DamageOutcome dealGenericDamage(this DamageReceiver target, int impactPower, int stunPower, string perksToApply, int damageElement, CharacterController trueDealer, GameUnit trueDealerGameUnit, DamageDealerTypes damageType, DamageDealer.HitFlags flags = DamageDealer.HitFlags.None, float stopTimeInflicted = 0f)
    {
        return DamageDealer.dealGenericDamage(target, impactPower, stunPower, perksToApply, damageElement, trueDealer, trueDealerGameUnit, damageType, flags, stopTimeInflicted);
    }

    public static bool hasInflictedDamage(this DamageOutcome dout, int? initialImpactPower = null)
    {
        return DamageReceiver.hasInflictedDamage(dout, initialImpactPower);
    }
}
