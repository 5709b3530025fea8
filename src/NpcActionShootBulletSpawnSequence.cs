/*
 * Fires bullet waves like a bullet sequence, but each wave gets its own death loot table from
 * spawnSequence. The wave count is spawnSequence.Length. Waves fire once per sequenceInterval of
 * gameplay time during the warned phase, and the action finishes with success after the last wave.
 */
using UnityEngine;

[CreateAssetMenu]
public class NPCActionShootBulletSpawnSequence : CharacterActionAnimated {

	public string bulletName;
	public int impactPower;
    public int stunPower;
	public int numberOfRandomBulletsToFire;
	public string onHitPerks;
	public float bulletPathDistance;
	public string onBulletDeathLootTable;
	public string[] hitTags;
	public string addChildrenToGroup;

	public Vector3[][] directions;
	public OnActionEvent onActionProceeding;

	public float sequenceInterval;
	private int currentBulletWave;
	public string[] spawnSequence;

     private float lastShotTime;

    protected override void _startWarnedAction() {
		currentBulletWave = 0;
	}

    protected override void _handleWarnedAction() {
		if (!controller.characterPrefab.immovable) {
			var dir = npcController.target.getDirection();
            controller.setLookDirection(dir.x);
		}
		if (EvilTimer.gameplayTimer.time > lastShotTime + sequenceInterval) {
			lastShotTime = EvilTimer.gameplayTimer.time;
			// Any exception while firing is logged and leaves the wave counter unchanged, so the
			// same wave is retried after the next interval.
			try {
				NPCActionShootBullet.shootBullets(directions[currentBulletWave], bulletName, npcController, impactPower, stunPower, onHitPerks, hitTags, bulletPathDistance, spawnSequence[currentBulletWave], addChildrenToGroup);
				currentBulletWave++;
			} catch {
				Debug.LogError("GOT");
			}
		}
		// directions needs at least spawnSequence.Length entries, one per wave.
		if (currentBulletWave == spawnSequence.Length){
			finishAction(true);
		}
	}

}
