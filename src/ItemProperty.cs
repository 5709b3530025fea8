/// <summary>
/// Names of the stat codes (RpgStatsMap) that the item and belief inspectors show; the groups
/// they are read from are in prop.
/// </summary>
public static class ItemProperty
{
	public const int ITEM_ACTIVE_ACTION = RpgStatsMap.action;
	public const int ITEM_ACTIVE_SKILL_NAME = RpgStatsMap.actionSpecificName;
	public const int ITEM_DAMAGE_BASE = RpgStatsMap.actionDamage;
	public const int ITEM_DAMAGE_TYPE = RpgStatsMap.element;
	public const int ITEM_COOLDOWN_DURATION = RpgStatsMap.actionCooldown;
	public const int ITEM_HIT_STUN_DURATION = RpgStatsMap.actionStun;
	public const int ITEM_MANA_COST = RpgStatsMap.manaCost;
	public const int BASE_ITEM_NAME = RpgStatsMap.Name;
	/// <summary>The group of a perk's (or item's) tooltip info, and the "key#value" list in it (Sartorias.Item.perkList).</summary>
	public const int ITEM_WINNER = RpgStatsMap.Info;
	public const int ITEM_INFO = RpgStatsMap.perks;
}

/// <summary>The stat groups the item inspector reads.</summary>
public static class prop
{
	/// <summary>The item's action stats, which its wielder uses.</summary>
	public const int EQUIPPED = RpgStatsMap.Fixed;
	public const int CATALOG_ITEM = RpgStatsMap.Info;
	public const int CHARACTER_STATS = RpgStatsMap.StatsTier0;
}

/// <summary>Character stat codes the item inspector reads (in prop.CHARACTER_STATS).</summary>
public static class ConstantStats
{
	/// <summary>The multiplier of item mana costs, as in CharacterController's mana cost ([10000][79]).</summary>
	public const int CHARACTER_MANA_COST = RpgStatsMap.itemManaCostModifier;
}
