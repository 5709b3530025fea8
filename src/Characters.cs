/// <summary>Stat groups of a character (RpgStatsMap codes).</summary>
public static class Characters
{
	/// <summary>The fixed group, which holds the body preset's name (BodyPresets).</summary>
	public const int BODYPRESETS = RpgStatsMap.Fixed;
}
