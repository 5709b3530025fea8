/*
 * Retaliation variant with a low effect chance that spawns a medium air explosion at this object's
 * position when fired.
 */
using UnityEngine;

public class AirRetaliationScript : RetaliationScript {

	override protected void init(){
		effectChance = 0.02f;
		perLevelDamage = 50f;
	}

	override protected void fireEffect(){
		ExplosionBehaviour exp = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion",transform.position,Quaternion.identity,null).gameObject.GetComponent<ExplosionBehaviour>();

		// Uses bulletDamage, and targets the tags translated from "OPPOSITE" relative to the
		// owner's unit.
		exp.setupExplosionParameters(bulletDamage,300,string.Empty,
			ExplosionBehaviour.AreaOfEffect.Medium,ExplosionBehaviour.ExplosionType.Air,7,
			characterController,
			characterController.connector.gameUnit,
			DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit,"OPPOSITE"),
			null, false);

	}

}
