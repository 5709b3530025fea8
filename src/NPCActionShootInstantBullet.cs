/*
 * Fires a bullet volley as soon as the warned action starts. An NPC that can move is first turned
 * to face its target horizontally. All settings then go to the shared shooting routine, and the
 * action finishes with success at once.
 */
using UnityEngine;

[CreateAssetMenu]
public class NPCActionShootInstantBullet : CharacterActionWarned {
	public string bulletName;
	public int impactPower;
    public int stunPower;
	public int numberOfRandomBulletsToFire;
	public string onHitPerks;
	public float bulletPathDistance;
	public string onBulletDeathLootTable;
	public string[] hitTags;
	public string addChildrenToGroup;

    public Vector3[] directions;
   
    protected override void _startWarnedAction() {
        if (! controller.characterPrefab.immovable) {
            var dir = npcController.target.getDirection();
            controller.setLookDirection(dir.x);
        }
        // The single-array overload gives every fire point of the prefab the same direction list.
        NPCActionShootBullet.shootBullets(directions, bulletName, npcController, impactPower, stunPower, onHitPerks, hitTags, bulletPathDistance, onBulletDeathLootTable, addChildrenToGroup);
        finishAction(true);
    }

}
