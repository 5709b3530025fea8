/*
 * When its character dies, spawns a large magic explosion that deals Energy damage of 40% of
 * skillPower, rounded, with stun 101 to the tags translated from OPPOSITE.
 */
using UnityEngine;

public class RobotDeathExplosionScript : OnDeathExplosion {

	protected override void explodeOnDeath() {
		// For example, skillPower 30 gives RoundToInt(12), which is 12.
		int damage = Mathf.RoundToInt(0.4f * characterController.skillPower);
		int stun = 101;
        GameObject foundBullet = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity);
		ExplosionBehaviour expBehaviour = foundBullet.gameObject.GetComponent<ExplosionBehaviour>();
        expBehaviour.setupExplosionParameters(damage, stun, string.Empty, ExplosionBehaviour.AreaOfEffect.Large, ExplosionBehaviour.ExplosionType.Magic,
			(int)DamageReceiver.GameElementTypes.Energy, characterController, characterController.connector.gameUnit,
			DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
	}
}
