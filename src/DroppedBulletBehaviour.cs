/*
 * Creates bullets that are dropped at a point rather than fired. The static create spawns the
 * pooled prefab, sets owner tags, damage and physics, and applies an optional random scatter. Each
 * update can pin the rotation and end the bullet after its duration. Each physics step can offset
 * gravity.
 */
using UnityEngine;

public class DroppedBulletBehaviour : BulletBehaviour
{
	public string dropStartSfx;

	public bool floating;

	public float duration;

	public float randomRange;

	public float verticalPush;

	public float antigravity;

	public bool rotationLocked;

	private Quaternion startRotation;

	private float startTime;

	public DroppedBulletBehaviour()
	{
	}

	public static DroppedBulletBehaviour create(string bulletName, CharacterController bulletOwner, Vector3 pos, int impactPower, int stunPower, string onHitPerks, string[] hitTags = null, float randomSymmetricRotationDeg = 0f)
	{
		// Spawned with GameOptions.quaternionFlipped, which is also stored as startRotation for
		// the rotation lock.
		DroppedBulletBehaviour component = SceneManager.Self.NewAddGamePrefab(string.Concat("StaticObjects/Bullets/", bulletName), pos, GameOptions.quaternionFlipped).gameObject.GetComponent<DroppedBulletBehaviour>();
		if (!StringExt.IsNullOrEmpty(component.dropStartSfx))
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", component.dropStartSfx, component.transform.position);
		}
		component.specialHitFlags = DamageDealer.HitFlags.None;
		if (randomSymmetricRotationDeg != 0f)
		{
			// Prefabs whose PerspectiveScaleFixer never rotates keep their rotation and only log
			// an error.
			if (component.GetComponent<PerspectiveScaleFixer>().neverRotates)
			{
				UnityEngine.Debug.LogError(string.Concat("Cannot rotate bullet ", bulletName, ". Unlock rotation in Scale Fixer"));
			}
			else
			{
				component.transform.rotation = component.transform.rotation * Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-randomSymmetricRotationDeg, randomSymmetricRotationDeg));
			}
		}
		component.initHittableTags(bulletOwner, hitTags);
		component.startRotation = GameOptions.quaternionFlipped;
		component.bulletName = bulletName;
		component.setRpgvalues(impactPower, stunPower, onHitPerks, 0f);
		component.startTime = EvilTimer.gameplayTimer.time;
		component.myRigidbody.angularVelocity = Vector3.zero;
		component.myRigidbody.velocity = Vector3.zero;
		if (!component.floating)
		{
			component.myRigidbody.useGravity = true;
		}
		if (component.rotationLocked)
		{
			component.myRigidbody.freezeRotation = true;
		}
		if (component.randomRange != 0f || component.verticalPush != 0f)
		{
			// Horizontal scatter is a random point within randomRange, and the vertical push is
			// jittered; for example, 5 gives 4 to 6. VelocityChange applies it regardless of mass.
			Vector2 insideUnitCircle = UnityEngine.Random.insideUnitCircle * component.randomRange;
			component.myRigidbody.AddForce(new Vector3(insideUnitCircle.x, component.verticalPush * UnityEngine.Random.Range(0.8f, 1.2f), insideUnitCircle.y), ForceMode.VelocityChange);
		}
		component.spawnMuzzleEffect();
		return component;
	}

	protected override void _Update()
	{
		if (rotationLocked)
		{
			base.transform.rotation = startRotation;
		}
		// A duration of 0 means no timed end. Otherwise the bullet is killed, and may explode,
		// once duration seconds of gameplay time have passed since create.
		if (duration != 0f && EvilTimer.gameplayTimer.time > startTime + duration)
		{
			killBullet(true);
		}
	}

	protected override void _FixedUpdate()
	{
		if (antigravity > 0f)
		{
			// Physics.gravity.y is negative, so this force points upward. With mass 1 and
			// antigravity 0.5 it cancels half of gravity.
			myRigidbody.AddForce(new Vector3(0f, -Physics.gravity.y * antigravity, 0f), ForceMode.Force);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		DamageReceiver component = SceneManager.GetRootGameObject(other.transform).GetComponent<DamageReceiver>();
		if (component != null)
		{
			// Only targetsHit shrinks, so numberOfAllowedHits counts targets still overlapping.
			// targetsCollisionManaged still keeps a receiver from being damaged again on re-entry.
			targetsHit.Remove(component);
		}
	}
}
