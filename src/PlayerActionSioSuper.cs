/*
 * Super that starts a meteor rain around the caster. It shows a balloon, plays an air wave effect
 * and sound, and attaches a MeteorRain perk script that drops meteorNumber brown meteors hitting
 * only opposing tags. It also knocks nearby opposing units away and ends the action in the same
 * call.
 */
using UnityEngine;

public class PlayerActionSioSuper : CharacterActionAnimated
{
	private static MeteorRainScript.OnMeteorSpawned ame;

	private int meteorNumber = 7;
	/// <summary>
	/// Static, so one reference is shared by every instance and is overwritten by each activation;
	/// the script itself is attached to the caster's controller.
	/// </summary>
	private static MeteorRainScript sioNutsRain = null;

	protected override int actionManaCost
	{
		get
		{
			// Base cost 60 plus the player's super cost increase.
			return 60 + playerController.superAbilityManaCostIncrease;
		}
	}

	private int meteorDamage{
		get{
			// 30% of skillPower rounded to an integer; for example, skillPower 70 gives 21.
			return Mathf.RoundToInt(controller.skillPower * 0.3f);
		}
	}

	public override string getComputedDescription(){
		string processedDescription = base.getComputedDescription();

		processedDescription = processedDescription.Replace("[1]","[EC008C]" + meteorNumber + "[-]");
		processedDescription = processedDescription.Replace("[2]","[FFB400]" + meteorDamage + "[-]");

		return processedDescription;
	}

	protected override void _animatedActionActivation()
	{
		playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["SIO_SUPER"], playerController.characterPrefab.flyingNumbers,playerController, 2f);

		GameObject shockwave = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_Air", controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360)),null);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionAirM", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);

		sioNutsRain = controller.addPerkScript("MeteorRain", controller, controller.connector.gameUnit) as MeteorRainScript;
		sioNutsRain.meteorBulletName = "PlayerFallingBrownMeteorBullet";
		sioNutsRain.hittableTags = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit,"OPPOSITE");
		sioNutsRain.meteorDamage = meteorDamage;
		sioNutsRain.meteorStun = 21;
		sioNutsRain.meteorNumber = meteorNumber;
		// Every meteor the rain spawns gets the "walnut1" loot table and drops from it when it
		// dies.
		sioNutsRain.onMeteorSpawned = delegate(DroppedBulletBehaviour bullet) {
			string selLootTable = "walnut1";
			bullet.onDeathLootTable = selLootTable;
		};

		string[] damageArray = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit,"OPPOSITE");
		// Opposing units within radius 2 are pushed away from the caster on the XZ plane with
		// force 4.
		DamageDealer.getDamageReceiversInArea(controller.myTransform.position,2f, damageArray, delegate(DamageReceiver drTarget) {
			drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 4f;
		});

		animStateBusy = false;
		actionIsActive = false;
	}
}
