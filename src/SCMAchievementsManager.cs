/*
 * Sets up the achievement backend and the stats tracked for the player profile, then offers hooks
 * that update them. Awake picks a wrapper component by build platform, passes it to
 * PlayerProfileManager.Self.init, marks the application ready to start and registers integer
 * stats. Later calls such as registerArenaMatch and refreshAllAchievementsStatsValues work through
 * the inherited incrementStat, getAchievement and unlockAchievement.
 */
using UnityEngine;
using System;

public class SCMAchievementsManager : PlayerProfileManager
{
    /// <summary>
    /// Set by init on the first Update, so init runs once.
    /// </summary>
    bool _init;
    private static SCMAchievementsManager _self;
    /// <summary>
    /// Achievement identifiers. refreshAllAchievementsStatsValues uses one of them,
    /// Completitionist, by the same string.
    /// </summary>
    private string[] allAchievements = new string[]
    {
        "4WorldWonders",
        "AllLicenses",
        "Completitionist",
        "Die10Times",
        "EatCosoBoi",
        "EatBad25",
        "EatGood100",
        "ExperienceLevel10",
        "ExperienceLevel50",
        "ExperienceLevel100",
        "FinishGame",
        "FromGrave",
        "GetLegendary",
        "GetAllPurple",
        "HorseDoors",
        "Museum5",
        "Museum15",
        "Museum30",
        "Museum50",
        "Museum80",
        "Museum105",
        "Over9000",
        "Play10Arena",
        "PlayWithFriend",
        "RebuildVillage1",
        "RebuildVillage5",
        "RebuildVillage10",
        "SpendMoney",
        "TvStatues1",
        "TvStatues10",
        "TvStatues20",
        "Tree1",
        "Tree2",
        "Tree3",
        "Tree4",
        "Tree5",
        "Tree6",
        "Tree7",
        "UnlockChar1",
        "UnlockChars7",
        "UnlockChars14",
        "WinAlberoSaggio",
        "WinGiantIcecream",
        "WinMechaCat",
        "WinFratelliVerdura",
        "WinAbomination",
        "WinBarcaSushi",
        "WinSkeletonKing",
        "WinLavaLord",
        "WinNinjaPirateBoss",
        "WinKeikoTransformed",
        "WinDetenutoBoss",
        "WinDawNaso",
        "WinLudoThorn",
        "WinPoisonMole",
        "WinFireMole",
        "WinHillsMole",
    };

    public static SCMAchievementsManager _Self
    {
        get { return _self; }
    }

    #region Init
    protected override void Awake()
    {
        // From here on, _Self returns this instance, including during base.Awake.
        _self = this;
        base.Awake();
        IPlayerProfileWrapper achievementsWrapper;
        // Only a STEAM build with achievements enabled gets SteamWrapper. Every other platform,
        // and any build with achievements off, gets AchievementTestWrapper, so init always
        // receives a wrapper.
        if(GameOptions.Self.achievementsEnabled)
        {
            switch (GameOptions.Self.getBuildPlatform())
            {
                case GameOptions.BuildPlatform.PC:
                    achievementsWrapper = gameObject.AddComponent<AchievementTestWrapper>();
                    break;
                case GameOptions.BuildPlatform.STEAM:
                    achievementsWrapper = gameObject.AddComponent<SteamWrapper>();
                    break;
                case GameOptions.BuildPlatform.SWITCH:
                    achievementsWrapper = gameObject.AddComponent<AchievementTestWrapper>();
                    break;
                default:
                    achievementsWrapper = gameObject.AddComponent<AchievementTestWrapper>();
                    break;
            }

        }
        else
        {
            Debug.Log("ACHIEVEMENTS NOT ENABLED");
            achievementsWrapper = gameObject.AddComponent<AchievementTestWrapper>();
        }

        // init and the ready flag both come before the stats below are added.
        PlayerProfileManager.Self.init(achievementsWrapper);
        DaldaDexManager.Self.readyToStartGameApplication = true;

        // These names are the keys the stat calls use. For example, registerArenaMatch raises
        // arenaCount by 1.
        stats.Add("arenaCount", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
        stats.Add("experienceLevel", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
        stats.Add("tvStatuesUnlocks", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
        stats.Add("worldItemsVisited", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
        stats.Add("museumUnlocks", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
        stats.Add("charUnlocks", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
        stats.Add("eatBadStuff", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
        stats.Add("eatGoodStuff", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
        stats.Add("horseDoorUnlocks", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
        stats.Add("salamiSpent", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
        stats.Add("villageRebuilt", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
        stats.Add("dungeonLicenses", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
        stats.Add("deathCounter", new PlayerProfileManager.Stat(PlayerProfileManager.Stat.Type.Int));
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
        // Once the first frame has passed, this check is all Update does.
        if (!_init)
            init();
    }

    #region Init
    void init()
    {
        _init = true;
    }
    #endregion

    #region StatsListener
    //only for arena
    public void registerArenaMatch()
    {
        incrementStat("arenaCount", 1);
    }
    #endregion

    #region Achievements Unlock Listener
    public void refreshAllAchievementsStatsValues()
    {
        // Only Completitionist is rechecked here. getAchievement reports whether the entry was
        // found and whether it is unlocked. The unlock happens only when the entry is found, still
        // locked, and checkCompletitionist returns true.
        bool unlocked;
        if (getAchievement("Completitionist", out unlocked))
        {
            if (!unlocked && checkCompletitionist())
            {
                unlockAchievement("Completitionist");
            }
        }
    }
    #endregion
}
