using UnityEngine;

/// <summary>
/// A script extension that chance to trigger a fire area of effect when the owner is stunned
/// </summary>
public class FireBurstScript : BurstScript
{

    /// <summary>
    /// Fires on every stun, dealing 3 per experience level.
    /// </summary>
    protected override void init() {
        effectChance = 1f;
        perLevelDamage = 3f;
    }

    /// <summary>
    /// A medium fire explosion that also applies onFire.
    /// </summary>
    protected override void fireEffect() {
        //instantiate explosion
        var expClone = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();

        //explode!
        expClone.setupExplosionParameters(bulletDamage, 100, "onFire", ExplosionBehaviour.AreaOfEffect.Medium,
            ExplosionBehaviour.ExplosionType.Fire, 5, characterController, characterController.connector.gameUnit,
            DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
    }
}
