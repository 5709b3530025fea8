/*
 * Backs the profile interface with Steamworks achievements, stats and their upload. Awake adds a
 * SteamManager, then init checks that Steam started, opens an auth session with the user's own
 * ticket, verifies the app license and registers result callbacks; a failed check shows an exit
 * dialog and stops setup. Update keeps requesting current stats until a request is accepted and
 * retries StoreStats while a write is pending. Stat setters refuse until that request has gone out
 * and then mark a store as pending, and readStats copies received or reverted values into
 * PlayerProfileManager's cache.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;

public class SteamWrapper : MonoBehaviour, IPlayerProfileWrapper {
	
	protected static SteamWrapper _self;
	
	/// <summary>
	/// Callback objects are kept in fields so the registrations stay referenced while this
	/// component lives.
	/// </summary>
	protected Callback<UserStatsReceived_t> userStatsReceived;
	protected Callback<UserStatsStored_t> userStatsStored;
	protected Callback<UserAchievementStored_t> userAchievementStored;
	
	private CGameID gameID;
	
	protected Callback<GameOverlayActivated_t> gameOverlayActivated;

	/// <summary>
	/// ticket is a 1024-byte buffer the auth ticket is written into; pcbTicket receives how many
	/// bytes were used.
	/// </summary>
	byte[] ticket;
	uint pcbTicket;
	HAuthTicket hAuthTicket;
	
	/// <summary>
	/// _getStats turns true once RequestCurrentStats has accepted a request, not when data arrives;
	/// _storeStats is true while a StoreStats call is still owed.
	/// </summary>
	private bool _getStats;
	private bool _storeStats;
	
	/// <summary>
	/// Maps the game's achievement keys to Steam API names; most are identical, but some differ,
	/// e.g. Play10Arena maps to ARENA1.
	/// </summary>
	private Dictionary<string, string>	SteamAchievementsMap;
	
	public static SteamWrapper Self {
		get {
			return _self;
		}
	}

	
	/// <summary>
	/// Dictionary.Add throws on a repeated key, so each game key may appear only once in this
	/// table.
	/// </summary>
	public SteamWrapper()
	{
		Dictionary<string, string>	m_map = new Dictionary<string, string>();
		
		m_map.Add("4WorldWonders"			, "WorldItems");

		m_map.Add("AllLicenses"				, "AllLicenses"	);
		m_map.Add("Completitionist"			, "Completitionist"	);
		m_map.Add("Die10Times"				, "Die10Times"	);

		m_map.Add("EatCosoBoi"				, "RETROGAMEDIET");
		m_map.Add("EatBad25"				, "EatBad25"	);
		m_map.Add("EatGood100"				, "EatGood100"	);
		
		m_map.Add("ExperienceLevel10"		, "Level10"		);
		m_map.Add("ExperienceLevel50"		, "Level50"		);
		m_map.Add("ExperienceLevel100"		, "Level100"	);
		
		m_map.Add("FinishGame"				, "FinishGame"	);
		m_map.Add("FromGrave"				, "FromGrave"	);
		m_map.Add("GetLegendary"			, "GetLegendary");
		m_map.Add("GetAllPurple"			, "GetAllPurple");
		m_map.Add("HorseDoors"				, "HorseDoors"	);

		m_map.Add("Museum5"					, "Museum5"		);
		m_map.Add("Museum15"				, "Museum15"	);
		m_map.Add("Museum30"				, "Museum30"	);
		m_map.Add("Museum50"				, "Museum50"	);
		m_map.Add("Museum80"				, "Museum80"	);
		m_map.Add("Museum105"				, "Museum105"	);
		
		m_map.Add("Over9000"				, "Over9000"	);
		m_map.Add("Play10Arena"				, "ARENA1"		);
		m_map.Add("PlayWithFriend"			, "PlayWithFriend");
		
		m_map.Add("RebuildVillage1"			, "VillageOne"	);
		m_map.Add("RebuildVillage5"			, "VillageMid"	);
		m_map.Add("RebuildVillage10"		, "VillageAll"	);
		
		m_map.Add("SpendMoney"				, "SpendMoney"	);
		
		m_map.Add("TvStatues1"				, "TvStatues1"	);
		m_map.Add("TvStatues10"				, "TvStatues10"	);
		m_map.Add("TvStatues20"				, "TvStatues20"	);

		m_map.Add("Tree1"					, "Tree1"	);
		m_map.Add("Tree2"					, "Tree2"	);
		m_map.Add("Tree3"					, "Tree3"	);
		m_map.Add("Tree4"					, "Tree4"	);
		m_map.Add("Tree5"					, "Tree5"	);
		m_map.Add("Tree6"					, "Tree6"	);
		m_map.Add("Tree7"					, "Tree7"	);

		m_map.Add("UnlockChar1"				, "UnlockChar1"		);
		m_map.Add("UnlockChars7"			, "UnlockCharsMid"	);
		m_map.Add("UnlockChars14"			, "UnlockCharsAll"	);
		
		m_map.Add("WinAlberoSaggio"			, "WinAlberoSaggio"	);
		m_map.Add("WinGiantIcecream"		, "WinGiantIcecream");
		m_map.Add("WinMechaCat"				, "WinMechaCat"	);
		m_map.Add("WinFratelliVerdura"		, "WinFratelliVerdura");
		m_map.Add("WinAbomination"			, "WinAbomination"	);
		m_map.Add("WinBarcaSushi"			, "WinBarcaSushi"	);
		m_map.Add("WinSkeletonKing"			, "WinSkeletonKing"	);
		m_map.Add("WinLavaLord"				, "WinLavaLord"	);
		m_map.Add("WinNinjaPirateBoss"		, "WinNinjaPirateBoss"	);
		m_map.Add("WinKeikoTransformed"		, "WinKeikoTransformed"	);
		m_map.Add("WinDetenutoBoss"			, "WinDetenutoBoss"	);
		m_map.Add("WinDawNaso"				, "WinDawNaso"	);
		m_map.Add("WinLudoThorn"			, "WinLudoThorn"	);
		m_map.Add("WinPoisonMole"			, "WinPoisonMole"	);
		m_map.Add("WinFireMole"				, "WinFireMole"	);
		m_map.Add("WinHillsMole"			, "WinHillsMole"	);
		
		SteamAchievementsMap = m_map;
	}
	
	
	private void Awake ()
	{
		// AddComponent runs the new component's Awake at once on an active object, so setup done
		// there comes before the Initialized check in init.
		this.gameObject.AddComponent<SteamManager>();
		
		_self = this;
		
		init();
	}
	
	
	private void init()
	{
		// On failure the dialog's EXIT button quits; the early return leaves callbacks
		// unregistered and the readiness flag unset.
		if (!SteamManager.Initialized) {
			AlertBoxGui.create( (GameObject sender)=>{
				Application.Quit();
			}
			  ,null,"AlertBoxGui", null, "EXIT", "Steam Initalization Failed", false);
			return;
		}
		
		 AppId_t AppID = SteamUtils.GetAppID();

		gameID = new CGameID(AppID);

		ticket = new byte[1024];
		// Fills ticket and writes its length to pcbTicket; HAuthTicket.Invalid or a zero length
		// means no ticket was issued.
		hAuthTicket = SteamUser.GetAuthSessionTicket (ticket, 1024, out pcbTicket);
		
		if(hAuthTicket!= HAuthTicket.Invalid && pcbTicket != 0)
		{

			// Starts an auth session for the local user's own Steam ID with the ticket just
			// issued; its result is not checked here.
			SteamUser.BeginAuthSession( ticket, (int)pcbTicket, SteamUser.GetSteamID());
		}
		
		// Any result but HasLicense, NoAuth included, leads to the same exit dialog.
		if (SteamUser.UserHasLicenseForApp(SteamUser.GetSteamID(), AppID) != EUserHasLicenseForAppResult.k_EUserHasLicenseResultHasLicense)
		 
		{
			
			AlertBoxGui.create( (GameObject sender)=>{
				Application.Quit();
			}
			  ,null,"AlertBoxGui", null, "EXIT", "Steam Application Error 0x12", false);
			return;
		}
		
		
		// Registered only after both checks pass; without them, received stats never reach the
		// profile cache through OnUserStatsReceived.
		this.userStatsReceived = Callback<UserStatsReceived_t>.Create( 	new Callback<UserStatsReceived_t>.DispatchDelegate(OnUserStatsReceived) );
		this.userStatsStored = Callback<UserStatsStored_t>.Create( 		new Callback<UserStatsStored_t>.DispatchDelegate(OnUserStatsStored) );
		this.userAchievementStored = Callback<UserAchievementStored_t>.Create( new Callback<UserAchievementStored_t>.DispatchDelegate(OnAchievementStored) );
		this.gameOverlayActivated = Callback<GameOverlayActivated_t>.Create(new Callback<GameOverlayActivated_t>.DispatchDelegate(OnGameOverlayActivated));

		// Reached only on the success path, so this flag stays false whenever setup returned
		// early.
		DaldaDexManager.Self.readyToStartGameApplication = true;
	}
	

	private void Update()
	{
		// Retried every frame while Steam runs until the call returns true; the data itself
		// arrives later through OnUserStatsReceived.
		if(SteamManager.Initialized && !_getStats)
			_getStats = SteamUserStats.RequestCurrentStats();
		
		
		
		if(_storeStats == true)
		{

			bool isItOk = SteamUserStats.StoreStats();
			// The pending flag clears only when StoreStats succeeds, e.g. a false return keeps it
			// set and the upload is retried next frame.
			_storeStats = !isItOk;
		}
	}
	
	#region Achievements
	public bool getAchievement(string achievement, out bool answer){
		answer = false;
		if (!SteamManager.Initialized)
			return false;
		
		return SteamUserStats.GetAchievement (achievement, out answer);
	}
	
	public void unlockAchievement(string achievement)
	{
		if (!SteamManager.Initialized)
			return;

		
		Debug.Log("!!!STEAMWRAPPER!!! unlock achievement "+achievement);
		// SetAchievement changes local state only, and Update does the upload via _storeStats. A
		// key missing from the map throws KeyNotFoundException.
		SteamUserStats.SetAchievement( SteamAchievementsMap[achievement] );
		
		_storeStats = true;
	}
	
	public void resetStatsAndAchievemets(){

		if (!SteamManager.Initialized)
			return;

		// Passing true resets achievements as well as stats; readStats then copies the reset
		// values into the profile cache, which requires PlayerProfileManager.Self to be set.
		SteamUserStats.ResetAllStats(true);
		_storeStats = true;
		
		readStats();
	}
	
	public bool checkCompletitionist ()
	{
		bool	m_hasAchieve = false;
		// Iterates Steam-side names, skips the Completitionist entry and stops at the first name
		// that cannot be read or is still locked. It returns true only when every other entry is
		// unlocked.
		foreach (KeyValuePair<string, string> m_pair in SteamAchievementsMap)
		{
			if (m_pair.Key == "Completitionist")
			{
				continue;
			}
			
			m_hasAchieve = false;
			if (!getAchievement(m_pair.Value, out m_hasAchieve))
			{
				return false;
			}
			
			
			if (!m_hasAchieve)
			{
				return false;
			}
			
		}
		return true;
	}
	#endregion
	
	#region Stats
	public bool setStat(string stat, int value)
	{
		
		if (!SteamManager.Initialized)
			return false;
		
		
		// Rejects writes until the current-stats request has been accepted, logging the stat name.
		if (!_getStats)
		{
			
			Debug.LogError("WAITING STEAM STATS: cant set stat '"+stat+"'");
			return false;
		}
		
		if(SteamUserStats.SetStat(stat, value))
		{
			
			
			_storeStats = true;
			
			
			return true;
		}
		
		return false;
	}
	
	public bool setStat(string stat, float value)
	{
		
		if (!SteamManager.Initialized)
			return false;
		
		if (!_getStats)
		{
			
			Debug.LogError("WAITING STEAM STATS: cant set stat '"+stat+"'");
			return false;
		}
		
		if(SteamUserStats.SetStat(stat, value))
		{
		
				
			_storeStats = true;
			
			
			return true;
		}

		return false;
	}
	
	public bool updateAverageStat (string stat, float sessionValue, float sessionLength)
	{
		if (!SteamManager.Initialized)
			return false;
		
		if (!_getStats)
		{
			
			Debug.LogError("WAITING STEAM STATS: cant set stat '"+stat+"'");
			return false;
		}
		
		// Steam folds sessionValue over sessionLength into its average-rate stat; as with the
		// plain setters, a store is then marked pending.
		if (SteamUserStats.UpdateAvgRateStat(stat, sessionValue, sessionLength))
		{
		
			_storeStats = true;
			
			return true;
		}
		
		return false;
	}
	
	
	#endregion

	#region Callbacks
	private void readStats()
	{
		// Walks the cache's keys, not Steam's, so only stats registered in PlayerProfileManager
		// are read; a stat that Steam cannot return is logged and keeps its old value.
		foreach(string key in PlayerProfileManager.Self.stats.Keys)
		{

			PlayerProfileManager.Stat	m_stat = PlayerProfileManager.Self.stats[key];
			
			switch(m_stat.type)
			{
			case PlayerProfileManager.Stat.Type.Float:
				float	m_floatValue = 0;
				if (SteamUserStats.GetStat(key, out m_floatValue))
				{
					
					m_stat.floatValue = m_floatValue;
				}
				else
				{
					Debug.LogError("SteamWrapper: cant get stat: "+key);
				}
				
				break;
				
			case PlayerProfileManager.Stat.Type.Int:
				
				int	m_intValue = 0;
				if (SteamUserStats.GetStat(key, out m_intValue))
				{
					m_stat.intValue = m_intValue;

				}
				else
				{
					Debug.LogError("SteamWrapper: cant get stat: "+key);
				}
				break;
			}

		}
	}
	
	private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
	{
		if (pCallback.m_bActive != 0)
		{
			Debug.Log("Steam Overlay has been activated");
		}
		else
		{
			Debug.Log("Steam Overlay has been closed");
		}
	}
	
	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!SteamManager.Initialized)
			return;
		
		// Results for other app IDs are ignored.
		if ((ulong)gameID == pCallback.m_nGameID)
		{
			if (pCallback.m_eResult == EResult.k_EResultOK)
			{

				readStats();
			}
			else
			{
				Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}
	}
	
	private void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		if ((ulong)gameID == pCallback.m_nGameID)
		{
			if (pCallback.m_eResult == EResult.k_EResultOK)
			{
			}
			
			else if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
			{
				Debug.Log("StoreStats - some failed to validate");
				// One or more stats we set broke a constraint. They've been reverted,
				// and we should re-iterate the values now to keep in sync.
	
				// Fake up a callback here so that we re-load the values.
				UserStatsReceived_t callback = new UserStatsReceived_t();
				// Marked OK with this game's ID so the handler's checks let it through to
				// readStats.
				callback.m_eResult = EResult.k_EResultOK;
				callback.m_nGameID = (ulong)gameID;
				OnUserStatsReceived(callback);
			}
			else
			{
				Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
			}
		}
	}
	
	private void OnAchievementStored(UserAchievementStored_t pCallback)
	{
		if ((ulong)gameID == pCallback.m_nGameID)
		{
			// A zero maximum progress marks a full unlock; otherwise this reports progress toward
			// one.
			if (pCallback.m_nMaxProgress == 0)
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			}
			else
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}
	
	#endregion
}
