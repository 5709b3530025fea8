/*
 * No-op profile backend that implements IPlayerProfileWrapper without side effects: stat writes
 * report success, achievements read as locked, and unlock or reset calls do nothing.
 */
using UnityEngine;

public class AchievementTestWrapper : MonoBehaviour, IPlayerProfileWrapper {
	
	protected static AchievementTestWrapper _self;
	
	public static AchievementTestWrapper Self {
		get {
			return _self;
		}
	}

	void Awake ()
	{
		_self = this;
	}

	/// <summary>
	/// Returns true, meaning the query succeeded, while answer stays false, so callers see every
	/// achievement as locked.
	/// </summary>
	public bool getAchievement(string achievement, out bool answer){
		answer = false;
		return true;
	}

	public void unlockAchievement(string name)
	{
	}

	public void resetStatsAndAchievemets()
	{

	}
	
	#region Stats

	
	public bool setStat(string stat, int value)
	{
		return true;
	}
	
	public bool setStat(string stat, float value)
	{
		return true;
	}
	
	public bool updateAverageStat (string stat, float sessionValue, float sessionLength)
	{
		return true;
	}
	

	
	#endregion
	
	
	#region Achievements
	
	public bool checkCompletitionist ()
	{
		return false;
	}
	#endregion
	

}
