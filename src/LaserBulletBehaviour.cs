/*
 * Runs a beam that grows forward from its spawn point at a set speed until map geometry, and
 * optionally characters, block it or it reaches maxLaserLength. Each frame _Update sphere-casts
 * for the blocking distance and overlap-tests a capsule along the beam for characters. It keeps a
 * record per collider, so targets are damaged on entry and again every damageTime seconds.
 * killBullet arms the destroy timer that drives the fade, and the quad-tree callbacks hide the
 * beam, sound and effects while it is outside the tree and restore them on return.
 */
using UnityEngine;
using System.Collections.Generic;

public class LaserBulletBehaviour : BulletBehaviour {
	public float speed = 50.0f;
	public float damageTime = 0.1f;
	
	public float baseOffsetMul = 1.8f;
	public float fadeTime = 1.0f;

	public string startSfx;
	public string continuedSfx;

	/// <summary>
	/// These buffers are shared by all lasers and refilled on every _Update. The overlap test
	/// reports at most 100 colliders per frame.
	/// </summary>
	static Collider[] overlapResults = new Collider[100];
	static HashSet<Collider> tmpHashSet = new HashSet<Collider>();

	public bool blockedByCharacters;

	public float maxLaserLength;
	 
	[Header("Prefabs must be in StaticObjects/Effects")]
	public GameObject startPrefab, hitPrefab;

	/// <summary>
	/// Index 0 holds the effect at the beam's start, and index 1 the effect at its far end.
	/// </summary>
	GameObject[] effects = new GameObject[2];

	float length;

	class CollisionData {
		public float startTime;
		public GameObject effect;
		
		public CollisionData(float startTime) {
			this.startTime = startTime;
			this.effect = null;
		}

		public void CreateEffect (GameObject prefab) {
			this.effect = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + prefab.name, Vector3.zero, Quaternion.Euler(0, 180, 0));
		}
		public void RemoveEffect () {
			if(effect != null) {
				SceneManager.Self.NewRemoveGamePrefab(effect, false);
			}
			effect = null;
		}
	}

	/// <summary>
	/// Characters currently inside the beam, each with the time it was last damaged and its own hit
	/// effect.
	/// </summary>
	Dictionary<Collider, CollisionData> collisions = new Dictionary<Collider, CollisionData>();

	LaserRenderer renderer;

	float endMuzzleOffset;

	int continuousAudioClipID = -1;

	public static LaserBulletBehaviour create(string bulletName, CharacterController bulletOwner, Vector3 pos, Vector3 direction, int impactPower, int stunPower, string onHitPerks, string[] hitTags = null, float _stoptime = 0f) {
		LaserBulletBehaviour parent = SceneManager.Self.NewAddGamePrefab("StaticObjects/Bullets/" + bulletName, pos, GameOptions.quaternionFlipped).gameObject.GetComponent<LaserBulletBehaviour>();

		if (!parent.startSfx.IsNullOrEmpty()) {
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", parent.startSfx, parent.transform, EvilAudioManager.LoopType.NoLoop);
		}

		parent.stopTimeInflicted = _stoptime;
		// Beam hits are flagged so they cannot be critical or dodged.
		parent.specialHitFlags = DamageDealer.HitFlags.CannotBeCritical | DamageDealer.HitFlags.CannotBeDodged;
		parent.initHittableTags(bulletOwner, hitTags);

		parent.bulletName = bulletName;

		parent.setRpgvalues(impactPower, stunPower,onHitPerks, 0.0f);

		parent.myRigidbody.angularVelocity = Vector3.zero;
		parent.myRigidbody.velocity = Vector3.zero;

		parent.spawnMuzzleEffect();

		parent.transform.rotation = Quaternion.LookRotation(direction);

		parent.keepAliveOutOfQuadTree = true;

		return parent;
	}

    protected override void spawnMuzzleEffect() {
		effects[0] = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + startPrefab.name, transform.position + transform.forward * 0.15f, transform.rotation);
        effects[1] = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + hitPrefab.name, transform.position + transform.forward * (length - endMuzzleOffset), transform.rotation);

		if (!continuedSfx.IsNullOrEmpty()) {
			// Any loop still playing is stopped first, so one beam never runs two loop sounds.
			if (continuousAudioClipID != -1) {
				EvilAudioManager.Self.StopSFXbyID(continuousAudioClipID);
				continuousAudioClipID = -1;
			}
			continuousAudioClipID = EvilAudioManager.Self.PlaySFX3D("3DSOUND", continuedSfx, transform, EvilAudioManager.LoopType.LoopSameSound);
		}
    }

	protected override void _Start() {
		// Clears effects and collision records left on this component, and the beam restarts at
		// zero length. Disabling the destroy timer keeps the beam alive until killBullet.
		_Stop();

		collisions.Clear();

		disableDestroyTimer = true;
		length = 0.0f;
		this.renderer = GetComponent<LaserRenderer>();

	}

	protected override bool CheckVisibility() {
		// Visibility is tested on the beam's whole rectangle rather than a single point.
		return CameraController.checkIfObjectIsInsideExtendedCameraRect(renderer.GetRect());
	}

	protected override void bulletWentOutOfQuadTree () {
		if (continuousAudioClipID != -1) {
			EvilAudioManager.Self.StopSFXbyID(continuousAudioClipID);
			continuousAudioClipID = -1;
		}
		renderer.disableRendering();
		effects[0].gameObject.SetActive(false);
		effects[1].gameObject.SetActive(false);

		// Forgetting tracked targets means anything still in the beam counts as a new hit, with
		// immediate damage, when the beam comes back.
		foreach (Collider c in collisions.Keys) {
			collisions[c].RemoveEffect();
		}

		collisions.Clear();
	}

	protected override void bulletCameBackIntoQuadTree () {
		renderer.enableRendering();
        effects[0].gameObject.SetActive(true);
        effects[1].gameObject.SetActive(true);

		if (continuousAudioClipID != -1) {
			EvilAudioManager.Self.StopSFXbyID(continuousAudioClipID);
			continuousAudioClipID = -1;
		}

		if (!continuedSfx.IsNullOrEmpty()) {
			continuousAudioClipID = EvilAudioManager.Self.PlaySFX3D("3DSOUND", continuedSfx, transform, EvilAudioManager.LoopType.LoopSameSound);
		}
    }

	protected override void _Stop() {
		for (int i = 0; i < effects.Length; i++) {
			if (effects[i] != null) {
				SceneManager.Self.NewRemoveGamePrefab(effects[i], false);
			}
			effects[i] = null;
		}

		foreach (Collider c in collisions.Keys) {
			collisions[c].RemoveEffect();
		}

		collisions.Clear();
	}

	Vector3 SnapToRay (Vector3 point, Ray ray) {
		// Projects the point onto the infinite line through the ray, e.g. origin (0,0,0),
		// direction (1,0,0) and point (3,2,1) give (3,0,0).
		point = point - ray.origin;
		return Vector3.Project(point, ray.direction) + ray.origin;
	}

	protected override void _Update() {
		float bulletDeadAt = -1f;

		RaycastHit hit;

		int charactersLayer = 1 << LayerMask.NameToLayer("Map") | 1 << LayerMask.NameToLayer("MapDecoration");
		if (blockedByCharacters) charactersLayer |= 1 << LayerMask.NameToLayer("Character");

		float radius = renderer.height * 0.5f;
		Vector3 startPos = transform.position;
		Vector3 forward = transform.forward;

		// The cast starts half a radius behind the muzzle, so surfaces touching the start are
		// still found.
		Ray ray = new Ray(startPos - forward * radius * 0.5f, forward);

		float offset = 0.0f;
		// Casts over the current length plus this frame's growth plus 0.1. A closer hit shortens
		// the beam at once, and bulletDeadAt later caps its growth.
		if (Physics.SphereCast(ray, radius, out hit, length + speed * EvilTimer.gameplayTimer.deltaTime + 0.1f, charactersLayer, QueryTriggerInteraction.Collide)) {
			if (hit.distance + offset < this.length) {
				this.length = hit.distance + offset;
			}
			bulletDeadAt = hit.distance + offset;
		}

		charactersLayer = 1 << LayerMask.NameToLayer("Character");

		// Starts with every tracked collider. Each one still overlapping is removed below, so
		// whatever remains has left the beam.
		tmpHashSet.Clear();
		foreach (Collider c in collisions.Keys) {
			tmpHashSet.Add(c);
		}

		// The capsule runs from 0.5 ahead of the start to 0.3 short of the beam's tip, with half
		// the beam height as its radius.
		int overlapCount = Physics.OverlapCapsuleNonAlloc(startPos + forward * 0.5f, startPos + forward * (length + 0.2f - 0.5f), renderer.height * 0.5f, overlapResults, charactersLayer, QueryTriggerInteraction.Collide);

		for (int i = 0; i < overlapCount; i++) {
			if (!collisions.ContainsKey(overlapResults[i])) {
				// New collision
                if (hasOwner && overlapResults[i] == owner.characterPrefab.characterCollider)
                {
                    continue;
                }
                CollisionData dat = new CollisionData(EvilTimer.gameplayTimer.time);
                dat.CreateEffect(hitPrefab);
                collisions.Add(overlapResults[i], dat);

                Damage(overlapResults[i]);
			}

			Vector3 objPos = overlapResults[i].transform.position;

			Vector3 updatedPos = SnapToRay(objPos, ray);
			// The hit effect sits halfway between the collider's center and the beam axis, at beam
			// height plus 0.1. For a beam along x from the origin and a target at (4,0,2), it is
			// placed at (4,0.1,1).
			objPos = Vector3.Lerp(updatedPos, objPos, 0.5f);

			objPos.y = startPos.y;
			objPos = objPos + Vector3.up * 0.1f;

			collisions[overlapResults[i]].effect.transform.position = objPos;

			tmpHashSet.Remove(overlapResults[i]);
		}

		foreach (Collider c in tmpHashSet) {
			collisions[c].RemoveEffect();
			collisions.Remove(c);
		}

		// Example: speed 50 and a 0.02 s frame add 1 unit. The blocking distance and a non-zero
		// maxLaserLength then clamp the result.
		this.length = this.length + this.speed * EvilTimer.gameplayTimer.deltaTime;
		if (bulletDeadAt >= 0) this.length = Mathf.Clamp(this.length, 0, bulletDeadAt);
		
		if (maxLaserLength != 0) this.length = Mathf.Clamp(this.length, 0, maxLaserLength);

		renderer.length = length;
        
		effects[0].transform.rotation = transform.rotation;
		effects[0].transform.position = startPos + forward * 0.15f;

		effects[1].transform.rotation = transform.rotation;
		effects[1].transform.position = startPos + forward * (length - endMuzzleOffset);

		foreach (Collider c in collisions.Keys) {
			// A target staying in the beam is damaged again each time damageTime elapses, e.g. 0.1
			// gives about ten hits a second. The impact sound plays only when Damage returns true.
			if (EvilTimer.gameplayTimer.time - collisions[c].startTime > this.damageTime) {
				collisions[c].startTime = EvilTimer.gameplayTimer.time;
				if (Damage(c)) {
					EvilAudioManager.Self.PlaySFX3D("3DSOUND", "impattoGeneric", c.transform, EvilAudioManager.LoopType.NoLoop);
				}
			}
		}

		// Before killBullet the beam is fully opaque. Afterwards fade is destroyTimer over
		// fadeTime, which is 1 right after the call, and the loop sound stops the first time it
		// drops below 1.
		if (disableDestroyTimer) {
			renderer.fade = 1.0f;
		} else {
			float percentage = (this.destroyTimer / this.fadeTime);
			if (percentage < 1.0f) {
				if (!fadingRenderer && continuousAudioClipID != -1) {
					EvilAudioManager.Self.StopSFXbyID(continuousAudioClipID);
					continuousAudioClipID = -1;
				}
				fadingRenderer = true;
			} else {
				fadingRenderer = false;
			}
			renderer.fade = percentage;
		}
        
		base._Update();
	}

	private bool fadingRenderer;

	protected override void OnTriggerEnter(Collider other) {
	}

	void OnTriggerExit (Collider other) {
		DamageReceiver hitTargetReceiver = SceneManager.GetRootGameObject(other.transform).GetComponent<DamageReceiver>();
		if (hitTargetReceiver != null && hitTargetReceiver.hasCharConnected) {
			targetsHit.Remove(hitTargetReceiver);
		}
	}

	bool Damage(Collider target) {
		// Returns false when the bullet is being destroyed, the collider's root has no receiver
		// with a connected character, or it is the owner while owner hits are off. Otherwise it
		// returns true, even when no hit tag matches.
		if (destroy) {
			return false;
		}

        DamageReceiver hitTarget = SceneManager.GetRootGameObject(target.transform).GetComponent<DamageReceiver>();
        if (hitTarget == null || !hitTarget.hasCharConnected) return false;
        
        if (hasOwner && !bulletCanHitOwner && (hitTarget == owner.damageReceiver)) return false;

        // Look if the hit tags of the bullet contain the target tags.
        for (int i = 0; i < this.hitTags.Length; i++) {
			if (hitTarget.gameUnit.isTagged(this.hitTags[i])) {
				DamageOutcome outcome = DamageDealer.dealGenericDamage(
															 hitTarget,
															 this.impactPower,
															 this.stunPower,
															 this.onHitPerks,
															 this.bulletElement,
															 this.owner,
															 _ownerGameUnit,
															 DamageDealerTypes.Bullet,
															 specialHitFlags, 
                                                             this.stopTimeInflicted);

				// Only the first matching tag deals damage. Dodged or externally denied outcomes
				// are not added to targetsHit and give no knockback.
				if (outcome != DamageOutcome.Dodged && outcome != DamageOutcome.ExternalDeny) {
					targetsHit.Add(hitTarget);

                    if (applyKnockback && DamageReceiver.hasInflictedDamage(outcome, this.impactPower))
                    {
                        hitTarget.characterController.knockForce = knockbackPush;
                    }
				}
				return true;
			}
		}
		return true;
	}

	public override void killBullet (bool explode = true) {
		// Only the first call acts. It stops the loop sound and arms the destroy timer at fadeTime
		// instead of removing the beam.
		if (!disableDestroyTimer) return;

		if (continuousAudioClipID != -1) {
			EvilAudioManager.Self.StopSFXbyID(continuousAudioClipID);
			continuousAudioClipID = -1;
		}

		disableDestroyTimer = false;
		destroyTimer = fadeTime;
	}

	void OnDestroy() {
		if (continuousAudioClipID != -1) {
			EvilAudioManager.Self.StopSFXbyID(continuousAudioClipID);
		}

		GamePlayManager.unregisterRigidbody(this.myRigidbody);
	}
}
