/*
 * Super that drops two "sopheyeGrenade1" loot items near the caster and overrides their impact and
 * stun stats with values derived from skillPower. It also plays an energy wave effect, a spawn
 * sound and a balloon, and knocks opposing units within radius 2 away. The two grenade blocks
 * repeat the same steps.
 */
using UnityEngine;

public class PlayerActionSopheyeSuper : CharacterActionAnimated
{
	protected override int actionManaCost
	{
		get
		{
			return 20 + playerController.superAbilityManaCostIncrease;
		}
	}

	private int itemImpactPower{
		get{
			// Grows slowly with skillPower; for example, skillPower 100 gives 4 + 4 = 8.
			return Mathf.RoundToInt(4f + 0.04f * controller.skillPower);
		}
	}

	private int itemStunPower{
		get{
			// Starts high and grows slowly; for example, skillPower 100 gives 66 + 20 = 86.
			return Mathf.RoundToInt(66f + 0.2f * controller.skillPower);
		}
	}

	public override string getComputedDescription(){
		string processedDescription = base.getComputedDescription();

		processedDescription = processedDescription.Replace("[1]","[FFB400]" + itemImpactPower + "[-]");
		processedDescription = processedDescription.Replace("[2]","[FFB400]" + itemStunPower + "[-]");

		return processedDescription;
	}

	protected override void _animatedActionActivation()
	{
		GameObject shockwave = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_Energy", controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360)),null);
		playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["attack_balooon_1"], playerController.characterPrefab.flyingNumbers,playerController, 2f);

		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "spawnItem", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);

		// Only the first unit in the returned list is used; the drop position passed here is
		// replaced on the next lines.
		GameUnit newItem = LootSystem.rollAndDropLoot("sopheyeGrenade1", controller.myTransform.position, controller, string.Empty, 1, -1, true)[0];
		// Offset on the ground plane between the 0.2 and 0.6 arguments, placed 0.4 above the
		// caster.
		Vector2 randomSpawnPoint = UtilityMethods.getPointInsideThorus2D(0.2f,0.6f);
		newItem.gameObject.transform.position = controller.myTransform.position + new Vector3(randomSpawnPoint.x, 0.4f, randomSpawnPoint.y);
		newItem.rpgUnit.objectStats[7][126].asFloat = itemImpactPower;//impact
		newItem.rpgUnit.objectStats[16][127].asFloat = itemStunPower;//stun
		// The flags are set after the values, and recalcPerks then runs so the overridden values
		// take effect.
		newItem.rpgUnit.objectStats[7][126].overwriteDefault = true;
		newItem.rpgUnit.objectStats[16][127].overwriteDefault = true;
		newItem.rpgUnit.recalcPerks();

		GameUnit newItem2 = LootSystem.rollAndDropLoot("sopheyeGrenade1", controller.myTransform.position, controller, string.Empty, 1, -1, true)[0];
		Vector2 randomSpawnPoint2 = UtilityMethods.getPointInsideThorus2D(0.2f,0.6f);
		newItem2.gameObject.transform.position = controller.myTransform.position + new Vector3(randomSpawnPoint2.x, 0.4f, randomSpawnPoint2.y);
		newItem2.rpgUnit.objectStats[7][126].asFloat = itemImpactPower;//impact
		newItem2.rpgUnit.objectStats[16][127].asFloat = itemStunPower;//stun
		newItem2.rpgUnit.objectStats[7][126].overwriteDefault = true;
		newItem2.rpgUnit.objectStats[16][127].overwriteDefault = true;
		newItem2.rpgUnit.recalcPerks();

		string[] damageArray = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit,"OPPOSITE");
		DamageDealer.getDamageReceiversInArea(controller.myTransform.position,2f, damageArray, delegate(DamageReceiver drTarget) {
			drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 4f;
		});

		animStateBusy = false;
		actionIsActive = false;
	}
}
