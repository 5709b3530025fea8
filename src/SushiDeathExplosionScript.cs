/*
 * When its character dies, spawns a large magic explosion that deals Fire damage of 40% of
 * skillPower, rounded, with stun 101.
 */
using UnityEngine;

public class SushiDeathExplosionScript : OnDeathExplosion {

	protected override void explodeOnDeath() {
		// For example, skillPower 25 gives 10.
		int damage = Mathf.RoundToInt(0.4f * characterController.skillPower);
		int stun = 101;
        GameObject foundBullet = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity);
		ExplosionBehaviour expBehaviour = foundBullet.gameObject.GetComponent<ExplosionBehaviour>();
        expBehaviour.setupExplosionParameters(damage, stun, string.Empty, ExplosionBehaviour.AreaOfEffect.Large, ExplosionBehaviour.ExplosionType.Magic,
				(int)DamageReceiver.GameElementTypes.Fire, characterController, characterController.connector.gameUnit,
				DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, string.Empty), null);
	}
}
