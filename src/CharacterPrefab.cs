/*
 * Holds the references, flags and per-character effects for one character object, and drives its
 * visual effects, wall mode and pooled re-initialisation. Particle and effect toggles follow
 * integer counters in nested CharacterEffect objects and are pushed out by updateParticleEffects
 * or reset by clearParticleEffects. Wall mode ties a navmesh occluder and a rectangle in
 * TileMap3dManager's height map to wallModeCollider. setWallMode clears heightMapStatus, and the
 * WaitHeigtMap coroutine then calls SetupHeightMapObject at each end of frame until it reports
 * success. On pooled reactivation the flags are reset and init runs one frame later, adding an
 * NPCController when no CharacterController is present.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Rendering;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

[LogicEngineClass]
public partial class CharacterPrefab : MonoBehaviour {

	//----------------- map animator preset vars -----------------
	[Header("Anim Map")]
	public bool animSuffer = false;
	public bool animMobile = false;
	public bool animCombat = false;
	public bool animThrower = false;
	public bool animDasher = false;
	public bool animStunnable = false;
	public bool animFall = false;
	public bool animAggroer = false;
	public bool dead_Carry_Fly_HitIndex_Dodge_Hurt = false;
	//----------------- end map animator preset vars -----------------

	[Space(10)]
	public List<GameObject> customPartsToFlash;
	//----------------- cached components -----------------
	public Rigidbody cachedRigidbody;
	public FlyingNumbersQueueManager cachedFlyingNumbersQueueManager;
	public CharacterPreset cachedCharacterPreset;
	public ObjectController cachedObjectController;
	public PerspectiveScaleFixer cachedScaleFixer;
	//----------------- end cached components -----------------
    [HideInInspector] public List<string> overriddenStartingEquip;
    [HideInInspector] public bool startingEquipOverridden = false;

	//----------------- character definition vars -----------------

	public CharacterController.AnimationSubsets animationSubset;
	public DamageReceiver damageReceiver;
	public TargetingBehaviour targetingBehaviour;

	/// <summary>
	/// Each of these only changes what is shown when its counter has changed since the last
	/// updateParticleEffects call.
	/// </summary>
	public CharacterEffect manaRegenCharEffect;
	public CharacterEffect hpRegenCharEffect;
	public CharacterEffect egoBoostCharEffect;

	public CharacterEffect fireDripCharEffect;
	public CharacterEffect slimeDripCharEffect;
	public CharacterEffect poisoneDripCharEffect;
	public CharacterEffect mudDripCharEffect;
	public CharacterEffect iceDripCharEffect;

	public bool isKillableDecoration = false;
	public bool isNeutralElement = false;

	public bool immovable = false;
	public bool invulnerable = false;
	[HideInInspector] public bool avoidDirectDamage = false;
	public bool unstunnable = false;
	/// <summary>
	/// Inspector value applied in Awake through setWallMode, except when an EditorGui singleton
	/// exists; after that, setWallMode keeps it current.
	/// </summary>
	public bool _wallMode = false;
	/// <summary>
	/// Created on the first setWallMode call that has a wallModeCollider, and reused afterwards;
	/// only its occlusion flag is toggled.
	/// </summary>
	DynamicNavmeshObject dynamicNavmeshObject;
	public bool usesTargeting = false;
	public bool dontResetOnStateChange = false;
	//----------------- end character definition vars -----------------

	public bool ___GenericConf;
	public float sizeMultiplier;

	public AnimationCurve deathMoveX;
	public AnimationCurve deathMoveY;


	[HideInInspector] public CharacterController myOwner;
	public CharacterController characterController;

	public bool ___Childs;
	public Light playerLight;
	public Animator puppetAnimator;
	public GameObject customFlashingMesh;
	public Transform pickUpPoint;
	public bool noOffsetpickupPoint = false;
	public Transform pickedPoint;
	public ParticleSystem walkEffect;
	public float walkParticleAmount = 2.5f;
	public bool hasWalkEffects = false;
	public Transform runEffectRight;
	public Transform runEffectLeft;
	public Transform brakeEffectRight;
	public Transform brakeEffectLeft;
	public GameObject shadow;
	public bool hasShadow = false;
	public GameObject StunEffect;
	public Collider characterCollider;
	public Collider wallModeCollider;
	public Transform itemCenter;
	public Transform cameraLock;
	public GameObject wrapWarning;
	public Transform flyingNumbers;
	public Transform[] bulletFirePoints;
	public GameObject yellowSpikedAura;
    public GameObject laserSunAura;

	public bool ___Assets;
	public GameObject smokeSwirl;
	public GameObject playerGizmos;
	/// <summary>
	/// Rectangle registered in the tile map's height map while wall mode is on; it is destroyed on
	/// leaving wall mode or on disable.
	/// </summary>
	HeightMap.DynamicObject heightMapObject;
	public bool isPortraitCharacter = false;
	public float portraitCameraSize = 1.5f;
	/// <summary>
	/// Cleared by setShouldNotBeNpcMarker and set back to true on every pooled activation, so the
	/// opt-out has to be repeated after each reuse.
	/// </summary>
	bool shouldBeNpcMarker = true;

	public delegate void SpawningNpcChild(GameUnit child);
	public delegate void TriggeringSpawner();

	public event TriggeringSpawner triggeringSpawner;
	public event SpawningNpcChild spawningNpcChild;
	public event SpawningNpcChild removingNpcChild;

	public void overrideStartingEquip(List<string> equipList) {
		startingEquipOverridden = true;
		overriddenStartingEquip = equipList;
	}

	/// <summary>
	/// Finds or adds the components and links the receiver back to this prefab; TargetingBehaviour
	/// is only handled when usesTargeting is set.
	/// </summary>
	[ContextMenu("Set Dmg Receiver and Targeting")]
	public void setDmgReceiverAndTargeting() {
		if (usesTargeting) {
			targetingBehaviour = GetComponent<TargetingBehaviour>();
			if (targetingBehaviour == null) {
				targetingBehaviour = gameObject.AddComponent<TargetingBehaviour>();
			}
		}

		damageReceiver = GetComponent<DamageReceiver>();
		if (damageReceiver == null) {
			damageReceiver = gameObject.AddComponent<DamageReceiver>();
		}
		damageReceiver.characterPrefab = this;
	}

	/// <summary>
	/// Invulnerable and portrait characters are skipped. Each effect compares its counter with the
	/// value it last applied, so calling this every frame only does work on changes.
	/// </summary>
	public void updateParticleEffects() {
		if (invulnerable) {
			return;
		}
		if (isPortraitCharacter) {
			return;
		}
		manaRegenCharEffect.updateCharacterEffect();
		hpRegenCharEffect.updateCharacterEffect();
		egoBoostCharEffect.updateCharacterEffect();

		fireDripCharEffect.updateCharacterEffect();
		slimeDripCharEffect.updateCharacterEffect();
		poisoneDripCharEffect.updateCharacterEffect();
		mudDripCharEffect.updateCharacterEffect();
		iceDripCharEffect.updateCharacterEffect();
		// Only some prefabs have the star dust effect.
		if (starDustCharEffect != null && starDustCharEffect.particleSystem != null) {
			starDustCharEffect.updateCharacterEffect();
		}
	}

	/// <summary>
	/// Unlike updateParticleEffects, this also returns early for Decoration characters.
	/// </summary>
	public void clearParticleEffects() {
		if (characterController.characterType == CharacterController.CharacterType.Decoration || invulnerable) {
			return;
		}
		if (isPortraitCharacter) {
			return;
		}
		manaRegenCharEffect.clearEffect();
		hpRegenCharEffect.clearEffect();
		egoBoostCharEffect.clearEffect();

		fireDripCharEffect.clearEffect();
		slimeDripCharEffect.clearEffect();
		poisoneDripCharEffect.clearEffect();
		mudDripCharEffect.clearEffect();
		iceDripCharEffect.clearEffect();
		if (starDustCharEffect != null && starDustCharEffect.particleSystem != null) {
			starDustCharEffect.clearEffect();
		}
	}

	/// <summary>
	/// Returns true when at least one handler is subscribed, which tells the caller whether the
	/// trigger reached anything.
	/// </summary>
	public bool triggerSpawner() {
		if (triggeringSpawner != null) {
			triggeringSpawner();
			return true;
		}
		return false;
	}

	public void spawnedNpcChild(GameUnit child) {
		if (spawningNpcChild != null) {
			spawningNpcChild(child);
		}
	}

	/// <summary>
	/// Raises the owner's removingNpcChild event, not this object's, so the spawner that created
	/// the child is the one notified.
	/// </summary>
	public void removeAsNpcChild(GameUnit child) {
		if (myOwner != null && myOwner.characterPrefab.removingNpcChild != null) {
			myOwner.characterPrefab.removingNpcChild(child);
		}
	}

	public bool getWallMode(bool activate) {
		return _wallMode;
	}

	private void Awake() {
		if (shadow != null) {
			hasShadow = true;
		}
		// setHeightmap is false here because OnEnable starts WaitHeigtMap anyway.
		if (_wallMode && !EditorGui.singletonExists) {
			setWallMode(_wallMode, null, false);
		}
	}

	private void OnEnable() {
		// While heightMapStatus is true, this coroutine only waits two end-of-frame steps and
		// stops; it does real work only after setWallMode has cleared the flag.
		StartCoroutine(WaitHeigtMap());
	}

	private void ForceHeightMapRefresh() {
		if (heightMapObject != null) {
			heightMapObject.Refresh();
		}
	}

	/// <summary>
	/// After removing its own rectangle, refreshes the height map of every other CharacterPrefab
	/// whose Map-layer collider overlaps the wall bounds, so they re-apply their heights on the
	/// area this wall covered. The shared results buffer holds 64 colliders, so at most 64 overlaps
	/// are seen.
	/// </summary>
	private void OnDisable() {
		if (heightMapObject != null) {
			heightMapObject.Destroy();
			heightMapObject = null;
			var bounds = wallModeCollider.bounds;
			// The mask is a single bit for the "Map" layer; trigger colliders are ignored.
			var hitColliders = Physics.OverlapBoxNonAlloc(bounds.center, bounds.extents, results, Quaternion.identity, 1<<LayerMask.NameToLayer("Map"), QueryTriggerInteraction.Ignore);
			for (int n=0; n<hitColliders; n++) {
				var parent = results[n].transform.parent;
				if (parent == null) continue;
				var hit = parent.GetComponent<CharacterPrefab>();
				if (hit == null || hit == this) continue;
				hit.ForceHeightMapRefresh();
			}
		}
	}

	//isInvulnerable: null = no change, true = set invulnerable, false = unset invulnerable
	public void setWallMode(bool activate, bool? isInvulnerable, bool setHeightmap=true) {
		if (wallModeCollider != null) {
			if (dynamicNavmeshObject == null) {
				dynamicNavmeshObject = gameObject.AddComponent<DynamicNavmeshObject>();
				dynamicNavmeshObject.colliders.Add(wallModeCollider);
			}
			dynamicNavmeshObject.occlusion = activate;

			immovable = activate;
			unstunnable = activate;
			_wallMode = activate;
			if (isInvulnerable.HasValue) {
				invulnerable = isInvulnerable.Value;
			}
			wallModeCollider.enabled = activate;
			// Clearing the status makes WaitHeigtMap call SetupHeightMapObject, which adds the
			// rectangle when activating and destroys it when deactivating.
			heightMapStatus = false;
			if (!heightMapStatus && setHeightmap) {
				StartCoroutine(WaitHeigtMap());
			}
		} else {
			_wallMode = false;
			SetupHeightMapObject();
		}
	}

	/// <summary>
	/// Returns false only when the tile map manager returns no object; that result is what makes
	/// WaitHeigtMap try again next frame. The rectangle uses the x and z extents: bounds min
	/// (1,0,2) and size (3,4,5) give Rect(1,2,3,5) at height max.y = 4.
	/// </summary>
	bool SetupHeightMapObject() {
		if (_wallMode) {
			if (heightMapObject == null) {
				var bounds = wallModeCollider.bounds;
				heightMapObject = TileMap3dManager.Self.AddDynamicObject(new Rect(bounds.min.x, bounds.min.z, bounds.size.x, bounds.size.z));
				if (heightMapObject == null) {
					return false;
				}
				heightMapObject.SetHeight(bounds.max.y);
				return true;
			}
			return true;
		} else {
			if (heightMapObject != null) {
				heightMapObject.Destroy();
				heightMapObject = null;
			}
			return true;
		}
	}

	private bool heightMapStatus = true;
	/// <summary>
	/// Static, so every instance shares one overlap buffer for OnDisable queries.
	/// </summary>
	private static Collider[] results = new Collider[64];

	IEnumerator WaitHeigtMap() {
		yield return new WaitForEndOfFrame();
		// Retries each end of frame until SetupHeightMapObject succeeds or another path sets
		// heightMapStatus to true.
		while(true) {
			yield return new WaitForEndOfFrame();
			if (heightMapStatus) {
				yield break;
			}
			heightMapStatus = SetupHeightMapObject();
			if (heightMapStatus) {
				yield break;
			}
		}
	}

	/// <summary>
	/// Maps the logic engine's option strings onto the nullable overload; any other string,
	/// including "No Change", passes null. The "propagate" callback is sent after the change is
	/// applied.
	/// </summary>
	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void setWallMode(bool activate,
							[LEStringOptions(new string[] { "No Change",
						                	          "Set Invulnerable",
						                	          "Set Not Invulnerable" })]
							string isInvulnerable,
							LEBCallMethod.MessageCallback callback)
	{
		switch (isInvulnerable)
		{
			case "Set Invulnerable":
				setWallMode(activate, true);
				break;

			case "Set Not Invulnerable":
				setWallMode(activate, false);
				break;

			default:
				setWallMode(activate, null);
				break;
		}
		callback("propagate", null);
	}

	/// <summary>
	/// The input is scaled by walkParticleAmount: 2 with the default 2.5 gives an emission rate of
	/// 5 per second.
	/// </summary>
	public void setWalkEffect(float emissionValue) {
		if(!hasWalkEffects) {
			return;
		}
		emissionValue *= walkParticleAmount;
		ParticleSystem.EmissionModule emit = walkEffect.emission;
		emit.rateOverTime = new ParticleSystem.MinMaxCurve(emissionValue);
	}

	/// <summary>
	/// Does nothing when there was no horizontal movement. The movement direction picks the left or
	/// right dust prefab, and the gizmo direction picks which side point it spawns at, 0.15 above
	/// that point. Velocity is zeroed before effectMotion is added as an acceleration.
	/// </summary>
	public void fireMotionBrakeEffect(PlayerController playerController, Vector3 effectMotion) {
    if (playerController.lastActiveMovementDirection.x == 0) {
        return;
    }
    GameObject brake = null;
		if (playerController.lastActiveMovementDirection.x > 0) {
			if (playerController.getGizmoPointedDirection().x >= 0) {
				brake = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_brake_dustpuff_left", brakeEffectLeft.position+0.15f*Vector3.up, Quaternion.identity).gameObject;
			} else {
				brake = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_brake_dustpuff_left", brakeEffectRight.position+0.15f*Vector3.up, Quaternion.identity).gameObject;
			}
		} else {
			if (playerController.getGizmoPointedDirection().x < 0) {
				brake = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_brake_dustpuff_right", brakeEffectLeft.position+0.15f*Vector3.up, GameOptions.quaternionFlipped).gameObject;
			} else {
				brake = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_brake_dustpuff_right", brakeEffectRight.position+0.15f*Vector3.up, GameOptions.quaternionFlipped).gameObject;
			}
		}
		Rigidbody brakeRigidbody = brake.GetComponent<Rigidbody>();
		brakeRigidbody.velocity = Vector3.zero;
		brakeRigidbody.AddForce(effectMotion, ForceMode.Acceleration);
	}

	public void setMotionRunEffect(PlayerController playerController, bool status) {
		if(!status){
			runEffectRight.gameObject.SetActive(false);
			runEffectLeft.gameObject.SetActive(false);
			return;
		}

		// A non-negative product means the gizmo and the last motion point the same way
		// horizontally, or one is zero. Gizmo x = -1 with motion x = 2 gives -2, so the left
		// effect is shown.
		if (playerController.getGizmoPointedDirection().x*playerController.getLastMotionVector().x >= 0) {
			runEffectRight.gameObject.SetActive(true);
			runEffectLeft.gameObject.SetActive(false);
		} else {
			runEffectRight.gameObject.SetActive(false);
			runEffectLeft.gameObject.SetActive(true);
		}
	}

	private void setForwardRunEffect(bool status){
		if (runEffectRight == null) {
			return;
		}
		runEffectRight.gameObject.SetActive(status);
	}

	private void setBackwardRunEffect(bool status){
		if (runEffectLeft == null) {
			return;
		}
		runEffectLeft.gameObject.SetActive(status);
	}

	/// <summary>
	/// World-space difference between the two positions; it does not account for this transform's
	/// rotation or scale.
	/// </summary>
	public Vector3 pickedPointLocalPosition {
		get{
			return pickedPoint.transform.position - transform.position;
		}
	}

	/// <summary>
	/// Skipped for Decoration, invulnerable and unstunnable characters, matching the guard in
	/// resetMovementEffects.
	/// </summary>
	public void resetEffects() {
		if(characterController.characterType == CharacterController.CharacterType.Decoration || invulnerable || unstunnable) {
			return;
		}
		if (StunEffect != null) {
			StunEffect.SetActive(false);
		}
		resetMovementEffects();
	}

	public void resetMovementEffects() {
		if(characterController.characterType == CharacterController.CharacterType.Decoration || invulnerable || unstunnable) {
			return;
		}
		setWalkEffect(0);
		setBackwardRunEffect(false);
		setForwardRunEffect(false);
		
	}

	public void portraitCharacterFix(Camera portraitCamera) {
    isPortraitCharacter = true;
    // The camera size is twice the configured value: 1.5 gives an orthographic size of 3.
    portraitCamera.orthographicSize = portraitCameraSize * 2;
    if (characterCollider != null) {
      characterCollider.enabled = false;
    }
    if (wallModeCollider != null) {
      wallModeCollider.enabled = false;
    }
    CharacterController ownedCC = GetComponent<CharacterController>();
    if (cachedObjectController != null) {
      cachedObjectController.enabled = false;
    }
    if (ownedCC != null) {
      ownedCC.enabled = false;
    }
	}

	/// <summary>
	/// The animator is registered unless the object has a parent and is a portrait character.
	/// flyingNumbers falls back to this transform, so later users get a non-null point.
	/// </summary>
	void Start () {
		PooledObjectControllerBehaviour pooledConf = GetComponent<PooledObjectControllerBehaviour>();
		pooledConf.onActivation += onObjectActivated;
		if (!transform.parent || !isPortraitCharacter) {
			GamePlayManager.registerAnimator(GetComponent<Animator>());
		}
		
		if (flyingNumbers == null) {
			flyingNumbers = transform;
		}
		init();
	}

	/// <summary>
	/// Restores the character layer and the portrait and marker flags for a reused object, then
	/// defers init by one frame; init is skipped if isMarker is true by then.
	/// </summary>
	void onObjectActivated(PooledObjectControllerBehaviour myself){
		if (characterCollider != null) {
			characterCollider.gameObject.layer = GameOptions.characterLayer;
		}

		isPortraitCharacter = false;
		shouldBeNpcMarker = true;
		StartCoroutine(nextFrameInit());
	}

	IEnumerator nextFrameInit() {
		yield return null;
		if (!isMarker) {
			init();
		}
	}

	/// <summary>
	/// Start calls this directly and each pooled activation calls it through nextFrameInit.
	/// </summary>
	private void init() {
		if (GetComponent<CharacterController>() == null && shouldBeNpcMarker) {
			gameObject.AddComponent<NPCController>();
		}
	}

	/// <summary>
	/// Set by OnMarker; while true, the deferred init after a pooled activation does not run.
	/// </summary>
	private bool isMarker = false;

	private void OnMarker() {
		isMarker = true;
	}

	public void setShouldNotBeNpcMarker () {
		this.shouldBeNpcMarker = false;
	}

	public void OnSaveScene(SavedataProperties properties) {
		properties.setBool("CharacterPrefab.overrideDefaultInventory", overrideDefaultInventory);
	}

	public void OnLoadScene(SavedataProperties properties) {
		// A missing key loads as false.
		overrideDefaultInventory = properties.getBool("CharacterPrefab.overrideDefaultInventory", false);
	}

	[HideInInspector] public bool overrideDefaultInventory = false;

	/// <summary>
	/// Shows or hides one particle system and object based on an integer counter.
	/// updateCharacterEffect only acts when counter differs from the last applied value. Example: 0
	/// to 2 plays and activates; 2 to 3 changes nothing visible but records 3; 3 to 0 stops
	/// emitting, lets live particles finish, and deactivates. clearEffect stops and clears
	/// immediately and zeroes both values, so a following update at 0 does nothing.
	/// </summary>
	[System.Serializable]
	public class CharacterEffect{
		public bool effectDisabled;
		public bool particlesDisabled;
		private int oldCounter;
		private int newCounter;

		public int counter{ get { return newCounter; } set { newCounter = value; }}
		public ParticleSystem particleSystem;
		public GameObject effect;
		public Transform effectTransfrom;

		public void updateCharacterEffect() {
			if (oldCounter==newCounter) {
				return;
			}
			if (newCounter > 0) {
				if (!particlesDisabled && !particleSystem.isPlaying) {
					particleSystem.Play();
				}
				if (!effectDisabled && !effect.activeSelf) {
					effect.SetActive(true);
				}
			} else {
				if (!particlesDisabled && particleSystem.isPlaying) {
					particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmitting);
				}
				if (!effectDisabled && effect.activeSelf) {
					effect.SetActive(false);
				}
			}
			oldCounter = newCounter;
		}

		public void clearEffect() {
			oldCounter = newCounter = 0;
			if (!particlesDisabled && particleSystem.isPlaying) {
				particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
			}
			if (!effectDisabled && effect.activeSelf) {
				effect.SetActive(false);
			}
		}
	}
}
