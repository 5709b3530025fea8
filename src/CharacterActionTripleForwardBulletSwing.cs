/*
 * Reuses the parent's three-bullet volley unchanged, setting only a different attack type and
 * usage area for the same item bullet.
 */
using UnityEngine;

public class CharacterActionTripleForwardBulletSwing : CharacterActionTripleForwardBullet {
	
	protected override void _setupAttack () {
		bulletName = itemSpawnBullet;
		attackType = "flingHeavy";
        aimedBulletAngle = true;
        usageLocalizedArea = new LocalizedArea("Ranged");
    }
}
