
/// <summary>
/// Applies the enemyCounterattack perk to the owner, sourced from itself, each time its damage
/// receiver raises onFullDamageEffect; OnDestroy unhooks the handler.
/// </summary>
public class EnemyCounterattackOnHitScript : PerkScript
{
    private void Start() {
        characterController.damageReceiver.onFullDamageEffect += giveCombatBoost;
    }

    private void giveCombatBoost(int damage, DamageReceiver.GameDamageTypes damageType, float stoptimeinflicted, CharacterController trueDealer, bool iscriticalHit, DamageDealer.HitFlags flags)
    {
        characterController.applyPerk("enemyCounterattack",characterController,true);
    }

    private void OnDestroy() {
        characterController.damageReceiver.onFullDamageEffect -= giveCombatBoost;
    }
}
