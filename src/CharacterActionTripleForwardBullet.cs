/*
 * Fires three bullets from every fire point on the character prefab, all in one direction but
 * reaching progressively farther. The direction comes from the player's aim gizmo or from the
 * NPC's target. The first bullet is created with the prefab's own range and flight time. The other
 * two reuse those values scaled up, so the first creation must come before the other two are
 * configured.
 */
using UnityEngine;

public class CharacterActionTripleForwardBullet : CharacterActionMeleeAttack {
	
	/// <summary>
	/// aimedBulletAngle is set true here, so the activation keeps the full aimed direction.
	/// </summary>
	protected override void _setupAttack () {
		bulletName = itemSpawnBullet;
		attackType = "pistol";
        aimedBulletAngle = true;
        usageLocalizedArea = new LocalizedArea("Sniper");
    }
	
	protected override void _animatedActionActivation () {
		Vector3 bulletDirection;
		if (controller.characterType == CharacterController.CharacterType.Player) {
			bulletDirection = playerController.getGizmoPointedDirection();
		} else {
			bulletDirection = npcController.target.getDirection();
		}
        // Only when not aimed: the direction snaps to a horizontal unit vector using the sign of
        // x, so (-0.3,0.5,0) becomes (-1,0,0).
        if (!aimedBulletAngle) {
            bulletDirection = new Vector3(Mathf.Sign(bulletDirection.x), 0, 0);
        }
		
		for (int i = 0; i < controller.characterPrefab.bulletFirePoints.Length; i++) {
			//spawn bullet slightly forward
			var fwd = ForwardBulletBehaviour.create(bulletName, controller, controller.characterPrefab.bulletFirePoints[i].position + (bulletDirection * 0.5f * controller.characterPrefab.sizeMultiplier), bulletDirection, itemBaseDamage, itemBaseStun, itemOnHitPerks, 0f );
            fwd.bulletElement = itemBaseElement;
            // The base range and flight time are captured from the first bullet, and the farther
            // bullets scale from them.
            var originalRange = fwd.range;
            var originalTof   = fwd.timeOfFlight;
		    fwd.heightOverrideFactor = 1.4f;

            setupBulletSfx(fwd);

            var fwd1 = ForwardBulletBehaviour.create(bulletName, controller, controller.characterPrefab.bulletFirePoints[i].position + (bulletDirection * 0.5f * controller.characterPrefab.sizeMultiplier), bulletDirection, itemBaseDamage, itemBaseStun, itemOnHitPerks, 0f ); 
            fwd1.bulletElement = itemBaseElement;
            // Example: range 10 and time of flight 1 give 15 and 1.25 here, and 20 and 1.5 for the
            // third bullet.
            fwd1.overridableRange = originalRange * 1.5f;
            fwd1.overridableTimeOfFlight = originalTof * 1.25f;
		    fwd1.heightOverrideFactor = 1.2f;

            setupBulletSfx(fwd1);

            var fwd2 = ForwardBulletBehaviour.create(bulletName, controller, controller.characterPrefab.bulletFirePoints[i].position + (bulletDirection * 0.5f * controller.characterPrefab.sizeMultiplier), bulletDirection, itemBaseDamage, itemBaseStun, itemOnHitPerks, 0f ); 
            fwd2.bulletElement = itemBaseElement;
            // The third bullet keeps its default heightOverrideFactor, while the first two use 1.4
            // and 1.2.
            fwd2.overridableRange = originalRange * 2;
            fwd2.overridableTimeOfFlight = originalTof * 1.5f;
            setupBulletSfx(fwd2);
		}
	}
}
