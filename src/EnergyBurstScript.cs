using UnityEngine;

/// <summary>
/// A script extension that chance to trigger an energy area of effect when the owner is stunned
/// </summary>
public class EnergyBurstScript : BurstScript
{

    /// <summary>
    /// Fires on every stun, dealing 3 per experience level.
    /// </summary>
    protected override void init() {
        effectChance = 1f;
        perLevelDamage = 3f;
    }

    /// <summary>
    /// A medium magic explosion at the owner's position that hits the opposite side.
    /// </summary>
    protected override void fireEffect() {
        //instantiate explosion
        var expClone = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();

        //explode!
        expClone.setupExplosionParameters(bulletDamage, 100, string.Empty, ExplosionBehaviour.AreaOfEffect.Medium,
            ExplosionBehaviour.ExplosionType.Magic, 18, characterController, characterController.connector.gameUnit, 
            DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
    }
}
