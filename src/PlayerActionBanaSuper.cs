/*
 * Calls down a meteor rain: activation adds a MeteorRain perk to the caster and sets its bullet,
 * damage, stun, count and targets. It also hooks a callback that gives each spawned meteor a
 * random loot table based on the caster's tier, and it knocks back opposite-side units within 2
 * units. Price check and payment are overridden so non-player characters skip both, players spend
 * mana, and outside an arena the player also loses salamiCost money. The most recently configured
 * rain is kept in a static field shared by all instances.
 */
using System;
using UnityEngine;

public class PlayerActionBanaSuper : CharacterActionAnimated
{
	protected override int actionManaCost
	{
		get
		{
			return 60 + this.playerController.superAbilityManaCostIncrease;
		}
	}

	private int meteorDamage
	{
		get
		{
			// Example: skill power 100 gives 26 damage per meteor, and skill power 0 gives 0.
			return Mathf.RoundToInt((float)this.controller.skillPower * 0.26f);
		}
	}

	public override string getComputedDescription()
	{
		string computedDescription = base.getComputedDescription();
		computedDescription = computedDescription.Replace("[1]", "[EC008C]" + this.meteorNumber + "[-]");
		return computedDescription.Replace("[2]", "[FFB400]" + this.meteorDamage + "[-]");
	}

	protected override void _animatedActionActivation()
	{
		this.playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["BANA_SUPER"], this.playerController.characterPrefab.flyingNumbers, this.playerController, 2f);
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_Air", this.controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionAirM", this.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		PlayerActionBanaSuper.superRain = (this.controller.addPerkScript("MeteorRain", this.controller, this.controller.connector.gameUnit) as MeteorRainScript);
		PlayerActionBanaSuper.superRain.meteorBulletName = "BanaSupplyMeteorBullet";
		PlayerActionBanaSuper.superRain.hittableTags = DamageDealer.friendOrFoeTagTranslator(this.controller.connector.gameUnit, "OPPOSITE");
		PlayerActionBanaSuper.superRain.meteorDamage = this.meteorDamage;
		PlayerActionBanaSuper.superRain.meteorStun = 21;
		PlayerActionBanaSuper.superRain.meteorNumber = this.meteorNumber;
		PlayerActionBanaSuper.superRain.onMeteorSpawned = delegate(DroppedBulletBehaviour bullet)
		{
			// Range(0, 100) yields 0 to 99, so the branches split as 15% BanaSecurityOne, 15%
			// BanaSecurityTwo, 35% techCrate and 35% bomb. Each name gets the tier appended as
			// text, so tier 2 gives "techCrate2".
			int num = UnityEngine.Random.Range(0, 100);
			string str = this.controller.tier.ToString();
			if (num < 15)
			{
				bullet.onDeathLootTable = "BanaSecurityOne" + str;
			}
			else if (num < 30)
			{
				bullet.onDeathLootTable = "BanaSecurityTwo" + str;
			}
			else if (num < 65)
			{
				bullet.onDeathLootTable = "techCrate" + str;
			}
			else
			{
				bullet.onDeathLootTable = "bomb" + str;
			}
		};
		string[] damageTags = DamageDealer.friendOrFoeTagTranslator(this.controller.connector.gameUnit, "OPPOSITE");
		DamageDealer.getDamageReceiversInArea(this.controller.myTransform.position, 2f, damageTags, delegate(DamageReceiver drTarget)
		{
			drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - this.controller.myTransform.position, true) * 4f;
		});
		this.animStateBusy = false;
		this.actionIsActive = false;
	}

	public override void payActionActivationPrice()
	{
		// The flag makes payment happen once: a second call for the same activation charges
		// nothing.
		if (this.hasActionBeenPayed)
		{
			return;
		}
		this.hasActionBeenPayed = true;
		if (this.controller.characterType != CharacterController.CharacterType.Player)
		{
			return;
		}
		// Mana is spent, and its effect spawned, only when the cost is positive.
		if (this.manaCost > 0)
		{
			this.controller.useMana(this.manaCost);
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Mana_Spent", this.controller.myTransform.position, Quaternion.identity, null);
		}
		// Money is deducted only when no ArenaGameplay instance exists.
		if (ArenaGameplay.Self == null)
		{
			this.controller.money -= this.salamiCost;
		}
	}

	public override bool checkActionActivationPrerequisites()
	{
		// Non-player characters always pass; players pass with infinite mana or with enough mana
		// for manaCost.
		return this.controller.characterType != CharacterController.CharacterType.Player || this.playerController.infiniteMana || this.controller.checkManaAvailability(this.manaCost);
	}

	private int salamiCost = 100;

	private int meteorNumber = 5;

	private static MeteorRainScript superRain = null;
}
