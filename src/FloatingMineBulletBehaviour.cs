/*
 * Moves a mine along a scripted flight, then draws it toward the nearest matching character. While
 * timeFactor is below 1, each physics step places it on curves from its start point. After that it
 * either coasts to a stop or accelerates toward the target found each Update. The mine ends when
 * its lifetime passes or, if dieOnFlightEnd is set, when the flight finishes.
 */
using UnityEngine;

public class FloatingMineBulletBehaviour : ForwardBulletBehaviour
{
	public float lifetime;

	public float attractionForce;

	public float attractionRange;

	private float startTime;

	private DamageReceiver closestTargetDamageReceiver;

	public FloatingMineBulletBehaviour()
	{
	}

	protected override void _bulletCreation()
	{
		startTime = EvilTimer.gameplayTimer.time;
		closestTargetDamageReceiver = null;
	}

	protected override void _Update()
	{
		base._Update();
		// Reads as (dieOnFlightEnd and flight done) or lifetime exceeded. Setting destroy directly
		// skips killBullet, so there is no explosion and onBulletDestroy listeners are not called.
		if (this.dieOnFlightEnd && this.timeFactor >= 1f || EvilTimer.gameplayTimer.time > startTime + lifetime)
		{
			if (this.showHitOnFlightEnd)
			{
				spawnHitEffect();
			}
			destroy = true;
			return;
		}
		findClosestTarget();
	}

	private void findClosestTarget()
	{
		closestTargetDamageReceiver = null;
		// The starting best squared distance of 10000 means characters 100 or more units away are
		// never chosen.
		float single = 10000f;
		Vector3 vector3 = base.transform.position;
		// Fills the shared GameOptions.detectedColliders buffer, so at most its length of
		// colliders is considered.
		int num = Physics.OverlapSphereNonAlloc(base.transform.position, attractionRange, GameOptions.detectedColliders, 1 << GameOptions.characterLayer, QueryTriggerInteraction.Collide);
		for (int i = 0; i < num; i++)
		{
			DamageReceiver component = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform).GetComponent<DamageReceiver>();
			if (component != null && component.hasCharConnected)
			{
				bool flag = false;
				// Without hitTags, any character with a connected receiver qualifies.
				if (hitTags == null)
				{
					flag = true;
				}
				else
				{
					GameUnit gameUnit = component.characterController.connector.gameUnit;
					int j = 0;
					while (j < hitTags.Length)
					{
						if (!gameUnit.isTagged(hitTags[j]))
						{
							j++;
						}
						else
						{
							flag = true;
							break;
						}
					}
				}
				if (flag)
				{
					float single1 = (vector3 - component.transform.position).sqrMagnitude;
					if (single1 < single)
					{
						closestTargetDamageReceiver = component;
						single = single1;
					}
				}
			}
		}
	}

	protected override void _FixedUpdate()
	{
		if (timeFactor < 1f)
		{
			// Example: a time of flight of 0.5 with a fixed step of 0.02 adds 0.04 per step, so
			// the flight ends after 25 steps. Height comes from bulletTrajectory scaled by
			// heightOverrideFactor, minus 1.
			timeFactor = timeFactor + EvilTimer.gameplayTimer.fixedDeltaTime / overridableTimeOfFlight;
			float single = GameOptions.Self.floatingBulletsDeceleration.Evaluate(timeFactor) * overridableRange;
			float single1 = bulletTrajectory.Evaluate(timeFactor) * heightOverrideFactor;
			Vector3 vector3 = direction * single;
			myRigidbody.MovePosition(startPos + new Vector3(vector3.x, single1 - 1f, vector3.z));
		}
		else
		{
			if (closestTargetDamageReceiver == null)
			{
				float speed = myRigidbody.velocity.magnitude;
				// Drag fraction: speed 5 gives 0.25, removing a quarter of the velocity per step,
				// and speed 20 clamps to 1 and stops the mine. From 0.01 to 1 the fraction is
				// 0.01; below 0.01 it equals the speed itself.
				float dragFraction = Mathf.Clamp01(Mathf.Min(Mathf.Max(speed * speed * 0.01f, 0.01f), speed));
				myRigidbody.velocity = myRigidbody.velocity - (myRigidbody.velocity * dragFraction);
				return;
			}
			Vector3 vector31 = closestTargetDamageReceiver.transform.position - base.transform.position;
			float single4 = 1f / vector31.sqrMagnitude;
			// Dividing the unnormalised offset by its squared length makes the pull fall off with
			// distance. A target 2 units away horizontally gives 0.5 times attractionForce, and at
			// 4 units 0.25 times. Vertical offset only adds to the divisor.
			myRigidbody.AddForce(attractionForce * single4 * new Vector3(vector31.x, 0f, vector31.z), ForceMode.Acceleration);
		}
	}
}
