using UnityEngine;

/// <summary>
/// A script extension that makes enemies explode in fire when they are hit
/// </summary>
public class ExplodeFireOnHitScript : PerkScript
{
    
    /// <summary>
    /// The base damage is scaled by combatPower as a percentage.
    /// </summary>
    private float baseDamage = 30f;

    private void Start() {
        characterController.damageReceiver.onFullDamageEffect += giveBoost;
    }

    /// <summary>
    /// Every full-damage hit spawns a fire explosion. Example: combatPower 20 gives 6.
    /// </summary>
    private void giveBoost(int damage, DamageReceiver.GameDamageTypes damageType, float stoptimeinflicted, CharacterController trueDealer, bool iscriticalHit, DamageDealer.HitFlags flags)
    {
        //calc damage of the explosion
        var leveledDamage = Mathf.RoundToInt(baseDamage * characterController.combatPower * 0.01f);

        //define the bullet to use
        var damageBulletNameAsInt = 111;

        //instantiate explosion
        var expClone = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();

        //explode!
        expClone.setupExplosionParameters(leveledDamage, damageBulletNameAsInt, string.Empty, ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Fire, 5, characterController, characterController.connector.gameUnit, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
    }

    /// <summary>
    /// Unsubscribes so a destroyed perk is not called on later hits.
    /// </summary>
    private void OnDestroy() {
        characterController.damageReceiver.onFullDamageEffect -= giveBoost;
    }
}
