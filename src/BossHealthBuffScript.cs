/*
 * Multiplies a boss's max life by a factor chosen from difficulty and player count. It then sets
 * current health to the new maximum.
 */
using UnityEngine;

public class BossHealthBuffScript : PerkScript {

	/// <summary>
	/// Rows are indexed by difficulty index and columns by player count minus one.
	/// </summary>
	float[,] healthBuff = new float[4,4]{{0.9f,1.1f,1.3f,1.4f},{1f,1.4f,1.75f,2f},{1.2f,1.6f,2f,2.3f},{1.4f,1.9f,2.3f,2.7f}};

	void Start () {
		if(BelsalorGameplay.Self == null){
			return;
		}
		// For example, difficulty index 1 with 3 players picks 1.75.
		float buff = healthBuff[GameDifficulty.currentDifficulty.difficultyIndex,BelsalorGameplay.Self.getPlayersNumber()-1];
		Perk bossbuff = characterController.connector.gameUnit.getPerk("bossHealthBuff");
		bossbuff.perkSourceRpgUnit = characterController.connector.gameUnit.rpgUnit;
		bossbuff.hijackStatFloatValue(StatType.multiply,(int)GameUnit.BaseEffectValues.NORMAL_PRIORITY+1,(int)Perk.Stats.MaxLifePoints,buff,false);
		characterController.connector.gameUnit.rpgUnit.recalcPerks(true);
		// Set after the recalculation so that current health matches the buffed maximum.
		characterController.s_currentHP.asInt = Mathf.RoundToInt(characterController.maxHealthPoints);
	}
	
}
