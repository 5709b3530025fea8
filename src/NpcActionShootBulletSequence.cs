/*
 * Fires a series of bullet waves during the warned phase, one wave each time more than
 * sequenceInterval of gameplay time has passed. Each wave uses directions[wave] as its
 * per-fire-point direction lists. The action finishes with success once sequenceWaves waves are
 * out.
 */
using UnityEngine;

[CreateAssetMenu]
public class NPCActionShootBulletSequence : CharacterActionAnimated {

	public string bulletName;
	public int impactPower;
    public int stunPower;
	public int numberOfRandomBulletsToFire;
	public string onHitPerks;
	public float bulletPathDistance;
	public string onBulletDeathLootTable;
	public string[] hitTags;

	public int sequenceWaves;
	public string addChildrenToGroup;

	public Vector3[][] directions;
	public OnActionEvent onActionProceeding;
	public float sequenceInterval;
	private int currentBulletWave;

	private float lastShotTime;

	protected override void _startWarnedAction() {
		currentBulletWave = 0;
	}

	protected override void _handleWarnedAction ()
	{
        if (! controller.characterPrefab.immovable) {
            var dir = npcController.target.getDirection();
            controller.setLookDirection(dir.x);
        }
		// lastShotTime carries over between runs, so the first wave fires as soon as the interval
		// has passed since the last shot.
		if (EvilTimer.gameplayTimer.time > lastShotTime + sequenceInterval) {
			lastShotTime = EvilTimer.gameplayTimer.time;

			// The empty loot table makes the shared routine use the NPC's bullet drop preset.
			NPCActionShootBullet.shootBullets(directions[currentBulletWave], bulletName, npcController, impactPower, stunPower, onHitPerks, hitTags, bulletPathDistance, string.Empty, addChildrenToGroup);

			currentBulletWave++;
		}
		// Each wave indexes directions, so sequenceWaves must not exceed directions.Length.
		if (currentBulletWave == sequenceWaves) {
			finishAction(true);
		}
	}

}
