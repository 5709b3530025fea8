/*
 * Spawns and drives a projectile that moves along a ground-plane direction while its height
 * follows an animation curve over normalized flight time. create builds it from a named prefab and
 * sets owner, damage values, facing and scale. It then rolls per-shot random range, flight time,
 * height and spin before calling the _bulletCreation hook. _FixedUpdate places the rigidbody
 * relative to the start point by progress, and _Update handles flight end, facing and spin.
 */
using UnityEngine;

public class ForwardBulletBehaviour : BulletBehaviour {

	public float timeOfFlight;
	public float range;
	public float randomRangeFactor;
	public float randomHeightFactor;
	public float heightOverrideFactor = 1;
	public float randomTimeOfFlightFactor;

	[HideInInspector]
	public float overridableTimeOfFlight;
	[HideInInspector]
	public float overridableRange;

	/// <summary>
	/// Uses the unrandomized range and timeOfFlight, e.g. 10 units over 0.5 s gives 20 units per
	/// second.
	/// </summary>
	public float getBulletVelocity { get { return range / timeOfFlight; } }

	protected Vector3 startPos;
	protected Vector3 direction;
	public AnimationCurve bulletTrajectory;

	public bool dieOnFlightEnd = false;
	public bool showHitOnFlightEnd = false;

	protected float originalScaleX;

	public bool canChangeDirMidFlight;
	public float steeringForce;

    private bool isHorizontalBullet = false;

	protected float timeFactor;

	public bool alignWithForwardMotion = false;

	public float randomRotationMax = 0;
	public float fixedRotationMin = 0;
	protected float rolledRandomRotation;

	public Transform shadow;

	public static ForwardBulletBehaviour create(string bulletName, CharacterController bulletOwner, Vector3 pos, Vector3 direction, int impactPower, int stunPower, string onHitPerks, float stopTimeInflicted = 0, string[] hitTags = null, float randomSymmetricRotationDeg = 0, bool horizontalBullet = false) {
		ForwardBulletBehaviour parent = SceneManager.Self.NewAddGamePrefab("StaticObjects/Bullets/" + bulletName, pos, GameOptions.quaternionFlipped).gameObject.GetComponent<ForwardBulletBehaviour>();

        parent.isHorizontalBullet = horizontalBullet;

        parent.specialHitFlags = DamageDealer.HitFlags.None;
		// Tilts the bullet by a random angle within plus or minus randomSymmetricRotationDeg
		// around Z, unless its scale fixer forbids rotation.
		if (randomSymmetricRotationDeg != 0) {
			if (parent.GetComponent<PerspectiveScaleFixer>().neverRotates) {
				Debug.LogError("Cannot rotate bullet " + bulletName + ". Unlock rotation in Scale Fixer");
			} else {
				parent.transform.rotation = parent.transform.rotation * Quaternion.Euler(0, 0, Random.Range(-randomSymmetricRotationDeg, randomSymmetricRotationDeg));
			}
		}
		parent.initHittableTags(bulletOwner, hitTags);
		parent.bulletName = bulletName;
		parent.direction = direction.normalized;
		parent.setRpgvalues(impactPower, stunPower, onHitPerks, stopTimeInflicted);

		parent.timeFactor = 0;
		parent.startPos = pos;

		// Captured only while zero, so if this component is set up again it keeps the unflipped
		// scale rather than a sign flipped below.
		if (parent.originalScaleX == 0) {
			parent.originalScaleX = parent.transform.localScale.x;
		}

		if (parent.alignWithForwardMotion) {
			parent.transform.localScale = new Vector3(-parent.originalScaleX, parent.transform.localScale.y, parent.transform.localScale.z);
			// The Z angle is the heading on the ground plane, e.g. direction (0,0,1) gives 90
			// degrees. Horizontal bullets are also tilted 90 degrees around X.
			parent.transform.rotation = Quaternion.Euler(horizontalBullet ? 90 : 0, 180, Mathf.Atan2(direction.normalized.z, direction.normalized.x) * Mathf.Rad2Deg);
            
		} else {
			// The scale X sign is opposite to direction.x, so moving right makes it negative.
			// Mathf.Sign treats zero as positive.
			parent.transform.localScale = new Vector3(parent.originalScaleX * Mathf.Sign(-direction.x), parent.transform.localScale.y, parent.transform.localScale.z);
		}

		parent.spawnMuzzleEffect();

        parent.initializeBulletRandomness();

        parent._bulletCreation();

		return parent;
	}

	protected virtual void _bulletCreation() { }

    private void initializeBulletRandomness()
    {
        if (randomTimeOfFlightFactor != 0)
        {
            // Each factor widens its base value symmetrically, e.g. timeOfFlight 0.5 with factor
            // 0.2 rolls between 0.4 and 0.6 seconds.
            overridableTimeOfFlight = Random.Range(timeOfFlight * (1 - randomTimeOfFlightFactor), timeOfFlight * (1 + randomTimeOfFlightFactor));
        }
        else
        {
            overridableTimeOfFlight = timeOfFlight;
        }

        if (randomRangeFactor != 0)
        {
            overridableRange = Random.Range(range * (1 - randomRangeFactor), range * (1 + randomRangeFactor));
        }
        else
        {
            overridableRange = range;
        }

        if (randomHeightFactor != 0)
        {
            heightOverrideFactor = Random.Range(1 - randomHeightFactor, 1 + randomHeightFactor);
        }
        else
        {
            heightOverrideFactor = 1;
        }

        if (randomRotationMax != 0)
        {
            rolledRandomRotation = Random.Range(-randomRotationMax, randomRotationMax);
        }
        else
        {
            rolledRandomRotation = 0;
        }

        if (shadow != null) {
			// Keeps the shadow lying flat and facing straight down, whatever the bullet's
			// rotation.
			shadow.rotation = Quaternion.Euler(90, 0, 0);
		}
    }

    protected override void _FixedUpdate() {
		float ft = EvilTimer.gameplayTimer.fixedDeltaTime;
		// timeFactor is flight progress. It reaches 1 after overridableTimeOfFlight seconds and is
		// not clamped, so the bullet keeps moving past its range unless dieOnFlightEnd ends it.
		timeFactor += ft / overridableTimeOfFlight;
        float linearTraveledRange = timeFactor * overridableRange;
        float height = bulletTrajectory.Evaluate(timeFactor) * heightOverrideFactor;
		if (steeringForce != 0) {
			// Turns the heading around world up by steeringForce degrees per second. Because
			// position is recomputed from startPos, the whole displacement swings around the start
			// rather than only the remaining path.
			direction = Quaternion.AngleAxis(steeringForce * ft, Vector3.up) * direction;
		}
		Vector3 deeperMovingPart = direction * linearTraveledRange;
		// Example: range 10 and timeFactor 0.5 put the bullet 5 units along direction, at
		// startPos.y plus curve height times the height factor, minus 1.
		myRigidbody.MovePosition(startPos + new Vector3(deeperMovingPart.x,height - 1,deeperMovingPart.z));
    }

	protected override void _Update() {
		// Explosive bullets end through killBullet. Others optionally show a hit effect and are
		// flagged for destruction.
		if (dieOnFlightEnd && timeFactor >= 1) {
			if (explosive) {
				killBullet();
				return;
			} else {
				if (showHitOnFlightEnd) {
					spawnHitEffect();
				}
				destroy = true;
				return;
			}
		}
		if (canChangeDirMidFlight) {
			transform.localScale = new Vector3(originalScaleX * Mathf.Sign(-direction.x), transform.localScale.y, transform.localScale.z);

		}
		if (alignWithForwardMotion) {
			transform.rotation = Quaternion.Euler(isHorizontalBullet ? 90: 0, 180, Mathf.Atan2(direction.z, direction.x) * Mathf.Rad2Deg);
		}

        if (randomRotationMax != 0 || fixedRotationMin != 0)
        {   
            // Degrees for this frame, e.g. fixedRotationMin 360 with negative scale and a rolled
            // 30 gives -330 per second, times deltaTime.
            float deltaR = (fixedRotationMin * Mathf.Sign(transform.localScale.x) + rolledRandomRotation) * EvilTimer.gameplayTimer.deltaTime;
            transform.Rotate(new Vector3(0, 0, deltaR));
            if (shadow != null) {
                shadow.rotation = Quaternion.Euler(90, 0, 0);
            }
		} else if (steeringForce != 0) {
			if (shadow != null) {
				shadow.rotation = Quaternion.Euler(90, 0, 0);
			}
		}
	}

}
