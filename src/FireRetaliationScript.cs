using UnityEngine;

/// <summary>
/// A script extension that triggers a FIRE areaString of effect when hurt
/// </summary>
public class FireRetaliationScript : RetaliationScript
{

    /// <summary>
    /// 2% chance per hit, dealing 50 per experience level.
    /// </summary>
    protected override void init() {
        effectChance = 0.02f;
        perLevelDamage = 50f;
    }

    /// <summary>
    /// A fire explosion that also applies onFire, triggered when hurt.
    /// </summary>
    protected override void fireEffect() {
        //instantiate explosion
        ExplosionBehaviour expClone = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();

        //explode!
        expClone.setupExplosionParameters(bulletDamage, 100, "onFire", ExplosionBehaviour.AreaOfEffect.Medium,
            ExplosionBehaviour.ExplosionType.Fire, 5, characterController, characterController.connector.gameUnit,
            DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
    }
}
