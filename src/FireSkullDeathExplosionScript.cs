using UnityEngine;

/// <summary>
/// A script extension that triggers an fire explosion when an enemy dies
/// </summary>
public class FireSkullDeathExplosionScript : OnDeathExplosion
{

    /// <summary>
    /// Damage is 40% of skillPower. Example: skillPower 25 gives 10.
    /// </summary>
    protected override void explodeOnDeath()
    {
        //calc damage of the explosion
        int damage = Mathf.RoundToInt(40 * 0.01f * characterController.skillPower);

        //define the bullet to use
        int damageBulletNameAsInt = 101;

        //instantiate explosion
        ExplosionBehaviour expClone = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();

        //explode!
        expClone.setupExplosionParameters(damage, damageBulletNameAsInt, string.Empty, ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Fire, 5, characterController, characterController.connector.gameUnit, null, null);

    }
}
