/// <summary>
/// Applies superchargedDynamicPerk to its own character with an added stat of 4% of max mana times
/// 60 (100 max mana gives 240), and removes that perk on destroy.
/// </summary>
public class SuperchargeScript : PerkScript {

	private Perk regen;
	private float manaPercentage = 0.04f;

	private void Start() {
		
		regen = characterController.applyPerk("superchargedDynamicPerk", characterController, false);
		regen.hijackStatFloatValue(StatType.add, 10000, 97, characterController.maxManaPoints * manaPercentage * 60f, true);
		
	}

	private void OnDestroy() {
		characterController.connector.gameUnit.rpgUnit.removePerk(regen, false);
	}
}
