/// <summary>
/// Holds fixed lists of profile save keys grouped by kind of unlock. For each group it offers a
/// count of keys stored as true and a reset that writes them back to false. The village group also
/// uses integer keys: its count adds the stored "villageDecoration" value, and its reset zeroes
/// both integer keys. The lists are built once in the static constructor, so the counts change only
/// with saved values.
/// </summary>
public class UnlocksManager
{
	public static string[] allUnlockableHorsePortals;

	public static string[] allUnlockableWorldWonders;

	public static string[] allUnlockableLicences;

	public static string[] allUnlockableVillagePartsBools;

	public static string[] allUnlockableVillagePartsInts;

	public static string[] allUnlockableCharacters;

	public UnlocksManager()
	{
	}

	/// <summary>
	/// Loops over the list and returns between 0 and its length, 11 with the current keys.
	/// </summary>
	public static int obtainedHorsePortals()
	{
		int i = 0;
		for (int j = 0; j < UnlocksManager.allUnlockableHorsePortals.Length; j++)
		{
			if (TorletraProfileSavegame.GetSavedBool(UnlocksManager.allUnlockableHorsePortals[j]))
			{
				i++;
			}
		}
		return i;
	}

	/// <summary>
	/// Same pattern over the 4 world-wonder keys.
	/// </summary>
	public static int obtainedWorldWonders()
	{
		int i = 0;
		for (int j = 0; j < UnlocksManager.allUnlockableWorldWonders.Length; j++)
		{
			if (TorletraProfileSavegame.GetSavedBool(UnlocksManager.allUnlockableWorldWonders[j]))
			{
				i++;
			}
		}
		return i;
	}

	/// <summary>
	/// Same pattern over the 2 licence keys.
	/// </summary>
	public static int obtainedLicences()
	{
		int i = 0;
		for (int j = 0; j < UnlocksManager.allUnlockableLicences.Length; j++)
		{
			if (TorletraProfileSavegame.GetSavedBool(UnlocksManager.allUnlockableLicences[j]))
			{
				i++;
			}
		}
		return i;
	}

	/// <summary>
	/// Example: 3 of the 7 bool keys true and a "villageDecoration" value of 2 give 5.
	/// "playerSharedStash" is not counted.
	/// </summary>
	public static int obtainedVillageParts()
	{
		int i = 0;
		for (int j = 0; j < UnlocksManager.allUnlockableVillagePartsBools.Length; j++)
		{
			if (TorletraProfileSavegame.GetSavedBool(UnlocksManager.allUnlockableVillagePartsBools[j]))
			{
				i++;
			}
		}
		i = i + TorletraProfileSavegame.GetSavedInt("villageDecoration");
		return i;
	}

	/// <summary>
	/// Counts the 15 character keys the same way.
	/// </summary>
	public static int obtainedCharacters()
	{
		int i = 0;
		for (int j = 0; j < UnlocksManager.allUnlockableCharacters.Length; j++)
		{
			if (TorletraProfileSavegame.GetSavedBool(UnlocksManager.allUnlockableCharacters[j]))
			{
				i++;
			}
		}
		return i;
	}

	/// <summary>
	/// Each reset writes false to every key of its group and leaves the other groups alone.
	/// </summary>
	public static void resetObtainedHorsePortals()
	{
		for (int i = 0; i < UnlocksManager.allUnlockableHorsePortals.Length; i++)
		{
			TorletraProfileSavegame.SetSavedBool(UnlocksManager.allUnlockableHorsePortals[i], false);
		}
	}

	public static void resetObtainedWorldWonders()
	{
		for (int i = 0; i < UnlocksManager.allUnlockableWorldWonders.Length; i++)
		{
			TorletraProfileSavegame.SetSavedBool(UnlocksManager.allUnlockableWorldWonders[i], false);
		}
	}

	public static void resetObtainedLicences()
	{
		for (int i = 0; i < UnlocksManager.allUnlockableLicences.Length; i++)
		{
			TorletraProfileSavegame.SetSavedBool(UnlocksManager.allUnlockableLicences[i], false);
		}
	}

	/// <summary>
	/// Both loops run: the bool parts become false and both integer keys, including
	/// "playerSharedStash", become 0.
	/// </summary>
	public static void resetObtainedVillageParts()
	{
		for (int i = 0; i < UnlocksManager.allUnlockableVillagePartsBools.Length; i++)
		{
			TorletraProfileSavegame.SetSavedBool(UnlocksManager.allUnlockableVillagePartsBools[i], false);
		}
		for (int j = 0; j < UnlocksManager.allUnlockableVillagePartsInts.Length; j++)
		{
			TorletraProfileSavegame.SetSavedInt(UnlocksManager.allUnlockableVillagePartsInts[j], 0);
		}
	}

	public static void resetObtainedCharacters()
	{
		for (int i = 0; i < UnlocksManager.allUnlockableCharacters.Length; i++)
		{
			TorletraProfileSavegame.SetSavedBool(UnlocksManager.allUnlockableCharacters[i], false);
		}
	}

	/// <summary>
	/// Group sizes are 11 portals, 4 wonders, 2 licences, 7 village bools, 2 village ints and 15
	/// characters. Every count and reset loops over the array length, so adding a key here updates
	/// them with no other edits.
	/// </summary>
	static UnlocksManager()
	{
		string[] array = new string[11];
		array[0] = "jailTravel";
		array[1] = "academyTravel";
		array[2] = "hillsTravel";
		array[3] = "volcanoTravel";
		array[4] = "mountainTravel";
		array[5] = "moonTravel";
		array[6] = "volcanoDungeonTravel";
		array[7] = "cryptDungeonTravel";
		array[8] = "hillsDungeonTravel";
		array[9] = "lavaBakeryTravel";
		array[10] = "cryptTravel";
		UnlocksManager.allUnlockableHorsePortals = array;
		UnlocksManager.allUnlockableWorldWonders = new string[] { "granoduroVisited", "terremotorroneVisited", "teleWcVisited", "ponteVolpeVisited" };
		UnlocksManager.allUnlockableLicences = new string[] { "DungeonUnlocked1", "DungeonUnlocked2" };
		UnlocksManager.allUnlockableVillagePartsBools = new string[] { "villageBank", "villageNegozioUsabili", "villageNegozioArmors", "villageNegozioTrinkets", "villageNegozioFumetteria", "villageTaverna", "villageLaboratory" };
		UnlocksManager.allUnlockableVillagePartsInts = new string[] { "villageDecoration", "playerSharedStash" };
		UnlocksManager.allUnlockableCharacters = new string[] { "UnlockedCharYogurt", "UnlockedCharCulocane", "UnlockedCharFlascio", "UnlockedCharPesceman", "UnlockedCharMariangiongiangela", "UnlockedCharNonnoLaser", "UnlockedCharSio", "UnlockedCharEvilino", "UnlockedCharDaw", "UnlockedCharBana", "UnlockedCharBones", "UnlockedCharCook", "UnlockedCharKogeema", "UnlockedCharMalvagius", "UnlockedCharSopheye" };
	}
}
