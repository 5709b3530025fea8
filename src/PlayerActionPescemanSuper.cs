/*
 * Super ability that shows a talk balloon, pushes nearby opposing units away and fires
 * numberOfBullets bullets in random flat directions. Each bullet drops the "PescemanFriend1" loot
 * when it dies. Units spawned from that loot are made allies of the caster, given the caster as
 * owner and given stats taken from skillPower. The description fills [1] with the bullet count,
 * and [2] and [3] with the same skillPower value, since npcLife and npcEnemyPower both return it.
 * Activation clears animStateBusy and actionIsActive itself.
 */
using UnityEngine;

public class PlayerActionPescemanSuper : CharacterActionAnimated
{
	private int numberOfBullets = 2;

	/// <summary>
	/// Base cost 40 plus the player's super cost increase; an increase of 10 gives 50.
	/// </summary>
	protected override int actionManaCost{
		get{
			return 40 + playerController.superAbilityManaCostIncrease;
		}
	}

	private int npcLife{
		get{
			return controller.skillPower;
		}
	}

	private int npcEnemyPower{
		get{
			return controller.skillPower;
		}
	}

	private int npcDodge{
		get{
			return 50;
		}
	}

	public override string getComputedDescription(){
		string processedDescription = base.getComputedDescription();

		processedDescription = processedDescription.Replace("[1]","[EC008C]" + numberOfBullets + "[-]");
		processedDescription = processedDescription.Replace("[2]","[FFB400]" + npcLife + "[-]");
		processedDescription = processedDescription.Replace("[3]","[FFB400]" + npcEnemyPower + "[-]");

		return processedDescription;
	}

	protected override void _animatedActionActivation()
	{
		playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["PESCEMAN_SUPER"], playerController.characterPrefab.flyingNumbers,playerController, 2f);

		string[] damageArray = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit,"OPPOSITE");
		// Every opposite-side receiver within radius 2 gets a knock force pointing away from the
		// caster, flattened onto the XZ plane and scaled by 4.
		DamageDealer.getDamageReceiversInArea(controller.myTransform.position,2f, damageArray, delegate(DamageReceiver drTarget) {
			drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 4f;
		});

		for(int i = 0; i < numberOfBullets; i++)
		{
			// Random X and Z in [-1,1] are normalized into a flat unit direction, so the bullets
			// scatter around the caster rather than follow the aim.
			Vector3 randomForwardVector = new Vector3(Random.Range(-1f,1f),0f,Random.Range(-1f,1f)).normalized;

			BulletBehaviour newShot =
				ForwardBulletBehaviour.create("AlienSpawnBullet",
				                              controller,
				                              controller.characterPrefab.bulletFirePoints[0].position,
				                              randomForwardVector,
				                              0,
				                              101,
				                              string.Empty,
				                              0.4f,
				                              new string[1]{"NONE"},
																0f,
																false);
			newShot.onDeathLootTable = "PescemanFriend1";
			// Runs with the units a bullet spawns and does nothing for an empty list. Each unit
			// joins the caster's side, and its values are written before overwriteDefault is set
			// and recalcPerks applies them.
			newShot.onBulletSpawn += delegate(System.Collections.Generic.List<GameUnit> spawnList) {
				if(spawnList.Count != 0)
				{
					foreach(GameUnit newNpc in spawnList)
					{
						DamageDealer.friendOrFoeTagSet(controller.connector.gameUnit, newNpc, "SAME");
						newNpc.gameObject.GetComponent<CharacterPrefab>().myOwner = controller;
						newNpc.rpgUnit.objectStats[7][53].asFloat = 3f; //lifespan
						newNpc.rpgUnit.objectStats[10000][71].asFloat = npcEnemyPower;
						newNpc.rpgUnit.objectStats[10001][160].asFloat = npcLife;
						newNpc.rpgUnit.objectStats[10000][86].asFloat = npcDodge;
						newNpc.rpgUnit.objectStats[7][53].overwriteDefault = true; //lifespan
						newNpc.rpgUnit.objectStats[10000][71].overwriteDefault = true;
						newNpc.rpgUnit.objectStats[10001][160].overwriteDefault = true;
						newNpc.rpgUnit.objectStats[10000][86].overwriteDefault = true;
						newNpc.rpgUnit.recalcPerks();
			}
				}
			};
		}

		animStateBusy = false;
		actionIsActive = false;
	}
}
