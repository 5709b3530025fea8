/*
 * Makes the owner burst into an explosion each time its damage receiver reports full damage, with
 * the explosion type chosen from the incoming damage type. Start hooks onFullDamageEffect and
 * OnDestroy unhooks it. Each hit spawns one medium explosion at the owner's position that targets
 * the opposite faction.
 */
using UnityEngine;

/// <summary>
/// A script extension that makes enemies explode in element (of hit) when they are hit
/// </summary>
public class ExplodeElementsOnHitScript : PerkScript
{
    
    /// <summary>
    /// Base damage, scaled on each hit by combat power at 1% per point.
    /// </summary>
    private float baseDamage = 30f;

    private void Start() {
        characterController.damageReceiver.onFullDamageEffect += giveBoost;
    }

    /// <summary>
    /// Runs on every full-damage hit, so the number of explosions grows with hits taken; the
    /// incoming damage amount does not change the blast.
    /// </summary>
    private void giveBoost(int damage, DamageReceiver.GameDamageTypes damageType, float stoptimeinflicted, CharacterController trueDealer, bool iscriticalHit, DamageDealer.HitFlags flags)
    {
        //calc damage of the explosion
        var leveledDamage = Mathf.RoundToInt(baseDamage * characterController.combatPower * 0.01f);

        //define the bullet to use
        var damageBulletNameAsInt = 111;

        //instantiate explosion
        ExplosionBehaviour expClone;

        // Maps the hit's damage type to the explosion element: fire to fire, ice to ice, poison to
        // slime, energy to magic, anything else to air. For example, combat power 50 gives
        // round(30 × 50 × 0.01) = 15 damage in every branch.
        switch (damageType) {
            case DamageReceiver.GameDamageTypes.Fire:
                expClone = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();
                // All branches use bullet id 111, no perk, and the same owner and faction
                // targeting; only the explosion type and its numeric argument differ.
                expClone.setupExplosionParameters(leveledDamage, damageBulletNameAsInt, string.Empty, ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Fire, 5, characterController, characterController.connector.gameUnit, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
                break;
            case DamageReceiver.GameDamageTypes.Ice:
                expClone = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();
                expClone.setupExplosionParameters(leveledDamage, damageBulletNameAsInt, string.Empty, ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Ice, 17, characterController, characterController.connector.gameUnit, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
                break;
            case DamageReceiver.GameDamageTypes.Poison:
                expClone = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();
                expClone.setupExplosionParameters(leveledDamage, damageBulletNameAsInt, string.Empty, ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Slime, 16, characterController, characterController.connector.gameUnit, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
                break;
            case DamageReceiver.GameDamageTypes.Energy:
                expClone = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();
                expClone.setupExplosionParameters(leveledDamage, damageBulletNameAsInt, string.Empty, ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Magic, 18, characterController, characterController.connector.gameUnit, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
                break;
            // Any other damage type, including unlisted ones, gets an air explosion, so every hit
            // still spawns one.
            default:
                expClone = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();
                expClone.setupExplosionParameters(leveledDamage, damageBulletNameAsInt, string.Empty, ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Air, 1, characterController, characterController.connector.gameUnit, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
                break;
        }
        
    }

    /// <summary>
    /// Unhooking the handler stops a destroyed perk from spawning explosions on later hits.
    /// </summary>
    private void OnDestroy() {
        characterController.damageReceiver.onFullDamageEffect -= giveBoost;
    }
}
