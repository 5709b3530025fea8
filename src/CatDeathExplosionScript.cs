using UnityEngine;

/// <summary>
/// A script extension that triggers an explosion when an enemy dies
/// </summary>
public class CatDeathExplosionScript : OnDeathExplosion
{

    /// <summary>
    /// Damage is 30% of skillPower, rounded. Example: skillPower 50 gives 15.
    /// </summary>
    protected override void explodeOnDeath()
    {
        //calc damage of the explosion
        var damage = Mathf.RoundToInt(30 * 0.01f * characterController.skillPower);

        //define the bullet to use
        var damageBulletNameAsInt = 101;

        //instantiate explosion
        var expClone = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();

        //explode!
        expClone.setupExplosionParameters(damage, damageBulletNameAsInt, string.Empty, ExplosionBehaviour.AreaOfEffect.Large, ExplosionBehaviour.ExplosionType.Air, 7, characterController, characterController.connector.gameUnit, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);

    }
}
