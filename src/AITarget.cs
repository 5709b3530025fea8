/*
 * Keeps track of where an AI unit should aim or move and turns that into a world position or a
 * direction. The target can be a fixed point, a followed transform, a fixed offset direction or a
 * random direction. Each setter records the gameplay time of the change and clears the modes that
 * would compete with it. getTarget and getTargets check random mode first, then direction, then
 * the followed transform, then the fixed point. getDirection also turns its result about Y by the
 * time elapsed since the last change.
 */
using UnityEngine;
using Rewired;

public class AITarget {
	protected float lastTargetChangetTime;
	protected float directionRotationSpeed;
	protected bool randomDirection;
	/// <summary>
	/// When true, _targetTransform is kept but treated as absent, so positions fall back to the
	/// owner's transform or to _targetPosition.
	/// </summary>
	protected bool tempIgnoreTargetTransform;
	protected Transform transform;

	/// <summary>
	/// _randomDirection builds each new value by rotating this one, so the vector's length carries
	/// over between calls.
	/// </summary>
	protected Vector3 lastRandom = Vector3.zero;

	public Transform _targetTransform;
	public Vector3 _targetPosition;
	public Vector3? _direction;

	public AITarget(Transform t) {
		transform = t;
	}

	public bool hasTargetTransform() {
		return _targetTransform != null;
	}

	/// <summary>
	/// With clearTargetTransform false, the followed transform is kept but flagged as ignored, so
	/// the fixed point wins until setTarget(Transform) or setTarget(GameUnit) clears the flag.
	/// </summary>
	public void setTarget(Vector3 t, bool clearTargetTransform = false) {
		lastTargetChangetTime = EvilTimer.gameplayTimer.time;
		tempIgnoreTargetTransform = false;
		_targetPosition = t;
		_direction = null;
		if(clearTargetTransform) {
			_targetTransform = null;
		}
		else {
			tempIgnoreTargetTransform = true;
		}
		randomDirection = false;
	}

	public void setTarget(Transform t) {
		lastTargetChangetTime = EvilTimer.gameplayTimer.time;
		tempIgnoreTargetTransform = false;
		_targetTransform = t;
		_direction = null;
		randomDirection = false;
	}

	public void setTarget(GameUnit gu) {
		lastTargetChangetTime = EvilTimer.gameplayTimer.time;
		tempIgnoreTargetTransform = false;
		_targetTransform = gu.gameObject.transform;
		_direction = null;
		randomDirection = false;
	}

	/// <summary>
	/// Leaves tempIgnoreTargetTransform and _targetTransform untouched, so the direction is an
	/// offset from the followed transform when that is active and from the owner's own position
	/// otherwise.
	/// </summary>
	public void setTargetDirection(Vector3 d) {
		lastTargetChangetTime = EvilTimer.gameplayTimer.time;
		_direction = d;
		randomDirection = false;
	}


	public void setRandomDirection() {
		lastTargetChangetTime = EvilTimer.gameplayTimer.time;
		lastRandom = _randomDirection();
		randomDirection = true;
	}

	/// <summary>
	/// The speed is in degrees per second, because getDirection feeds elapsed seconds times this
	/// value to Quaternion.Euler.
	/// </summary>
	public void setDirectionRotation(float speed) {
		directionRotationSpeed = speed;
	}


	/// <summary>
	/// Returns the same point as getTarget and also outputs the unscaled point. For example, with
	/// the owner at the origin, a direction of (2,0,0) and a multiplier of 0.5, it returns (1,0,0)
	/// and outputs (2,0,0).
	/// </summary>
	public Vector3 getTargets(out Vector3 noOffestTarget, float targetOffsetMultiplier = 1) {
		if(randomDirection) {
			if(_targetTransform != null && !tempIgnoreTargetTransform) {
				noOffestTarget = _targetTransform.position + lastRandom;
				return _targetTransform.position + lastRandom * targetOffsetMultiplier;
			}
			else {
				noOffestTarget = transform.position + lastRandom;
				return transform.position + lastRandom * targetOffsetMultiplier;
			}
		}
		else if (_direction != null) {
			if(_targetTransform != null && !tempIgnoreTargetTransform) {
				noOffestTarget = _targetTransform.position + _direction.Value;
				return _targetTransform.position + _direction.Value * targetOffsetMultiplier;
			}
			else {
				noOffestTarget = transform.position + _direction.Value;
				return transform.position + _direction.Value * targetOffsetMultiplier;
			}
		}
		else if(_targetTransform != null && !tempIgnoreTargetTransform) {
			noOffestTarget = _targetTransform.position;
			return _targetTransform.position;
		}
		else {
			noOffestTarget = _targetPosition;
			return _targetPosition;
		}
	}

	public Vector3 getTarget(float targetOffsetMultiplier = 1) {
		if(randomDirection) {
			if(_targetTransform != null && !tempIgnoreTargetTransform) {
				return _targetTransform.position + lastRandom * targetOffsetMultiplier;
			}
			else {
				return transform.position + lastRandom * targetOffsetMultiplier;
			}
		}
		else if (_direction != null) {
			if(_targetTransform != null && !tempIgnoreTargetTransform) {
				return _targetTransform.position + _direction.Value * targetOffsetMultiplier;
			}
			else {
				return transform.position + _direction.Value * targetOffsetMultiplier;
			}
		}
		else if(_targetTransform != null && !tempIgnoreTargetTransform) {
			return _targetTransform.position;
		}
		else {
			return _targetPosition;
		}
	}

	public Vector3 getDirection(float targetOffsetMultiplier = 1, bool normalize = true) {
		// With no active followed transform, direction or random mode returns the stored vector as
		// it is, neither normalized nor rotated; fixed-point mode falls through to the code below.
		if(_targetTransform == null || tempIgnoreTargetTransform) {
			// just plain of simple
			if(!randomDirection) {
				if (_direction != null) {
					return _direction.Value;
				}
			}
			else {
				return lastRandom;
			}
		}

		// using targetting
		Vector3 d = getTarget(targetOffsetMultiplier) - transform.position;
		if(normalize) {
			d.Normalize();
		}
		// With a speed of 90 and 2 seconds since the last change, d is turned 180 degrees about Y.
		float timeDelta = EvilTimer.gameplayTimer.time - lastTargetChangetTime;
		return Quaternion.Euler(0, timeDelta * directionRotationSpeed, 0) * d;
	}

	private Vector3 _randomDirection() {
		// Turns the previous vector by 270*deltaTime degrees, left or right on a coin flip, which
		// is about 4.5 degrees at 60 fps.
		Vector3 r = Quaternion.Euler (0, 270 * EvilTimer.gameplayTimer.deltaTime * Mathf.Sign(UnityEngine.Random.value - 0.5f), 0) * lastRandom;
		return r;
	}

}
