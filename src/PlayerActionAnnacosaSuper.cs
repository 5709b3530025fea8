/*
 * Casts an area super that bursts around the caster and hits every opposite-side receiver within
 * radius with an ice slow, a timed damage-over-time perk and a knockback, then finishes the action
 * in the same call. The mana cost and the per-tick damage are computed from the player's cost
 * increase and skill power each time they are read. The same values fill the description
 * placeholders, so the text matches the effect.
 */
using System;
using UnityEngine;

public class PlayerActionAnnacosaSuper : CharacterActionAnimated
{
	protected override int actionManaCost
	{
		get
		{
			return 50 + this.playerController.superAbilityManaCostIncrease;
		}
	}

	private int dotDamagePerTick
	{
		get
		{
			// Worked example: skill power 100 gives 1 + 15 = 16 per tick, and skill power 0 still
			// gives 1.
			return Mathf.RoundToInt(1f + (float)this.controller.skillPower * 0.15f);
		}
	}

	public override string getComputedDescription()
	{
		string computedDescription = base.getComputedDescription();
		computedDescription = computedDescription.Replace("[1]", "[EC008C]" + this.radius.ToString("0.0") + "[-]");
		computedDescription = computedDescription.Replace("[2]", "[FFB400]" + this.dotDamagePerTick + "[-]");
		return computedDescription.Replace("[3]", "[EC008C]" + this.duration + "[-]");
	}

	protected override void _animatedActionActivation()
	{
		this.playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["ANNACOSA_SUPER"], this.playerController.characterPrefab.flyingNumbers, this.playerController, 2f);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionMagicL", this.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/DonutShockwaveIce", this.controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null).GetComponent<ExplosionAreaTween>().setRadius(this.radius);
		// The direct hit carries zero damage and only delivers the slow and the hit flags; the
		// real damage comes from the dot added below.
		int aoeDamage = 0;
		string[] damageTags = DamageDealer.friendOrFoeTagTranslator(this.controller.connector.gameUnit, "OPPOSITE");
		// Unlike the push radius of 2 in the other supers, this search uses the radius field, so
		// the hit area matches the shockwave sized just above.
		DamageDealer.getDamageReceiversInArea(this.controller.myTransform.position, this.radius, damageTags, delegate(DamageReceiver drTarget)
		{
			DamageDealer.dealGenericDamage(drTarget, aoeDamage, 0, "iceSlow", 17, this.controller, this.controller.connector.gameUnit, DamageDealerTypes.AreaEffect, DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned, 0f);
			CustomTimedDotScript customTimedDotScript = drTarget.characterController.addPerkScript("CustomTimedDot", this.controller, this.controller.connector.gameUnit) as CustomTimedDotScript;
			// The dot lasts duration plus 0.1 seconds, 5.1 by default, and uses the same per-tick
			// value that the description shows as [2].
			customTimedDotScript.setCustomDotValues(this.dotDamagePerTick, 17, (float)this.duration + 0.1f, GenericTickingScript.TickApplicationMode.Absolute, 1f, 0);
			drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - this.controller.myTransform.position, true) * 4f;
		});
		// The action ends inside activation itself: the busy and active flags are cleared and
		// finishAction closes it.
		this.animStateBusy = false;
		this.actionIsActive = false;
		this.finishAction(true);
	}

	private int duration = 5;

	private float radius = 2.5f;
}
