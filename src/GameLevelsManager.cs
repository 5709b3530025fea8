/*
 * Builds a static catalogue of playable level groups and the configuration of each one.
 * initializeGameLevels first gets a table of setup delegates keyed by group name from
 * getLevelSetupGenerators, then registers each group in turn. For each group, registerLevelGroup
 * records the group's definition, files it under its type, appends one fresh LevelConfData to the
 * group's list and at once calls that group's delegate with depth 0. Each delegate looks its entry
 * back up through getLevelConfiguration and fills in the scene, lighting preset, tags and music,
 * plus room-generation fields for generated dungeons. The three static dictionaries are the shared
 * state: this single pass fills them, and getLevelConfiguration reads them afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameLevelsManager
{
  /// <summary>
  /// Maps a group name to its LevelGroup definition. It is filled with Add, so a group name may
  /// appear only once; registering it again throws ArgumentException before any other dictionary is
  /// touched.
  /// </summary>
  public static Dictionary<string, LevelGroup> levelGroupDefinitions = new Dictionary<string, LevelGroup>();
  /// <summary>
  /// Maps a group name to its list of LevelConfData, indexed by the depth passed to
  /// getLevelConfiguration. registerLevelGroup appends exactly one entry per call, so after
  /// initializeGameLevels each list holds a single entry at index 0.
  /// </summary>
  public static Dictionary<string, List<LevelConfData>> levelGroups = new Dictionary<string, List<LevelConfData>>();
  /// <summary>
  /// Maps a type name to the group names of that type, in registration order. After
  /// initializeGameLevels, "Challenge" holds 1 name, "Arena" holds 9 and "Story" holds 50.
  /// </summary>
  public static Dictionary<string, List<string>> levelGroupsByType = new Dictionary<string, List<string>>();

  /// <summary>
  /// Plain description of one level group, built inside registerLevelGroup from its arguments. The
  /// two requirement arrays come from comma-separated strings split with empty entries removed.
  /// </summary>
  public class LevelGroup
  {
    /// <summary>
    /// Key into levelGroupsByType; it is also passed to the LevelConfData constructor.
    /// </summary>
    public string type;
    /// <summary>
    /// Key into levelGroupDefinitions and levelGroups, and the key under which the setup delegate
    /// is looked up.
    /// </summary>
    public string group;
    /// <summary>
    /// Stored as given. registerLevelGroup creates one LevelConfData and runs the setup delegate
    /// once, at depth 0, whatever this value is.
    /// </summary>
    public int numberOfLevels;
    /// <summary>
    /// Because of RemoveEmptyEntries, an empty source string gives an empty array rather than one
    /// holding an empty string. For example, "a,,b" gives ["a","b"].
    /// </summary>
    public string[] unlockLevelsRequirement;
    /// <summary>
    /// Filled the same way as unlockLevelsRequirement. In initializeGameLevels this is the only
    /// requirement column given non-empty values.
    /// </summary>
    public string[] unlockBoolsRequirement;
    /// <summary>
    /// Set to -1 for every Challenge and Story group and to 1 for every Arena group registered in
    /// initializeGameLevels.
    /// </summary>
    public int tier;
  }
  /// <summary>
  /// Shape of every setup delegate: it takes the group key and a depth and returns nothing. Each
  /// delegate in getLevelSetupGenerators fetches the matching entry through getLevelConfiguration
  /// and assigns its fields, so its whole effect lies in those assignments.
  /// </summary>
  public delegate void LevelSetup(string group, int depth);

  /// <summary>
  /// Returns the stored entry by direct double indexing, with no checks of its own. An unknown
  /// group throws KeyNotFoundException, and a level outside 0 to Count-1 throws
  /// ArgumentOutOfRangeException. With the registrations here, only level 0 exists for each group.
  /// </summary>
  public static LevelConfData getLevelConfiguration(string group, int level)
  {
    return levelGroups[group][level];
  }

  /// <summary>
  /// Registers one group: builds its LevelGroup, records it in all three dictionaries, appends a
  /// new LevelConfData and then runs the group's setup delegate at depth 0 to fill that entry. The
  /// delegate must exist under the same group key in levelGenerators. Otherwise the final lookup
  /// throws KeyNotFoundException after the dictionaries have already been updated.
  /// </summary>
  public static void registerLevelGroup(Dictionary<string, LevelSetup> levelGenerators, string type, string group, int numberOfLevels, string _unlockLevelsRequirement, string _unlockBoolsRequirement, int _tier)
  {
    // Splitting happens here, before any dictionary changes. A null requirement string would throw
    // NullReferenceException at this point, which is why initializeGameLevels passes string.Empty
    // when there is no requirement. For example, "cryptTravel" becomes a one-element array.
    LevelGroup n = new LevelGroup()
    {
      type = type,
      group = group,
      numberOfLevels = numberOfLevels,
      unlockLevelsRequirement = _unlockLevelsRequirement.Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries),
      unlockBoolsRequirement = _unlockBoolsRequirement.Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries),
      tier = _tier,
    };
    // Uses Add rather than indexer assignment, so registering the same group twice throws here and
    // the repeated call changes nothing.
    levelGroupDefinitions.Add(n.group, n);
    // Creates the per-group list when it is absent, so the append below always has a target.
    if (!levelGroups.ContainsKey(n.group))
    {
      levelGroups[n.group] = new List<LevelConfData>();
    }
    // Type lists are created on demand: the first group of each type creates its list and later
    // groups append to it, which keeps registration order within a type.
    if (!levelGroupsByType.ContainsKey(n.type))
    {
      levelGroupsByType[n.type] = new List<string>();
    }
    levelGroupsByType[n.type].Add(n.group);
    // The entry is built from the group's type, name and tier and appended before the delegate
    // runs. The delegate reads it back by index, so calling the delegate before this append would
    // make getLevelConfiguration(group, 0) throw ArgumentOutOfRangeException.
    LevelConfData l = new LevelConfData(n.type, n.group, n.tier);
    levelGroups[n.group].Add(l);
    // Depth 0 matches the index of the entry just appended, because each group's list holds only
    // that entry when its delegate runs.
    levelGenerators[n.group](n.group, 0);
  }

  /// <summary>
  /// Fills the whole catalogue in one pass, in the order written, which fixes the order of names in
  /// levelGroupsByType. This method does not clear the static dictionaries, so calling it again
  /// without clearing them throws ArgumentException on the first group, S_Hub_basement, when it is
  /// re-added to levelGroupDefinitions.
  /// </summary>
  public static void initializeGameLevels()
  {
    // The generator table is rebuilt on every call and used only during this registration pass.
    // Each name registered below has a delegate under the same key in it.
    Dictionary<string, LevelSetup> setups = getLevelSetupGenerators();
    // The single Challenge group. Its empty requirement strings give empty arrays, and its tier of
    // -1 is shared with every Story group.
    registerLevelGroup(setups, "Challenge", "S_Hub_basement", 1, string.Empty, string.Empty, -1);
    // Nine Arena groups, all tier 1 and none with requirements, appended to
    // levelGroupsByType["Arena"] in this order.
    registerLevelGroup(setups, "Arena", "AR_Hills", 1, string.Empty, string.Empty, 1);
    registerLevelGroup(setups, "Arena", "AR_Volcano", 1, string.Empty, string.Empty, 1);
    registerLevelGroup(setups, "Arena", "AR_WPD", 1, string.Empty, string.Empty, 1);
    registerLevelGroup(setups, "Arena", "AR_instaGib", 1, string.Empty, string.Empty, 1);
    registerLevelGroup(setups, "Arena", "AR_superitem", 1, string.Empty, string.Empty, 1);
    registerLevelGroup(setups, "Arena", "AR_swordsAndShields", 1, string.Empty, string.Empty, 1);
    registerLevelGroup(setups, "Arena", "AR_lavaPool", 1, string.Empty, string.Empty, 1);
    registerLevelGroup(setups, "Arena", "AR_Duel", 1, string.Empty, string.Empty, 1);
    registerLevelGroup(setups, "Arena", "AR_bouncyMoon", 1, string.Empty, string.Empty, 1);
    // Story groups, all tier -1 and none with level requirements. Only the bool requirement column
    // is used, each time with a single name that the comma split turns into a one-element array.
    registerLevelGroup(setups, "Story", "St_IntroCrater", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_WpdJail", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_Academy", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_Museum", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_AcademyCave", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_CryptPassage", 1, string.Empty, string.Empty, -1);
    // "cryptTravel" becomes unlockBoolsRequirement = ["cryptTravel"]. St_AcademyCryptLower carries
    // the same name.
    registerLevelGroup(setups, "Story", "St_AcademyCrypt", 1, string.Empty, "cryptTravel", -1);
    registerLevelGroup(setups, "Story", "St_AcademyCryptWest", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_AcademyCryptEast", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_AcademyCryptLower", 1, string.Empty, "cryptTravel", -1);
    registerLevelGroup(setups, "Story", "St_AcademyDeepCrypt", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_HillsOverworld", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_HillsOverworldLake", 1, string.Empty, "hillsTravel", -1);
    registerLevelGroup(setups, "Story", "St_HillsOverworldLava", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_HillsSmallburg", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_DeadlyDungeon", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_VolcanoOverworld", 1, string.Empty, "volcanoTravel", -1);
    registerLevelGroup(setups, "Story", "St_VolcanoOverworldVillage", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_VolcanoOverworldCaves", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_VolcanoRandomPassage1", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_VolcanoRandomPassage2", 1, string.Empty, string.Empty, -1);
    // Both mountain groups share the "mountainTravel" requirement.
    registerLevelGroup(setups, "Story", "St_MountainOverworld", 1, string.Empty, "mountainTravel", -1);
    registerLevelGroup(setups, "Story", "St_MountainOverworldVillage", 1, string.Empty, "mountainTravel", -1);
    registerLevelGroup(setups, "Story", "St_LavaBakeryDungeon", 1, string.Empty, "lavaBakeryTravel", -1);
    registerLevelGroup(setups, "Story", "St_LavaBakeryDungeonShop", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_MonasteryDungeon", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_MonasteryBossRoom", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_HillsDungeon1", 1, string.Empty, "hillsDungeonTravel", -1);
    registerLevelGroup(setups, "Story", "St_HillsDungeon2", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_HillsDungeon3", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_HillsDungeonBossRoom", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_ComicsCollectorCave", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_OceanMaze", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_MoonDungeon", 1, string.Empty, "moonTravel", -1);
    registerLevelGroup(setups, "Story", "St_CakeVilla", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_Epilogue", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_EpilogueCrater", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_RealWorldDungeon", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_WpdOffices", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_Elevatorwait", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_HillsCave", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_VolcanoCave", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_FrozenCave", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_OceanCave", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_WpdDungeon", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_InternetDaw", 1, string.Empty, string.Empty, -1);
    registerLevelGroup(setups, "Story", "St_InternetLudo", 1, string.Empty, string.Empty, -1);
    // Both random-dungeon groups carry their own bool requirement; St_TestRandomDungeon after them
    // has none.
    registerLevelGroup(setups, "Story", "St_VolcanoRandomDungeon", 1, string.Empty, "volcanoDungeonTravel", -1);
    registerLevelGroup(setups, "Story", "St_CryptRandomDungeon", 1, string.Empty, "cryptDungeonTravel", -1);
    registerLevelGroup(setups, "Story", "St_TestRandomDungeon", 1, string.Empty, string.Empty, -1);
  }

  /// <summary>
  /// Builds a fresh table from group name to setup delegate. Every delegate follows one pattern:
  /// fetch the entry for the given group and depth, then assign its fields. None of them capture
  /// outer variables, so each result depends only on the arguments and on what registerLevelGroup
  /// has stored. Dictionary.Add throws on a repeated key, so each name may appear only once.
  /// </summary>
  static Dictionary<string, LevelSetup> getLevelSetupGenerators()
  {
    // Keys must match the group names passed to registerLevelGroup exactly, including case,
    // because the lookup there uses the default ordinal string comparer.
    Dictionary<string, LevelSetup> setups = new Dictionary<string, LevelSetup>();

    //SIMPLE ARENAS
    setups.Add("AR_Hills", delegate (string group, int depth)
    {
      // Each arena delegate sets the scene, editorOnly, a lighting preset, a tag string and music.
      // This one and three others also register the same "superMeteors" system with identical
      // arguments.
      LevelConfData d = getLevelConfiguration(group, depth);
      d.scene = "hills_arena_2p_1";
      // Every arena delegate assigns editorOnly = false explicitly.
      d.editorOnly = false;
      d.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      // signatureTagset is one comma-separated string, not an array. Every tag string in this
      // table begins with "universal".
      d.signatureTagset = "universal,hills,arena";
      d.registerMeteorSystem("superMeteors", 30, 30, "FallingMagicMeteorBullet", "supercharger");
      d.backgroundMusic = "ArenaMusic";

    });

    // The only arena that registers two meteor systems: a "fireMeteors" system with its own
    // numeric arguments, plus the shared "superMeteors" one.
    setups.Add("AR_Volcano", delegate (string group, int depth)
    {
      LevelConfData d = getLevelConfiguration(group, depth);
      d.scene = "volcano_arena_1";
      d.editorOnly = false;
      d.signatureTagset = "universal,volcano,arena";
      d.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      d.registerMeteorSystem("fireMeteors", 10, 15, "FallingOrangeMeteorBullet", "anyRock");
      d.registerMeteorSystem("superMeteors", 30, 30, "FallingMagicMeteorBullet", "supercharger");
      d.backgroundMusic = "VolcanoRumble";
    });

    // Sets only the scene, flags, lighting, tags and music, with no meteor system; its tag string
    // is the only arena one that adds "dark".
    setups.Add("AR_WPD", delegate (string group, int depth)
    {
      LevelConfData d = getLevelConfiguration(group, depth);
      d.scene = "WPD_ring_arena";
      d.editorOnly = false;
      d.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Space;
      d.signatureTagset = "universal,wpd,arena,dark";
      d.backgroundMusic = "BossMusic";
    });

    setups.Add("AR_instaGib", delegate (string group, int depth)
    {
      LevelConfData d = getLevelConfiguration(group, depth);
      d.scene = "instaGib_arena";
      d.editorOnly = false;
      d.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.MinorCreepy;
      d.signatureTagset = "universal,ancient,arena";
      d.backgroundMusic = "MountainTheme";
    });

    setups.Add("AR_superitem", delegate (string group, int depth)
    {
      LevelConfData d = getLevelConfiguration(group, depth);
      d.scene = "superitem_arena";
      d.editorOnly = false;
      d.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Mountain;
      d.signatureTagset = "universal,crystal,arena";
      d.backgroundMusic = "MoonDance";
    });

    setups.Add("AR_swordsAndShields", delegate (string group, int depth)
    {
      LevelConfData d = getLevelConfiguration(group, depth);
      d.scene = "swords_and_shields_arena";
      d.editorOnly = false;
      d.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      d.signatureTagset = "universal,hills,arena";
      d.registerMeteorSystem("superMeteors", 30, 30, "FallingMagicMeteorBullet", "supercharger");
      d.backgroundMusic = "ArenaMusic";
    });

    setups.Add("AR_lavaPool", delegate (string group, int depth)
    {
      LevelConfData d = getLevelConfiguration(group, depth);
      d.scene = "lava_pool_arena";
      d.editorOnly = false;
      d.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      d.signatureTagset = "universal,volcano,arena";
      d.backgroundMusic = "LavaBakeryMusic";
    });

    setups.Add("AR_Duel", delegate (string group, int depth)
    {
      LevelConfData d = getLevelConfiguration(group, depth);
      d.scene = "duel_arena";
      d.editorOnly = false;
      d.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Mountain;
      d.signatureTagset = "universal,mountain,crystal,arena";
      d.backgroundMusic = "ChallengeMusic";
      d.registerMeteorSystem("superMeteors", 30, 30, "FallingMagicMeteorBullet", "supercharger");
    });

    setups.Add("AR_bouncyMoon", delegate (string group, int depth)
    {
      LevelConfData d = getLevelConfiguration(group, depth);
      d.scene = "bouncyMoon_arena";
      d.editorOnly = false;
      // The only delegate here that assigns hidden; the others leave it at whatever LevelConfData
      // already holds.
      d.hidden = true;
      d.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      d.signatureTagset = "universal,moon,arena";
      d.backgroundMusic = "MoonDance";
    });
    setups.Add("S_Hub_basement", delegate (string group, int depth)
    {
      // Besides the usual fields, the Challenge group sets a tileset and difficultyShift = 0. The
      // Story delegates for fixed scenes do not touch these fields.
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "S_Hub_basement";
      l.tileset = "hills";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.backgroundMusic = "PoptartsDistrutto";
      l.signatureTagset = "universal,hills";
      l.editorOnly = false;
      l.difficultyShift = 0;
    });

    setups.Add("academy", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "academy";
      l.tileset = "volcano";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      l.signatureTagset = "universal,fire";
      l.editorOnly = false;
      l.difficultyShift = 0;
    });

    setups.Add("St_IntroCrater", delegate (string group, int depth)
    {
      // Story delegates for fixed scenes set the scene equal to the group name, plus a lighting
      // preset, tags and music. They leave editorOnly and the generation fields at whatever
      // LevelConfData already holds.
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_IntroCrater";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.signatureTagset = "universal,hills,hillsBase";
      // backgroundMusic is assigned null explicitly rather than left untouched. St_WpdJail,
      // St_HillsDungeonBossRoom and St_CakeVilla do the same.
      l.backgroundMusic = null;
      // smallLevelAvoidPrepool is set true here and in eight other Story delegates; the rest leave
      // it unchanged.
      l.smallLevelAvoidPrepool = true;
    });

    setups.Add("St_WpdJail", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_WpdJail";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Space;
      l.signatureTagset = "universal,hills,hillsBase";
      l.backgroundMusic = null;
    });

    setups.Add("St_Academy", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_Academy";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      // The widest tag set in the table, eight tags; St_Museum uses the same eight.
      l.signatureTagset = "universal,hills,ancient,volcano,crystal,wpd,ocean,hillsBase";
      l.backgroundMusic = "PoptartsDistrutto";
      l.smallLevelAvoidPrepool = true;
    });

    setups.Add("St_Museum", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_Museum";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.signatureTagset = "universal,hills,ancient,volcano,crystal,wpd,ocean,hillsBase";
      l.backgroundMusic = "MuseumChill";
      l.smallLevelAvoidPrepool = true;
    });

    setups.Add("St_AcademyCave", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_AcademyCave";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Dark;
      l.signatureTagset = "universal,hills,dark";
      l.backgroundMusic = "CraterMusic";
      l.smallLevelAvoidPrepool = true;
    });

    setups.Add("St_CryptPassage", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_CryptPassage";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.AlmostDark;
      l.signatureTagset = "universal,ancient,cryptBase";
      l.backgroundMusic = "CraterMusic";
    });

    setups.Add("St_HillsCave", delegate (string group, int depth)
    {
      // St_HillsCave, St_HillsDungeonBossRoom and the three generated hills dungeons use the
      // "hillsAlt" tag, while the other hills groups use "hillsBase".
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_HillsCave";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.RainyDay;
      l.signatureTagset = "universal,hills,hillsAlt";
      l.backgroundMusic = "ChallengeMusic";
    });

    setups.Add("St_HillsOverworld", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_HillsOverworld";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.signatureTagset = "universal,hills,hillsBase";
      l.backgroundMusic = "HillsOverworldTheme";
    });

    setups.Add("St_HillsOverworldLake", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_HillsOverworldLake";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.RainyDay;
      l.signatureTagset = "universal,hills,hillsBase";
      l.backgroundMusic = "HillsOverworldTheme";
    });

    setups.Add("St_HillsOverworldLava", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_HillsOverworldLava";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.signatureTagset = "universal,hills,hillsBase";
      l.backgroundMusic = "HillsOverworldTheme";
    });

    setups.Add("St_HillsSmallburg", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_HillsSmallburg";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.signatureTagset = "universal,hills,hillsBase";
      l.backgroundMusic = "PrigioneSong";
    });

    setups.Add("St_DeadlyDungeon", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_DeadlyDungeon";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      l.signatureTagset = "universal,hills,hillsBase";
      l.backgroundMusic = "PrigioneSong";
    });

    setups.Add("St_ComicsCollectorCave", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_ComicsCollectorCave";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.signatureTagset = "universal,hills,hillsBase";
      l.backgroundMusic = "CraterMusic";
      l.smallLevelAvoidPrepool = true;
    });

    setups.Add("St_HillsDungeonBossRoom", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_HillsDungeonBossRoom";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.RainyDay;
      l.signatureTagset = "universal,hills,hillsAlt";
      l.backgroundMusic = null;
    });

    setups.Add("St_VolcanoOverworld", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_VolcanoOverworld";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      l.signatureTagset = "universal,volcano,volcanoBase";
      l.backgroundMusic = "VolcanoRumble";
      // Compared with the arena "fireMeteors" call, this one has different numeric arguments and
      // adds a sixth argument, "friend". All three volcano overworld groups make this exact call.
      l.registerMeteorSystem("fireMeteors", 30, 45, "FallingOrangeMeteorBullet", "anyRock", "friend");
    });

    setups.Add("St_VolcanoOverworldVillage", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_VolcanoOverworldVillage";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      l.signatureTagset = "universal,volcano,volcanoBase";
      l.backgroundMusic = "VolcanoRumble";
      l.registerMeteorSystem("fireMeteors", 30, 45, "FallingOrangeMeteorBullet", "anyRock", "friend");
    });

    setups.Add("St_VolcanoOverworldCaves", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_VolcanoOverworldCaves";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      l.signatureTagset = "universal,volcano,volcanoBase";
      l.backgroundMusic = "VolcanoRumble";
      l.registerMeteorSystem("fireMeteors", 30, 45, "FallingOrangeMeteorBullet", "anyRock", "friend");
    });

    setups.Add("St_VolcanoCave", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_VolcanoCave";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      l.signatureTagset = "universal,volcano,dark,volcanoBase";
      l.backgroundMusic = "VolcanoRumble";
    });

    setups.Add("St_LavaBakeryDungeon", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_LavaBakeryDungeon";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      l.signatureTagset = "universal,volcano,bakery";
      l.backgroundMusic = "LavaBakeryMusic";
    });

    setups.Add("St_LavaBakeryDungeonShop", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_LavaBakeryDungeonShop";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      l.signatureTagset = "universal,volcano,bakery";
      l.backgroundMusic = "LavaBakeryMusic";
    });

    setups.Add("St_AcademyCrypt", delegate (string group, int depth)
    {
      // The four crypt rooms share lighting, tags and music and differ only in scene.
      // St_AcademyDeepCrypt after them switches to Dark lighting and the "cryptAlt" tag.
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_AcademyCrypt";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Creepy;
      l.signatureTagset = "universal,ancient,cryptBase";
      l.backgroundMusic = "PrigioneSong";
    });

    setups.Add("St_AcademyCryptEast", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_AcademyCryptEast";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Creepy;
      l.signatureTagset = "universal,ancient,cryptBase";
      l.backgroundMusic = "PrigioneSong";
    });

    setups.Add("St_AcademyCryptWest", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_AcademyCryptWest";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Creepy;
      l.signatureTagset = "universal,ancient,cryptBase";
      l.backgroundMusic = "PrigioneSong";
    });

    setups.Add("St_AcademyCryptLower", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_AcademyCryptLower";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Creepy;
      l.signatureTagset = "universal,ancient,cryptBase";
      l.backgroundMusic = "PrigioneSong";
    });

    setups.Add("St_AcademyDeepCrypt", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_AcademyDeepCrypt";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Dark;
      l.signatureTagset = "universal,ancient,dark,cryptAlt";
      l.backgroundMusic = "PrigioneSong";
    });

    setups.Add("St_MountainOverworld", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_MountainOverworld";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SnowyDay;
      l.signatureTagset = "universal,crystal,mountain";
      l.backgroundMusic = "MountainTheme";
    });

    setups.Add("St_MountainOverworldVillage", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_MountainOverworldVillage";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SnowyDay;
      l.signatureTagset = "universal,crystal,mountain";
      l.backgroundMusic = "MountainTheme";
    });

    setups.Add("St_FrozenCave", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_FrozenCave";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SnowyDay;
      l.signatureTagset = "universal,crystal,mountain,dark";
      l.backgroundMusic = "MountainTheme";
    });

    setups.Add("St_MonasteryDungeon", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_MonasteryDungeon";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Mountain;
      l.signatureTagset = "universal,crystal,monastery";
      l.backgroundMusic = "MonasteryMusic";
    });

    setups.Add("St_MonasteryBossRoom", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_MonasteryBossRoom";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Mountain;
      l.signatureTagset = "universal,crystal,monastery";
      l.backgroundMusic = "MonasteryMusic";
    });

    setups.Add("St_OceanMaze", delegate (string group, int depth)
    {
      // The two ocean groups share tags and music but use different lighting presets.
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_OceanMaze";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Depths;
      l.signatureTagset = "universal,ocean";
      l.backgroundMusic = "UnderwaterMusic";
    });

    setups.Add("St_OceanCave", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_OceanCave";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.CaveDepths;
      l.signatureTagset = "universal,ocean";
      l.backgroundMusic = "UnderwaterMusic";
    });

    setups.Add("St_MoonDungeon", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_MoonDungeon";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.signatureTagset = "universal,moon";
      l.backgroundMusic = "MoonDance";
    });

    setups.Add("St_CakeVilla", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_CakeVilla";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Space;
      l.signatureTagset = "universal";
      l.backgroundMusic = null;
    });

    setups.Add("St_Epilogue", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_Epilogue";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Space;
      l.signatureTagset = "universal";
      l.backgroundMusic = "PoptartsDistrutto";
      // The only delegate that sets isDogZeroLevel.
      l.isDogZeroLevel = true;
      l.smallLevelAvoidPrepool = true;
    });

    setups.Add("St_EpilogueCrater", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_EpilogueCrater";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.signatureTagset = "universal";
      l.backgroundMusic = "PoptartsDistrutto";
      l.smallLevelAvoidPrepool = true;
      // The only delegate that sets forceStartingCharacters.
      l.forceStartingCharacters = true;
    });

    setups.Add("St_RealWorldDungeon", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_RealWorldDungeon";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.RealWorld;
      l.signatureTagset = "universal,real";
      l.backgroundMusic = "RealWorldMusic";
    });
      
    setups.Add("St_WpdOffices", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_WpdOffices";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Space;
      l.signatureTagset = "universal,wpd";
      l.backgroundMusic = "MuseumChill";
      l.smallLevelAvoidPrepool = true;
    });
      
    setups.Add("St_Elevatorwait", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_Elevatorwait";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Space;
      l.signatureTagset = "universal,wpd";
      l.backgroundMusic = "ShopMusic";
      l.smallLevelAvoidPrepool = true;
    });

    setups.Add("St_WpdDungeon", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_WpdDungeon";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Space;
      l.signatureTagset = "universal,wpd";
      l.backgroundMusic = "ArenaMusic";
    });

    setups.Add("St_InternetDaw", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_InternetDaw";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.signatureTagset = "universal,daw";
      l.backgroundMusic = "PoptartsMeglio";
    });

    setups.Add("St_InternetLudo", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "St_InternetLudo";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.signatureTagset = "universal,ludo";
      l.backgroundMusic = "PoptartsMeglio";
    });

    setups.Add("St_HillsDungeon1", delegate (string group, int depth)
    {
      // The generated-dungeon delegates share the scene "TestGenerator" and differ in tileset, RVI
      // arguments and room names. In the three hills dungeons, startingSequence and endingSequence
      // are each an additionalRooms name with a leading underscore.
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "TestGenerator";
      // roomsCount, secondaryComplexity and secondaryLength take RVI values built from one or two
      // integers. Hills dungeons 1 and 2 use (3,4), (2) and (1,2); Hills dungeon 3 raises the
      // first to (4,5).
      l.roomsCount = new RVI(3,4);
      l.secondaryComplexity = new RVI(2);
      l.secondaryLength = new RVI(1,2);
      l.tileset = "hills";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.signatureTagset = "universal,hills,hillsAlt";
      l.difficultyShift = 0 ;
      l.additionalRooms = "hillsPortalRoom,hillsDungeonExit1";
      l.startingSequence = "_hillsPortalRoom";
      l.endingSequence = "_hillsDungeonExit1";
      l.editorOnly = false;
      l.backgroundMusic = "ChallengeMusic";
    });

    setups.Add("St_HillsDungeon2", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "TestGenerator";
      l.roomsCount = new RVI(3,4);
      l.secondaryComplexity = new RVI(2);
      l.secondaryLength = new RVI(1,2);
      l.tileset = "hills";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.RainyDay;
      l.signatureTagset = "universal,hills,hillsAlt";
      l.difficultyShift = 0 ;
      l.additionalRooms = "hillsSpawn1,hillsDungeonExit2";
      l.startingSequence = "_hillsSpawn1";
      l.endingSequence = "_hillsDungeonExit2";
      l.editorOnly = false;
      l.backgroundMusic = "ChallengeMusic";
    });

    setups.Add("St_HillsDungeon3", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "TestGenerator";
      l.roomsCount = new RVI(4,5);
      l.secondaryComplexity = new RVI(2);
      l.secondaryLength = new RVI(1,2);
      l.tileset = "hills";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.SunnyDay;
      l.signatureTagset = "universal,hills,hillsAlt";
      l.difficultyShift = 0 ;
      l.additionalRooms = "hillsSpawn2,hillsDungeonExit3";
      l.startingSequence = "_hillsSpawn2";
      l.endingSequence = "_hillsDungeonExit3";
      l.editorOnly = false;
      l.backgroundMusic = "PoptartsMeglio";
    });

    // The two volcano passages are identical except for the exit room named in additionalRooms and
    // endingSequence.
    setups.Add("St_VolcanoRandomPassage1", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "TestGenerator";
      l.roomsCount = new RVI(2);
      l.secondaryComplexity = new RVI(0,1);
      l.secondaryLength = new RVI(1);
      l.tileset = "volcano";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      l.signatureTagset = "universal,volcano,volcanoBase";
      l.difficultyShift = 0 ;
      l.additionalRooms = "volcanoPassageEntrance,volcanoPassageExitBase";
      l.startingSequence = "_volcanoPassageEntrance";
      l.endingSequence = "_volcanoPassageExitBase";
      // The two passage delegates are the only ones that set roomsToRemove, both to
      // "volcano_TV_room".
      l.roomsToRemove = "volcano_TV_room";
      l.editorOnly = false;
      l.backgroundMusic = "VolcanoRumble";
    });

    setups.Add("St_VolcanoRandomPassage2", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "TestGenerator";
      l.roomsCount = new RVI(2);
      l.secondaryComplexity = new RVI(0,1);
      l.secondaryLength = new RVI(1);
      l.tileset = "volcano";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      l.signatureTagset = "universal,volcano,volcanoBase";
      l.difficultyShift = 0 ;
      l.additionalRooms = "volcanoPassageEntrance,volcanoPassageExitSecret";
      l.startingSequence = "_volcanoPassageEntrance";
      l.endingSequence = "_volcanoPassageExitSecret";
      l.roomsToRemove = "volcano_TV_room";
      l.editorOnly = false;
      l.backgroundMusic = "VolcanoRumble";
    });

    setups.Add("St_VolcanoRandomDungeon", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "TestGenerator";
      l.roomsCount = new RVI(6,7);
      l.secondaryComplexity = new RVI(2,3);
      l.secondaryLength = new RVI(1,2);
      l.tileset = "volcano";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano;
      l.signatureTagset = "universal,volcano,volcanoAlt";
      l.difficultyShift = 0 ;
      l.additionalRooms = "volcanoPortalRoom";
      l.startingSequence = "_volcanoPortalRoom";
      // endingSequence here is a comma-separated pair, and its first name does not appear in
      // additionalRooms, unlike in the passages and hills dungeons.
      l.endingSequence = "_volcano_boss_generic,exit";
      l.editorOnly = false;
      // Same meteor call as the volcano overworld groups, except the fifth argument is
      // "volcanoMeteorBulletSpawner" instead of "anyRock".
      l.registerMeteorSystem("fireMeteors", 30, 45, "FallingOrangeMeteorBullet", "volcanoMeteorBulletSpawner", "friend");
      l.backgroundMusic = "VolcanoRumble";
    });

    // Crypt counterpart of the volcano random dungeon: same RVI arguments and the same ending
    // pattern, but a crypt tileset, Creepy lighting and no meteor system.
    setups.Add("St_CryptRandomDungeon", delegate (string group, int depth)
    {
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "TestGenerator";
      l.roomsCount = new RVI(6,7);
      l.secondaryComplexity = new RVI(2,3);
      l.secondaryLength = new RVI(1,2);
      l.tileset = "crypt";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Creepy;
      l.signatureTagset = "universal,ancient,cryptAlt";
      l.difficultyShift = 0 ;
      l.additionalRooms = "cryptPortalRoom";
      l.startingSequence = "_cryptPortalRoom";
      l.endingSequence = "_crypt_boss_generic,exit";
      l.editorOnly = false;
      l.backgroundMusic = "PrigioneSong";
    });

    setups.Add("St_TestRandomDungeon", delegate (string group, int depth)
    {
      // All three RVI values here are built from 0, and the ending room "_crypt_TV_room" is not
      // listed in additionalRooms.
      LevelConfData l = getLevelConfiguration(group, depth);
      l.scene = "TestGenerator";
      l.roomsCount = new RVI(0);
      l.secondaryComplexity = new RVI(0);
      l.secondaryLength = new RVI(0);
      l.tileset = "crypt";
      l.ambientSettings = AmbientSettingsManager.AmbientSettingsPresets.Creepy;
      l.signatureTagset = "universal,ancient,cryptAlt";
      l.difficultyShift = 0 ;
      l.additionalRooms = "cryptPortalRoom";
      l.startingSequence = "_cryptPortalRoom";
      l.endingSequence = "_crypt_TV_room";
      // The only delegate that sets editorOnly to true; every other delegate that assigns it sets
      // false.
      l.editorOnly = true;
      l.backgroundMusic = "PrigioneSong";
    });
    // Returned to initializeGameLevels, which passes this same table to every registerLevelGroup
    // call.
    return setups;
  }
}
