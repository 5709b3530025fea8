/*
 * On a triggered hit, drops a rainbow meteor onto the hit target, using the player bullet variant
 * when its character is a Player.
 */
using UnityEngine;


public class SugarCometScript : MeteorScript {
    protected override void init() {
		effectChance = 0.015f;
		// A 1.5% chance per damaging hit; with 40 damage per tier, tier 2 gives 80 damage.
		perTierDamage = 40f;
		if (characterController.characterType == CharacterController.CharacterType.Player) {
			meteorBulletName = "PlayerFallingRainbowMeteorBullet";
		} else {
			meteorBulletName = "FallingRainbowMeteorBullet";
		}
	}
	private string meteorBulletName;
	protected override void fireBullet(CharacterController target) {

		// Stun 150, and every spawned meteor gets superCharger1 as its onDeathLootTable.
		MeteorRainScript.fireOneAimedMeteor(target.myTransform.position, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), meteorBulletName,
			bulletDamage, 150, string.Empty, characterController, delegate(DroppedBulletBehaviour bullet) {
				bullet.onDeathLootTable = "superCharger1";
			});
	}
}
