/*
 * Base for waiting actions: every 0.1 s of gameplay time it calls _waitAction, which subclasses
 * override to end the wait early, and a positive timeout ends the wait with failure.
 */
using UnityEngine;

[CreateAssetMenu]
public class NpcActionWait: CharacterController.Action {
	public float timeout;

	private float actionStartTime;

	private float lastCheckTime;
	private float checkTime = 0.1f;

    protected override void _initAction() {
		actionStartTime = EvilTimer.gameplayTimer.time;
		lastCheckTime = 0;
    }

    protected override void _handleAction() {
		if (EvilTimer.gameplayTimer.time > lastCheckTime + checkTime) {
			lastCheckTime = EvilTimer.gameplayTimer.time;
			_waitAction();
		}
		// A timeout of zero or less waits indefinitely.
		if (timeout > 0 && EvilTimer.gameplayTimer.time > actionStartTime + timeout) {
			animStateBusy = false;
			actionIsActive = false;
			finishAction(false);
		}
    }

	protected virtual void _waitAction() {
	}

}
