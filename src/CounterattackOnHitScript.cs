/// <summary>
/// A script extension that gives a counterattack buff to the target when damaged
/// </summary>
public class CounterattackOnHitScript : PerkScript
{
    /// <summary>
    /// Every full-damage hit reapplies the counterattack perk to the owner.
    /// </summary>
    private void Start() {
        characterController.damageReceiver.onFullDamageEffect += giveCombatBoost;
    }

    /// <summary>
    /// The hit details are ignored; any full-damage hit triggers the perk.
    /// </summary>
    private void giveCombatBoost(int damage, DamageReceiver.GameDamageTypes damageType, float stoptimeinflicted, CharacterController trueDealer, bool iscriticalHit, DamageDealer.HitFlags flags)
    {
        characterController.applyPerk("counterattack",characterController,true);
    }

    /// <summary>
    /// Unsubscribes so a destroyed perk is not called on later hits.
    /// </summary>
    private void OnDestroy() {
        characterController.damageReceiver.onFullDamageEffect -= giveCombatBoost;
    }
}
