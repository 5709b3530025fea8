/*
 * Runs a warned jump for players and NPCs. _allowStartAction blocks the jump when the character is
 * swimming, rooted or crowded. _startWarnedAction launches a non-kinematic rigidbody with one
 * velocity change, with collider and contacts off. Each _handleWarnedAction call then looks for
 * ground or an invalid move, and on landing restores the character and can deal an area explosion.
 * _resetAction undoes the flight state, such as the collider, the kinematic flag, the rotation and
 * the NPC movement override.
 */
using System;
using UnityEngine;


public class CharacterActionJump : CharacterActionWarned
{
	/// <summary>
	/// NPC jumps only: "Front" leaps toward the target, "Sides" leaps sideways and "Back" or any
	/// other value leaps away.
	/// </summary>
	public string jumpDirection;

	public float jumpLength;

	/// <summary>
	/// Gameplay-timer time at take-off; used with jumpMaxDelay to force a landing.
	/// </summary>
	private float jumpStartTime;

	/// <summary>
	/// Set at take-off so the first _handleWarnedAction call returns early, before any ground test
	/// runs.
	/// </summary>
	private bool jumpFrameStart;

	public bool explodeOnLanding = true;

	/// <summary>
	/// hittableTags, jumpDamage, jumpStun and jumpOnHitPerks feed the landing explosion only when
	/// there is no item connector.
	/// </summary>
	public string[] hittableTags;

	public int jumpDamage;

	public int jumpStun;

	public string jumpOnHitPerks;

	/// <summary>
	/// Upward speed added on take-off, on top of the horizontal part.
	/// </summary>
	private float jumpVerticalForce = 7f;

	private float jumpPlayerForce = 0.8f;

	/// <summary>
	/// Seconds after take-off when landing is forced even if no ground was found.
	/// </summary>
	private float jumpMaxDelay = 3f;

	private int jumpElement = 1;

	private float defaultJumpRadius = 1.5f;

	private Rigidbody _rigidbody;

	/// <summary>
	/// Player run build-up time kept at take-off and written back on landing.
	/// </summary>
	private float runTimeBuildupSaved;

	/// <summary>
	/// Last position that passed both collision checks; the character is snapped back here when a
	/// move fails.
	/// </summary>
	private Vector3 lastPosition;

	/// <summary>
	/// Looks up the controller's Rigidbody on first use and caches it.
	/// </summary>
	private Rigidbody rigidbody
	{
		get
		{
			if (this._rigidbody == null)
			{
				this._rigidbody = base.controller.GetComponent<Rigidbody>();
			}
			return this._rigidbody;
		}
	}

	protected override bool _allowStartAction()
	{
		if (base.controller.isCharacterSwimming || base.controller.isCharacterRooted)
		{
			return false;
		}
		// Any collider on the movement mask within 2.1 times the collision size refuses the jump;
		// for example, a collisionSize of 0.5 gives a 1.05 radius, centred half a unit up.
		int num = Physics.OverlapSphereNonAlloc(base.controller.myTransform.position + Vector3.up * 0.5f, base.controller.collisionSize * 2.1f, GameOptions.detectedColliders, (int)GameOptions.Self.characterMovementMask);
		if (num > 0)
		{
			// Only players get a dust puff as feedback for a refused jump.
			if (base.controller.characterType == CharacterController.CharacterType.Player)
			{
				SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_ground_dustpuff", base.controller.myTransform.position + Vector3.up * 0.1f, Quaternion.Euler(90f, 180f, 0f), null);
			}
			return false;
		}
		return true;
	}

	protected override void _startWarnedAction()
	{
		// Movement is locked and the price is paid before the launch, so a failed launch still
		// costs the activation.
		this.movementLocked = true;
		this.payActionActivationPrice();
		base.controller.flying = true;
		base.controller.objectController.setNoDmgFlight();
		this.rigidbody.isKinematic = false;
		Vector3 b = Vector3.zero;
		if (base.controller.characterType == CharacterController.CharacterType.Player)
		{
			// The player's horizontal push is the last motion vector times 0.8, so standing still
			// jumps straight up.
			b = base.playerController.getLastMotionVector() * this.jumpPlayerForce;
			this.runTimeBuildupSaved = base.playerController.movementRunBuildupTime;
		}
		else
		{
			// The NPC movement controller is overridden for the whole jump, and is released on
			// landing or in _resetAction.
			base.npcController.overrideMovementController = true;
			b = base.npcController.target.getDirection(0f, true);
			if (b == Vector3.zero)
			{
				Debug.LogError("JUMP BUG ?");
			}
			switch (this.jumpDirection)
			{
				case "Front":
					b *= this.jumpLength;
					break;
				case "Sides":
					// Sideways turns the target direction 90 degrees at random: with direction
					// (1,0,0) and jumpLength 4, the result is (0,0,4) or (0,0,-4).
					if (UnityEngine.Random.Range(0, 2) == 0)
					{
						b = new Vector3(-b.z, 0f, b.x) * this.jumpLength;
					}
					else
					{
						b = new Vector3(b.z, 0f, -b.x) * this.jumpLength;
					}
					break;
				// "Back" and unknown values both negate the direction, giving a leap away from the
				// target.
				case "Back":
					b *= -this.jumpLength;
					break;
				default:
					b *= -this.jumpLength;
					break;
			}
		}
		// VelocityChange sets the speed at once, ignoring mass, so the arc depends only on b and
		// the vertical force of 7.
		this.rigidbody.AddForce(b + Vector3.up * this.jumpVerticalForce, ForceMode.VelocityChange);
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_ground_dustpuff", base.controller.myTransform.position + Vector3.up * 0.1f, Quaternion.Euler(90f, 180f, 0f), null);
		base.controller.anim.SetBool("jump", true);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "actionSpring", base.controller.myTransform, EvilAudioManager.LoopType.NoLoop);
		// The collider and object contacts stay off while airborne; landing turns them back on.
		base.controller.characterPrefab.characterCollider.enabled = false;
		base.controller.objectController.disableContacts = true;
		if (base.controller.clearLiquidContactEffect())
		{
			Vector3 point = base.controller.getLiquidPoint();
			CharacterController.addLiquidSplashEffect(base.controller.lastLiquidTileElement, base.controller.myTransform, point);
		}
		this.jumpStartTime = EvilTimer.gameplayTimer.time;
		this.jumpFrameStart = true;
		this.lastPosition = base.controller.transform.position;
	}

	protected override void _handleWarnedAction()
	{
		// Skips the take-off frame, when the character still overlaps the ground it left.
		if (this.jumpFrameStart)
		{
			this.jumpFrameStart = false;
			return;
		}
		float time = EvilTimer.gameplayTimer.time;
		// Landing probe: a sphere on the map and map-decoration layers at the configured capsule
		// height and radius.
		int num = Physics.OverlapSphereNonAlloc(base.controller.myTransform.position + Vector3.up * GameOptions.Self.jumpCapsuleBaseHeight, GameOptions.Self.jumpCapsuleRadius, GameOptions.detectedColliders, 1 << GameOptions.mapLayer | 1 << GameOptions.mapDecorationLayer, QueryTriggerInteraction.UseGlobal);
		// If the path from lastPosition or the current spot fails the position collision check,
		// the character goes back to lastPosition and the jump counts as landed.
		if (!CharacterController.checkPosCollisions(base.controller.transform.position, this.lastPosition, base.controller.collisionSize, true, true) || !CharacterController.checkPosCollisions(base.controller.transform.position, base.controller.transform.position, base.controller.collisionSize, true, true))
		{
			if (!this.jumpFrameStart)
			{
				num = 1;
				base.controller.transform.position = this.lastPosition;
			}
		}
		else
		{
			this.lastPosition = base.controller.transform.position;
		}
		// Lands on ground contact or on timeout; for example, a take-off at 10.0 lands by force
		// after 13.0.
		if ((!this.jumpFrameStart && num > 0) || time > this.jumpStartTime + this.jumpMaxDelay)
		{
			base.controller.objectController.switchToIdle();
			base.controller.flying = false;
			base.controller.objectController.noDmgFlight = false;
			// The cast assumes the character collider is a BoxCollider.
			BoxCollider boxCollider = base.controller.characterPrefab.characterCollider as BoxCollider;
			boxCollider.enabled = true;
			this.rigidbody.angularVelocity = Vector3.zero;
			base.controller.myTransform.rotation = Quaternion.identity;
			base.controller.anim.SetBool("jump", false);
			if (this.explodeOnLanding)
			{
				EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionAirM", base.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
				// With an item connector, the explosion takes its radius, damage, stun, perks and
				// tags from the item; otherwise it uses the 1.5 default radius and the jump
				// fields.
				if (this.hasItemConnector)
				{
					GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveAir", base.controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null);
					gameObject.GetComponent<ExplosionAreaTween>().setRadius(this.itemBaseAreaOfEffect);
					DamageDealer.dealGenericSphereDamage(base.controller, base.controller.connector.gameUnit, base.controller.myTransform.position, this.itemBaseAreaOfEffect, this.itemHitTags, false, this.itemBaseDamage, this.itemBaseStun, this.itemOnHitPerks, this.jumpElement, DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned);
				}
				else
				{
					GameObject gameObject2 = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveAir", base.controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null);
					gameObject2.GetComponent<ExplosionAreaTween>().setRadius(this.defaultJumpRadius);
					DamageDealer.dealGenericSphereDamage(base.controller, base.controller.connector.gameUnit, base.controller.myTransform.position, this.defaultJumpRadius, this.hittableTags, false, this.jumpDamage, this.jumpStun, this.jumpOnHitPerks, this.jumpElement, DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned);
				}
			}
			base.controller.objectController.disableContacts = false;
			this.animStateBusy = false;
			this.actionIsActive = false;
			this.movementLocked = false;
			// Activity flags are cleared before finishAction; the player run build-up or NPC
			// override is restored after it.
			base.finishAction(true);
			if (base.controller.characterType == CharacterController.CharacterType.Player)
			{
				base.playerController.movementRunBuildupTime = this.runTimeBuildupSaved;
			}
			else
			{
				base.npcController.overrideMovementController = false;
			}
			base.controller.setEndJumpFlag();
		}
	}

	/// <summary>
	/// Undoes the flight state; unlike the landing branch, it also makes the rigidbody kinematic
	/// again.
	/// </summary>
	protected override void _resetAction()
	{
		base.controller.characterPrefab.characterCollider.enabled = true;
		if (base.controller.characterType != CharacterController.CharacterType.Player)
		{
			base.npcController.overrideMovementController = false;
		}
		this.rigidbody.angularVelocity = Vector3.zero;
		base.controller.myTransform.rotation = Quaternion.identity;
		this.rigidbody.isKinematic = true;
		base.controller.anim.SetBool("jump", false);
		base.controller.flying = false;
		base.controller.objectController.disableContacts = false;
	}
}
