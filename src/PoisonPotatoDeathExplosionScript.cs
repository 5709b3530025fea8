/*
 * When its character dies, spawns a medium slime explosion at its position that deals Poison
 * damage with stun 101 and no perks, aimed at the tags friendOrFoeTagTranslator gives for
 * OPPOSITE.
 */
using UnityEngine;

public class PoisonPotatoDeathExplosionScript : OnDeathExplosion {
    
	protected override void explodeOnDeath() {
		// Damage is 40% of skillPower, rounded; for example, skillPower 55 gives 22.
		int damage = Mathf.RoundToInt(0.4f * characterController.skillPower);
		int stun = 101;
		GameObject foundBullet = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", transform.position, Quaternion.identity);
		ExplosionBehaviour expBehaviour = foundBullet.gameObject.GetComponent<ExplosionBehaviour>();
        expBehaviour.setupExplosionParameters(damage, stun, string.Empty, ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Slime,
			(int)DamageReceiver.GameElementTypes.Poison, characterController, characterController.connector.gameUnit,
			DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), null);
	}
}
