/*
 * Ice variant of BurstScript. Its effect is a medium ice explosion at this object for bulletDamage
 * and stun 100, which applies "iceSlow" to the opposite side. init sets chance 1 and 3 damage per
 * level.
 */
using UnityEngine;

public class IceBurstScript : BurstScript
{
	protected override void init()
	{
		effectChance = 1f;
		perLevelDamage = 3f;
	}

	protected override void fireEffect()
	{
		ExplosionBehaviour explosion = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", base.transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();
		explosion.setupExplosionParameters(bulletDamage, 100, "iceSlow", ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Ice, 17, characterController, characterController.connector.gameUnit, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null, false);
	}
}
