/*
 * Holds one player profile and stores it with the .NET BinaryFormatter. GetObjectData writes every
 * field under a string key along with the current version. The protected deserialization
 * constructor reads those keys back, checking the stored version for each one.
 * deserializeSavedGame then runs applyMigrations to patch story flags for older versions. A single
 * static instance is the current profile, and nearly every static accessor reads or writes it, so
 * a profile must be set before they are called. Most story progress lives in a string-to-string
 * dictionary behind typed getters that return 0, false or an empty string when a key is absent.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class TorletraProfileSavegame : ISerializable {
	/// <summary>
	/// Thrown by the deserialization constructor for saves at or below wipeUpToVersion;
	/// deserializeSavedGame turns it into DeserializeSaveOutcome.HasToBeWiped.
	/// </summary>
	public class WipeSaveException : Exception {
		public WipeSaveException() {}
	}

	/// <summary>
	/// Result of deserializeSavedGame; only Ok means the ref argument holds a migrated profile.
	/// </summary>
	public enum DeserializeSaveOutcome {
		Ok,
		HasToBeWiped,
		Malformed,
		CorruptedMountPoint,
		NoSpaceOnDisk,
		Missing
	}

	/// <summary>
	/// The current profile used by every static accessor. It starts as a default profile whose name
	/// is null, so isSavegameLoaded is false until a named one is set. After
	/// dropCurrentLoadedSavegame, most accessors throw NullReferenceException; getExperienceLevel
	/// and isSavegameLoaded do not.
	/// </summary>
	private static TorletraProfileSavegame savegame = new TorletraProfileSavegame();
	// The version read by the deserialization constructor, for applyMigrations.
	private int loadedVersion;

	/// <summary>
	/// Raised when a load rebuilds the belief trees because the beliefs version changed;
	/// checkCurrentSavegameBeliefsVersionUpdated reads and clears it. GetObjectData never writes
	/// it.
	/// </summary>
	[NonSerialized]
	public bool treeVersionUpdated = false;

	private const int wipeUpToVersion = 14; // included
	private const int earlyAccessVersion = 24; // included

	/// <summary>
	/// Written as the "version" key by GetObjectData. The field initializer also runs in the
	/// deserialization constructor, so a loaded profile reports 25 here whatever version it was
	/// read from; the stored version survives only in loadedVersion.
	/// </summary>
	private int version = 25; // current version
	
	public string name;
	public BeliefTree[] savedBeliefTrees;
	public bool[] beliefUnlockStatuses;
	public int currentChallengeLives;
	public int challengeMoneys = 0;
	public int dogCoins = 0;	// Money player can spend
	public int experiencePoints = 0;
	public int experienceLevel = 0;
	public int dogPointsFromKnowledge = 0;
	public int dogPointsFromCollection = 0;
	public int unspentDogPoints = 0;
	public GameUnitEditorSavedata sharedInventory;
	public GameUnitEditorSavedata[] sharedStashInventories;
	public string challengePosition;
	public double playtime = 0;
	public bool earlyAccess = false;

	
	private List<string> unlockedLevels = new List<string>();
	public Dictionary<string, string> data = new Dictionary<string, string>();
	private Dictionary<string, GameUnitEditorSavedata> challengePlayers = new Dictionary<string, GameUnitEditorSavedata>();
	public Dictionary<string, string> savedCharactersNames = new Dictionary<string, string>();
	/// <summary>
	/// Although marked NonSerialized, GetObjectData writes this dictionary explicitly and the
	/// constructor reads it back for version 17 and later, so it is persisted. Its initializer
	/// keeps it non-null when the save holds no value for it.
	/// </summary>
	[NonSerialized]
	public Dictionary<string, int> savedCharactersColor = new Dictionary<string, int>();

	public int gameDifficulty = 1;
	public int beliefsVersion = 7;
	public float minimapOpacity = 0.6f;	// Not influencing gameplay; don't care of clearing this field

	/// <summary>
	/// Raw bytes handed to GlobalVariablesManager on load and replaced through setGlobalVariables
	/// before saving.
	/// </summary>
	private byte[] globalVariables;

	private Dictionary<int,string> campaignPlayerSelection = new Dictionary<int, string>();

	
	/// <summary>
	/// Creates an empty profile; createAndSetNewSavegame fills in the arrays that the accessors
	/// expect to be non-null.
	/// </summary>
	protected TorletraProfileSavegame() {
	}

	// SERIALIZATION
	protected TorletraProfileSavegame(SerializationInfo info, StreamingContext context) {
		// Clears belief perks before any tree data is read, so perks from the previous profile do
		// not carry over into this one.
		BeliefTreeManager.clearSavedBeliefPerks();

		int version = info.GetInt32("version");

		// OBSOLETE SAVE
		if (version <= wipeUpToVersion) {
			// OLD SAVE, il player verrà riportato al menu e tutto il profilo va cancellato
			throw new WipeSaveException();
		}

		// Saves up to earlyAccessVersion carry no "earlyAccess" key and are treated as
		// early-access profiles; newer saves store the flag.
		if (version <= earlyAccessVersion) {
			this.earlyAccess = true;
		} else {
			this.earlyAccess = (bool)info.GetValue("earlyAccess", typeof(bool));
		}

		this.name = info.GetString("name");
		this.unlockedLevels = (List<string>)info.GetValue("unlockedLevels", typeof(List<string>));
		this.data = (Dictionary<string, string>)info.GetValue("data", typeof(Dictionary<string, string>));

		if (version >= 1) {
			this.challengePlayers = (Dictionary<string, GameUnitEditorSavedata>)info.GetValue("challengePlayers", typeof(Dictionary<string, GameUnitEditorSavedata>));
			this.challengeMoneys = info.GetInt32("challengeMoneys");
		}

		if (version >= 2) {
			this.playtime = info.GetDouble("playtime");
		}

		if (version >= 3) {
			this.challengePosition = info.GetString("challengePosition");
		} else {
			// I need to clear unlockedLevels here because the save was
			// produced with earlier version and this player will experience
			// the challenge reset
			this.unlockedLevels.Clear();
		}

		if (version >= 4) {
			this.gameDifficulty = info.GetInt16("difficulty");
		}

		if (version >= 5) {
			this.minimapOpacity = info.GetSingle("minimapOpacity");
		}

		if (version >= 6) {
			this.campaignPlayerSelection = (Dictionary<int, string>)info.GetValue("campaignPlayerSelection", typeof(Dictionary<int, string>));
		}

		if (version >= 7) {
			this.sharedInventory = (GameUnitEditorSavedata)info.GetValue("sharedInventory", typeof(GameUnitEditorSavedata));
		}

		if (version >= 8) {
			this.dogCoins = info.GetInt32("dogCoins");
		} else {
			dogCoins = GetSavedInt("SCMcoins");
		}

		if (version >= 9) {
			this.experienceLevel = info.GetInt32("experienceLevel");
			this.experiencePoints = info.GetInt32("experiencePoints");
			// Keeps stored points within the threshold of the stored level. With expCurveBase 100,
			// expCurveIncrement 50 and level 2, points are clamped to 0..200.
			this.experiencePoints = Mathf.Clamp (this.experiencePoints, 0, GameOptions.Self.expCurveBase + GameOptions.Self.expCurveIncrement * this.experienceLevel);
			this.unspentDogPoints = info.GetInt32("unspentDogPoints");
		}

		if (version >= 10) {
			this.globalVariables = (byte[])info.GetValue("globalVariables", typeof(byte[]));
			// Loading here pushes the bytes straight into the global GlobalVariablesManager, so
			// reading a save changes that manager's state even if the profile is never made
			// current.
			GlobalVariablesManager.Self.load(this.globalVariables);

			this.beliefUnlockStatuses = (bool[])info.GetValue("beliefUnlockStatuses", typeof(bool[]));
			// Ensures a 7-entry status array exists before the trees are used, in case the save
			// stored null.
			initBeliefUnlockStatuses();

			this.savedBeliefTrees = (BeliefTree[])info.GetValue("savedBeliefTrees", typeof(BeliefTree[]));

			int serializedVersion = info.GetInt32("beliefsVersion");
			// GameOptions.beliefsVersion is a string and is parsed here; a non-numeric value
			// throws, and deserializeSavedGame reports that as Malformed.
			int currentVersion = Int32.Parse(GameOptions.beliefsVersion);

			// On a mismatch the trees are rebuilt from the unlock statuses and unspent points are
			// recomputed, discarding the stored tree layout. treeVersionUpdated tells the caller
			// this happened.
			if (currentVersion != serializedVersion) {
				resetBeliefsAndPoints(beliefUnlockStatuses);
				treeVersionUpdated = true;
			}

			this.beliefsVersion = currentVersion;
		}
		else { // init values if older version
			initBeliefUnlockStatuses();
			GlobalVariablesManager.Self.load((byte[])null);
		}

		if (version >= 11) {
			this.currentChallengeLives = info.GetInt16("challengeLives");
		}

		if (version >= 12) {
			this.dogPointsFromKnowledge = info.GetInt32("dogPointsFromKnowledge");
			this.dogPointsFromCollection = info.GetInt32("dogPointsFromCollection");
		}

		if (version >= 13) {
			this.sharedStashInventories = (GameUnitEditorSavedata[])info.GetValue("sharedStashInventories", typeof(GameUnitEditorSavedata[]));
		}

		if (version >= 14) {
			this.savedCharactersNames = (Dictionary<string, string>)info.GetValue("savedCharactersNames", typeof(Dictionary<string, string>));
		}

		// Kept for applyMigrations, which runs after deserialization finishes and cannot reach the
		// local version variable.
		loadedVersion = version;

		if (version >= 17) {
			if (savegame != null) {
				object savedCharColor = info.GetValue("savedCharactersColor", typeof(Dictionary<string, int>));
				if (savedCharColor != null) {
					savedCharactersColor = (Dictionary<string, int>)savedCharColor;
				}
			}
		}

		// Gives the stash 5 slots, the same size createAndSetNewSavegame uses, so
		// saveSharedStashGameUnits always has an array to fill.
		if (sharedStashInventories == null) {
			sharedStashInventories = new GameUnitEditorSavedata[5];
		}

		// Builds fresh trees from the unlock statuses when the save held none, so
		// getSavedBeliefTrees never hands out null for a loaded profile.
		if (savedBeliefTrees == null) {
			savedBeliefTrees = BeliefTreeManager.initBeliefs(beliefUnlockStatuses); // FAILSAFE
		}
	}

	// Upgrades a profile read from an older version. It runs once Deserialize has returned, as the
	// data dictionary is filled only then, with this profile as the savegame the migrations write to.
	private void applyMigrations() {
		// The static SetSavedBool, GetSavedBool, getBeliefUnlockStatuses and setBeliefUnlockStatus
		// all act on the static savegame. This profile is therefore made current for the
		// migrations, and the finally block restores whichever profile was current before, even if
		// a migration throws.
		int version = loadedVersion;
		TorletraProfileSavegame previousSavegame = savegame;
		savegame = this;
		try {
		// Each block uses == or <= on the loaded version. A save read at version 20, for example,
		// runs the <=20, ==20, <=21, <=22, <=23 and <=24 blocks, but not ==15, ==17, ==18 or <=19.
		if (version == 15 && savegame != null) {
			if (savegame.data.ContainsKey("WizCandyPopFound")) {
				bool candyPopBeliefFound = Convert.ToBoolean(savegame.data["WizCandyPopFound"]);
				if (candyPopBeliefFound) {
					SetSavedBool("WizCandyPopFound", false);
					SetSavedBool("CandypopBeliefDialog", false);
					if (savegame != null && savegame.savedBeliefTrees != null) {
						// Setting a state other than Known also clears entry 4 of the unlock
						// status array, so the tree shows as locked again.
						setBeliefUnlockStatus(BeliefTreeState.Unknown, 4);
					}
					SetSavedBool("WizDonutFound", true);
				}
			}
		}
		
		if (version == 17 && savegame != null) {
			SetSavedBool("DonutBeliefDialog", false);
			SetSavedBool("PJBsandwichBeliefDialog", false);
			if (savegame.savedBeliefTrees != null) {
				setBeliefUnlockStatus(BeliefTreeState.Unknown, 2);
				setBeliefUnlockStatus(BeliefTreeState.Unknown, 3);
				setBeliefUnlockStatus(BeliefTreeState.Unknown, 4);
				setBeliefUnlockStatus(BeliefTreeState.Unknown, 5);
				setBeliefUnlockStatus(BeliefTreeState.Unknown, 6);
			}
		}

		if (version == 18 && savegame != null) {
			SetSavedBool("BanaBeliefDialog", false);
			SetSavedBool("internetFixed2", false);
		}

		if (version <= 19 && savegame != null) {
			SetSavedBool("cutsceneSeen6", false);
		}

		// VERSION 21 - Chests rework. resetting pries mini-dungeon levels
		if (version <= 20 && savegame != null) {
			SetSavedBool("moonTravel", false);
			SetSavedBool("volcanoDungeonTravel", false);
			SetSavedBool("cryptDungeonTravel", false);
			SetSavedBool("hillsDungeonTravel", false);
			SetSavedBool("lavaBakeryTravel", false);
			SetSavedBool("cryptTravel", false);
		}

		// VERSION 21 FALSE OR UNDEFINED - Belief name fixes
		if (version == 20 && savegame != null && savegame.savedBeliefTrees != null) {
			// An entry is false when its tree is not Known. A belief dialog flag is cleared only
			// when it is set and its tree is still locked, so dialogs for trees already unlocked
			// stay marked as seen.
			bool [] trees = getBeliefUnlockStatuses ();
			if (!trees [1] && GetSavedBool ("BiscuitBeliefDialog"))
				SetSavedBool ("BiscuitBeliefDialog", false);
			if (!trees [2] && GetSavedBool ("PJBsandwichBeliefDialog"))
				SetSavedBool ("PJBsandwichBeliefDialog", false);
			if (!trees [3] && GetSavedBool ("DonutBeliefDialog"))
				SetSavedBool ("DonutBeliefDialog", false);
			if (!trees [4] && GetSavedBool ("CandypopBeliefDialog"))
				SetSavedBool ("CandypopBeliefDialog", false);
			if (!trees [5] && GetSavedBool ("SoylentBeliefDialog"))
				SetSavedBool ("SoylentBeliefDialog", false);

			SetSavedBool ("cutsceneSeen1", true);
		}

		if (version <= 21 && savegame != null) {
			SetSavedBool("TravelingPartyHills", false);
		}

		// VERSIONE 23 - New gifts
		if (version <= 22 && savegame != null) {
			SetSavedBool("TutorialLifeGift", false);
			SetSavedBool("ProtonCannonGift", false);
		}

		// VERSIONE 24 - Early Access
		if (version <= 23 && savegame != null) {
			SetSavedBool("WorthyOfTheSummit", false);
		}

		// VERSIONE [25] - Early Access
		if (version <= 24 && savegame != null) {
			SetSavedBool("CryptYellowDoor", false);
			SetSavedBool("CryptRedDoor", false);
			SetSavedBool("CryptBlueDoor", false);
			SetSavedBool("PulledCryptLever", false);
			SetSavedBool("DefeatedReySkeletron", false);
			SetSavedBool("DefeatedSushiCore", false);
			SetSavedBool("DeepCryptPortalLever", false);
			SetSavedBool("RefrigeratorTrapDefeated", false);
			SetSavedBool("KeikoOnTheMoon", false);
			SetSavedBool("SopheyeHillsA", false);
			SetSavedBool("SopheyeHillsB", false);
			SetSavedBool("SopheyeHillsC", false);
			SetSavedBool("SopheyeHillsC", false);
		}
		} finally {
			savegame = previousSavegame;
		}
	}
	//----------------

	public static bool checkCurrentSavegameBeliefsVersionUpdated() {
		// Returns the flag and clears it in one call, so only the first caller after a load sees
		// true.
		bool retVal = savegame.treeVersionUpdated;
		savegame.treeVersionUpdated = false;
		return retVal;
	}

	/// <summary>
	/// Replaces the current profile with a blank one. Because the name is assigned,
	/// isSavegameLoaded becomes true when saveName is non-empty. All 7 belief statuses start false
	/// and the trees are built from them.
	/// </summary>
	public static void createAndSetNewSavegame(string saveName) {
		savegame = new TorletraProfileSavegame();
		savegame.name = saveName;
		savegame.dogCoins = 0;
		savegame.sharedStashInventories = new GameUnitEditorSavedata[5]; // to override default null value
		savegame.beliefUnlockStatuses = new bool[7];
		savegame.savedBeliefTrees = BeliefTreeManager.initBeliefs(savegame.beliefUnlockStatuses);
	}

	public static void dropCurrentLoadedSavegame() {
		savegame = null;
	}

	public static int getCurrentSavegameVersion() {
		return savegame.version;
	}

	public static TorletraProfileSavegame getCurrentSavegame() {
		return savegame;
	}

	public static void setCurrentSavegame(TorletraProfileSavegame save) {
		savegame = save;
	}

	private void initBeliefUnlockStatuses() {
		if (beliefUnlockStatuses == null) {
			beliefUnlockStatuses = new bool[7];
		}
	}

	//---------------

	public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
		// Writes every key each time, whatever the loaded version was, so a saved profile is
		// always at the current version. Key names must stay in step with the reads in the
		// deserialization constructor.
		info.AddValue("version", version);
		info.AddValue("beliefsVersion", beliefsVersion);
		info.AddValue("name", name);
		info.AddValue("unlockedLevels", unlockedLevels);
		info.AddValue("data", data);
		info.AddValue("earlyAccess", earlyAccess);
		info.AddValue("challengePlayers", challengePlayers);
		info.AddValue("savedBeliefTrees", savedBeliefTrees);
		info.AddValue("beliefUnlockStatuses", beliefUnlockStatuses);
		info.AddValue("challengeMoneys", challengeMoneys);
		info.AddValue("dogCoins", dogCoins);
		info.AddValue("playtime", playtime);
		info.AddValue("challengePosition", challengePosition);
		info.AddValue("difficulty", gameDifficulty);
		info.AddValue("minimapOpacity", minimapOpacity);
		info.AddValue("campaignPlayerSelection", campaignPlayerSelection);
		info.AddValue("sharedInventory", sharedInventory);
		info.AddValue("sharedStashInventories", sharedStashInventories);
		info.AddValue("experiencePoints", experiencePoints);
		info.AddValue("experienceLevel", experienceLevel);
		info.AddValue("dogPointsFromKnowledge", dogPointsFromKnowledge);
		info.AddValue("dogPointsFromCollection", dogPointsFromCollection);
		info.AddValue("unspentDogPoints", unspentDogPoints);
		info.AddValue("globalVariables", globalVariables);
		info.AddValue("challengeLives", currentChallengeLives);
		info.AddValue("savedCharactersNames", savedCharactersNames);
		info.AddValue("savedCharactersColor", savedCharactersColor);
	}
	//----------------

	public static DeserializeSaveOutcome deserializeSavedGame(string savegameFullFileName, ref TorletraProfileSavegame savegameToFill) {
		// Only the Ok outcome means savegameToFill holds a deserialized and migrated profile. The
		// ref is assigned before applyMigrations runs, so if a migration throws, the outcome is
		// Malformed while savegameToFill already holds the deserialized object. The loaded profile
		// is not made current here; callers do that with setCurrentSavegame.
		if (GameOptions.Self.debugFileSystem) {
			Debug.Log ("SCMZPROFILESAVEGAME -> deserialize: " + savegameFullFileName);
		}
		Stream stream = null;
		try {
			if (!EvilFileSystem.Self.FileExists(savegameFullFileName, true))
				return DeserializeSaveOutcome.Missing;
			stream = EvilFileSystem.Self.FileOpen(savegameFullFileName, FileMode.Open, FileAccess.Read, true);

			BinaryFormatter bf = new BinaryFormatter();
			// VersionDeserializationBinder resolves the type names read from the stream.
			bf.Binder = new VersionDeserializationBinder();

			savegameToFill = (TorletraProfileSavegame)bf.Deserialize(stream);
			savegameToFill.applyMigrations();

			stream.Close();
		}
		catch (TorletraProfileSavegame.WipeSaveException) {
			// needed to correctly close the stream, other exception catch redirect the error to DeserializeSaveOutcome.Malformed
			if (stream != null)
				stream.Close();
			return DeserializeSaveOutcome.HasToBeWiped;
		}
		catch (EvilFileSystemGeneric.CorruptedMountPoint)
		{
			return DeserializeSaveOutcome.CorruptedMountPoint;
		}
		catch (EvilFileSystemGeneric.NoSpaceOnDisk)
		{
			return DeserializeSaveOutcome.NoSpaceOnDisk;
		}
		catch (Exception ex) {
			if (stream != null)
				stream.Close();
			Debug.LogError("Error loading savegame");
			Debug.LogException(ex);
			return DeserializeSaveOutcome.Malformed;
		}

		if (GameOptions.Self.debugFileSystem) {
			Debug.Log("SCMZPROFILESAVEGAME -> deserialize correct (end)");
		}
		
		return DeserializeSaveOutcome.Ok;
	}

	// BELIEFS
	public static BeliefTree[] getSavedBeliefTrees() {
		return savegame.savedBeliefTrees;
	}

	public static bool[] getBeliefUnlockStatuses() {
		return savegame.beliefUnlockStatuses;
	}

	public static void setBeliefUnlockStatus(BeliefTreeState status, int treeNumber) {
		// Keeps the tree state and the bool array in step: only Known stores true. treeNumber must
		// be valid for both arrays, which hold 7 entries for new profiles.
		savegame.savedBeliefTrees[treeNumber].currentTreeState = status;
		savegame.beliefUnlockStatuses[treeNumber] = (status == BeliefTreeState.Known);
	}

	public void resetBeliefsAndPoints(bool[] treesUnlockStatuses = null) {
		// When no statuses are passed, the current static profile's statuses are used, not this
		// instance's.
		if (treesUnlockStatuses == null){
			treesUnlockStatuses = savegame.beliefUnlockStatuses;
		}

		savedBeliefTrees = BeliefTreeManager.initBeliefs(treesUnlockStatuses);
		// Unspent points are rebuilt from their sources. With experienceLevel 3, dogPointsPerLevel
		// 2, knowledge 1 and collection 4, unspent becomes 6 + 1 + 4 = 11.
		unspentDogPoints = experienceLevel * GameOptions.Self.dogPointsPerLevel + dogPointsFromKnowledge + dogPointsFromCollection;
	}

	public static void resetLoadedSaveBeliefsAndPoints(bool saveProfile, bool[] treesUnlockStatuses = null, bool managePlayerPerks = false) {
		// Perks are removed from playing players before the trees are rebuilt and reapplied
		// afterwards, so players end up with perks that match the new trees.
		if (managePlayerPerks) { // Daje i perks dei beliefs al player. DA DEPRECARE quando i beliefs saranno delle scelte del player e non gli daremo piu' tutto giá da inizio
			foreach (GamePlayManager.PlayerEntity g in GamePlayManager.Self.playingPlayers) {
				g.playerController.removeBeliefsPerks ();
			}
			BeliefTreeManager.clearSavedBeliefPerks ();
		}

		if (treesUnlockStatuses == null){
			treesUnlockStatuses = savegame.beliefUnlockStatuses;
		}

		savegame.savedBeliefTrees = BeliefTreeManager.initBeliefs(treesUnlockStatuses);
		// Same sum as resetBeliefsAndPoints: level points plus knowledge plus collection points.
		setUnspentDogPoints (getDogPointsFromLevel () + getDogPointsFromKnowledge () + getDogPointsFromCollection (), false);

		if (managePlayerPerks) {
			foreach (GamePlayManager.PlayerEntity g in GamePlayManager.Self.playingPlayers) {
				g.playerController.applyBeliefsPerks ();
			}
		}
	}

	// LEVELS
	public static bool getLevelUnlocked(string levelId) {
		return savegame.unlockedLevels.Contains(levelId);
	}

	public static void unlockLevel(string levelId) {
		// Adds each level id at most once, so the list has no duplicates.
		if (!savegame.unlockedLevels.Contains(levelId))
			savegame.unlockedLevels.Add(levelId);
	}

	// DATA
	public static void SetSavedString(string id, string value) {
		// The indexer overwrites an existing key; it does not throw on duplicates.
		savegame.data[id] = value;
	}

	public static string GetSavedString(string id) {
		if (savegame.data.ContainsKey(id))
			return savegame.data[id];
		return string.Empty;
	}

	public static void SetSavedInt(string id, int value) {
		savegame.data[id] = value.ToString();
	}

	public static int GetSavedInt(string id) {
		if (savegame.data.ContainsKey(id))
			return Convert.ToInt32(savegame.data[id]);
		return 0;
	}

	public static void SetSavedFloat(string id, float value) {
		savegame.data[id] = value.ToString();
	}
	
	public static float GetSavedFloat(string id) {
		if (savegame.data.ContainsKey(id))
			return (float) Convert.ToDouble(savegame.data[id]);
		return 0;
	}
	
	public static void SetSavedBool(string id, bool value) {
		// Stores "True" or "False", which Convert.ToBoolean in GetSavedBool parses back.
		savegame.data[id] = value.ToString();
	}
	
	public static bool containsDataVariable(string id) {
		return savegame.data.ContainsKey(id);
	}

	public static bool GetSavedBool(string id) {
		if (savegame.data.ContainsKey(id))
			return Convert.ToBoolean(savegame.data[id]);
		return false; 
	}

	// CHALLENGE MONEYS
	public static int getProfileSalami() {
		return savegame.challengeMoneys;
	}

	public static void setProfileSalami(int value) {
		// Negative values become 0 and large ones are capped at 999999999.
		savegame.challengeMoneys = Mathf.Clamp(value, 0, 999999999);
	}

	// DOG POINTS
	public static int getDogCoins() {
		return savegame.dogCoins;
	}
	
	public static void setDogCoins(int value) {
		savegame.dogCoins = Mathf.Clamp(value, 0, 999999999);
	}

	public static void removeDogCoins(int value) {
		// Goes through the clamp, so removing 50 from 30 coins leaves 0 rather than a negative
		// balance.
		setDogCoins(getDogCoins() - value);
	}

	public static void addDogCoins(int value) {
		setDogCoins(getDogCoins() + value);
	}
	
	// CHALLENGE POSITION
	public static string getChallengePosition() {
		return savegame.challengePosition;
	}
	
	public static void setChallengePosition(string position) {
		savegame.challengePosition = position;
	}

	//
	public static string getSavedCharacterName(string character) {
		string characterName;

		try {
			// With no stored name code, or an empty one, the character key is looked up in
			// CatalogManager. Any exception during the lookup takes the same fallback. Otherwise
			// the stored code is turned back into text by NameReaderPanel.
			if (!savegame.savedCharactersNames.TryGetValue(character, out characterName) || characterName.IsNullOrEmpty()) {
				return CatalogManager.Self[character];
			}
		} catch {
			return CatalogManager.Self[character];
		}

		return NameReaderPanel.rebuildTextFromCode(characterName);
	}

	public static string getSavedCharacterNameKeyCode(string character) {
		string characterName;

		try {
			// Returns the raw stored code, without rebuilding it into text, or an empty string
			// when none is stored.
			if (!savegame.savedCharactersNames.TryGetValue(character, out characterName) || characterName.IsNullOrEmpty()) {
				return string.Empty;
			}
		} catch {
			return string.Empty;
		}

		return characterName;
	}

	public static void setSavedCharacterNameKeys(string character, string nameKeyCode) {
		if (savegame.savedCharactersNames.ContainsKey(character)) {
			savegame.savedCharactersNames[character] = nameKeyCode;
		} else {
			savegame.savedCharactersNames.Add(character, nameKeyCode);
		}
	}
	
	//
	public static int getSavedCharacterColor(string character) {
		int colorVal;

		try {
			// 0 is returned for characters with no stored color.
			if (!savegame.savedCharactersColor.TryGetValue(character, out colorVal)) {
				return 0;
			}
		}
		catch {
			return 0;
		}

		return colorVal;
	}

	public static void setSavedCharacterColor(string character, int colorVal) {
		if (savegame.savedCharactersColor.ContainsKey(character)) {
			savegame.savedCharactersColor[character] = colorVal;
		}
		else {
			savegame.savedCharactersColor.Add(character, colorVal);
		}		
	}
	
	// SHARED INVENTORY
	public static GameUnitEditorSavedata getSharedInventorySavedata() {
		return savegame.sharedInventory;
	}

	public static void saveSharedGameUnit(GameUnit sharedGameunit) {
		if (sharedGameunit == null)
			return;
		// A null unit leaves the previous shared inventory in place.
		savegame.sharedInventory = new GameUnitEditorSavedata(sharedGameunit, true);
	}

	// SHARED STASH INVENTORIES
	public static GameUnitEditorSavedata[] getSharedStashInventorySavedata() {
		return savegame.sharedStashInventories;
	}

	public static void saveSharedStashGameUnits(GameUnit[] sharedStashGameunits) {
		if (sharedStashGameunits == null)
			return;
		// Copies units slot by slot up to the stash length. It stops at the first null unit, so
		// later slots keep their earlier contents.
		for (int i = 0; i < savegame.sharedStashInventories.Length; i++) {
			if (sharedStashGameunits[i] == null) {
				return;
			}

			savegame.sharedStashInventories[i] = new GameUnitEditorSavedata(sharedStashGameunits[i], true);
		}
	}
	
	// PLAYERS
	public static Dictionary<string, GameUnitEditorSavedata> getAllChallengePlayersSavedataCopy() {
		// A new dictionary, so callers can add or remove keys freely; the savedata values are the
		// same objects as in the profile.
		return new Dictionary<string, GameUnitEditorSavedata>(savegame.challengePlayers);
	}

	public static GameUnitEditorSavedata getChallengePlayerSavedata(string character) {
		GameUnitEditorSavedata playerSavedata;
		if (!savegame.challengePlayers.TryGetValue(character, out playerSavedata))
			return null;
		return playerSavedata;
	}
	
	public static void saveChallengePlayerSavedata(GameUnit player) {
		if (!savegame.challengePlayers.ContainsKey(player.gameUnitName)) {
			savegame.challengePlayers.Add(player.gameUnitName, null);
		}
		// Keyed by gameUnitName; saving a player again replaces its earlier entry.
		savegame.challengePlayers[player.gameUnitName] = new GameUnitEditorSavedata(player, true);
	}

	// PLAYTIME
	public static void addPlayTime(float minutes) {
		// The double total is narrowed to float, increased, then clamped to 0..60039.
		savegame.playtime = Mathf.Clamp((float) savegame.playtime + minutes, 0, 60039f);
	}
	
	public static int getPlayTime() {
		// Rounded to a whole number, so a total of 12.4 reports 12.
		return Mathf.RoundToInt((float) savegame.playtime);
	}
	
	// MINIMAP OPACITY
	public static float getMinimapOpacity() {
		return savegame.minimapOpacity;
	}

	public static int getMinimapOpacity100() {
		// Converts the 0..1 opacity to a percentage, such as 0.6 to 60.
		return Mathf.RoundToInt(savegame.minimapOpacity * 100f);
	}
	
	public static void setMinimapOpacity(float value) {
		savegame.minimapOpacity = Mathf.Clamp(value, 0f, 1f);
	}
	
	public static void riseMinimapOpacity() {
		// Steps of 0.1 go through the clamp, so rising from 0.95 gives 1.
		setMinimapOpacity(savegame.minimapOpacity + 0.1f);
	}
	
	public static void lowerMinimapOpacity() {
		setMinimapOpacity(savegame.minimapOpacity - 0.1f);
	}

	public static bool isSavegameLoaded() {
		// A profile without a name, including the default one created at startup, does not count
		// as loaded.
		return savegame != null && !savegame.name.IsNullOrEmpty();
	}

	// DIFFICULTY
	public static int getCurrentDifficultyIndex() {
		return savegame.gameDifficulty;
	}
	// wrappers di buona educazione
	public static bool isCurrentDifficultyMax() {
		return (savegame.gameDifficulty == 3);
	}
	public static bool isCurrentDifficultyMin() {
		return (savegame.gameDifficulty == 0);
	}

	public static void setDifficulty(int value) {
		// The index is kept within 0..3, matching the Max and Min checks above. The drop cutoff
		// tables are rebuilt on every call, even when clamping leaves the value unchanged.
		savegame.gameDifficulty = Mathf.Clamp(value, 0, 3);

		DropPreset.RollData.generateCutoffPresetTables();
	}

	public static void riseDifficulty() {
		setDifficulty(savegame.gameDifficulty + 1);
	}
	
	public static void lowerDifficulty() {
		setDifficulty(savegame.gameDifficulty - 1);
	}


	// NAME
	public static string getName() {
		return savegame.name;
	}

	// DOG LEVEL / EXPERIENCE
	public static int getExperiencePoints() {
		return savegame.experiencePoints;
	}
	
	public static int pointsForNextLevel {
		get {
			// Threshold for the current level. With expCurveBase 100 and expCurveIncrement 50,
			// level 2 needs 200 points.
			return GameOptions.Self.expCurveBase + GameOptions.Self.expCurveIncrement * savegame.experienceLevel;
		}
	}
	
	public static void addExperiencePoints(int value, bool forceIfCannotObtain = false, bool cannotBeModifiedByMultipliers = false) {
		// Experience is ignored until the "canObtainExperience" flag is set, unless the caller
		// forces it. initializeStoryVariables sets that flag to false.
		if (!forceIfCannotObtain && !GetSavedBool("canObtainExperience"))
			return;

		// The tier is captured before any level-up so a tier change can be detected at the end.
		int currTier = getCurrentTierFromLevel();

		if (!cannotBeModifiedByMultipliers)
			value = Mathf.RoundToInt(value * GameOptions.Self.expRewardGlobalMultiplier * LootSystem.totalExperienceGainModifier);

		savegame.experiencePoints += value;
		
		if (savegame.experienceLevel >= GameOptions.Self.finalMaxDogLevels) {
			savegame.experiencePoints = 0;
		}
		
		// At the current level cap, points are held at the threshold, so the bar shows full while
		// the loop below cannot level up.
		if (savegame.experienceLevel >= GameOptions.Self.currentMaxDogLevels) {
			savegame.experiencePoints = Mathf.Min(savegame.experiencePoints, pointsForNextLevel);
		}
		
		bool levelUp = false;
		// Each pass subtracts the threshold for the level being left, then raises the level, which
		// raises the next threshold. From level 0 with 90 points, a threshold of 100 and an
		// increment of 50, adding 30 gives 120, then 20 points at level 1, where 150 is needed.
		while (savegame.experiencePoints >= pointsForNextLevel && savegame.experienceLevel < GameOptions.Self.currentMaxDogLevels) {
			levelUp = true;
			savegame.experiencePoints -= pointsForNextLevel;
			addExperienceLevel();
			
			PlayerProfileManager.Self.setStat("experienceLevel", getExperienceLevel());
		}
		
		if (GameGui.Self != null) {
			GameGui.Self.updateLevelingBar(savegame.experiencePoints, savegame.experienceLevel, pointsForNextLevel, levelUp);
		}

		if (currTier < getCurrentTierFromLevel()) {
			GameOptions.Self.storyAchievementGui.spawn (CatalogManager.Self["TIER_HAS_RISEN"], null);
		}
	}
	
	public static int getExperienceLevel() {
		return (savegame == null ? 0 : savegame.experienceLevel);
	}
	
	public static void resetCurrentSaveExperience() {

		// Beliefs are reset first, while the old level still counts toward unspent points. Perks
		// are managed only when ChallengeGameplay.Self exists. All points are then zeroed
		// afterwards.
		resetLoadedSaveBeliefsAndPoints(false, null, ChallengeGameplay.Self != null);

		savegame.experiencePoints = 0;
		savegame.experienceLevel = 0;
		savegame.dogPointsFromKnowledge = 0;
		savegame.dogPointsFromCollection = 0;
		savegame.unspentDogPoints = 0;
		
		if (GameGui.Self != null) {
			GameGui.Self.updateLevelingBar(savegame.experiencePoints, savegame.experienceLevel, pointsForNextLevel, false);
		}
	}
	
	public static void addExperienceLevel() {
		// Capped at currentMaxDogLevels; the level-up is reported to analytics and grants
		// dogPointsPerLevel unspent points.
		savegame.experienceLevel = Mathf.Clamp(savegame.experienceLevel + 1, 0, GameOptions.Self.currentMaxDogLevels);
		AnalyticsHelper.LevelUp(getExperienceLevel(), getPlayTime());
		savegame.unspentDogPoints += GameOptions.Self.dogPointsPerLevel;
	}
	
	public static void setUnspentDogPoints(int value, bool saveProfile = true) {
		savegame.unspentDogPoints = value;
	}
	
	public static int getUnspentDogPoints() {
		return savegame.unspentDogPoints;
	}
	
	public static int getDogPointsFromLevel() {
		return savegame.experienceLevel * GameOptions.Self.dogPointsPerLevel;
	}
			
	public static int getDogPointsFromKnowledge() {
		return savegame.dogPointsFromKnowledge;
	}
	
	public static void addDogPointsFromKnowledge(int value) {
		int lastValue = savegame.dogPointsFromKnowledge;
		// Unspent points change only by the amount actually applied after the clamp. With a
		// maximum of 10 and a current value of 8, adding 5 stores 10 and adds 2 unspent points; a
		// negative value lowers both.
		savegame.dogPointsFromKnowledge = Mathf.Clamp(savegame.dogPointsFromKnowledge + value, 0, GameOptions.Self.maxDogPointsFromKnowlede);
		
		savegame.unspentDogPoints += (savegame.dogPointsFromKnowledge - lastValue);
	}
	
	public static int getDogPointsFromCollection() {
		return savegame.dogPointsFromCollection;
	}
	
	public static void addDogPointsFromCollection(int value) {
		int lastValue = savegame.dogPointsFromCollection;
		// Same clamp-and-delta rule as addDogPointsFromKnowledge, bounded by
		// maxDogPointsFromCollection.
		savegame.dogPointsFromCollection = Mathf.Clamp(savegame.dogPointsFromCollection + value, 0, GameOptions.Self.maxDogPointsFromCollection);
		
		savegame.unspentDogPoints += (savegame.dogPointsFromCollection - lastValue);
	}
	
	public static int getCurrentTierFromLevel() {
		// Tiers start at 1. If dogLevelsPerTier is 5, levels 0 through 5 give tier 1 (for level 5,
		// (5−1)/5 floors to 0) and level 6 gives tier 2.
		return Mathf.FloorToInt(Mathf.Max(savegame.experienceLevel - 1, 0) / GameOptions.Self.dogLevelsPerTier) + 1;
	}

	// GLOBAL VARIABLES
	public static void setGlobalVariables(byte[] globalData) {
		savegame.globalVariables = globalData;
	}

	public static bool hasCharacterBeenUnlocked (string characterName) {
		// Reads the same "UnlockedChar" + name keys that initializeStoryVariables sets to false.
		return GetSavedBool ("UnlockedChar" + characterName); 
	}

	public static void setCharacterBeenUnlocked (string characterName) {
		SetSavedBool ("UnlockedChar" + characterName, true);
	}

	//LIVES SYSTEM
	public static int getCurrentChallengeLives() {
		return savegame.currentChallengeLives;
	}

	public static void setCurrentChallengeLives(int value) {
		savegame.currentChallengeLives = value;
	}

	public static void resetCurrentChallengeLives(bool forceReset = false) {
		int startingLives = GameDifficulty.currentDifficulty.startingLivesAmount;

		// Only raises lives to the starting amount. With 5 lives and a start of 3, lives stay at 5
		// unless forceReset is true.
		if (!forceReset && savegame.currentChallengeLives >= startingLives)
			return;

		savegame.currentChallengeLives = startingLives;
	}

	// PUT STORY RELATED SAVED BOOLEANS HERE (CLEAR SAVED BELIEFS ALSO) //
	public static void initializeStoryVariables() {
		// Writes every story key explicitly, so containsDataVariable is true for each of them
		// afterwards. Several keys match the ones applyMigrations resets, so new and migrated
		// profiles share those defaults.
		savegame.currentChallengeLives = GameDifficulty.currentDifficulty.startingLivesAmount;
		SetSavedBool("canObtainExperience", false);
		SetSavedBool("tvStatue_Academy", false);
		SetSavedBool("tvStatue_AcademyCrypt", false);
		SetSavedBool("tvStatue_HillsOverworldLeft", false);
		SetSavedBool("tvStatue_HillsOverworldRight", false);
		SetSavedBool("tvStatue_VolcanoOverworld", false);
		SetSavedBool("tvStatue_LavaBakery", false);
		SetSavedBool("tvStatue_LaserMonastery", false);
		SetSavedBool("tvStatue_AcademyDeepCrypt", false);
		SetSavedBool("tvStatue_Moon", false);
		SetSavedBool("tvStatue_HillsCave", false);
		SetSavedBool("tvStatue_VolcanoCave", false);
		SetSavedBool("tvStatue_FrozenCave", false);
		SetSavedBool("tvStatue_OceanCave", false);
		SetSavedBool("tvStatue_TutorialCave", false);
		SetSavedBool("tvStatue_InternetLudo", false);
		SetSavedBool("tvStatue_FrozenOverworld", false);
		SetSavedBool("tvStatue_HillsRandomDungeon", false);
		SetSavedBool("tvStatue_VolcanoRandomDungeon", false);
		SetSavedBool("tvStatue_CryptRandomDungeon", false);
		SetSavedBool("tvStatue_WpdElevator", false);
		SetSavedBool("jailTravel", false);
		SetSavedBool("academyTravel", false);
		SetSavedBool("hillsTravel", false);
		SetSavedBool("volcanoTravel", false);
		SetSavedBool("mountainTravel", false);
		SetSavedBool("moonTravel", false);
		SetSavedBool("volcanoDungeonTravel", false);
		SetSavedBool("cryptDungeonTravel", false);
		SetSavedBool("hillsDungeonTravel", false);
		SetSavedBool("lavaBakeryTravel", false);
		SetSavedBool("cryptTravel", false);
		SetSavedBool("granoduroVisited", false);
		SetSavedBool("terremotorroneVisited", false);
		SetSavedBool("teleWcVisited", false);
		SetSavedBool("ponteVolpeVisited", false);
		SetSavedInt("villageDecoration", 0);
		SetSavedBool("villageBank", false);
		SetSavedBool("villageNegozioUsabili", false);
		SetSavedBool("villageNegozioArmors", false);
		SetSavedBool("villageNegozioTrinkets", false);
		SetSavedBool("villageNegozioFumetteria", false);
		SetSavedBool("villageTaverna", false);
		SetSavedBool("villageLaboratory", false);
		SetSavedInt("playerSharedStash", 0);
		SetSavedBool("UnlockedCharCulocane", false);
		SetSavedBool("UnlockedCharBana", false);
		SetSavedBool("UnlockedCharBones", false);
		SetSavedBool("UnlockedCharCook", false);
		SetSavedBool("UnlockedCharDaw", false);
		SetSavedBool("UnlockedCharEvilino", false);
		SetSavedBool("UnlockedCharFlascio", false);
		SetSavedBool("UnlockedCharKogeema", false);
		SetSavedBool("UnlockedCharMariangiongiangela", false);
		SetSavedBool("UnlockedCharNonnoLaser", false);
		SetSavedBool("UnlockedCharPesceman", false);
		SetSavedBool("UnlockedCharSio", false);
		SetSavedBool("UnlockedCharYogurt", false);
		SetSavedBool("UnlockedCharMalvagius", false);
		SetSavedBool("cutsceneSeen1", false);
		SetSavedBool("cutsceneSeen2", false);
		SetSavedBool("cutsceneSeen3", false);
		SetSavedBool("cutsceneSeen4", false);
		SetSavedBool("cutsceneSeen5", false);
		SetSavedBool("cutsceneSeen6", false);
		SetSavedBool("collectorQuiz", false);
		SetSavedBool("wpdAscensoreVero", false);
		SetSavedBool("PresentazioneSlavina", false);
		SetSavedBool("slavinaMainSolved", false);
		SetSavedBool("slavinaSale", false);
		SetSavedBool("slavinaOsceno", false);
		SetSavedBool("slavinaKrakamon", false);
		SetSavedBool("WizScarecrowFound", false);
		SetSavedBool("WizDonutFound", false);
		SetSavedBool("WizSoylentFound", false);
		SetSavedBool("WizPJBSandwichFound", false);
		SetSavedBool("WizCandyPopFound", false);
		SetSavedBool("WizBiscuitFound", false);
		SetSavedBool("wpdDungeonSolved", false);
		SetSavedBool("internetOpened", false);
		SetSavedBool("internetFixed", false);
		SetSavedBool("internetFixed2", false);
		SetSavedBool("KeikoGameIntro", false);
		SetSavedBool("BiscuitBeliefDialog", false);
		SetSavedBool("DonutBeliefDialog", false);
		SetSavedBool("CandypopBeliefDialog", false);
		SetSavedBool("SoylentBeliefDialog", false);
		SetSavedBool("PJBsandwichBeliefDialog", false);
		SetSavedBool("BanaBeliefDialog", false);
		SetSavedBool("PresentazioneGioielliEis", false);
		SetSavedBool("PresentazioneLabCulocane", false);
		SetSavedBool("PresentazioneBancaBiciandalf", false);
		SetSavedBool("PresentazioneFumetteriaPaoPao", false);
		SetSavedBool("PresentazioneItemsMasterLele", false);
		SetSavedBool("PresentazioneArmorSdrinpallo", false);
		SetSavedBool("PresentazioneBarmanPa", false);
		SetSavedBool("PresentazioneBrenaRespec", false);
		SetSavedBool("PresentazioneMarisoDecor", false);
		SetSavedBool("PresentazionePatenti", false);
		SetSavedBool("PresentazioneSindaco", false);
		SetSavedBool("DungeonUnlocked1", false);
		SetSavedBool("DungeonUnlocked2", false);
		SetSavedBool("DungeonCleared1", false);
		SetSavedBool("DungeonCleared2", false);
		SetSavedBool("PresentazioneSio", false);
		SetSavedBool("PresentazioneYogurt", false);
		SetSavedBool("PresentazioneEvilino", false);
		SetSavedBool("PresentazioneNonnoLaser", false);
		SetSavedBool("PresentazioneMariangiongiangela", false);
		SetSavedBool("PresentazionePesceman", false);
		SetSavedBool("PresentazioneKogeema", false);
		SetSavedBool("AbominationPlace1", false);
		SetSavedBool("AbominationPlace2", false);
		SetSavedBool("AbominationPlace3", false);
		SetSavedBool("AbominationPlace4", false);
		SetSavedInt("AbominationLevel", 0);
		SetSavedInt("MalvagiusLevel", 0);
		SetSavedBool("MalvagiusPlaceHills", false);
		SetSavedBool("MalvagiusPlaceBakery", false);
		SetSavedBool("MalvagiusPlaceMonastery", false);
		SetSavedBool("SavedMariangio", false);
		SetSavedBool("GameCompleted", false);
		SetSavedBool("PresentazioneMuseum", false);
		SetSavedBool("PresentazioneSpedizioni", false);
		SetSavedBool("SpedizioneReady", false);
		SetSavedBool("DeepCryptLights", false);
		SetSavedBool("TravelingPartyHills", false);
		SetSavedBool("TutorialLifeGift", false);
		SetSavedBool("ProtonCannonGift", false);
		SetSavedBool("WorthyOfTheSummit", false);
		SetSavedBool("CryptYellowDoor", false);
		SetSavedBool("CryptRedDoor", false);
		SetSavedBool("CryptBlueDoor", false);
		SetSavedBool("PulledCryptLever", false);
		SetSavedBool("DefeatedReySkeletron", false);
		SetSavedBool("DefeatedSushiCore", false);
		SetSavedBool("DeepCryptPortalLever", false);
		SetSavedBool("RefrigeratorTrapDefeated", false);
		SetSavedBool("KeikoOnTheMoon", false);
		SetSavedBool("SopheyeHillsA", false);
		SetSavedBool("SopheyeHillsB", false);
		SetSavedBool("SopheyeHillsC", false);
		SetSavedBool("UnlockedCharSopheye", false);
	}
}
