/*
 * Trap that deals damage to characters inside its own trigger shape. Each frame, while it is
 * inside the camera targeting box, it runs a physics overlap that matches its sphere, capsule or
 * box collider. It keeps the receivers it finds in trapTargets: newcomers are hit on entry unless
 * the trap is Ticking, and non-OnEnter traps also register area damage every frame. Activating or
 * deactivating the pooled object clears the targets, and activation also re-runs connector setup.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaTrap : GenericTrap {

	public AreaTrapType myTrapType;
	public string areaName;
	public bool disabled;

	private SphereCollider mySphereTriggerCollider;
	private CapsuleCollider myCapsuleTriggerCollider;
	private BoxCollider myBoxTriggerCollider;
	private List<DamageReceiver> trapTargets = new List<DamageReceiver>();
	private TriggerColliderType myTriggerColliderType;

	private bool initialized = false;

	private Transform cachedTransform;
	private CharacterController trueDealer = null;
	private GameUnit trueDealerGameUnit = null;
	private DamageDealer.HitFlags hitFlags;
	private Vector3 cachedPos;
	private Quaternion cachedRot;

	public string appliedSfx;

	/// <summary>
	/// The given controller is passed to every damage call as the dealer; it must not be null,
	/// because its connector is read here.
	/// </summary>
	public void setTrapTrueDealer(CharacterController _trueDealer) {
		trueDealer = _trueDealer;
		trueDealerGameUnit = _trueDealer.connector.gameUnit;
	}

	private void Start()
	{
		PooledObjectControllerBehaviour pooledObjectbehaviour = GetComponent<PooledObjectControllerBehaviour>();
        pooledObjectbehaviour.onActivation+=onObjectActivated;
		pooledObjectbehaviour.onDeactivation+=onObjectDeactivated;

		// Both flags apply to every hit; Ticking traps also add NoHitAnimation and
		// DontWakeStunned.
		hitFlags = DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned;

		if(myTrapType == AreaTrapType.Ticking) {
			hitFlags |= DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.DontWakeStunned;
        }
		
		// Checks the collider types in the order sphere, capsule, box. When a sphere is found,
		// myTriggerColliderType keeps its default, Sphere, the first enum member.
		mySphereTriggerCollider = GetComponent<SphereCollider>();
		if(mySphereTriggerCollider == null) {
			myCapsuleTriggerCollider = GetComponent<CapsuleCollider>();
			if(myCapsuleTriggerCollider == null) {
				myBoxTriggerCollider = GetComponent<BoxCollider>();
				myTriggerColliderType = TriggerColliderType.Box;
			} else {
				myTriggerColliderType = TriggerColliderType.Capsule;
		}
		}

		cachedTransform = transform;
	}

   	private void onObjectActivated(PooledObjectControllerBehaviour myself) {
		// A reused trap must set up its connector again on its next on-screen frame.
		_connector = null;
		initialized = false;
		trapTargets.Clear();
	}

   	private void onObjectDeactivated(PooledObjectControllerBehaviour myself) {
		_connector = null;
		trapTargets.Clear();
	}

	private void Update() {

        if (GamePlayManager.loadingDelayed)
        {
            return;
        }
		cachedPos = cachedTransform.position;
		// Only x and z are tested, so height does not decide whether the trap runs.
		if(!CameraController.Self.isObjectInsideTargetingCameraBox(cachedPos.x,cachedPos.z)) {
			return;
		}
		if(!initialized) {
			checkAndInitConnector();
			initialized = true;
			// The first on-screen frame only initializes, so no damage is dealt on that frame.
			return;
		}

		// The overlap shapes below are rotated by cachedRot, so it is refreshed before the query.
		cachedRot = cachedTransform.rotation;


		checkTriggeringObjects();

		// Ticking and the other non-OnEnter types register area damage every frame for every target
		// inside; AreaDamage takes the area name and activationTime, and presumably throttles
		// repeats.
		if(myTrapType != AreaTrapType.OnEnter && !disabled) {
			// This includes targets that were first added this frame.
			for(int i=0; i<trapTargets.Count; i++) {
                trapTargets[i].registerAreaDamage(new AreaDamage(areaName, activationTime, (DamageReceiver dr) => 
                                applyTrap(dr)));
			}
		}
	}

	private void checkTriggeringObjects() {
		// The results go into the shared GameOptions.detectedColliders buffer, so nFound is at
		// most its length. Only the character and pickable layers are queried, and trigger
		// colliders count as hits.
		int nFound = 0;
		switch(myTriggerColliderType) {
		case TriggerColliderType.Sphere:
			// The collider's center is rotated and moved to world space; the radius is used as
			// authored, without the transform's scale.
			nFound = Physics.OverlapSphereNonAlloc(cachedPos+cachedRot*mySphereTriggerCollider.center,mySphereTriggerCollider.radius,GameOptions.detectedColliders,(1<<GameOptions.characterLayer) | (1<<GameOptions.pickableLayer),QueryTriggerInteraction.Collide);
			break;
		case TriggerColliderType.Capsule:
			Vector3 offset=Vector3.zero;
			switch(myCapsuleTriggerCollider.direction) {
			case 0:
				// The offset is the distance from the capsule center to each end-sphere center.
				// Example: height 4 and radius 1 give an offset of 1 along the axis. The offset is
				// rotated by cachedRot, as the center is.
				offset = Vector3.right*((myCapsuleTriggerCollider.height*0.5f)-myCapsuleTriggerCollider.radius);
				break;
			case 1:
				offset = Vector3.up*((myCapsuleTriggerCollider.height*0.5f)-myCapsuleTriggerCollider.radius);
				break;
			case 2:
				offset = Vector3.forward*((myCapsuleTriggerCollider.height*0.5f)-myCapsuleTriggerCollider.radius);
				break;
			}
			Vector3 center = cachedPos+cachedRot*myCapsuleTriggerCollider.center;
			nFound = Physics.OverlapCapsuleNonAlloc(center+cachedRot*offset,center-cachedRot*offset,myCapsuleTriggerCollider.radius,GameOptions.detectedColliders,(1<<GameOptions.characterLayer) | (1<<GameOptions.pickableLayer),QueryTriggerInteraction.Collide);
			break;
		case TriggerColliderType.Box:
			// OverlapBoxNonAlloc takes half extents, so the size is halved.
			nFound = Physics.OverlapBoxNonAlloc(cachedPos+cachedRot*myBoxTriggerCollider.center,myBoxTriggerCollider.size*0.5f,GameOptions.detectedColliders,cachedRot,(1<<GameOptions.characterLayer) | (1<<GameOptions.pickableLayer),QueryTriggerInteraction.Collide);
			break;
		}

		acquiredTargets.Clear();

		for(int i=0; i<nFound; i++) {
            // A hit on any child collider resolves to the DamageReceiver on its root object.
            DamageReceiver damageReceiver = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].gameObject.transform).GetComponent<DamageReceiver>();
			if(damageReceiver!= null && damageReceiver.hasCharConnected) {							
				// With no tags, every receiver with a connected character qualifies; otherwise one
				// matching tag is enough.
				if(hittableTags == null || hittableTags.Length == 0) {
					acquiredTargets.Add(damageReceiver);
				} else {
					for(int j=0; j<hittableTags.Length; j++) {
                        if (damageReceiver.gameUnit.isTagged(hittableTags[j])) {					
							acquiredTargets.Add(damageReceiver);
							break;
						}
					}
				}
			}			
		}

		// Reconciles the two lists. Targets still inside are removed from acquiredTargets, and
		// targets that left are dropped from trapTargets, with i-- so the next element is not
		// skipped. Example: trapTargets [A,B] and acquired [B,C] end as trapTargets [B] and
		// acquired [C].
		for(int i=0; i<trapTargets.Count; i++) {
			if(acquiredTargets.Contains(trapTargets[i])) {
				acquiredTargets.Remove(trapTargets[i]);
			} else {
				trapTargets.RemoveAt(i);
				i--;
			}
		}
				
		for(int i=0; i<acquiredTargets.Count; i++) {
			trapTargets.Add(acquiredTargets[i]);
			// Non-Ticking traps hit each newcomer once on entry, so an OnEnter trap hits again
			// only after the target leaves and comes back in.
			if(myTrapType != AreaTrapType.Ticking && !disabled) {
				applyTrap(acquiredTargets[i]);
			}
		}
	}

	private void applyTrap(DamageReceiver dr) {

		DamageOutcome outcome = DamageDealer.dealGenericDamage(dr,damage,stun,perksToApply,element,trueDealer,trueDealerGameUnit,DamageDealerTypes.Trap,hitFlags);

        // A sound plays only on Hit or CriticalHit. It plays at the trap's position and falls back
        // to a generic impact when appliedSfx is null or empty.
        if(outcome == DamageOutcome.CriticalHit||outcome == DamageOutcome.Hit) {
			if(appliedSfx.IsNullOrEmpty()) {
				EvilAudioManager.Self.PlaySFX3D("3DSOUND","impattoGeneric",cachedPos,EvilAudioManager.LoopType.NoLoop);
			} else {
				EvilAudioManager.Self.PlaySFX3D("3DSOUND",appliedSfx,cachedPos,EvilAudioManager.LoopType.NoLoop);
			}
		}
	}

	/// <summary>
	/// Static, so one list serves every trap; it is cleared at the start of each check and only
	/// used within that call.
	/// </summary>
	private static List<DamageReceiver> acquiredTargets = new List<DamageReceiver>();

	private enum TriggerColliderType {Sphere, Capsule, Box};
}
