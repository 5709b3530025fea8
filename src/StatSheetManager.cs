/*
 * Builds and serves named stat sheets. Each private CreateStatSheet delegate fills an empty
 * StatSheet through StatSheet.setGroup and StatSheet.setStat, and getAllStatSheetGenerators maps a
 * name to each one. initStatSheets runs every generator once and stores the results in the static
 * sheets dictionary, which getStatSheet reads by name, so initStatSheets must run before any
 * lookup.
 */
using System.Collections.Generic;

public class StatSheetManager {
	/// <summary>
	/// Fills the given sheet in place; nothing is returned.
	/// </summary>
	public delegate void CreateStatSheet(StatSheet sts);

	/// <summary>
	/// Shared by all callers for the program's lifetime and filled only by initStatSheets.
	/// </summary>
	private static Dictionary<string,StatSheet> sheets = new Dictionary<string,StatSheet>();

	/// <summary>
	/// The group is declared with setGroup before any setStat names it; every stat in this sheet is
	/// displayed as a percentage.
	/// </summary>
	private static CreateStatSheet playerMainAttacks =(StatSheet statSheet)=>{
		StatSheet.setGroup (statSheet,1,string.Empty,string.Empty);
		StatSheet.setStat(statSheet,1,10001,162,"combatPower",string.Empty,StatSheet.StatDisplayType.Percent);
		StatSheet.setStat(statSheet,1,10001,163,"skillPower",string.Empty,StatSheet.StatDisplayType.Percent);
		StatSheet.setStat(statSheet,1,10001,164,"throwPower",string.Empty,StatSheet.StatDisplayType.Percent);
	};

	/// <summary>
	/// Same single-group layout, with every stat displayed as an integer.
	/// </summary>
	private static CreateStatSheet playerMainArmors = (StatSheet statSheet)=>{
		StatSheet.setGroup(statSheet,1,string.Empty,string.Empty);
		StatSheet.setStat(statSheet,1,10000,3000,"rainbowArmor",string.Empty,StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,1,10000,3500,"physicalArmor",string.Empty,StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,1,10000,3503,"poisonArmor",string.Empty,StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,1,10000,3501,"fireArmor",string.Empty,StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,1,10000,3502,"iceArmor",string.Empty,StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,1,10000,3504,"energyArmor",string.Empty,StatSheet.StatDisplayType.Int);
	};

	/// <summary>
	/// Three groups, and unlike the two sheets above, each stat gets a bracketed string as its
	/// sixth argument. combatPower, skillPower and throwPower reuse the same keys as in
	/// PlayerMainAttacks but display as Int here, so the display type is set per sheet entry rather
	/// than per stat.
	/// </summary>
	private static CreateStatSheet playerDeep3 = (StatSheet statSheet)=>{
		StatSheet.setGroup(statSheet,1,string.Empty,string.Empty);
		StatSheet.setStat(statSheet,1,10000,60,"classPower","[classPower]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,1,10001,160,"maxHP","[maxHP]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,1,10001,161,"maxMana","[maxMana]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,1,10001,162,"combatPower","[combatPower]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,1,10001,163,"skillPower","[skillPower]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,1,10001,164,"throwPower","[throwPower]",StatSheet.StatDisplayType.Int);

		StatSheet.setGroup(statSheet,2,string.Empty,string.Empty);
		StatSheet.setStat(statSheet,2,10000,3000,"rainbowArmor","[trueDamage]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,2,10000,3500,"physicalArmor","[physicalDamage]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,2,10000,3501,"fireArmor","[fireDamage]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,2,10000,3502,"iceArmor","[iceDamage]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,2,10000,3503,"poisonArmor","[poisonDamage]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,2,10000,3504,"energyArmor","[energyDamage]",StatSheet.StatDisplayType.Int);

		StatSheet.setGroup(statSheet,3,string.Empty,string.Empty);
		StatSheet.setStat(statSheet,3,10000,74,"throwRangeBonus","[statsPip]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,3,10000,89,"critical","[statsPip]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,3,10000,86,"dodgeChance","[statsPip]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,3,10000,75,"movementSpeed","[statsPip]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,3,10000,88,"cooldownReduction","[statsPip]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,3,10000,91,"resourceDrop","[statsPip]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,3,10000,93,"incomingHealing","[statsPip]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,3,10000,97,"manaRegenPerMinute","[statsPip]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,3,10000,95,"brutality","[statsPip]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,3,10000,90,"detectHidden","[statsPip]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,3,10000,87,"totalRecovery","[statsPip]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,3,10000,94,"aggroModifier","[statsPip]",StatSheet.StatDisplayType.Int);
		StatSheet.setStat(statSheet,3,10000,92,"bodyDamage","[statsPip]",StatSheet.StatDisplayType.Int);
	};

	/// <summary>
	/// A second call throws, because Dictionary.Add rejects keys that are already stored. If a
	/// generator throws, the sheets stored before it remain and the later ones are missing.
	/// </summary>
	public static void initStatSheets() {
		Dictionary<string,CreateStatSheet> sheetGens = getAllStatSheetGenerators();
		foreach (KeyValuePair<string,CreateStatSheet> kvp in sheetGens) {
			StatSheet newShet = new StatSheet ();
			kvp.Value (newShet);
			StatSheetManager.sheets.Add (kvp.Key, newShet);
		}
	}
	public static StatSheet getStatSheet(string name) {
		// An unknown name, or any lookup before initStatSheets, throws KeyNotFoundException.
		return StatSheetManager.sheets[name];
	}

	/// <summary>
	/// Builds a fresh dictionary on each call; these three keys are the only names getStatSheet can
	/// find.
	/// </summary>
	private static Dictionary<string,CreateStatSheet> getAllStatSheetGenerators() {
		Dictionary<string,CreateStatSheet> toreturn = new Dictionary<string,CreateStatSheet>();
		toreturn.Add("PlayerMainAttacks",playerMainAttacks);
		toreturn.Add("PlayerMainArmors",playerMainArmors);
		toreturn.Add("PlayerDeep3",playerDeep3);
		return toreturn;
	}
}
