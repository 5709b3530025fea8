using UnityEngine;

/// <summary>
/// A script extension that makes enemies explode in fire when they are hit
/// </summary>
public class EnemyExplodeFireOnHitScript : PerkScript
{
    
    /// <summary>
    /// The base damage is scaled by skillPower times 0.03.
    /// </summary>
    private float baseDamage = 30f;

    private void Start() {
        // Every full-damage hit spawns an explosion.
        characterController.damageReceiver.onFullDamageEffect += giveBoost;
    }

    /// <summary>
    /// Example: base damage 30 with skillPower 10 gives 9.
    /// </summary>
    private void giveBoost(int damage, DamageReceiver.GameDamageTypes damageType, float stoptimeinflicted, CharacterController trueDealer, bool iscriticalHit, DamageDealer.HitFlags flags)
    {
        //calc damage of the explosion
        var leveledDamage = Mathf.RoundToInt(baseDamage * characterController.skillPower * 0.03f);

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
