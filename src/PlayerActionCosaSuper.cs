/*
 * Triggers a push-away super. It shows a shockwave sized by a radius that grows with skill power,
 * then deals damage, stun and a strong knockback to every opposite-side unit within 2 units, and
 * finishes the action in the same call.
 */
using System;
using UnityEngine;

public class PlayerActionCosaSuper : CharacterActionAnimated
{
	protected override int actionManaCost
	{
		get
		{
			return 25 + this.playerController.superAbilityManaCostIncrease;
		}
	}

	private float radius
	{
		get
		{
			// Example: skill power 100 gives 1.5 + 0.1 = 1.6, and it takes 500 skill power to
			// reach 2.0.
			return 1.5f + (float)this.controller.skillPower * 0.001f;
		}
	}

	private int damage
	{
		get
		{
			// Example: skill power 100 gives 10 + 15 = 25.
			return 10 + Mathf.RoundToInt((float)this.controller.skillPower * 0.15f);
		}
	}

	public override string getComputedDescription()
	{
		string computedDescription = base.getComputedDescription();
		computedDescription = computedDescription.Replace("[1]", "[FFB400]" + this.radius.ToString("0.0") + "[-]");
		return computedDescription.Replace("[2]", "[FFB400]" + this.damage + "[-]");
	}

	protected override void _animatedActionActivation()
	{
		this.playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["COSA_SUPER"], this.playerController.characterPrefab.flyingNumbers, this.playerController, 2f);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionAirL", this.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveAir", this.controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null).GetComponent<ExplosionAreaTween>().setRadius(this.radius);
		string[] damageTags = DamageDealer.friendOrFoeTagTranslator(this.controller.connector.gameUnit, "OPPOSITE");
		// The hit area is a fixed 2 units; the radius property only sizes the shockwave effect and
		// the value shown in the description.
		DamageDealer.getDamageReceiversInArea(this.controller.myTransform.position, 2f, damageTags, delegate(DamageReceiver drTarget)
		{
			DamageDealer.dealGenericDamage(drTarget, this.damage, this.stunPower, "afterPushSlow", 1, this.controller, this.controller.connector.gameUnit, DamageDealerTypes.AreaEffect, DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned, 0f);
			// A multiplier of 17, compared with 4 in the neighbouring supers, makes this a long
			// push.
			drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - this.controller.myTransform.position, true) * 17f;
		});
		this.animStateBusy = false;
		this.actionIsActive = false;
		this.finishAction(true);
	}

	private int stunPower = 91;
}
