/*
 * Fires a three-way spread from each fire point on the character prefab: one bullet along the
 * aimed direction and two turned 10° to either side around the vertical axis. The direction comes
 * from the player's aim gizmo or from the NPC's target, and it is snapped to horizontal only when
 * aimedBulletAngle is false. Each bullet uses the item's damage, stun, perks and element.
 */
using UnityEngine;

public class CharacterActionTripleSidedForwardBullet : CharacterActionMeleeAttack {
	
	/// <summary>
	/// Sets aimedBulletAngle to true, so the spread is built around the full aimed direction.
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
        if (!aimedBulletAngle) {
            // If not aimed, the direction becomes (±1,0,0) by the sign of x.
            bulletDirection = new Vector3(Mathf.Sign(bulletDirection.x), 0, 0);
        }
		
		for (int i = 0; i < controller.characterPrefab.bulletFirePoints.Length; i++) {
			//spawn bullet slightly forward
			var fwd = ForwardBulletBehaviour.create(bulletName, controller, controller.characterPrefab.bulletFirePoints[i].position + (bulletDirection * 0.5f * controller.characterPrefab.sizeMultiplier), bulletDirection, itemBaseDamage, itemBaseStun, itemOnHitPerks, 0f ); fwd.bulletElement = itemBaseElement;
		    // Only the centre bullet gets a height override.
		    fwd.heightOverrideFactor = 1.2f;

            setupBulletSfx(fwd);

            // A 10° yaw about Y. For a direction of (1,0,0), this gives about (0.98,0,-0.17).
            var bulletSpread = Quaternion.Euler(0,10,0) * bulletDirection;
			var fwd1 = ForwardBulletBehaviour.create(bulletName, controller, controller.characterPrefab.bulletFirePoints[i].position + (bulletDirection * 0.5f * controller.characterPrefab.sizeMultiplier), bulletSpread, itemBaseDamage, itemBaseStun, itemOnHitPerks, 0f ); 
            fwd1.bulletElement = itemBaseElement;
            setupBulletSfx(fwd1);

			// The mirror -10° turn, so the three bullets fan out symmetrically.
			var fwd2 = ForwardBulletBehaviour.create(bulletName, controller, controller.characterPrefab.bulletFirePoints[i].position + (bulletDirection * 0.5f * controller.characterPrefab.sizeMultiplier), Quaternion.Euler(0,-10,0) * bulletDirection, itemBaseDamage, itemBaseStun, itemOnHitPerks, 0f ); 
            fwd2.bulletElement = itemBaseElement;
            setupBulletSfx(fwd2);
		}
	}
}
