/*
 * Gives the RetaliationScript base a 2% chance per damage blink to spawn a medium Poison slime
 * explosion at the character, dealing bulletDamage with stun 50 and the poisoned perk to opposite
 * targets.
 */
using UnityEngine;

public class PoisonRetaliationScript : RetaliationScript {
	protected override void init() {
		effectChance = 0.02f;
		// Scaled by experience level in the base class; level 4 gives a bulletDamage of 200.
		perLevelDamage = 50;
	}

	protected override void fireEffect() {
		GameObject foundBullet = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity);
		ExplosionBehaviour expBehaviour = foundBullet.gameObject.GetComponent<ExplosionBehaviour>();
		expBehaviour.setupExplosionParameters(bulletDamage, 50, "poisoned", ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Slime,
			(int)DamageReceiver.GameElementTypes.Poison, characterController, characterController.connector.gameUnit,
			DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
	}
}
