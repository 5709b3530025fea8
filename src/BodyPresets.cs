/// <summary>Stats of a character's body preset (RpgStatsMap codes, in Characters.BODYPRESETS).</summary>
public static class BodyPresets
{
	/// <summary>The preset's name, the [7][178] that GameGui and CharacterPreset read.</summary>
	public const int PRESETNAME = RpgStatsMap.characterPreset;
}
