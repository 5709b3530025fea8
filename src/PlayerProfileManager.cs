/*
 * Front end for stats and achievements that forwards each call to an IPlayerProfileWrapper given
 * through init and mirrors stat values in a local Stat cache. Writes go to the wrapper first and
 * touch the cache only when it accepts them, while reads come from the cache alone. With no
 * wrapper set, calls report failure or do nothing. Awake also makes sure the save directory
 * exists.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class PlayerProfileManager : MonoBehaviour {

	//interface to steam api
	private IPlayerProfileWrapper wrapper;
	
	private static PlayerProfileManager _self;
	
	#region Stats
	/// <summary>
	/// Only names already present here can be set or incremented; nothing in this class adds
	/// entries, and reads of a missing name return 0.
	/// </summary>
	public Dictionary<string, Stat> stats = new Dictionary<string, Stat>();
	public class Stat {
		public enum Type {
			Float,
			Int,
		}
		public Stat(Type _type)
		{
			type = _type;
		}
		public Type	type;
		
		private int		_intValue;
		private float	_floatValue;
		
		/// <summary>
		/// For a Float stat the stored float is rounded, e.g. 3.7 gives 4; Mathf.RoundToInt sends a
		/// .5 value to the even neighbour.
		/// </summary>
		public int intValue {
			get {
				switch(type)
				{
				case Type.Int:
					return _intValue;
					
				case Type.Float:
					return Mathf.RoundToInt(_floatValue);
					
				}
				return 0;
			}
			// Each setter writes only its own backing field, while each getter reads the field
			// chosen by type.
			set {
				_intValue = value;
			}
		}
		public float floatValue{
			get{
				switch(type)
				{
				case Type.Int:
					return _intValue;
					
				case Type.Float:
					return _floatValue;
					
				}
				return 0f;
			}
			set {
				_floatValue = value;
			}
		}
	}
	#endregion
	
	#region Property
	public static PlayerProfileManager Self {
		get {
			return _self;
		}
	}
	#endregion
	
	/// <summary>
	/// Until this runs, every method that needs the wrapper returns false or returns early.
	/// </summary>
	public void init(IPlayerProfileWrapper _wrapper)
	{
		wrapper = _wrapper;
		_self = this;
	}
	
	public void registerConsoleCommands(){
		
		EvilConsole.registerCommand("unlockAchievement", (command, param, parArray)=>{
			unlockAchievement(parArray[1]);
		}, "unlockAchievement name", null);
		
		EvilConsole.registerCommand("resetStatsAndAchievements",  (command, param, parArray)=>{
			resetStatsAndAchievemets();
		}, "resetStatsAndAchievements", null);
		
	}
	
	#region Awake
	protected virtual void Awake ()
	{	
		_self = this;
		
		
		if (!Directory.Exists(savefilesPath))
		{
			Directory.CreateDirectory(savefilesPath);
		}
			
	}
	#endregion
	
	public static string savefilesPath{
		get{
			if (Application.isMobilePlatform)
			{
				return Application.persistentDataPath;
			}
			// A relative path, resolved against the process working directory on non-mobile
			// platforms.
			return "SavesDir/";
		}
	}
	
	#region Achievement
	public bool getAchievement(string achievement, out bool answer){
		answer = false;
		if (wrapper == null)
		{
			return false;
		}
		// The wrapper's own result is dropped; true here only means a wrapper exists.
		wrapper.getAchievement (achievement, out answer);
		
		return true;
	}
	
	public void unlockAchievement(string achievement)
	{
		if (wrapper == null)
		{
			return;
		}
		wrapper.unlockAchievement(achievement);
	}
	
	public bool checkCompletitionist ()
	{
		if (wrapper == null)
		{
			return false;
		}
		return wrapper.checkCompletitionist ();
	}
	#endregion
	



	#region Stats
	
	public void resetStatsAndAchievemets(){
		if (wrapper == null)
		{
			return;
		}
		wrapper.resetStatsAndAchievemets ();
	}
	
	public int getStatInt(string stat)
	{
		if (!stats.ContainsKey(stat))
		{
			return 0;
		}
		return stats[stat].intValue;
	}
	
	public float getStatFloat(string stat)
	{
		if (!stats.ContainsKey(stat))
		{
			return 0;
		}
		return stats[stat].floatValue;
	}
	
	
	public bool setStat(string stat, int value)
	{
		if (wrapper == null)
		{
			return false;
		}
		
		if (!stats.ContainsKey(stat))
		{
			return false;
		}
		
		
		
		// The wrapper is asked first so the cache never holds a value the wrapper rejected.
		if (wrapper.setStat(stat, value))
		{
			stats[stat].intValue = value;
					
			return true;
		}
		
		
		return false;
	}
	
	public bool setStat(string stat, float value)
	{
		if (wrapper == null)
		{
			return false;
		}
		
		if (!stats.ContainsKey(stat))
		{
			return false;
		}
		
		
		if (wrapper.setStat(stat, value))
		{
		
			stats[stat].floatValue = value;
	
			return true;
		}
		return false;

	}
	
	private bool updateAverageStat (string stat, float sessionValue, float sessionLength)
	{
		if (wrapper == null)
		{
			return false;
		}
		
		if (wrapper == null)
		{
			return false;
		}
		
		if (!stats.ContainsKey(stat))
		{
			return false;
		}
		if (wrapper.updateAverageStat(stat, sessionValue, sessionLength))
		{
			
			stats[stat].floatValue = getStatFloat(stat);

			return true;
		}
		return false;
	}
	
	#region Increment
	
	public bool incrementStat (string stat, int delta = 1)
	{
		
		if (wrapper == null)
		{
			return false;
		}
		
		if (!stats.ContainsKey(stat))
		{
			return false;
		}
		
		// E.g. a cached 4 with delta 1 asks the wrapper to store 5, and the cache moves to 5 only
		// if that succeeds.
		if (wrapper.setStat(stat, stats[stat].intValue + delta))
		{

			stats[stat].intValue += delta;
			
			return true;
		}
		
		return false;
	}

	public bool incrementStat (string stat, float delta)
	{
		if (wrapper == null)
		{
			return false;
		}

		
		if (!stats.ContainsKey(stat))
		{
			return false;
		}
		
		if (wrapper.setStat(stat, stats[stat].floatValue + delta))
		{

			stats[stat].floatValue += delta;
			
			return true;
		}
		
		return false;
	}
	#endregion

	#endregion
}
