/// <summary>
/// The rarities of GameUnit.magicLevel that are named: 0 to 4 are grey, green, blue, purple and
/// orange (LootSystem.getRarityColorName).
/// </summary>
public enum GameRarity
{
	Pure = 3,
	Legendary = 4
}
