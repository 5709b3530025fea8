/*
 * Retaliation perk that spawns a medium magic explosion at the owner when its effect fires,
 * hitting the opposite faction for bulletDamage.
 */
using UnityEngine;

/// <summary>
/// A script extension that triggers areaString of effect when hurt
/// </summary>
public class EnergyRetaliationScript : RetaliationScript
{

    protected override void init() {
        // Sets a 2% effect chance and 70 damage per level.
        effectChance = 0.02f;
        perLevelDamage = 70f;
    }
    /// <summary>
    /// The explosion uses bullet id 100 and applies no perk.
    /// </summary>
    protected override void fireEffect() {
        //instantiate explosion
        ExplosionBehaviour expClone = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();

        //explode!
        expClone.setupExplosionParameters(bulletDamage, 100, string.Empty, ExplosionBehaviour.AreaOfEffect.Medium,
            ExplosionBehaviour.ExplosionType.Magic, 18, characterController, characterController.connector.gameUnit,
            DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
    }
}
