/*
 * Drops falling meteor bullets from GameOptions.Self.rainStartHeight above chosen ground points.
 * As a ticking perk it fires one meteor per tick (tickingTime 0.3) around its character, then
 * removes itself once meteorNumber meteors have fallen. Its static helpers are also called by
 * other perks. fireOneMeteorOfARain steps through live, on-camera targets that carry a hittable
 * tag, using a caller-held avoid list so that successive calls spread over different targets.
 * fireOneMeteor takes the first match, and fireOneAimedMeteor drops on a given point; when no
 * target qualifies, a random on-camera point inside the radius is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeteorRainScript : GenericTickingScript {

	public delegate void OnMeteorSpawned(DroppedBulletBehaviour bullet);

	private float rainTargetRadius = 4;
	public string meteorBulletName = string.Empty;
	public int meteorDamage = 1;
	public int meteorStun;
	public string meteorPerks = string.Empty;
	public int meteorNumber = 1;
	private int firedMeteors = 0;
	/// <summary>
	/// Last position of the living character; while the character is dead it stays frozen, so the
	/// remaining meteors keep falling where it died.
	/// </summary>
	private Vector3 rainCenter;
	public string[] hittableTags;

	/// <summary>
	/// Targets already chosen or rejected during this rain; each tick skips them until the list is
	/// reset.
	/// </summary>
	private List<DamageReceiver> alreadyComputedTargets;

	public OnMeteorSpawned onMeteorSpawned;

	//in setupDot you should setup timings and values for the ticking behaviour
	protected override void setupDot() {
		alreadyComputedTargets = new List<DamageReceiver>();
		tickingTime = 0.3f;
		rainCenter = characterController.myTransform.position;
	}

	//in here you should write the behaviour of your tick
	protected override void dotTick() {
		if (!characterController.isDead()) {
			rainCenter = characterController.myTransform.position;
		}
		fireOneMeteorOfARain(rainCenter, rainTargetRadius, hittableTags, meteorBulletName, meteorDamage, meteorStun,
			meteorPerks, characterController, onMeteorSpawned, ref alreadyComputedTargets);

		// Counts this tick's meteor; with meteorNumber 3 the perk removes itself on the third
		// tick, and with meteorNumber 0 or less it still fires one meteor first.
		firedMeteors++;
		if (firedMeteors >= meteorNumber) {
			characterController.removePerkScript(this);
		}
	}

	/// <summary>
	/// Radius handed to every CameraController.isTargetOnCamera check in these methods.
	/// </summary>
	private static float verticalCheckRadius = 0.7f;

	public static DroppedBulletBehaviour fireOneMeteorOfARain(Vector3 rainCenter, float targetingRadius,
		string[] hittableTags, string meteorBulletName, int meteorDamage, int meteorStun,
		string meteorPerks, CharacterController trueDealer, OnMeteorSpawned onMeteorSpawned, ref List<DamageReceiver> targetsToAvoid) {

		DroppedBulletBehaviour bullet = null;
		// A zero radius skips targeting and drops the meteor straight above the center.
		if (targetingRadius == 0) {
			bullet = DroppedBulletBehaviour.create(meteorBulletName, trueDealer, rainCenter + Vector3.up * GameOptions.Self.rainStartHeight, meteorDamage, meteorStun,
				meteorPerks, hittableTags, 0);
			if (onMeteorSpawned != null) {
				onMeteorSpawned(bullet);
			}
			return bullet;
		}
		// A pass that started with entries in the avoid list gets one retry after the list is
		// cleared; a pass that started empty is final. Example: with enemies A, B and C in range,
		// the first three calls hit each once in some order, and the fourth finds none left,
		// clears the list and rescans.
		bool passBeganEmpty;
		do {
			passBeganEmpty = targetsToAvoid.Count == 0;
			int numberOfHits = Physics.OverlapSphereNonAlloc(rainCenter, targetingRadius, GameOptions.detectedColliders, 1 << GameOptions.characterLayer | 1 << GameOptions.pickableLayer,
				QueryTriggerInteraction.Ignore);
			for (int i = 0; i < numberOfHits; i++) {
				// Hits are read from the shared GameOptions.detectedColliders buffer, and the
				// DamageReceiver is taken from the root object of each collider.
				DamageReceiver foundDR = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform).GetComponent<DamageReceiver>();
				if (foundDR != null && foundDR.hasCharConnected && !foundDR.characterController.characterPrefab.invulnerable
					&& !targetsToAvoid.Contains(foundDR) && CameraController.isTargetOnCamera(foundDR.transform.position, verticalCheckRadius)) {
					bool isFriendOrFoe = false;
					// A target qualifies when it is neither Decoration nor Trap and carries at
					// least one of hittableTags.
					for (int j = 0; j < hittableTags.Length; j++) {
						if (foundDR.characterController.characterType != CharacterController.CharacterType.Decoration &&
							foundDR.characterController.characterType != CharacterController.CharacterType.Trap &&
							foundDR.gameUnit.isTagged(hittableTags[j])) {
							isFriendOrFoe = true;
							break;
						}
					}

					// Added whether or not it qualified, so rejected receivers are not rechecked
					// until the list is cleared.
					targetsToAvoid.Add(foundDR);
					if (isFriendOrFoe) {
						bullet = DroppedBulletBehaviour.create(meteorBulletName, trueDealer, foundDR.transform.position + Vector3.up * GameOptions.Self.rainStartHeight, meteorDamage, meteorStun,
							meteorPerks, hittableTags, 0);
						if (onMeteorSpawned != null) {
							onMeteorSpawned(bullet);
						}
						break;
					}
				}
			}

			// Because of this, the list is always empty after a call that found no target.
			if (bullet == null && targetsToAvoid.Count != 0) {
				targetsToAvoid.Clear();
			}
		} while (bullet == null && !passBeganEmpty);

		if (bullet == null) {
			int cnt = 1;
			Vector3 groundHitPoint;
			do {
				// At most 20 random draws; if none of them is on camera, the meteor falls on
				// rainCenter itself.
				if (cnt > 20) {
					groundHitPoint = rainCenter;
					break;
				}
				Vector2 rand = Random.insideUnitCircle * targetingRadius;
				// The z offset is divided by the cosine of the camera's x rotation, which
				// stretches the circle along z; at 60 degrees the cosine is 0.5, so a draw of 1
				// becomes 2.
				groundHitPoint = rainCenter + new Vector3(rand.x, 0, rand.y * (1f / Mathf.Cos(GameOptions.Self.cameraFixedRotation.x * Mathf.Deg2Rad)));
				cnt++;
			} while (!CameraController.isTargetOnCamera(groundHitPoint, verticalCheckRadius));
			bullet = DroppedBulletBehaviour.create(meteorBulletName, trueDealer, groundHitPoint + Vector3.up * GameOptions.Self.rainStartHeight,
				meteorDamage, meteorStun, meteorPerks, hittableTags, 0);
			if (onMeteorSpawned != null) {
				onMeteorSpawned(bullet);
			}
		}
		return bullet;
	}
	/// <summary>
	/// Single-pass variant: there is no avoid list, the first qualifying target wins, and
	/// groundHitPoint reports where the meteor lands; its random fallback uses an unscaled circle.
	/// </summary>
	public static DroppedBulletBehaviour fireOneMeteor(Vector3 rainCenter, float targetingRadius, string[] hittableTags, string meteorBulletName,
		int meteorDamage, int meteorStun, string meteorPerks, CharacterController trueDealer, OnMeteorSpawned onMeteorSpawned, out Vector3 groundHitPoint) {

		groundHitPoint = Vector3.zero;
		DroppedBulletBehaviour bullet = null;
		int numberOfHits = Physics.OverlapSphereNonAlloc(rainCenter, targetingRadius, GameOptions.detectedColliders, 1 << GameOptions.characterLayer | 1 << GameOptions.pickableLayer,
			QueryTriggerInteraction.Ignore);
		for (int i = 0; i < numberOfHits; i++) {
			DamageReceiver foundDR = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform).GetComponent<DamageReceiver>();
			if (foundDR != null && foundDR.hasCharConnected && !foundDR.characterController.characterPrefab.invulnerable && CameraController.isTargetOnCamera(foundDR.transform.position, verticalCheckRadius)) {
				bool isFriendOrFoe = false;
				for (int j = 0; j < hittableTags.Length; j++) {
					if (foundDR.characterController.characterType != CharacterController.CharacterType.Decoration &&
						foundDR.characterController.characterType != CharacterController.CharacterType.Trap &&
						foundDR.gameUnit.isTagged(hittableTags[j])) {
						isFriendOrFoe = true;
						break;
					}
				}

				if (isFriendOrFoe) {
					groundHitPoint = foundDR.transform.position;
					bullet = DroppedBulletBehaviour.create(meteorBulletName, trueDealer, groundHitPoint + Vector3.up * GameOptions.Self.rainStartHeight, meteorDamage, meteorStun,
						meteorPerks, hittableTags, 0);
					if (onMeteorSpawned != null) {
						onMeteorSpawned(bullet);
					}
					break;
				}
			}
		}

		if (bullet == null) {
			int cnt = 1;
			do {
				if (cnt > 20) {
					groundHitPoint = rainCenter;
					break;
				}
				Vector2 rand = Random.insideUnitCircle * targetingRadius;
				groundHitPoint = rainCenter + new Vector3(rand.x, 0, rand.y);
				cnt++;
			} while (!CameraController.isTargetOnCamera(groundHitPoint, verticalCheckRadius));
			bullet = DroppedBulletBehaviour.create(meteorBulletName, trueDealer, groundHitPoint + Vector3.up *
				GameOptions.Self.rainStartHeight, meteorDamage, meteorStun, meteorPerks, hittableTags, 0);
			if (onMeteorSpawned != null) {
				onMeteorSpawned(bullet);
			}
		}
		return bullet;
	}
	/// <summary>
	/// Drops one meteor above a fixed ground point, with no targeting or camera check.
	/// </summary>
	public static DroppedBulletBehaviour fireOneAimedMeteor(Vector3 groundHitPoint, string[] hittableTags,
		string meteorBulletName, int meteorDamage, int meteorStun, string meteorPerks, CharacterController trueDealer,
		OnMeteorSpawned onMeteorSpawned) {

		DroppedBulletBehaviour bullet = null;
		bullet = DroppedBulletBehaviour.create(meteorBulletName, trueDealer, groundHitPoint + Vector3.up *
			GameOptions.Self.rainStartHeight, meteorDamage, meteorStun, meteorPerks, hittableTags, 0);
		if (onMeteorSpawned != null) {
			onMeteorSpawned(bullet);
		}
		return bullet;
	}
}
