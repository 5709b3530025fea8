/*
 * Builds and looks up game unit definitions from two sources: the hand-written
 * customGameUnitsDefinitions table and a line-based text list read from an asset.
 * readGameUnitsFromFile yields the lines, and initlizeGameUnits parses them into
 * allGameUnitsDefinitionsNew while queueing prefab registrations. loadAllInitializaedGameUnits
 * later hands that queue to GameUnitFactory and discards it, so it must run after parsing and only
 * once. initializeCustomGameUnits builds stats for the hand-written table and registers each entry
 * with the factory. The createStats_ methods fill a stats container with per-type defaults, chosen
 * by a record's TYPE line, and lookups check the hand-written table before the parsed one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public partial class GameUnitsManager
{
	/// <summary>
	/// Filled only by initlizeGameUnits through Dictionary.Add and keyed by the line after each
	/// NEWITEM. A name that appears twice in the list makes Add throw ArgumentException, which
	/// stops parsing part way.
	/// </summary>
	public static Dictionary<string, GameUnitInformation> allGameUnitsDefinitionsNew = new Dictionary<string, GameUnitInformation>();

	/// <summary>
	/// Holds one {name, prefab path, name} triple per PATH line until loadAllInitializaedGameUnits
	/// registers them. After that call the field is null, so parsing must finish first and neither
	/// method may run again.
	/// </summary>
	private static List<string[]> gameUnitsToLoadOnThreadEnd = new List<string[]>();

	private static Dictionary<string, int> bgs;

	/// <summary>
	/// Reports only whether a definition exists, checking the hand-written table before the parsed
	/// one; the second lookup discards the value it fetches. As with any Dictionary lookup, a null
	/// name throws ArgumentNullException.
	/// </summary>
	public static bool getGameUnitInfo(string guName)
	{
		if (customGameUnitsDefinitions.ContainsKey(guName))
		{
			return true;
		}
		GameUnitInformation value;
		if (allGameUnitsDefinitionsNew.TryGetValue(guName, out value))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// When both tables hold the name, the hand-written entry is returned, so
	/// customGameUnitsDefinitions overrides a parsed record. On a miss in both, the last
	/// TryGetValue leaves guInfo null and false is returned.
	/// </summary>
	public static bool tryGetGameUnitInfo(string guName, out GameUnitInformation guInfo)
	{
		if (customGameUnitsDefinitions.TryGetValue(guName, out guInfo))
		{
			return true;
		}
		if (allGameUnitsDefinitionsNew.TryGetValue(guName, out guInfo))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Must run once. It replaces each entry's container with a new empty one before running the
	/// delegate, and the delegate is cleared after its first call, so a second call would leave
	/// delegate-built entries with empty stats. num counts every entry registered, with or without
	/// a delegate.
	/// </summary>
	public static void initializeCustomGameUnits()
	{
		Debug.Log("GAMEUNITSMANAGER -> InitializeCustomGameUnits");
		int num = 0;
		foreach (KeyValuePair<string, GameUnitInformation> customGameUnits in customGameUnitsDefinitions)
		{
			GameUnitInformation value = customGameUnits.Value;
			value.originalStatsContainer = new TorletraStatsContainer();
			if (value.createGameUnit != null)
			{
				value.createGameUnit(value.originalStatsContainer);
				value.createGameUnit = null;
			}
			// The key is passed as both the first and third argument, matching the {name, path,
			// name} triples that PATH lines queue for parsed units.
			GameUnitFactory.addGameUnit(customGameUnits.Key, value.prefabPath, customGameUnits.Key);
			num++;
		}
		Debug.Log("GAMEUNITSMANAGER -> InitializeCustomGameUnits (end): " + num + " gameunits added");
	}

	public static string[] readGameUnitsFromFile()
	{
		// The TextAsset's text is used when it is non-empty. Otherwise its raw bytes are decoded
		// with Encoding.Default, whose code page depends on the platform, before the text is split
		// into lines.
		string text = GameOptions.Self.newGameUnitsListAsset.text;
		if (text == string.Empty)
		{
			text = System.Text.Encoding.Default.GetString(GameOptions.Self.newGameUnitsListAsset.bytes);
		}
		return UtilityMethods.newLineSplitter(text);
	}

	public static void loadAllInitializaedGameUnits()
	{
		foreach (string[] item in gameUnitsToLoadOnThreadEnd)
		{
			GameUnitFactory.addGameUnit(item[0], item[1], item[2]);
		}
		// Nulling the queue drops its references; PATH lines parsed after this point would fail on
		// the null list.
		gameUnitsToLoadOnThreadEnd = null;
	}

	/// <summary>
	/// Parses records made of a line containing NEWITEM, the unit name on the next line, then
	/// KEY,value lines. Per-record state lives in locals and is committed when the next NEWITEM or
	/// the end of input arrives. For example, NEWITEM / Sword / TYPE,EQUIPMENT / TIER,2 /
	/// SPAWN_TAG,loot commits Sword with equipment defaults, tier 2 stored in group 7 key 143, and
	/// onSpawnTags [loot], and registers it with rarity 1 and empty tags.
	/// </summary>
	public static void initlizeGameUnits(string[] lines)
	{
		int num = lines.Length;
		GameUnitInformation gameUnitInformation = null;
		string text = null;
		// Record-level defaults. Each NEWITEM resets them, so a record without TAGS, RARITY or
		// TIER registers with empty tags, rarity 1 and tier 1.
		string tags = string.Empty;
		float rarity = 1f;
		int tier = 1;
		// Collects the SPAWN_TAG values of the current record. It is copied to an array on commit
		// and is cleared, not replaced, at the next NEWITEM.
		List<string> list = new List<string>();
		for (long num2 = 0L; num2 < num; num2++)
		{
			// Any line containing MARKER: anywhere is skipped before the NEWITEM test, but the
			// name line consumed after NEWITEM is never checked.
			if (lines[num2].Contains("MARKER:"))
			{
				continue;
			}
			if (lines[num2].Contains("NEWITEM"))
			{
				// Commits the previous record; on the first NEWITEM nothing is pending. A record
				// whose name line is empty is dropped, but calls already made for its START_EQ,
				// START_PK, RES_TAG and PATH lines stand.
				if (gameUnitInformation != null && !StringExt.IsNullOrEmpty(text))
				{
					if (list.Count != 0)
					{
						// onSpawnTags is assigned only when at least one SPAWN_TAG was seen;
						// otherwise the field keeps its default.
						gameUnitInformation.onSpawnTags = list.ToArray();
					}
					// The categorizer is told before the Add, so a duplicate name is registered
					// there even though Add then throws.
					GameUnitCategorizer.register(text, tags, rarity, tier);
					allGameUnitsDefinitionsNew.Add(text, gameUnitInformation);
				}
				gameUnitInformation = new GameUnitInformation();
				gameUnitInformation.originalStatsContainer = new TorletraStatsContainer();
				tags = string.Empty;
				rarity = 1f;
				tier = 1;
				list.Clear();
				// The name is read from the following line by advancing the index inside the loop
				// body. If NEWITEM is the last line, lines[num2] runs past the array and throws
				// IndexOutOfRangeException.
				num2++;
				text = lines[num2];
				continue;
			}
			// Splits into at most two parts, so everything after the first comma, commas included,
			// stays in array[1]. A line with no comma yields one part: an empty line logs Bad
			// Parameter, while a known key with no value throws when array[1] is read.
			string[] array = lines[num2].Split(new string[1] { "," }, 2, StringSplitOptions.None);
			string text2 = array[0];
			// Every key other than TYPE is handled in this chain and ends with continue, while
			// TYPE falls through to the switch below. Data lines must follow a NEWITEM, because
			// before it gameUnitInformation is null.
			if (!(text2 == "TYPE"))
			{
				if (text2 == "VAL")
				{
					// Format is VAL,group,key,value. For example, VAL,7,126,15 calls
					// setStatVal(container, 7, 126, 15f). The value is parsed with the invariant
					// culture, so 0.5 reads the same in every locale, while the two integers use
					// int.Parse; fewer than three parts throws.
					string[] array2 = array[1].Split(new string[1] { "," }, 3, StringSplitOptions.None);
					TorletraStatsContainer.setStatVal(gameUnitInformation.originalStatsContainer, int.Parse(array2[0]), int.Parse(array2[1]), float.Parse(array2[2], CultureInfo.InvariantCulture));
				}
				else if (text2 == "STAT")
				{
					string[] array3 = array[1].Split(new string[1] { "," }, 3, StringSplitOptions.None);
					// STAT passes its third part on as a raw string. Because the split stops at
					// three parts, a value such as a,b keeps its comma.
					TorletraStatsContainer.setStat(gameUnitInformation.originalStatsContainer, int.Parse(array3[0]), int.Parse(array3[1]), array3[2]);
				}
				else if (text2 == "TAGS")
				{
					// A later TAGS line in the same record overwrites an earlier one instead of
					// appending to it.
					tags = array[1];
				}
				else if (text2 == "RARITY")
				{
					// RARITY,0.25 sets rarity to 0.25 for the categorizer only; it is not written
					// into the stats container.
					rarity = float.Parse(array[1], CultureInfo.InvariantCulture);
				}
				else if (text2 == "TIER")
				{
					tier = int.Parse(array[1]);
					// TIER feeds both the categorizer and the stats: TIER,3 sets tier to 3 and
					// writes 3 to group 7 key 143.
					TorletraStatsContainer.setStatVal(gameUnitInformation.originalStatsContainer, 7, 143, tier);
				}
				else if (text2 == "PATH")
				{
					// PATH does not register the prefab immediately; the triple waits in the
					// queue. A second PATH line in the same record queues a second triple.
					gameUnitsToLoadOnThreadEnd.Add(new string[3] { text, array[1], text });
				}
				else if (text2 == "START_EQ")
				{
					// START_EQ, START_PK and RES_TAG hand the raw value to other registries at
					// once, keyed by the current name, whether or not this record is later
					// committed.
					CharacterController.registerStartingEquipment(text, array[1]);
				}
				else if (text2 == "START_PK")
				{
					CharacterController.registerStartingPerks(text, array[1]);
				}
				else if (text2 == "RES_TAG")
				{
					ResourceTag.registerGameUnitTags(text, array[1]);
				}
				else if (text2 == "SPAWN_TAG")
				{
					// SPAWN_TAG lines accumulate in order, one tag per line, with no
					// de-duplication.
					list.Add(array[1]);
				}
				else if (text2 == "SPAWN_LOGIC")
				{
					// The list gives only the part after the comma. The Defaults/ prefix is added
					// here, which matches the full paths written in customGameUnitsDefinitions.
					gameUnitInformation.onSpawnLogic = "Defaults/" + array[1];
				}
				else
				{
					// An unknown key is logged and skipped, so a misspelled key leaves the rest of
					// the record intact.
					Debug.LogError("Bad Parameter: " + array[0]);
				}
				continue;
			}
			// TYPE writes a block of default stats. Since VAL and STAT lines use the same setters,
			// their order relative to TYPE decides which write to a shared group and key happens
			// last. A TYPE value not listed leaves the stats and rpgUnitType untouched and logs
			// nothing.
			switch (array[1])
			{
			case "EQUIPMENT":
				createStats_DefaultEquipment(gameUnitInformation.originalStatsContainer);
				gameUnitInformation.rpgUnitType = RPGUnit.RpgUnitType.Equipment;
				break;
			case "PLAYER":
				createStats_PlayerCharacter(gameUnitInformation.originalStatsContainer);
				gameUnitInformation.rpgUnitType = RPGUnit.RpgUnitType.PlayerCharacter;
				break;
			case "CHEST":
				createStats_DefaultChest(gameUnitInformation.originalStatsContainer);
				gameUnitInformation.rpgUnitType = RPGUnit.RpgUnitType.Chest;
				break;
			case "THROWABLE":
				createStats_DefaultThrowable(gameUnitInformation.originalStatsContainer);
				gameUnitInformation.rpgUnitType = RPGUnit.RpgUnitType.Throwable;
				break;
			case "NPC":
				createStats_NpcCharacter(gameUnitInformation.originalStatsContainer);
				gameUnitInformation.rpgUnitType = RPGUnit.RpgUnitType.NpcCharacter;
				break;
			case "DECORATION":
				createStats_DecorationCharacter(gameUnitInformation.originalStatsContainer);
				gameUnitInformation.rpgUnitType = RPGUnit.RpgUnitType.DecorationCharacter;
				break;
			}
		}
		// The last record has no following NEWITEM, so it is committed here with the same steps.
		if (gameUnitInformation != null && !StringExt.IsNullOrEmpty(text))
		{
			if (list.Count != 0)
			{
				gameUnitInformation.onSpawnTags = list.ToArray();
			}
			GameUnitCategorizer.register(text, tags, rarity, tier);
			allGameUnitsDefinitionsNew.Add(text, gameUnitInformation);
		}
	}

	/// <summary>
	/// Default stats for TYPE,CHEST. Keys 132, 133 and 134 of group 7 get the same 1, 0 and 2 as in
	/// createStats_DefaultCharacter, but key 40 is set to 3 rather than 0.
	/// </summary>
	public static void createStats_DefaultChest(TorletraStatsContainer statsContainer)
	{
		TorletraStatsContainer.setStatVal(statsContainer, 7, 115, 100f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 126, 15f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 127, 200f);
		TorletraStatsContainer.setStat(statsContainer, 7, 113, string.Empty);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 128, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 129, 0f);
		// Key 119 is set here through setStat with a float, while createStats_DefaultEquipment
		// writes the same group and key as an empty string.
		TorletraStatsContainer.setStat(statsContainer, 7, 119, 2f);
		TorletraStatsContainer.setStatVal(statsContainer, 16, 136, 10f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 130, 5f);
		TorletraStatsContainer.setStat(statsContainer, 7, 137, string.Empty);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 138, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 132, 1f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 133, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 134, 2f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 40, 3f);
		TorletraStatsContainer.setStat(statsContainer, 16, 135, string.Empty);
	}

	/// <summary>
	/// Default stats for TYPE,EQUIPMENT. Group 2 key 19 starts as Missing_ref; the NOT_FOUND entry
	/// in customGameUnitsDefinitions fills the same slot with its own name.
	/// </summary>
	public static void createStats_DefaultEquipment(TorletraStatsContainer statsContainer)
	{
		TorletraStatsContainer.setStat(statsContainer, 2, 19, "Missing_ref");
		TorletraStatsContainer.setStat(statsContainer, 2, 114, string.Empty);
		TorletraStatsContainer.setStat(statsContainer, 2, 139, string.Empty);
		TorletraStatsContainer.setStatVal(statsContainer, 14, 116, 1f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 144, 1f);
		TorletraStatsContainer.setStat(statsContainer, 7, 145, string.Empty);
		TorletraStatsContainer.setStat(statsContainer, 7, 119, string.Empty);
		TorletraStatsContainer.setStat(statsContainer, 7, 113, string.Empty);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 149, 0f);
		TorletraStatsContainer.setStat(statsContainer, 7, 150, string.Empty);
	}

	/// <summary>
	/// Default stats for TYPE,THROWABLE. It writes the same group-7 keys from 126 to 134 as the
	/// chest defaults, for example 10 and 50 for keys 126 and 127 where the chest uses 15 and 200.
	/// </summary>
	public static void createStats_DefaultThrowable(TorletraStatsContainer statsContainer)
	{
		TorletraStatsContainer.setStatVal(statsContainer, 7, 126, 10f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 127, 50f);
		TorletraStatsContainer.setStat(statsContainer, 7, 113, string.Empty);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 128, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 129, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 130, 1f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 132, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 133, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 134, 1f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 40, 0f);
		TorletraStatsContainer.setStat(statsContainer, 16, 135, string.Empty);
		TorletraStatsContainer.setStatVal(statsContainer, 16, 136, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 125, 0f);
	}

	/// <summary>
	/// Default stats for TYPE,NPC. The shared character defaults are applied first, and the
	/// NPC-only keys are added after them.
	/// </summary>
	public static void createStats_NpcCharacter(TorletraStatsContainer statsContainer)
	{
		createStats_DefaultCharacter(statsContainer);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 42, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 51, 7.5f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 52, 1f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 53, 20f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 54, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 55, 3.3f);
		TorletraStatsContainer.setStat(statsContainer, 7, 56, string.Empty);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 57, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 71, 100f, 0f);
	}

	/// <summary>
	/// Default stats for TYPE,PLAYER, layered on the shared character defaults in the same way as
	/// the NPC set.
	/// </summary>
	public static void createStats_PlayerCharacter(TorletraStatsContainer statsContainer)
	{
		createStats_DefaultCharacter(statsContainer);
		TorletraStatsContainer.setStatVal(statsContainer, 4, 22, 1f);
		TorletraStatsContainer.setStatVal(statsContainer, 4, 23, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 4, 24, 1f);
		TorletraStatsContainer.setStatVal(statsContainer, 4, 501, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 4, 26, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 4, 27, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 4, 28, 1f);
		TorletraStatsContainer.setStatVal(statsContainer, 4, 29, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 4, 30, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 4, 31, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 4, 32, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 4, 33, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 60, 0f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 61, 1f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 62, 1f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 63, 1f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 64, 1f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 65, 1f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 68, 100f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 69, 100f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 70, 100f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 67, 100f, 0f);
		// Key 73 is written in group 1001 and then set up as a pool in group 1000 linked to 10001
		// and 161. This mirrors the key-72 pair that createStats_DefaultCharacter sets with 10001
		// and 160.
		TorletraStatsContainer.setStatVal(statsContainer, 1001, 73, 0f);
		TorletraStatsContainer.setStatValPool(statsContainer, 1000, 73, 100000f, 0f, 100f, 10001, 161);
		TorletraStatsContainer.setStatValMax(statsContainer, 10000, 74, 0f, 0f, 250f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 78, 1.0, 0.5);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 79, 1f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 80, 1f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 81, 1f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 84, 0f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 85, 0f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 90, 50f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 91, 0f, -100f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 94, 100f, 0f);
		TorletraStatsContainer.setStatValMax(statsContainer, 10000, 96, 1f, 0f, 2f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 97, 20f, 0f);
	}

	/// <summary>
	/// Default stats for TYPE,DECORATION. It does not call createStats_DefaultCharacter, so only
	/// group 1000 key 72 is set, and it uses setStatValMax rather than the pool setter that the
	/// character defaults use for that key.
	/// </summary>
	public static void createStats_DecorationCharacter(TorletraStatsContainer statsContainer)
	{
		TorletraStatsContainer.setStatValMax(statsContainer, 1000, 72, 1f, 0f, 1f);
	}

	/// <summary>
	/// Shared base for createStats_NpcCharacter and createStats_PlayerCharacter; each caller adds
	/// its own keys afterwards.
	/// </summary>
	public static void createStats_DefaultCharacter(TorletraStatsContainer statsContainer)
	{
		TorletraStatsContainer.setStat(statsContainer, 1, 19, string.Empty);
		TorletraStatsContainer.setStatVal(statsContainer, 1, 20, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 5, 34, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 5, 24, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 5, 36, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 5, 503, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 5, 38, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 5, 39, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 6, 34, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 6, 24, 1f);
		TorletraStatsContainer.setStatVal(statsContainer, 6, 36, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 6, 503, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 6, 38, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 6, 39, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 132, 1f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 133, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 134, 2f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 40, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 41, 0f);
		TorletraStatsContainer.setStatVal(statsContainer, 3, 43, 0f);
		TorletraStatsContainer.setStat(statsContainer, 3, 44, string.Empty);
		TorletraStatsContainer.setStat(statsContainer, 3, 45, string.Empty);
		TorletraStatsContainer.setStat(statsContainer, 3, 46, string.Empty);
		TorletraStatsContainer.setStat(statsContainer, 3, 47, string.Empty);
		TorletraStatsContainer.setStat(statsContainer, 3, 48, string.Empty);
		TorletraStatsContainer.setStat(statsContainer, 3, 49, string.Empty);
		TorletraStatsContainer.setStat(statsContainer, 3, 50, string.Empty);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 58, 0.5f);
		TorletraStatsContainer.setStatVal(statsContainer, 7, 59, 90f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 66, 100f, 1f);
		// Group 1001 key 72 is set before the pool on group 1000 key 72 further down, and the
		// player defaults repeat this pattern for key 73.
		TorletraStatsContainer.setStatVal(statsContainer, 1001, 72, 0f);
		TorletraStatsContainer.setStatValMax(statsContainer, 10000, 75, 0f, 0f, 700f);
		TorletraStatsContainer.setStatValMax(statsContainer, 10000, 76, 0.6f, 0f, 1f);
		TorletraStatsContainer.setStatValMax(statsContainer, 10000, 77, 0.6f, 0.3f, 1.2f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 82, 0.5f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 83, 0f, 0f);
		TorletraStatsContainer.setStatValMax(statsContainer, 10000, 86, 0f, 0f, 900f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 87, 100f, 0f);
		TorletraStatsContainer.setStatValMax(statsContainer, 10000, 88, 0f, 0f, 500f);
		TorletraStatsContainer.setStatValMax(statsContainer, 10000, 89, 0f, 0f, 900f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 92, 75f, 1f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 93, 100f, -100f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 95, 50f, 0f);
		TorletraStatsContainer.setStatValPool(statsContainer, 1000, 72, 100000f, 0f, 100f, 10001, 160);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 3000, 0f, -50f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 3500, 0f, -50f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 3501, 0f, -50f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 3502, 0f, -50f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 3503, 0f, -50f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 3504, 0f, -50f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 4000, 0f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 4500, 0f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 4501, 0f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 4502, 0f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 4503, 0f, 0f);
		TorletraStatsContainer.setStatValMin(statsContainer, 10000, 4504, 0f, 0f);
	}
}
