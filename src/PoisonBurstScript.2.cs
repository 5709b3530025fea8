/*
 * Sets effectChance to 1 and perLevelDamage to 3 for BurstScript. Each effect spawns a medium
 * slime explosion at the character that deals bulletDamage as Poison, with stun 50 and the
 * poisoned perk, against the tags friendOrFoeTagTranslator gives for OPPOSITE.
 */
using UnityEngine;

public class PoisonBurstScript : BurstScript {
    protected override void init() {
		effectChance = 1f;
		perLevelDamage = 3f;
    }

	protected override void fireEffect() {
		GameObject foundBullet = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity);
		ExplosionBehaviour expBehaviour = foundBullet.gameObject.GetComponent<ExplosionBehaviour>();
		expBehaviour.setupExplosionParameters(bulletDamage, 50, "poisoned", ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Slime,
			(int)DamageReceiver.GameElementTypes.Poison, characterController, characterController.connector.gameUnit,
			DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
	}
}
