/*
 * A fire super in two parts: an instant explosion that damages and pushes opposite-side units
 * within 2 units, and a lingering zone prefab that keeps damaging opposite-side units for
 * skillTime seconds. Both damage values come from one per-tick value. The zone's recycle time,
 * fade times and trap values are set right after it spawns.
 */
using System;
using UnityEngine;

public class PlayerActionCosoSuper : CharacterActionAnimated
{
	private int damageTick
	{
		get
		{
			// Example: skill power 100 gives 6 per tick and an explosion of 6 × 5 = 30; below
			// about 8.3 skill power both round to 0.
			return Mathf.RoundToInt((float)this.controller.skillPower * 0.06f);
		}
	}

	private int explosionDamage
	{
		get
		{
			return this.damageTick * 5;
		}
	}

	public override string getComputedDescription()
	{
		string computedDescription = base.getComputedDescription();
		computedDescription = computedDescription.Replace("[1]", "[EC008C]" + this.radius.ToString("0.0") + "[-]");
		computedDescription = computedDescription.Replace("[2]", "[FFB400]" + this.explosionDamage + "[-]");
		// skillTime is formatted with no decimals, so 8 shows as 8.
		computedDescription = computedDescription.Replace("[3]", "[EC008C]" + this.skillTime.ToString("0") + "[-]");
		return computedDescription.Replace("[4]", "[FFB400]" + this.damageTick + "[-]");
	}

	protected override int actionManaCost
	{
		get
		{
			return 35 + this.playerController.superAbilityManaCostIncrease;
		}
	}

	protected override void _animatedActionActivation()
	{
		this.playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["COSO_SUPER"], this.playerController.characterPrefab.flyingNumbers, this.playerController, 2f);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionFireL", this.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveFire", this.controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null).GetComponent<ExplosionAreaTween>().setRadius(this.radius);
		string[] damageTags = DamageDealer.friendOrFoeTagTranslator(this.controller.connector.gameUnit, "OPPOSITE");
		DamageDealer.getDamageReceiversInArea(this.controller.myTransform.position, 2f, damageTags, delegate(DamageReceiver drTarget)
		{
			DamageDealer.dealGenericDamage(drTarget, this.explosionDamage, 0, string.Empty, 5, this.controller, this.controller.connector.gameUnit, DamageDealerTypes.AreaEffect, DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned, 0f);
			drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - this.controller.myTransform.position, true) * 4f;
		});
		// The zone spawns 3 units above the caster, while the shockwave sits at 0.1.
		GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/BaconZone", this.controller.myTransform.position + new Vector3(0f, 3f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null).gameObject;
		// The object is recycled 2 seconds after skillTime, so the decal fade, which runs from
		// skillTime to skillTime + 0.5, ends before removal.
		gameObject.GetComponent<EffectRecycler>().setRecycleTime(this.skillTime + 2f, false);
		DecalAutoRemover component = gameObject.GetComponent<DecalAutoRemover>();
		component.setRadius(this.radius);
		component.setFadeTimes(this.skillTime, this.skillTime + 0.5f);
		AreaTrap component2 = gameObject.GetComponent<AreaTrap>();
		// The caster is set as the true dealer of the zone's hits.
		component2.setTrapTrueDealer(this.controller);
		// The trap deals the same per-tick damage that the description shows as [4].
		component2.overrideTrapValues(1f, 0f, this.damageTick, 0, string.Empty, 5);
		component2.hittableTags = DamageDealer.friendOrFoeTagTranslator(this.controller.connector.gameUnit, "OPPOSITE");
		this.animStateBusy = false;
		this.actionIsActive = false;
	}

	private float radius = 2f;

	private float skillTime = 8f;
}
