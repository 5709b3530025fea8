/*
 * Burst variant that, when fired, spawns an explosion prefab at this object's position and sets it
 * up as a medium air blast using the bullet damage.
 */
using UnityEngine;

public class AirBurstScript : BurstScript {

	override protected void init(){
		effectChance = 1.0f;
		perLevelDamage = 1.0f;
	}

	override protected void fireEffect(){
		ExplosionBehaviour exp = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion",transform.position,Quaternion.identity,null).gameObject.GetComponent<ExplosionBehaviour>();

		// Hittable tags are translated from "OPPOSITE" relative to the owner's unit, and the owner
		// is passed as the dealer.
		exp.setupExplosionParameters(bulletDamage,300,string.Empty,
            ExplosionBehaviour.AreaOfEffect.Medium,ExplosionBehaviour.ExplosionType.Air,7,
			characterController,
			characterController.connector.gameUnit,
			DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit,"OPPOSITE"),
			null, false);
	}

}
