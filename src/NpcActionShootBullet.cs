/*
 * Spawns forward-moving bullets from the fire points of an NPC's prefab and plays one firing
 * sound. The animated action calls the shared static routine on activation. The one-dimensional
 * overload copies one direction list to each fire point and forwards to the jagged overload, which
 * the other shooting actions also call directly. That routine creates one bullet per fire point
 * and direction, can rescale its range and flight time, sets its loot table and spawn hook, and
 * then picks the sound.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class NPCActionShootBullet : CharacterActionAnimated {
	public string bulletName;
	public int impactPower;
    public int stunPower;
	public int numberOfRandomBulletsToFire;
	public string onHitPerks;
	public float bulletPathDistance;
	public string onBulletDeathLootTable;
	public string[] hitTags;

	public string addChildrenToGroup;

    public Vector3[] direction;

    protected override void _animatedActionActivation() {
        if (!controller.characterPrefab.immovable) {
            var dir = npcController.target.getDirection();
            controller.setLookDirection(dir.x);
        }
        shootBullets(direction, bulletName, npcController, impactPower, stunPower, onHitPerks, hitTags, bulletPathDistance, onBulletDeathLootTable, addChildrenToGroup);
    }

    public static void shootBullets (Vector3[] direction, string bulletName, NPCController npcController, int impactPower, int stunPower, string onHitPerks, string[] hitTags, float bulletRangeOverride, string onBulletDeathLootTable, string addChildrenToGroup) {
        // Every entry references the same array, so each fire point fires all of direction; for
        // example, two fire points and three directions make six bullets.
        Vector3[][] directions2 = new Vector3[npcController.characterPrefab.bulletFirePoints.Length][];
        for (int i = 0; i < npcController.characterPrefab.bulletFirePoints.Length; i++) {
            directions2[i] = direction;
        }
        shootBullets(directions2, bulletName, npcController, impactPower, stunPower, onHitPerks, hitTags, bulletRangeOverride, onBulletDeathLootTable, addChildrenToGroup);
    }

    /// <summary>
    /// directions[i] is fired from bulletFirePoints[i], so directions may not be longer than the
    /// prefab's fire point list; a null directions array fires nothing and plays no sound.
    /// </summary>
    public static void shootBullets(Vector3[][] directions, string bulletName, NPCController npcController, int impactPower, int stunPower, string onHitPerks, string[] hitTags, float bulletRangeOverride, string onBulletDeathLootTable, string addChildrenToGroup) {
        if (directions != null) {
            string sfx = null;
            for (int i = 0; i < directions.Length; ++i) {
                for (int j = 0; j < directions[i].Length; ++j) {
                    ForwardBulletBehaviour bullet = ForwardBulletBehaviour.create(bulletName, npcController, npcController.characterPrefab.bulletFirePoints[i].position, directions[i][j], impactPower, stunPower, onHitPerks, 0f, hitTags, 0f, false);
                    // A negative override keeps the bullet's own range. Otherwise flight time
                    // scales by the range ratio, floored at 0.1. For example, range 10 overridden
                    // to 5 halves the time of flight, and overridden to 0.5 it scales by 0.1
                    // rather than 0.05.
                    if (bulletRangeOverride >= 0f) {
                        var topSpeedRatio = Mathf.Max(0.1f, bulletRangeOverride / bullet.overridableRange);
                        bullet.overridableRange = bulletRangeOverride;
                        bullet.overridableTimeOfFlight = bullet.overridableTimeOfFlight * topSpeedRatio;
                    }

                    // An empty loot table falls back to the NPC's fixed bullet drop preset. The
                    // fallback is written back into the parameter, so it is read once and reused
                    // for the remaining bullets.
                    if (onBulletDeathLootTable.IsNullOrEmpty()) {
                        onBulletDeathLootTable = npcController.connector[RpgStatsMap.Fixed][RpgStatsMap.bulletDropLootPreset].asString;
                    }
                    bullet.onDeathLootTable = onBulletDeathLootTable;

                    // Units spawned by the bullet are registered as counted children of this NPC
                    // under the named group.
                    if (!addChildrenToGroup.IsNullOrEmpty()) {
                        bullet.onBulletSpawn += (List<GameUnit> spawnList) => {
                            foreach (GameUnit gu in spawnList) {
                                npcController.targetingBehaviour.addCountedChild(gu.gameObject.GetComponent<ObjectController>(), addChildrenToGroup);
                            }
                        };
                    }
                    // sfx ends as the auxiliary sound of the first-direction bullet of the last
                    // fire point; one sound plays for the whole volley.
                    if (j == 0) {
                        sfx = bullet.auxiliarySfx;
                    }
                }
            }

            // Without an auxiliary sound, the generic small shot sound plays at the NPC's
            // position.
            if (!sfx.IsNullOrEmpty()) {
                EvilAudioManager.Self.PlaySFX3D("3DSOUND", sfx, npcController.myTransform.position, EvilAudioManager.LoopType.NoLoop);
            } else {
                EvilAudioManager.Self.PlaySFX3D("3DSOUND", "bulletShootSmall", npcController.myTransform.position, EvilAudioManager.LoopType.NoLoop);
            }
        }
    }

}
