/// <summary>
/// Names of the stat groups and stat codes (RpgStatsMap) that ObjectController reads from a
/// carried or thrown object.
/// </summary>
public static class CharacterStatsEnum
{
	// groups
	public const int OBJECT_PROPERTIES = RpgStatsMap.Fixed;
	/// <summary>The material group, whose element is the liquid's element ([15][119]).</summary>
	public const int ATTRIBUTES = RpgStatsMap.Material;

	// stats
	public const int CARRY_IMPAIRMENT = RpgStatsMap.impairment;
	/// <summary>The drop preset, as LootSystem's Sartorias.Target.lootHash.</summary>
	public const int DROP_PRESET = RpgStatsMap.dropLootCategory;
	public const int LIQUID_ELEMENT = RpgStatsMap.element;
	/// <summary>The share of its own maximum health an object loses when it slams into something.</summary>
	public const int DAMAGE_MULTIPLIER = RpgStatsMap.wallSlamDmgFactor;
	public const int IMPACT_SOUND_ID = RpgStatsMap.impactType;
}
