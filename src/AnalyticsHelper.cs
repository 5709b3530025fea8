/// <summary>
/// Static reporting hooks for level-ups and arena and challenge outcomes; each method returns at
/// once.
/// </summary>
public static class AnalyticsHelper
{
	public static void LevelUp(int level, int elapsedTime)
	{
		return;
	}

    public static void ArenaComplete(string outcome)
    {
    	return;
    }

    public static void ChallengeComplete(string outcome)
    {
    	return;
    }
}
