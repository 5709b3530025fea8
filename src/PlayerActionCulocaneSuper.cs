/*
 * Runs as a plain instant action rather than an animated one. Starting it casts an absorbing
 * shield on the caster, pushes opposite-side units within 2 units away, gives every same-side unit
 * within 8 units except the caster a shield perk, and then finishes at once. Shield strength and
 * duration scale with skill power and are read fresh on each use.
 */
using System;
using UnityEngine;

public class PlayerActionCulocaneSuper : CharacterController.Action
{
	protected override int actionManaCost
	{
		get
		{
			return 15 + this.playerController.superAbilityManaCostIncrease;
		}
	}

	private int selfAbsorb
	{
		get
		{
			// Example: skill power 100 gives absorb 105, ally armor 55 and a duration of 1.5
			// seconds.
			return Mathf.RoundToInt(100f + (float)this.controller.skillPower * 0.05f);
		}
	}

	private int otherArmor
	{
		get
		{
			return Mathf.RoundToInt(50f + (float)this.controller.skillPower * 0.05f);
		}
	}

	private float duration
	{
		get
		{
			return 1f + (float)this.controller.skillPower * 0.005f;
		}
	}

	public override string getComputedDescription()
	{
		string computedDescription = base.getComputedDescription();
		computedDescription = computedDescription.Replace("[1]", "[FFB400]" + this.duration.ToString("0.0") + "[-]");
		computedDescription = computedDescription.Replace("[2]", "[FFB400]" + this.selfAbsorb + "[-]");
		return computedDescription.Replace("[3]", "[FFB400]" + this.otherArmor + "[-]");
	}

	protected override void _startAction()
	{
		this.playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["CULOCANE_SUPER"], this.playerController.characterPrefab.flyingNumbers, this.playerController, 2f);
		Perk perk = this.controller.applyPerk("absorbingShield", this.controller, false);
		perk.perkDuration = this.duration;
		// The caster's shield value replaces the stat, while allies below get theirs added.
		perk.hijackStatFloatValue(StatType.replace, 10000, 4000, this.selfAbsorb, false);
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_Ice", this.controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionIceS", this.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		float num = 8f;
		string[] damageTags = DamageDealer.friendOrFoeTagTranslator(this.controller.connector.gameUnit, "OPPOSITE");
		DamageDealer.getDamageReceiversInArea(this.controller.myTransform.position, 2f, damageTags, delegate(DamageReceiver drTarget)
		{
			drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - this.controller.myTransform.position, true) * 4f;
		});
		// The ally search uses same-side tags and 8 units, much wider than the 2-unit push.
		string[] damageTags2 = DamageDealer.friendOrFoeTagTranslator(this.controller.connector.gameUnit, "SAME");
		DamageDealer.getDamageReceiversInArea(this.controller.myTransform.position, num, damageTags2, delegate(DamageReceiver drTarget)
		{
			// The same-side search also finds the caster, who already has the absorbing shield, so
			// the caster is skipped.
			if (drTarget == this.controller.damageReceiver)
			{
				return;
			}
			Perk allyPerk = drTarget.characterController.applyPerk("shield", this.controller, false);
			allyPerk.perkDuration = this.duration;
			allyPerk.hijackStatFloatValue(StatType.add, 10000, 3000, this.otherArmor, false);
		});
		// Everything happens at start, so the flags are cleared and finishAction is called here.
		this.animStateBusy = false;
		this.actionIsActive = false;
		this.finishAction(true);
	}
}
