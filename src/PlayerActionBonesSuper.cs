/*
 * Channels a laser super for duration seconds. The start sets the animation length and a floating
 * animation flag, activation creates a laser bullet aimed where the player points, and each frame
 * the handler re-aims and moves the laser, pushes nearby foes away and kills the laser before the
 * animation runs out. The bullet field is the state shared by these steps. Reset runs from both
 * the animation ending and the action reset, clearing the flag and killing any live laser.
 */
using System;
using UnityEngine;

public class PlayerActionBonesSuper : CharacterActionAnimated
{
	protected override int actionManaCost
	{
		get
		{
			return 35 + this.playerController.superAbilityManaCostIncrease;
		}
	}

	private int bulletDamage
	{
		get
		{
			// Example: skill power 100 gives 15 + 5 = 20, and at skill power 0 the damage is still
			// 5.
			return Mathf.RoundToInt((float)this.controller.skillPower * 0.15f) + 5;
		}
	}

	public override string getComputedDescription()
	{
		string computedDescription = base.getComputedDescription();
		computedDescription = computedDescription.Replace("[1]", "[EC008C]" + this.duration + "[-]");
		return computedDescription.Replace("[2]", "[FFB400]" + this.bulletDamage + "[-]");
	}

	protected override void _startAction()
	{
		base._startAction();
		// The animation runs for duration seconds, 2 by default, which is also how long the talk
		// balloon is shown.
		this.animationTime = (float)this.duration;
		this.activationFrame = 0f;
		this.controller.anim.SetBool("floatingPower", true);
	}

	protected override void _animatedActionActivation()
	{
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "laserFired", this.controller.myTransform, EvilAudioManager.LoopType.NoLoop);
		this.playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["BONES_SUPER"], this.playerController.characterPrefab.flyingNumbers, this.playerController, (float)this.duration);
		Vector3 gizmoPointedDirection = this.playerController.getGizmoPointedDirection();
		// The laser starts at the first bullet fire point, pushed forward along the aim by the
		// character's size multiplier.
		this.bullet = LaserBulletBehaviour.create("VomitRayBullet", this.controller, this.controller.characterPrefab.bulletFirePoints[0].position + gizmoPointedDirection * this.controller.characterPrefab.sizeMultiplier, gizmoPointedDirection, this.bulletDamage, 0, "poisoned", DamageDealer.friendOrFoeTagTranslator(this.controller.connector.gameUnit, "OPPOSITE"), 0.2f);
	}

	protected override void _animatedActionEnding()
	{
		this.Reset();
	}

	protected override void _handleAction()
	{
		string[] damageTags = DamageDealer.friendOrFoeTagTranslator(this.controller.connector.gameUnit, "OPPOSITE");
		// Every frame, opposite-side units within 2 units are pushed away with force 3.
		DamageDealer.getDamageReceiversInArea(this.controller.myTransform.position, 2f, damageTags, delegate(DamageReceiver drTarget)
		{
			drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - this.controller.myTransform.position, true) * 3f;
		});
		base._handleAction();
		if (this.bullet != null)
		{
			Vector3 gizmoPointedDirection = this.playerController.getGizmoPointedDirection();
			this.controller.setLookDirection(gizmoPointedDirection.x);
			this.bullet.transform.position = this.controller.characterPrefab.bulletFirePoints[0].position + gizmoPointedDirection * this.controller.characterPrefab.sizeMultiplier;
			this.bullet.transform.forward = gizmoPointedDirection;
			this.bullet.setupBulletKnockback(true, gizmoPointedDirection * GameOptions.Self.meleeAttackKnockback);
			// The laser is killed once its fade would outlast the animation: with animationTime 2
			// and a fadeTime of 0.5 it is killed after 1.5 seconds.
			if (EvilTimer.gameplayTimer.time - this.startTime > this.animationTime - this.bullet.fadeTime)
			{
				this.bullet.killBullet(true);
			}
		}
	}

	protected override void _resetAction()
	{
		this.Reset();
	}

	private void Reset()
	{
		this.controller.anim.SetBool("floatingPower", false);
		if (this.bullet != null)
		{
			this.bullet.killBullet(true);
		}
		// Nulling the field makes a second Reset harmless when both the ending and the reset paths
		// run.
		this.bullet = null;
	}

	private LaserBulletBehaviour bullet;

	private int duration = 2;
}
