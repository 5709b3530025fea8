/*
 * Super that, in _startAction, applies a "yogurtSuper" perk that adds rainbowArmorBoost to one
 * stat and attaches a healing tick script. It also shows a yellow aura, plays an air wave and
 * sound, and knocks nearby opponents away. When that perk is removed, resetActionByPerk removes
 * the script, clears actionIsActive, hides the aura and unsubscribes itself. _resetAction hides
 * the aura and removes the perk directly.
 */
using UnityEngine;

public class PlayerActionYogurtSuper : CharacterController.Action
{
	/// <summary>
	/// Static, so one reference is shared by every instance; the script and the perk-removed
	/// handler are only attached while it is null.
	/// </summary>
	private static CustomTimedDotScript yogurtHealing = null;

	private int duration = 5;

	protected override int actionManaCost
	{
		get
		{
			return 30 + playerController.superAbilityManaCostIncrease;
		}
	}

	private int dotHealingPerTick{
		get{
			// A tenth of skillPower rounded; for example, 100 gives 10. It is passed negated as
			// the tick value.
			return Mathf.RoundToInt(0.1f * controller.skillPower);
		}
	}

	private int rainbowArmorBoost{
		get{
			// Half of skillPower rounded; for example, 100 gives 50.
			return Mathf.RoundToInt(0.5f * controller.skillPower);
		}
	}

	public override string getComputedDescription(){
		string processedDescription = base.getComputedDescription();

		processedDescription = processedDescription.Replace("[1]","[EC008C]" + duration + "[-]");
		processedDescription = processedDescription.Replace("[2]","[FFB400]" + dotHealingPerTick + "[-]");
		processedDescription = processedDescription.Replace("[3]","[FFB400]" + rainbowArmorBoost + "[-]");

		return processedDescription;
	}

	protected override void _startAction()
	{
		playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["YOGURT_SUPER"], playerController.characterPrefab.flyingNumbers,playerController, 2f);
		Perk newShield = controller.applyPerk("yogurtSuper", controller, false);
		// The same duration + 0.1 is given to the tick script below, so the perk and the ticks
		// last equally long.
		newShield.perkDuration = duration + 0.1f;
		newShield.hijackStatFloatValue(StatType.add, 10000,3000,rainbowArmorBoost,false);//physi

		if(yogurtHealing == null)
		{
			yogurtHealing = controller.addPerkScript("CustomTimedDot", controller, controller.connector.gameUnit) as CustomTimedDotScript;
			yogurtHealing.setCustomDotValues(-dotHealingPerTick,19,duration + 0.1f, GenericTickingScript.TickApplicationMode.Absolute, 1f, 0);
			// Subscribed together with the script; resetActionByPerk unsubscribes it when the perk
			// goes away.
			controller.connector.gameUnit.rpgUnit.onPerkRemoved += resetActionByPerk;
		}
		controller.characterPrefab.yellowSpikedAura.SetActive(true);

		GameObject shockwave = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_Air", controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360)),null);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionAirM", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);

		string[] damageArray = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit,"OPPOSITE");
		DamageDealer.getDamageReceiversInArea(controller.myTransform.position,2f, damageArray, delegate(DamageReceiver drTarget) {
			drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 4f;
		});


		animStateBusy = false;
		// actionIsActive stays set here, and resetActionByPerk clears it once the perk is removed.
		finishAction(true);
	}

	protected override void _resetAction()
	{
		controller.characterPrefab.yellowSpikedAura.SetActive(false);
		controller.removePerk("yogurtSuper", controller, false);
	}

	private void resetActionByPerk(string perkName){
		// Removal of any other perk is ignored.
		if(perkName == "yogurtSuper")
		{
			controller.removePerkScript(yogurtHealing);
			actionIsActive = false;
			controller.connector.gameUnit.rpgUnit.onPerkRemoved -= resetActionByPerk;
			controller.characterPrefab.yellowSpikedAura.SetActive(false);
		}
	}
}
