/*
 * Drives a charge. On start it locks the facing, grants chargeBlocking and knockback immunity,
 * enables trigger contact and starts the dash animation. Each frame it accelerates and then
 * decelerates along a fixed direction until speed drops to 0.1 or below. Contact with a character
 * carrying any hit tag deals the item's damage once per target per charge, with optional knockback
 * along the charge direction. _resetAction turns the contact, immunity, look-lock and animation
 * flags back off.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterActionCharge : CharacterController.Action
{
	public float acceleration = 90f;

	public float force = 8f;

	/// <summary>
	/// The squared distance at which acceleration turns into deceleration; 0.12 puts peak speed at
	/// about 0.35 units travelled.
	/// </summary>
	public float distanceSquared = 0.12f;

	private string[] hitTags;

	private float elapsedDistance;

	private float currentSpeed;

	private float factorSquare;

	private Vector3 direction;

	private float runTimeBuildupSaved;

	private bool isOffhand;

	/// <summary>
	/// Cleared at each start and checked before damage is dealt.
	/// </summary>
	private List<DamageReceiver> targetsHit = new List<DamageReceiver>();

	protected override bool _allowStartAction()
	{
		if (controller.isCharacterRooted)
		{
			return false;
		}
		return true;
	}

	protected override void _startAction()
	{
		targetsHit.Clear();
		payActionActivationPrice();
		if (controller.characterType == CharacterController.CharacterType.Player)
		{
			// The player's run buildup is saved so it can be put back when the charge ends.
			runTimeBuildupSaved = playerController.movementRunBuildupTime;
			direction = playerController.getGizmoPointedDirection().normalized;
		}
		else
		{
			direction = npcController.lastLookedDirection.normalized;
		}
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "actionDash", controller.myTransform, EvilAudioManager.LoopType.NoLoop);
		// Precomputes −1/distanceSquared; with 0.12 the factor is about −8.33.
		factorSquare = -(1f / distanceSquared);
		currentSpeed = 0f;
		elapsedDistance = 0f;
		if (hasItemConnector)
		{
			string text = itemControllerFixedGroup[179].asString;
			// An item animation key of offhandCharge switches to the offhand charge animation
			// names.
			if (text == "offhandCharge")
			{
				isOffhand = true;
			}
		}
		if (controller.hasAnimFlag(CharacterController.AnimationSubsets.Dasher))
		{
			controller.anim.SetBool(isOffhand ? "offhandCharging" : "dashing", true);
			controller.anim.SetTrigger(isOffhand ? "offhandChargeStart" : "startDash");
		}
		hitTags = itemHitTags;
		controller.lookDirectionLocked = true;
		controller.applyPerk("chargeBlocking", controller, true);
		controller.immuneToKnockback = true;
		controller.characterTriggerContactEnabled = true;
	}

	protected override void _handleAction()
	{
		float deltaTime = EvilTimer.gameplayTimer.deltaTime;
		// Acceleration is scaled by 1 − d²/distanceSquared. At the start (d = 0, 60 fps) speed
		// gains 90 × 0.0167 ≈ 1.5 per frame; past d ≈ 0.35 the term turns negative and slows the
		// charge.
		currentSpeed += (factorSquare * (elapsedDistance * elapsedDistance) + 1f) * acceleration * deltaTime;
		// Ends the charge once speed falls to 0.1 or below, then unlocks the look direction, drops
		// knockback immunity and restores the player's run buildup.
		if (currentSpeed <= 0.1f)
		{
			if (controller.hasAnimFlag(CharacterController.AnimationSubsets.Dasher))
			{
				controller.anim.SetBool(isOffhand ? "offhandCharging" : "dashing", false);
			}
			animStateBusy = false;
			actionIsActive = false;
			finishAction();
			controller.lookDirectionLocked = false;
			if (controller.characterType == CharacterController.CharacterType.Player)
			{
				playerController.movementRunBuildupTime = runTimeBuildupSaved;
			}
			controller.immuneToKnockback = false;
		}
		else
		{
			float num = currentSpeed * deltaTime;
			elapsedDistance += num;
			Vector3 vector = direction * currentSpeed;
			controller.move(vector.x, vector.z);
		}
	}

	public override void onCharacterContact(CharacterController target)
	{
		bool flag = false;
		if (hitTags != null)
		{
			for (int i = 0; i < hitTags.Length; i++)
			{
				if (target.connector.gameUnit.isTagged(hitTags[i]))
				{
					flag = true;
					break;
				}
			}
		}
		// Skips targets without a matching tag (all targets when hitTags is null) and targets
		// already hit in this charge.
		if (!flag || targetsHit.Contains(target.damageReceiver))
		{
			return;
		}
		Vector3 vector = target.myTransform.position - controller.myTransform.position;
		vector = Quaternion.Inverse(Quaternion.LookRotation(direction)) * vector;
		Vector3 zero = Vector3.zero;
		zero = ((!(vector.x >= 0f)) ? (Quaternion.Euler(0f, -45f, 0f) * (target.myTransform.position - controller.myTransform.position).normalized) : (Quaternion.Euler(0f, 45f, 0f) * (target.myTransform.position - controller.myTransform.position).normalized));
		if (target.characterType != CharacterController.CharacterType.Decoration)
		{
			Vector3 position = target.myTransform.position + (target.myTransform.position - controller.myTransform.position) * 0.5f + Vector3.up * 0.75f + Vector3.forward * 0.2f;
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/GenericHit", position, Quaternion.Euler(0f, -180f, Random.Range(0, 360)));
		}
		DamageOutcome damageOutcome = DamageDealer.dealGenericDamage(target.damageReceiver, itemBaseDamage, itemBaseStun, itemOnHitPerks, itemBaseElement, controller, controller.connector.gameUnit, DamageDealerTypes.Bullet, DamageDealer.HitFlags.None, itemStopTimeInflicted);
		// Knockback applies only when the hit actually inflicted damage.
		if (itemKnockback > 0f && DamageReceiver.hasInflictedDamage(damageOutcome))
		{
			target.knockForce = direction * itemKnockback;
		}
		targetsHit.Add(target.damageReceiver);
	}

	protected override void _resetAction()
	{
		controller.characterTriggerContactEnabled = false;
		controller.immuneToKnockback = false;
		controller.lookDirectionLocked = false;
		if (controller.hasAnimFlag(CharacterController.AnimationSubsets.Dasher))
		{
			controller.anim.SetBool(isOffhand ? "offhandCharging" : "dashing", false);
		}
	}
}
