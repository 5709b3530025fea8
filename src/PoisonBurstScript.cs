/*
 * Poison variant of BurstScript. Its effect is a medium poison explosion at this object for
 * bulletDamage and stun 100, which applies "poison" to the opposite side. init sets chance 1 and 3
 * damage per level.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PoisonBurstScript : BurstScript
{
	protected override void init()
	{
		effectChance = 1f;
		perLevelDamage = 3f;
	}

	protected override void fireEffect()
	{
		ExplosionBehaviour component = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", base.transform.position, Quaternion.identity).gameObject.GetComponent<ExplosionBehaviour>();
		component.setupExplosionParameters(bulletDamage, 100, "poison", ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Poison, 20, characterController, characterController.connector.gameUnit, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
	}
}
