/*
 * Saves the current profile savegame to disk and loads it back, using rotating numbered backups
 * when the main file fails. Callers ask for a save with scheduleSave. LateUpdate picks the request
 * up at frame end and calls saveAll, then turns the shared static savingState and saveErrorCode
 * into a log line or an error window. saveAll serializes with the formatter created in Start, so
 * Start must run before any save. It writes either on the calling thread or on a single background
 * thread, and it joins any earlier write first. loadSaveGame walks the backup chain that
 * createSaveBackup maintains, and the demo helpers copy slots 1 to 3 between the profile folder
 * and the demo folder.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using Rewired;

public class SavegameUtility : MonoBehaviour
{
    /// <summary>
    /// Request flag that LateUpdate reads and clears only while savingState is Idle, so a request
    /// made during a save waits for the next idle frame, and a SaveError frame discards it.
    /// </summary>
    public static bool saveAtFrameEnd;
    /// <summary>
    /// Passed to saveAll as createBackup. A second scheduleSave in the same frame overwrites it
    /// instead of combining with it.
    /// </summary>
    public static bool saveBackup;
    /// <summary>
    /// When true, LateUpdate only logs save errors and shows no error window.
    /// </summary>
    public static bool saveLoadErrorFeedbackManagedExternally;
    public static string demoSavegamesPath = "./DemoConfig/";

    /// <summary>
    /// Shared between the main thread and the saving thread: saveAll sets Saving before starting
    /// the thread, the thread sets SavedCorrectly or SaveError, and LateUpdate resets both to Idle.
    /// </summary>
    public static SavingState savingState;

    /// <summary>
    /// 1 means no current savegame and 3 means the write failed. LateUpdate passes it to
    /// getCatalogEntryFromErrorIndex and then resets it to 0.
    /// </summary>
    public static int saveErrorCode;

    public enum LoadSaveOutcome
    {
        Ok,

        HadToBeWiped,   //salvataggio da wipare (errore di version)

        CorruptOrMissing_LoadedBackup,      //salvagguio corrotto, backup caricato
        Malformed,        //salvataggio corrotto impossibile caricare il backup

        CorruptedMountPoint,

        NoSpaceOnDisk,      //finito lo spazio su disco, il savegame era inesistente o corrotto

        Missing         //salvataggio inesistente, backup inesistenti o corrotti (nuovo salvataggio)
    }

    public enum SavingState
    {
        Idle,
        Saving,
        SavedCorrectly,
        SaveError
    }

    /// <summary>
    /// Set whenever a save starts. The first later Idle frame with no pending save refreshes
    /// achievement stats once and clears it.
    /// </summary>
    public static bool checkAchievementsOnFrameEnd;

    /// <summary>
    /// Gameplay-timer time at which LateUpdate last started a save.
    /// </summary>
    float lastSaveTime;
    float backgroundSaveInterval = 300;

    /// <summary>
    /// Holds the serialized bytes of the latest saveAll. The saving thread reads and closes it,
    /// which is why saveAll joins the previous thread before replacing it.
    /// </summary>
    static MemoryStream stream;
    static IFormatter formatter;
    /// <summary>
    /// At most one write thread runs at a time, because saveAll joins this one before starting
    /// another.
    /// </summary>
    static Thread savingThread;

    public static void dumpSaveCallerLogs()
    {
    }

    static bool debugForceSaveFail = false;

    /// <summary>
    /// Builds a newline-separated text listing of the current savegame's fields for diagnostics.
    /// Each null collection gets its own NO line, and when no savegame is loaded the result is only
    /// the header plus NO SAVEGAME.
    /// </summary>
    public static string dumpSavegame()
    {
        string text = "*** SAVEGAME DUMP ***" + "\n";
        TorletraProfileSavegame gSavegame = TorletraProfileSavegame.getCurrentSavegame();
        if (gSavegame == null)
            text += "NO SAVEGAME";
        else
        {
            text += "NAME: " + gSavegame.name + "\n";
            text += "DIFFICULTY: " + gSavegame.gameDifficulty + "\n";
            text += "PLAYTIME" + gSavegame.playtime + "\n";
            text += "BELIEFS VERSION: " + gSavegame.beliefsVersion + "\n"; ;
            text += "CHALLENGE MONEYS: " + gSavegame.challengeMoneys + "\n"; ;
            text += "CHALLENGE POSITION: " + gSavegame.challengePosition + "\n"; ;
            text += "CHALLENGE LIVES: " + gSavegame.currentChallengeLives + "\n"; ;
            text += "DOG COINS: " + gSavegame.dogCoins + "\n"; ;
            text += "DOG COINS COLLECTION: " + gSavegame.dogPointsFromCollection + "\n"; ;
            text += "DOG COINS KNOWLEDGE: " + gSavegame.dogPointsFromKnowledge + "\n"; ;
            text += "EXPERIENCE LEVEL: " + gSavegame.experienceLevel + "\n"; ;
            text += "EXPERIENCE POINTS: " + gSavegame.experiencePoints + "\n"; ;
            text += "UNSPENT DOG POINTS: " + gSavegame.unspentDogPoints + "\n"; ;

            // Belief statuses go on a single line, separated by spaces.
            if (gSavegame.beliefUnlockStatuses != null)
            {
                string bs = "BELIEF UNLOCK STATUSES: ";
                for (int i = 0; i < gSavegame.beliefUnlockStatuses.Length; i++)
                    bs += gSavegame.beliefUnlockStatuses[i] + " ";
                text += bs + "\n";
            }
            else
                text += "NO BELIEF UNLOCK STATUSES" + "\n";

            if (gSavegame.savedBeliefTrees != null)
            {
                string bs = "SAVED BELIEF TREES: " + "\n";
                for (int i = 0; i < gSavegame.savedBeliefTrees.Length; i++)
                    bs += gSavegame.savedBeliefTrees[i].currentTreeState + "\n";
                text += bs + "\n";
            }
            else
                text += "NO SAVED BELIEF TREES" + "\n";

            if (gSavegame.savedCharactersNames != null)
            {
                string bs = "SAVED CHAR NAMES: " + "\n";
                foreach (KeyValuePair<string, string> kv in gSavegame.savedCharactersNames)
                    bs += kv.Key + " " + kv.Value + "\n";
                text += bs + "\n";
            }
            else
                text += "NO SAVED CHAR NAMES" + "\n";

            if (gSavegame.data != null)
            {
                string bs = "DATA: " + "\n";
                foreach (KeyValuePair<string, string> kv in gSavegame.data)
                    bs += kv.Key + " " + kv.Value + "\n";
                text += bs + "\n";
            }
            else
                text += "NO DATA" + "\n";
        }

        return text;
    }

    /// <summary>
    /// Only sets flags. The save itself happens in the next LateUpdate that finds savingState Idle,
    /// for example scheduleSave with true followed by scheduleSave with false in the same frame
    /// saves without a backup.
    /// </summary>
    public static void scheduleSave(string saveCallerId, bool doSaveBackup = false)
    {
        saveAtFrameEnd = true;
        saveBackup = doSaveBackup;
    }

    /// <summary>
    /// Registers the replacement handler for inventory units that fail to load, and creates the
    /// shared formatter that saveAll dereferences, so no save can serialize before this runs.
    /// </summary>
    void Start()
    {
        InventorySavedata.defaultOnSavedGameUnitLoadFail += torletraOnSavedGameunitLoadFail;

        formatter = new BinaryFormatter();

        formatter.Binder = new VersionDeserializationBinder();
    }

    /// <summary>
    /// Returns a replacement unit for a saved slot whose unit could not be loaded. It picks the
    /// replacer matching the slot's allowed tag, or one of the six replacers at random for any
    /// other tag. It can still return null if instantiateGu fails.
    /// </summary>
    GameUnit torletraOnSavedGameunitLoadFail(InventorySlotContainer failedContainer, int failedSlot)
    {
        switch (failedContainer.slotsTagsAllowed[failedSlot])
        {
            case "EquipmentHat":
                return instantiateGu("sysReplacerHat1");
            case "EquipmentItem":
                return instantiateGu("sysReplacerItem1");
            case "EquipmentChest":
                return instantiateGu("sysReplacerChest1");
            case "EquipmentOffhand":
                return instantiateGu("sysReplacerOffhand1");
            case "EquipmentTrinket":
                return instantiateGu("sysReplacerTrinket1");
            case "EquipmentPants":
                return instantiateGu("sysReplacerPants1");
        }

        // Integer Random.Range excludes its upper bound, so the roll is 0 to 5 and always matches
        // a case.
        switch (UnityEngine.Random.Range(0, 6))
        {
            case 0:
                return instantiateGu("sysReplacerHat1");
            case 1:
                return instantiateGu("sysReplacerItem1");
            case 2:
                return instantiateGu("sysReplacerChest1");
            case 3:
                return instantiateGu("sysReplacerOffhand1");
            case 4:
                return instantiateGu("sysReplacerTrinket1");
            case 5:
                return instantiateGu("sysReplacerPants1");
        }
        return null;
    }

    /// <summary>
    /// Spawns the named unit at the origin, recalculates its stats, gives it a free logic id, puts
    /// its rigidbodies and its children's rigidbodies to sleep, deactivates it and marks it
    /// loadedFromSavedata. Returns null if the scene manager could not create it.
    /// </summary>
    public GameUnit instantiateGu(string name)
    {
        GameUnit newGu = SceneManager.Self.addGameUnit(name, Vector3.zero, Quaternion.identity, null, true);
        if (newGu == null)
            return null;

        newGu.rpgUnit.calculateStats();

        newGu.gameUnitLogicID = SceneManager.Self.getFreeRpgunitId(name);

        Rigidbody gameUnitRB = newGu.gameObject.GetComponent<Rigidbody>();
        if (gameUnitRB != null)
            gameUnitRB.Sleep();
        Rigidbody[] gameUnitChildrensRBs = newGu.gameObject.GetComponentsInChildren<Rigidbody>();

        for (int i = 0; i < gameUnitChildrensRBs.Length; i++)
            gameUnitChildrensRBs[i].Sleep();

        newGu.gameObject.SetActive(false);

        newGu.loadedFromSavedata = true;
        return newGu;
    }

    /// <summary>
    /// Runs the save state machine once per frame. Idle starts a scheduled save, SaveError reports
    /// the error and returns to Idle, and SavedCorrectly logs and returns to Idle. Saving is left
    /// alone until the thread finishes.
    /// </summary>
    void LateUpdate()
    {
            switch (savingState)
            {
                case SavingState.Idle:

                    if (saveAtFrameEnd)
                    {
                        saveAtFrameEnd = false;
                        SavingGui.Self.startSavingFeedback();
                        lastSaveTime = EvilTimer.gameplayTimer.time;
                        // saveAll can end synchronously with SaveError when there is no savegame.
                        // It can also return early after a file-system message, leaving
                        // savingState Idle.
                        saveAll(saveBackup); //async salva solo tutto lo status del player
                        // Cleared after the call so the next scheduled save does not inherit this
                        // backup request.
                        saveBackup = false;

                        checkAchievementsOnFrameEnd = true;
                    }
                    else
                        if (checkAchievementsOnFrameEnd)
                        {
                            checkAchievementsOnFrameEnd = false;
                            SCMAchievementsManager._Self.refreshAllAchievementsStatsValues();
                        }
                    break;

                case SavingState.SaveError:
                    Debug.LogError("Failed to Save, error #" + saveErrorCode);
                    // Any save requested while the error was pending is dropped.
                    saveAtFrameEnd = false;

                    if(!saveLoadErrorFeedbackManagedExternally)
                        SavingGui.Self.showErrorWindow(getCatalogEntryFromErrorIndex(saveErrorCode));

                    savingState = SavingState.Idle;
                    saveErrorCode = 0;
                    break;

                case SavingState.SavedCorrectly:
                    Debug.Log("Game Saved");
                    savingState = SavingState.Idle;
                    break;
            }
        
    }


    /// <summary>
    /// Used as a prefix by plain string concatenation, so the profile path must end with a
    /// separator for files to land inside the folder.
    /// </summary>
    public static string savegamePath
    {
        get
        {
            return PlayerProfileManager.savefilesPath;
        }
    }

    /// <summary>
    /// Writes the current savegame to savegamePath plus name plus .savegame. It makes sure the
    /// folder exists, lets a BelsalorGameplay push its state into the savegame, waits for any
    /// earlier write thread and serializes into a fresh stream on the calling thread. It then
    /// writes either immediately, so savingState is final on return, or on a new thread, so
    /// savingState is Saving on return. The immediate path backs up when createBackup is set, the
    /// threaded path when backupSystemEnabled is set.
    /// </summary>
    public static void saveAll(bool createBackup = false, bool immediate = false)
    {
        TorletraProfileSavegame savegame = TorletraProfileSavegame.getCurrentSavegame();
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("SCMZPROFILESAVEGAME -> saveAll (start)");
        // No current savegame: error 1 is reported and nothing is written.
        if (savegame == null) //tentativo di salvataggio senza savegame selezonato
        {
            saveErrorCode = 1;
            savingState = SavingState.SaveError;
            return;
        }
        // For a save named 2 this gives savegamePath followed by 2.savegame.
        string filename = savegamePath + savegame.name + ".savegame";
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("CHECK di " + savegamePath);

        try
        {
            if (!EvilFileSystem.Self.DirectoryExists(savegamePath, true))
            {
                if (GameOptions.Self.debugFileSystem)
                    Debug.Log("NON ESISTE");
                EvilFileSystem.Self.CreateDirectory(savegamePath, true);
            }
            if (GameOptions.Self.debugFileSystem)
                if (EvilFileSystem.Self.DirectoryExists(savegamePath, true))
                    Debug.Log("ORA ESISTE");
        }
        catch (EvilFileSystemGeneric.CorruptedMountPoint)
        {
            // Mount-point and disk-space failures show their own message and return without
            // touching savingState.
            EvilFileSystem.Self.CorruptedMountPointMessage();
            return;
        }
        catch (EvilFileSystemGeneric.NoSpaceOnDisk)
        {
            EvilFileSystem.Self.NoSpaceOnDiskMessage();
            return;
        }

        // Runs before serialization so the bytes include the live gameplay state.
        BelsalorGameplay belsalorGMTemp = GamePlayManager.Self.getGameplay() as BelsalorGameplay;
        if (belsalorGMTemp != null)
            belsalorGMTemp.saveGameStatus();

        // The next lines replace the static stream that a running thread still reads, so that
        // thread must finish first.
        if (savingThread != null && savingThread.IsAlive)
            savingThread.Join();
        stream = new MemoryStream();
        // Serializing here means the thread only touches the byte stream and the savegame's name,
        // never the rest of the savegame object while gameplay goes on.
        formatter.Serialize(stream, savegame); //SERIALIZZAZIONE

        // Read on the calling thread and captured by the thread delegate below.
        bool makeSaveBackup = GameOptions.Self.backupSystemEnabled;

        if (immediate == true)
        {
            try
            {
                // The backup must come before the write, because it copies the existing .savegame
                // into .saveBackup1.
                if (createBackup)
                    createSaveBackup(savegame.name);

                byte[] buffer = stream.ToArray();
                if (GameOptions.Self.debugFileSystem)
                    Debug.Log("Scrivo: " + filename);
                try
                {
                    EvilFileSystem.Self.WriteAllBytes(filename, buffer);    //SALVATAGGIO
                }
                catch (EvilFileSystemGeneric.NoSpaceOnDisk)
                {
                    // A full disk shows a message, but the flow still closes the stream and ends
                    // at SavedCorrectly.
                    EvilFileSystem.Self.NoSpaceOnDiskMessage();
                }
                stream.Close();
                if (GameOptions.Self.debugFileSystem)
                    Debug.Log("SCMZPROFILESAVEGAME -> saveAll IMMEDIATE (end)");
            }
            catch
            {
                if (GameOptions.Self.debugFileSystem)
                    Debug.Log("************ ERRORE ********************");
                if (stream != null)
                    stream.Close();
                // Any other failure, including one during backup rotation, is reported as error 3.
                savingState = SavingState.SaveError;
                saveErrorCode = 3;
                return;
            }

            savingState = SavingState.SavedCorrectly;
        }
        else
        {
            // The delegate captures makeSaveBackup, savegame and filename, and reads the static
            // stream when it runs.
            savingThread = new Thread(delegate ()
            {
                try
                {
                    if (makeSaveBackup)
                        createSaveBackup(savegame.name);

                    byte[] buffer = stream.ToArray();
                    try
                    {
                        EvilFileSystem.Self.WriteAllBytes(filename, buffer, true, true); //SALVATAGGIO
                    }
                    catch (EvilFileSystemGeneric.NoSpaceOnDisk)
                    {
                        EvilFileSystem.Self.NoSpaceOnDiskMessage();
                    }
                    stream.Close();
                    savingState = SavingState.SavedCorrectly;
                }
                catch (System.Exception e)
                {
                    Debug.Log("Exception: " + e.ToString());
                    if (stream != null)
                        stream.Close();
                    // An exception whose text contains error_success in any letter case counts as
                    // a successful save.
                    if (!e.ToString().ToLower().Contains("error_success"))
                    {
                        savingState = SavingState.SaveError;
                        saveErrorCode = 3;
                    }
                    else
                        savingState = SavingState.SavedCorrectly;
                }
            });
            // Set before Start, so the thread's final SavedCorrectly or SaveError always comes
            // after this value.
            savingState = SavingState.Saving;
            savingThread.Start();
        }

        // Reached after the immediate path succeeds and after the thread is started, but not after
        // the immediate-path error return. The same-named .campaign file is deleted even while the
        // threaded write may still be running.
        string path = savegamePath + savegame.name + ".campaign";

        if(EvilFileSystem.Self.FileExists(path))
            EvilFileSystem.Self.FileDelete(path);
    }

    /// <summary>
    /// Rotates numbered backups with N equal to numberOfBackupSavesPC. With N = 3, .saveBackup3 is
    /// deleted, 2 moves to 3, 1 moves to 2, and the .savegame is copied to 1. With N of 0 or less,
    /// no copy is made.
    /// </summary>
    public static void createSaveBackup(string saveName)
    {
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("SCMZPROFILESAVEGAME -> createSaveBackup: " + saveName);

        string toBeCopied = savegamePath + saveName + ".savegame";
        string backupTarget = savegamePath + saveName + ".saveBackup";

        int deepest = GameOptions.Self.numberOfBackupSavesPC;
        string deepestTarget = backupTarget + deepest;

        if (EvilFileSystem.Self.FileExists(deepestTarget))
            EvilFileSystem.Self.FileDelete(deepestTarget);

        // Counting down is required so each move targets the slot that was just vacated.
        for (int i = deepest; i > 0; i--)
        {
            if (i == 1)
            {
                Debug.Log("FILECOPY da CREATESAVEBACKUP");
                EvilFileSystem.Self.FileCopy(toBeCopied, backupTarget + i, true);
            }
            else
            {
                string save = backupTarget + (i - 1);
                if (EvilFileSystem.Self.FileExists(save))
                    EvilFileSystem.Self.FileMove(save, backupTarget + i);
            }
        }
    }

    /// <summary>
    /// Ritorna il percorso completo del salvataggio, 0 per quello principale .savegame, un numero da 0 a n per i back .savebackupN
    /// </summary>
    public static string getSavegameFullFileName(string saveName, int backupDepth = 0)
    {
        // For example, save 2 with backupDepth 3 gives savegamePath plus 2.saveBackup3.
        string fp = savegamePath + saveName;

        if (backupDepth == 0)
            return fp + ".savegame";
        return fp + ".saveBackup" + backupDepth;
    }

    /// <summary>
    /// Loads name.savegame into savegameToFill and maps the deserializer outcome to a
    /// LoadSaveOutcome. Malformed files are moved to .corrupted; Malformed and Missing both then
    /// try .saveBackup1 upward, and the first backup that deserializes Ok is copied over the main
    /// file. A file that has to be wiped is moved to .wiped. Every success path sets the loaded
    /// object's name to saveName.
    /// </summary>
    public static LoadSaveOutcome loadSaveGame(string saveName, out TorletraProfileSavegame savegameToFill)
    {
        int saveBackupsToCheck = GameOptions.Self.numberOfBackupSavesPC;
        savegameToFill = null;

        string fileName = getSavegameFullFileName(saveName);

        TorletraProfileSavegame.DeserializeSaveOutcome outcome = TorletraProfileSavegame.deserializeSavedGame(fileName, ref savegameToFill);

        switch (outcome)
        {
            case TorletraProfileSavegame.DeserializeSaveOutcome.CorruptedMountPoint:
                return LoadSaveOutcome.CorruptedMountPoint;
            case TorletraProfileSavegame.DeserializeSaveOutcome.NoSpaceOnDisk:
                return LoadSaveOutcome.NoSpaceOnDisk;
            case TorletraProfileSavegame.DeserializeSaveOutcome.Malformed://malformed
                {
                    //salvataggio corrotto, ripiega sui salvataggi di backup

                    if (EvilFileSystem.Self.FileExists(fileName + ".corrupted"))
                        EvilFileSystem.Self.FileDelete(fileName + ".corrupted");
                    // Moving the bad file aside replaces any earlier .corrupted copy and keeps the
                    // bad file out of the backup attempts.
                    EvilFileSystem.Self.FileMove(fileName, fileName + ".corrupted");

                    // Tries backups newest first, since createSaveBackup keeps the most recent
                    // copy in slot 1.
                    for (int depth = saveBackupsToCheck, i = 1; i <= depth; i++)
                    {
                        string saveBackup = getSavegameFullFileName(saveName, i);

                        if (EvilFileSystem.Self.FileExists(saveBackup))
                        {
                            TorletraProfileSavegame.DeserializeSaveOutcome backupOutCome = TorletraProfileSavegame.deserializeSavedGame(saveBackup, ref savegameToFill);

                            if (backupOutCome == TorletraProfileSavegame.DeserializeSaveOutcome.Ok)
                            {
                                Debug.Log("FILECOPY da OUTCOME");
                                // Copying the good backup over the main file makes the next load
                                // read it directly.
                                EvilFileSystem.Self.FileCopy(saveBackup, fileName, true);
                                savegameToFill.name = saveName;
                                return LoadSaveOutcome.CorruptOrMissing_LoadedBackup;
                            }
                        }
                    }
                    return LoadSaveOutcome.Malformed;
                }
            case TorletraProfileSavegame.DeserializeSaveOutcome.Missing://missing
                {
                    //salvataggio parzialmente mancante, ripiega sui salvataggi di backup

                    for (int depth = saveBackupsToCheck, i = 1; i <= depth; i++)
                    {
                        string saveBackup = getSavegameFullFileName(saveName, i);

                        if (EvilFileSystem.Self.FileExists(saveBackup))
                        {
                            TorletraProfileSavegame.DeserializeSaveOutcome backupOutCome = TorletraProfileSavegame.deserializeSavedGame(saveBackup, ref savegameToFill);

                            if (backupOutCome == TorletraProfileSavegame.DeserializeSaveOutcome.Ok)
                            {
                                Debug.Log("FILECOPY da MISSING");
                                EvilFileSystem.Self.FileCopy(saveBackup, fileName, true);
                                savegameToFill.name = saveName;
                                return LoadSaveOutcome.CorruptOrMissing_LoadedBackup;
                            }
                        }
                    }
                    return LoadSaveOutcome.Missing;
                }
            case TorletraProfileSavegame.DeserializeSaveOutcome.HasToBeWiped://wipe
                {
                    if (EvilFileSystem.Self.FileExists(fileName + ".wiped"))
                        EvilFileSystem.Self.FileDelete(fileName + ".wiped");
                    // The file is kept under a .wiped name instead of being deleted, replacing any
                    // earlier one.
                    EvilFileSystem.Self.FileMove(fileName, fileName + ".wiped");
                    return LoadSaveOutcome.HadToBeWiped;
                }
            case TorletraProfileSavegame.DeserializeSaveOutcome.Ok:
                savegameToFill.name = saveName;
                return LoadSaveOutcome.Ok;
        }
        // Any outcome not handled above is treated as a successful load.
        savegameToFill.name = saveName;
        return LoadSaveOutcome.Ok;
    }

    /// <summary>
    /// Makes the loaded object current, then reinitialises unlockables after the switch.
    /// </summary>
    public static void loadSavegameAsMain(TorletraProfileSavegame loadedSave)
    {
        //le campagne sono già state controllate
        TorletraProfileSavegame.setCurrentSavegame(loadedSave);
        UnlockableItemsManager.Self.init();
    }

    /// <summary>
    /// Creates and selects a fresh savegame and saves it synchronously. Returns 0 when savingState
    /// ends as SavedCorrectly; any other state deletes the slot's files and returns saveErrorCode.
    /// </summary>
    public static int createSavegameAndLoadAsMain(string createdSave)
    {
        TorletraProfileSavegame.createAndSetNewSavegame(createdSave);

        UnlockableItemsManager.Self.init();
        TorletraProfileSavegame.initializeStoryVariables();

        // Uses immediate mode so savingState is final when saveAll returns.
        saveAll(false, true);
        if (savingState == SavingState.SavedCorrectly)
            return 0;
        else
        {
            deleteSavegame(createdSave);
            return saveErrorCode;
        }
    }

    /// <summary>
    /// Deletes demoSavegamesPath plus slot plus .demo and returns whether that file existed.
    /// </summary>
    public static bool clearDemoSavegame(string savegame)
    {
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("SCMZPROFILESAVEGAME -> clearDemoSavegame: " + savegame);
        if (EvilFileSystem.Self.FileExists(demoSavegamesPath + savegame + ".demo"))
        {
            EvilFileSystem.Self.FileDelete(demoSavegamesPath + savegame + ".demo");
            if (GameOptions.Self.debugFileSystem)
                Debug.Log("SCMZPROFILESAVEGAME -> clearDemoSavegame (delete)");
            return true;
        }
        else
        {
            if (GameOptions.Self.debugFileSystem)
                Debug.Log("SCMZPROFILESAVEGAME -> clearDemoSavegame (false)");
            return false;
        }
    }

    /// <summary>
    /// A missing demo folder is created and nothing else is done; otherwise demo slots 1 to 3 are
    /// cleared.
    /// </summary>
    public static void clearDemoSavegames()
    {
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("SCMZPROFILESAVEGAME -> clearDemoSavegames (start)");
        if (!EvilFileSystem.Self.DirectoryExists(demoSavegamesPath))
        {
            EvilFileSystem.Self.CreateDirectory(demoSavegamesPath);
            if (GameOptions.Self.debugFileSystem)
                Debug.Log("SCMZPROFILESAVEGAME -> clearDemoSavegames (createdir)");
            return;
        }
        else
        {
            for (int i = 1; i <= 3; i++)
                clearDemoSavegame(i.ToString());
        }

        if (GameOptions.Self.debugFileSystem)
            Debug.Log("SCMZPROFILESAVEGAME -> clearDemoSavegames (end)");
    }

    /// <summary>
    /// Fully deletes profile slots 1 to 3, and each deletion also drops the current savegame.
    /// </summary>
    public static void clearProfileSavegames()
    {
        for (int i = 1; i <= 3; i++)
            deleteSavegame(i.ToString());
    }

    /// <summary>
    /// Esporta il contenuto dei salvataggi in demoSavegamesPath
    /// </summary>
    /// <returns>false se non esiste nè 1, nè 2, nè 3, true se dopo la funzione esistono 1 o 2 o 3</returns>
    public static bool exportDemoSavegames()
    {
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("SCMZPROFILESAVEGAME -> exportDemoSavegames (start)");

        if (!(EvilFileSystem.Self.FileExists(savegamePath + "1.savegame") ||
            EvilFileSystem.Self.FileExists(savegamePath + "2.savegame") ||
            EvilFileSystem.Self.FileExists(savegamePath + "3.savegame")))
        {
            if (GameOptions.Self.debugFileSystem)
                Debug.Log("SCMZPROFILESAVEGAME -> exportDemoSavegames (false)");
            return false;
        }

        // Old demo files are cleared first, so a slot missing from the profile does not keep a
        // stale .demo.
        clearDemoSavegames();

        for (int i = 1; i <= 3; i++)
        {
            if (EvilFileSystem.Self.FileExists(savegamePath + i + ".savegame"))
                EvilFileSystem.Self.FileCopy(savegamePath + i + ".savegame", demoSavegamesPath + i + ".demo", true, false);
        }

        if (GameOptions.Self.debugFileSystem)
            Debug.Log("SCMZPROFILESAVEGAME -> exportDemoSavegames (end)");
        return true;
    }

    /// <summary>
    /// Importa il contenuto dei salvataggi da demoSavegamesPath
    /// </summary>
    public static bool importDemoSavegames()
    {
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("SCMZPROFILESAVEGAME -> importDemoSavegames (start)");
        if (!EvilFileSystem.Self.DirectoryExists(demoSavegamesPath))
        {
            if (GameOptions.Self.debugFileSystem)
                Debug.Log("SCMZPROFILESAVEGAME -> importDemoSavegames (false 1)");
            return false;
        }
        if (!(EvilFileSystem.Self.FileExists(demoSavegamesPath + "1.demo") ||
            EvilFileSystem.Self.FileExists(demoSavegamesPath + "2.demo") ||
            EvilFileSystem.Self.FileExists(demoSavegamesPath + "3.demo")))
        {
            if (GameOptions.Self.debugFileSystem)
                Debug.Log("SCMZPROFILESAVEGAME -> importDemoSavegames (false 2)");
            return false;
        }

        for (int i = 1; i <= 3; i++)
        {
            // A slot without a .demo file is deleted from the profile, so after import the profile
            // slots mirror the demo folder.
            if (EvilFileSystem.Self.FileExists(demoSavegamesPath + i + ".demo"))
                EvilFileSystem.Self.FileCopy(demoSavegamesPath + i + ".demo", savegamePath + i + ".savegame", true);
            else
                deleteSavegame(i.ToString());
        }

        if (GameOptions.Self.debugFileSystem)
            Debug.Log("SCMZPROFILESAVEGAME -> importDemoSavegames (end)");
        return true;
    }

    /// <summary>
    /// Questo metodo esegue un Delete Sincrono del savegame con nome "name". PUO ESSERE USATO COME RIMOZIONE DEMO(.demo)/PROFILO (.savegame) ETC...
    /// </summary>
    public static void deleteSavegame(string name)
    {
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("SCMZPROFILESAVEGAME -> delete: " + name);
        string save = savegamePath + name + ".savegame";
        string campaign = savegamePath + name + ".campaign";
        int backUps = GameOptions.Self.numberOfBackupSavesPC;

        // A corrupted mount point stops the remaining backup deletions, but the rest of the
        // cleanup still runs.
        try
        {
            EvilFileSystem.Self.FileDelete(save);
            for (int i = 1; i <= backUps; i++)
            {
                string backup = savegamePath + name + ".saveBackup" + i;
                EvilFileSystem.Self.FileDelete(backup);
            }
        }
        catch (EvilFileSystemGeneric.CorruptedMountPoint)
        {
            EvilFileSystem.Self.CorruptedMountPointMessage();
        }

        EvilFileSystem.Self.FileDelete(campaign);

        if (EvilFileSystem.Self.DirectoryExists(savegamePath + name))
            EvilFileSystem.Self.DirectoryDelete(savegamePath + name, true);

        TorletraProfileSavegame.dropCurrentLoadedSavegame();
        UnlockableItemsManager.Self.reset();
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("SCMZPROFILESAVEGAME -> delete (end)");
    }

    void OnApplicationFocus(bool focused)
    {
        if (focused)
        {
            // Regaining focus confines the cursor to the window again.
            Cursor.lockState = CursorLockMode.Confined;
        }
    }

    void OnApplicationPause(bool paused)
    {
    }

    /// <summary>
    /// Codes 0 to 3 map to their own catalog entry; any other code uses SaveErrorDefault.
    /// </summary>
    public static string getCatalogEntryFromErrorIndex(int errorIndex)
    {
        switch (errorIndex)
        {
            case 0:
                return CatalogManager.Self["SaveError0"];
            case 1:
                return CatalogManager.Self["SaveError1"];
            case 2:
                return CatalogManager.Self["SaveError2"];
            case 3:
                return CatalogManager.Self["SaveError3"];
            default:
                return CatalogManager.Self["SaveErrorDefault"];
        }
    }
}
