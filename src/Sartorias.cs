/// <summary>
/// Names of the stat codes (RpgStatsMap) that the loot system reads and writes on items and
/// characters. Target: the item's level stats (group GameUnit.StatGroupIndicesEnum.level) and the
/// player's tier-0 stats; Item: the item's info stats (group objectStats) and the action stats it
/// gives its wielder.
/// </summary>
public static class Sartorias
{
	public static class Target
	{
		/// <summary>The price, the [7][115] that shops charge.</summary>
		public const int cost = RpgStatsMap.shopPrice;
		public const int experienceGainModifier = RpgStatsMap.experienceGainModifier;
		/// <summary>"SAME" or "OPPOSITE", the item action's hit tags.</summary>
		public const int hitActionTag = RpgStatsMap.actionHitTags;
		/// <summary>
		/// The two lifetime stats of an NPC a player spawns: the [7][53] set to 3 for every summoned
		/// NPC (its "lifespan"), and the aggro stat read beside it.
		/// </summary>
		public const int lifetimeBF = RpgStatsMap.aggroResetTime;
		public const int lifetime = RpgStatsMap.aggroTargetHeat;
		/// <summary>The drop preset the unit drops (the [7][56] cleared before a kamikaze death).</summary>
		public const int lootHash = RpgStatsMap.dropLootCategory;
		/// <summary>The tier, the [7][143] that GameUnit.tier reads.</summary>
		public const int lootTier = RpgStatsMap.Tier;
		/// <summary>In tier-0 stats; LootSystem.totalResourceDropModifier averages it.</summary>
		public const int lootingEffectivness = RpgStatsMap.resourceDrop;
		/// <summary>The perks the item applies when equipped, to which affixes are added.</summary>
		public const int perkList = RpgStatsMap.PerksToApply;
		/// <summary>"name#count" of the item's set.</summary>
		public const int setName = RpgStatsMap.itemSet;
	}

	public static class Item
	{
		public const int attackCooldown = RpgStatsMap.actionCooldown;
		public const int attackImpactMagnitude = RpgStatsMap.actionStun;
		public const int attackPower = RpgStatsMap.actionDamage;
		/// <summary>The action's name; "Action_" + it is its catalog key.</summary>
		public const int attackType = RpgStatsMap.action;
		/// <summary>The item's own skill name, shown instead of the action's when set.</summary>
		public const int attackTypeDesc = RpgStatsMap.actionSpecificName;
		public const int elementType = RpgStatsMap.element;
		public const int manaCost = RpgStatsMap.manaCost;
		/// <summary>The catalog key of the item's name, the [2][19] read for names and icons.</summary>
		public const int name = RpgStatsMap.Name;
		/// <summary>The "key#value" list of the stats the item's (or an affix perk's) perks give, shown in its tooltip.</summary>
		public const int perkList = RpgStatsMap.perks;
		/// <summary>The equipment slot, the [2][182].</summary>
		public const int slot = RpgStatsMap.Slot;
		/// <summary>The item's inherent perks, listed by name in its tooltip.</summary>
		public const int specials = RpgStatsMap.Perks;
	}
}
