/*
 * Waits until a character carrying one of hitTags lies along one of the configured directions from
 * the first fire point, within triggetDistance. It then adds aggro toward that character when
 * setAggro is positive and finishes with success. Rays test the character layer, including
 * triggers, once per check period.
 */
using UnityEngine;

[CreateAssetMenu]
public class NpcActionWaitCharacterAlignment : NpcActionWait {
	public float triggetDistance;
	public Vector3[] directions;
	public float setAggro;
	public string[] hitTags;

	protected override void _waitAction() {
		if (directions != null) {
			for (int k = 0; k < directions.Length; ++k) {
				// Results go into a shared buffer, so the hit count is capped by the buffer's
				// size.
				int hits = Physics.RaycastNonAlloc(controller.characterPrefab.bulletFirePoints[0].position, directions[k], GameOptions.raycastHits, triggetDistance, (1 << GameOptions.characterLayer), QueryTriggerInteraction.Collide);
				for (int i = 0; i < hits; ++i) {
					CharacterController cc = SceneManager.GetRootGameObject(GameOptions.raycastHits[i].transform).GetComponent<CharacterController>();
					if (cc == null) {
						continue;
					}
					bool isTriggeringEnemy = false;
					// A null hitTags array never matches, so the wait then lasts until the
					// timeout.
					if (hitTags != null) {
						for (int j = 0; j < hitTags.Length; ++j) {
							if (cc.connector.gameUnit.isTagged(hitTags[j])) {
								isTriggeringEnemy = true;
								break;
							}
						}
					}
					if (isTriggeringEnemy) {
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
	}

}
