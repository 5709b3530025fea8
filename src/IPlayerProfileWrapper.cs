/// <summary>
/// Profile access for reading and unlocking achievements, setting int or float stats and updating
/// averaged stats from a session value and length. It also covers resetting everything and a
/// completion check.
/// </summary>
public interface IPlayerProfileWrapper
{
	bool getAchievement(string achievement, out bool answer);

	void unlockAchievement(string achievement);

	void resetStatsAndAchievemets();

	bool setStat(string stat, int value);

	bool setStat(string stat, float value);

	bool updateAverageStat(string stat, float sessionValue, float sessionLength);

	bool checkCompletitionist();
}
