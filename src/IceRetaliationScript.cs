/*
 * Ice variant of RetaliationScript with effectChance 0.02 and 50 damage per level. Its effect is a
 * medium ice explosion at this object with stun 100 and "iceSlow" against the opposite side.
 */
using UnityEngine;

public class IceRetaliationScript : RetaliationScript
{
	protected override void init()
	{
		effectChance = 0.02f;
		perLevelDamage = 50f;
	}

	protected override void fireEffect()
	{
		ExplosionBehaviour explosion = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", base.transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();
		explosion.setupExplosionParameters(bulletDamage, 100, "iceSlow", ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Ice, 17, characterController, characterController.connector.gameUnit, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null, false);
	}
}
