/*
 * Fires waves of bullets during the warned phase, one wave per sequenceInterval, giving each
 * bullet its own range from bulletPathDistances. Unlike the shared shooting routine, every fire
 * point fires every direction of the current wave, bullets get no hit tags, and the loot table is
 * passed through unchanged. The action finishes with success once sequenceWaves waves have fired.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class NPCActionShootBulletSpray : CharacterActionWarned {

	public string bulletName;
	public int impactPower;
    public int stunPower;
	public int numberOfRandomBulletsToFire;
	public string onHitPerks;
	public float bulletPathDistance;
	public string onBulletDeathLootTable;
	public string[] hitTags;
	public string addChildrenToGroup;
	public OnActionEvent onActionProceeding;

	public float sequenceInterval;
	public int sequenceWaves;

	/// <summary>
	/// Indexed [wave][direction], in parallel with wavesDirections.
	/// </summary>
	public float[][] bulletPathDistances;
	public Vector3[][] wavesDirections;

	private float lastShotTime;
	private int currentBulletWave;

	protected override void _startWarnedAction() {
		currentBulletWave = 0;
	}

	protected override void _handleWarnedAction() {
        if (EvilTimer.gameplayTimer.time > lastShotTime + sequenceInterval) {
			lastShotTime = EvilTimer.gameplayTimer.time;

			string sfx = null;
			// With null wavesDirections the counter never advances, and the action only finishes
			// if sequenceWaves is zero.
			if (wavesDirections != null) {
				for (int j = 0; j < wavesDirections[currentBulletWave].Length; ++j) {
					for (int i = 0; i < npcController.characterPrefab.bulletFirePoints.Length; ++i) {
						ForwardBulletBehaviour bullet = ForwardBulletBehaviour.create(bulletName, controller, controller.characterPrefab.bulletFirePoints[i].position, wavesDirections[currentBulletWave][j], impactPower, stunPower, onHitPerks, 0f, null, 0f, false);
						// bulletPathDistance acts only as a switch here: when it is non-negative,
						// the per-wave, per-direction range replaces the bullet's own, and flight
						// time is left unchanged.
						if (bulletPathDistance >= 0f) {
                            bullet.overridableRange = bulletPathDistances[currentBulletWave][j];
						}
						bullet.onDeathLootTable = onBulletDeathLootTable;
						if (!addChildrenToGroup.IsNullOrEmpty()) {
							bullet.onBulletSpawn += (List<GameUnit> spawnList) => {
								foreach (GameUnit gu in spawnList) {
									npcController.targetingBehaviour.addCountedChild(gu.gameObject.GetComponent<ObjectController>(), addChildrenToGroup);
								}
							};
						}
						// The sound comes from the last fire point's bullet for the first
						// direction.
						if (j == 0) {
							sfx = bullet.auxiliarySfx;
						}
					}
				}
				if (!sfx.IsNullOrEmpty()) {
					EvilAudioManager.Self.PlaySFX3D("3DSOUND", sfx, controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
				} else {
					EvilAudioManager.Self.PlaySFX3D("3DSOUND", "bulletShootSmall", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
				}
				currentBulletWave++;
			}
		}
		if (currentBulletWave == sequenceWaves) {
			finishAction(true);
		}
	}

}
