/// <summary>
/// Names of the food stat codes (RpgStatsMap) that beliefs set on an item's fixed group.
/// ElementIntensity and IsEdible have no stat of their own in RpgStatsMap; they name the impact
/// power and the eating code.
/// </summary>
public static class Stats
{
	public const int ElementType = RpgStatsMap.element;
	public const int ElementIntensity = RpgStatsMap.impactPower;
	public const int FeedingPoints = RpgStatsMap.feedingPoints;
	public const int IsEdible = RpgStatsMap.Eat;
}
