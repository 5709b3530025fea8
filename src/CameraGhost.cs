/*
 * Positions a follower object that either sits on a target transform, tracks the camera's ground
 * point, or travels over a timed straight path to a fixed point, a moving transform or a point
 * that drifts with the camera. The setTarget overloads link it to a target. The moveTo methods
 * unlink it and record the start, duration and end callbacks. Each syncLinkedPosition call then
 * advances the position according to linkStatus, and at a move's end the travel state is reset and
 * the queued callbacks run.
 */
using UnityEngine;

public class CameraGhost : MonoBehaviour {
	////// --// NEEDED VARIABLES //--  ///////
	public Transform targetTransform;
	public CharacterController targetCharacter;
	/// <summary>
	/// Offset from the character's root to its camera lock point. It is subtracted again when the
	/// warp ends, so the character's root is placed where its lock point matches the ghost.
	/// </summary>
	Vector3 localCharacterHandle;
	ParticleSystem warpParticle;
	bool showingWarpEffect;

	///// --// SYNCRONIZATION WITH TARGET CHARACTER //--  /////
	public delegate void OnMoveEnd (CameraGhost playerGhost);
	public OnMoveEnd onMoveEnd;

	public CameraGhostLink linkStatus;
	public enum CameraGhostLink {
		LinkedToTarget,
		LinkedToCamera,
		Unlinked
	}

	bool isTargetDynamic;
	Vector3 travelStartPosition = Vector3.zero;
	Vector3 cameraGroundStartPosition = Vector3.zero;

	/// -- DYNAMIC POSITION --
	Vector3? currentWorldTarget = null;

	/// -- DYNAMIC TRANSFORM --
	Transform currentTransformTarget = null;
	///////////////////////////////////////////////
	float currentTravelTime;
	float travelElapsedTime;
	//////////

	/// Recycle related variables only
	public bool isFlaggedForRecycle;
	//////
	void Awake(){
		warpParticle = this.GetComponentInChildren<ParticleSystem>();
	}

	public void setTarget(CharacterController targetChar){
		this.targetCharacter = targetChar;
		this.targetTransform = targetChar.characterPrefab.cameraLock;
		this.localCharacterHandle = (this.targetTransform.position - targetChar.myTransform.position);
		this.transform.position = this.targetTransform.position;
		this.linkStatus = CameraGhostLink.LinkedToTarget;
	}

	public void setTarget(Transform _targetTransform) {
		this.targetCharacter = null;
		this.localCharacterHandle = Vector3.zero;
		this.targetTransform = _targetTransform;
		this.transform.position = this.targetTransform.position;
		this.linkStatus = CameraGhostLink.LinkedToTarget;
	}

	public void syncLinkedPosition () {
		switch (this.linkStatus) {
		case CameraGhostLink.LinkedToTarget:
			if (this.targetTransform != null) {
				transform.position = this.targetTransform.position;
			}
			break;
		case CameraGhostLink.LinkedToCamera:
			transform.position = CameraController.Self.groundWatchedPoint;
			break;
		case CameraGhostLink.Unlinked:
			// Elapsed time pauses while the target character is stopped for dialog. With no
			// character, it always advances.
			if (targetCharacter == null || !targetCharacter.dialogStopped) travelElapsedTime += EvilTimer.gameplayTimer.deltaTime;

			// A transform target is read again on every call, so the end point follows it while
			// traveling.
			if (currentTransformTarget != null) {
				currentWorldTarget = currentTransformTarget.position;
			}

			if (currentWorldTarget != null) {
				Vector3 offsetWhileTraveling = Vector3.zero;

				// Dynamic moves add how far the camera's ground point has moved since the move
				// began, e.g. a ground point shifted by (2,0,0) shifts the end point by the same
				// amount.
				if (isTargetDynamic) {
					offsetWhileTraveling = CameraController.Self.groundWatchedPoint - cameraGroundStartPosition;
				}

				// Example: 0.5 s elapsed of a 2 s flight gives 0.25, a quarter of the way. Lerp
				// clamps values above 1, so overshoot lands exactly on the target.
				float progression = travelElapsedTime / currentTravelTime;

				transform.position = Vector3.Lerp (travelStartPosition, (Vector3)currentWorldTarget + offsetWhileTraveling, progression);

				// The callbacks are cleared and then run once, so each move's handlers never fire
				// again on a later move.
				if (progression >= 1.0f) {
					// The reset runs before the callbacks, so a callback that starts another move
					// keeps that move's new travel state.
					resetTravelStats();
					if (onMoveEnd != null) {
						OnMoveEnd endCallbacks = onMoveEnd;
						onMoveEnd = null;
						endCallbacks(this);
					}
				}
			}
			break;
		}
	}

	public void showWarpEffect () {
		this.showingWarpEffect = true;
		// Needs the target character to be a PlayerController, because the cast below yields null
		// otherwise.
		warpParticle.Play(true);
		(targetCharacter as PlayerController).enableWarpMode();
	}

	public void hideWarpEffect () {
		// The hide handler queued by every move acts only while an effect is actually showing.
		if (!this.showingWarpEffect) return;
		
		this.showingWarpEffect = false;
		warpParticle.Stop(true);
		(targetCharacter as PlayerController).disableWarpMode(this.transform.position - localCharacterHandle);
	}

	void resetTravelStats () {
		isTargetDynamic = false;
		currentWorldTarget = null;
		currentTransformTarget = null;
		travelStartPosition = Vector3.zero;
		cameraGroundStartPosition = Vector3.zero;
		currentTravelTime = 0;
		travelElapsedTime = 0;
	}

	/// <summary>
	/// Moves to a position that shifts along with the camera's ground point while traveling.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="timeOfFlight">Time of flight.</param>
	public void moveToDynamicPosition (Vector3 target, float timeOfFlight, bool warpEffect = false, OnMoveEnd _onMoveEnd = null) {
		moveToWorldPosition(target, timeOfFlight, warpEffect, _onMoveEnd);
		// Set after moveToWorldPosition, which clears isTargetDynamic.
		this.isTargetDynamic = true;
		cameraGroundStartPosition = CameraController.Self.groundWatchedPoint;
	}

	public void moveToTransformPosition (Transform target, float timeOfFlight, bool warpEffect = false, OnMoveEnd _onMoveEnd = null) {
		this.currentTransformTarget = target;
		this.isTargetDynamic = false;
		this.linkStatus = CameraGhostLink.Unlinked;
		this.travelStartPosition = this.transform.position;
		this.travelElapsedTime = 0;
		this.currentTravelTime = timeOfFlight;

		if (warpEffect) {
			this.showWarpEffect();
		}

		// Each move queues a hide handler ahead of the caller's callback, and both run once when
		// this move ends.
		this.onMoveEnd += delegate(CameraGhost playerGhost) {
			playerGhost.hideWarpEffect();
		};
		this.onMoveEnd += _onMoveEnd;
	}

	public void moveToWorldPosition (Vector3 target, float timeOfFlight, bool warpEffect = false, OnMoveEnd _onMoveEnd = null) {
		this.currentWorldTarget = target;
		this.currentTransformTarget = null;
		this.isTargetDynamic = false;
		this.linkStatus = CameraGhostLink.Unlinked;
		this.travelStartPosition = this.transform.position;
		this.travelElapsedTime = 0;
		this.currentTravelTime = timeOfFlight;
		
		if (warpEffect) {
			this.showWarpEffect();
		}

		this.onMoveEnd += delegate(CameraGhost playerGhost) {
			playerGhost.hideWarpEffect();
		};
		this.onMoveEnd += _onMoveEnd;
	}
	
	public void flagForRecycle () {
		this.isFlaggedForRecycle = true;
	}
}
