/*
 * Waits until a character tagged with one of hitTags comes within triggetDistance of the NPC. Each
 * check period a sphere overlap on the character layer finds candidates. On the first match it
 * adds aggro toward that character when setAggro is positive and finishes with success.
 */
using UnityEngine;

[CreateAssetMenu]
public class NpcActionWaitCharacterDistance : NpcActionWait {
	public float triggetDistance;
	public float setAggro;
	public string[] hitTags;

	protected override void _waitAction() {
		int c = Physics.OverlapSphereNonAlloc(controller.myTransform.position, triggetDistance, GameOptions.detectedColliders, (1 << GameOptions.characterLayer));
		for (int i = 0; i < c; ++i) {
			// Colliders are traced to their root object, which must hold a CharacterController;
			// others are skipped.
			CharacterController cc = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform).GetComponent<CharacterController>();
			if (cc == null) {
				continue;
			}
			bool isTriggeringEnemy = false;
			if (hitTags != null) {
				for (int j = 0; j < hitTags.Length; ++j) {
					if (cc.connector.gameUnit.isTagged(hitTags[j])) {
						isTriggeringEnemy = true;
						break;
					}
				}
			}
			if (isTriggeringEnemy) {
				// The wait ends on the first matching character whether or not aggro is added.
				if (setAggro > 0) {
					npcController.targetingBehaviour.addAggro(setAggro, cc);
				}
				animStateBusy = false;
				actionIsActive = false;
				finishAction(true);
				return;
			}
		}
	}

}
