/*
 * Registers developer console commands with EvilConsole when this MonoBehaviour starts, each as a
 * delegate that gets the command word, the raw parameter string and a split array whose parameters
 * start at index 1, so a length below 2 means no argument was given. Most commands either write
 * named savegame flags and ints through TorletraProfileSavegame, flip the static player toggles
 * (perks or infinite mana), or spawn units by finding ground under the camera's watched point and
 * calling LootSystem.rollAndDropLoot. The rest open levels, manage demo saves and timing, print an
 * experience table and load catalogs. The toggle properties read their state from the first
 * playing player but write it to every playing player. The only instance state is the enemy cursor
 * that spawnAllEnemies advances between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Has no per-frame logic; all its work is in Start, and the four static toggle properties can be
/// read or set from elsewhere without an instance of this component.
/// </summary>
public class ConsoleGenericCommands : MonoBehaviour
{
    /// <summary>
    /// Only spawnAllEnemies reads and advances this; it is never reset or wrapped, so once it
    /// passes the end of allEnemies further calls spawn nothing until a new instance of the
    /// component exists.
    /// </summary>
    int allEnemiesCursor=0; // index of where to start in the enemies list
    /// <summary>
    /// Also the step the cursor moves by after each call, so calls cover slices 0-3, 4-7, 8-11 and
    /// so on.
    /// </summary>
    int enemiesPerRound=4; // number of enemies entities spawned per attempt

    /// <summary>
    /// Base unit names walked in order by spawnAllEnemies, which appends the digit 6 before
    /// spawning, so each entry must be a name whose 6-suffixed form rollAndDropLoot can resolve.
    /// The blank lines only group entries visually; what matters is order, since a new entry is
    /// reached only after every entry before it has been spawned.
    /// </summary>
    List<string> allEnemies = new List<string>{"WereRock","dogPudding","dogPuddingDark","FireFace","FireFaceFighter","FireFacePriest","LizardMan","LizardManRainMaker","LizardManAxeThrower","LizardManRainMakerDark",
        "LizardManBrute","LavaLord","LavaToucan","SkeletonKing","SkeletonAxeThrower","Scheletro","ScheletroFighter","ScheletroMago","ScheletroMagoDark","Mummy","MummyWizard",
        "PescemanFriend","UglyChu","Treppiede","TomatoMan","CarrotMan","CarrotManDark","TomatoManBomber","BossHunterMortar","BossHunterMortarLoot","BossHunterMachinegun",
        "BossHunterPetRed","BossHunterPetYellow","BroccoliMan","BroccoliManDark","OnionMan","OnionManDark","PotatoFace","FireMole","HillsMole","PoisonMole",
        "FireSkull","FlyingOrb","GreenSlime","GoldenSlime","BlueBird","FireBird","DawGiudice","DawDottore",
        "DawNaso","CaneNelSecchio","DawNinjaNero","DawNinjaBlu","DawNinjaVerde","DawNinjaRosso","DawNinjaGiallo","Gregorio",
        "plantedVolcano","plantedPad","BrownSlime","FireFaceFireFighter","FireFaceBully","Wraith","plantedCrypt","Cubetto",
        "plantedIcecream","PirateNinjaSummoner","PirateNinjaMelee","PirateNinjaRanged","IcemanBruiser","IcemanBully","IcemanFighter","Cucciolone",

        "RobotLinear","OnigiriBully","NigiriRosso","NigiriVerde","NigiriBlu","Gunkan","FrigoBully","RobotTower",
        "HosomakiTower","CatTower","CatRoller","CatFlying","LudoFace","RealMelee","RealFlying","FragolaRicetta",
        "CioccolataRicetta","UovoRicetta","plantedAlberoSaggio","plantedReale","ScheletroMagoDarkInmate","IcemanFighterInmate","FireFaceInmate","BroccoliManDarkInmate",
        "LizardManRainMakerDarkInmate","FireFaceBullyInmate","dogPuddingDarkInmate","CubettoInmate","BlueBirdInmate",
        "PirateNinjaBoss","DetenutoBoss","AlberoSaggio","GiantIcecream","Abomination","uramakiCannone","uramakiArmi","uramakiMortaio",
        "uramakiFaceBomb","SushiCore","KeikoTransformedBoss","MechaCat","BossGreenSlime","BossBrownSlime","FrigoBoss","PoisonousRabbit",
        "MonacoBTest","MonacoCTest","RedBeardNinjaPirate","PirateNinjaBomber","FireFaceChampion","FireFaceExplosiveChampion","OnigiriBullyNinja","BlueSlime",
        "SkeletonKnight","SkeletonPlaguer","SkeletonYellowKeyBearer",

        "carrotGrave","plateGrave","crossGraveHori","crossGrave","tombsHeap",
        "trashBonesHeap","batNest","cryptSarcophagus","carrotGraveAlternate","plateGraveAlternate","crossGraveHoriAlternate",
        "crossGraveAlternate","tombsHeapAlternate","trashBonesHeapAlternate","batNestAlternate","cryptSarcophagusAlternate","hillsTotem",
        "hillsBossTotem","rabbitHoleSpawner","hillsTotemAlt","hillsBossTotemAlt","rabbitHoleSpawnerAlt","lavapoolSpawner","volcanoVortexTotem",
        "volcanoBossTotem","lavapoolSpawnerAlt","volcanoVortexTotemAlt","volcanoBossTotemAlt","lavapoolSpawnerAlt2",
        "bakeryOven","IceMoundSpawner","WPDTeleporter","moonTeleporter",
        "ludoMimic","physicalBlob","physicalBlobShort","fireBlob","iceBlob","iceBlobShort","poisonBlob","poisonBlobShort","energyBlob",
        "iceBlockSmall","iceBlockWide","destructNodeSwitch","MonasteryBossDoor1L","MonasteryBossDoor2L","MonasteryBossDoor1R","MonasteryBossDoor2R",
        "MonasteryBossDoor1No","MonasteryBossDoor2No", "MalvagiusBossDoor", "iceBlockWideFake",
        };

    /// <summary>
    /// Reports godmode from the first playing player only: true when that player's unit has the
    /// "godmode" perk, false when no one is playing. The setter writes every playing player, so if
    /// players were changed separately the getter can disagree with the others.
    /// </summary>
    public static bool godmode
    {
        
        get
        {
            // Guards the index 0 access below; with an empty player list the toggle reads as off.
            if (GamePlayManager.Self.playingPlayers.Count == 0)
            {
                return false;
            }
            return GamePlayManager.Self.playingPlayers[0].playerController.connector.gameUnit.getPerk("godmode") != null;
        }
        set
        {
            
            // Only players in the list at the moment of setting are changed; a player added
            // afterwards does not get the perk from this setter.
            foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers)
            {
                if (value)
                {
                    // Adds the perk by its string key with a null second argument; the key must
                    // match the one getPerk checks above.
                    playerEntity.playerController.connector.gameUnit.addPerk("godmode", null);
                }
                else
                {
                    // Removes the same key, passing true as the second argument.
                    playerEntity.playerController.connector.gameUnit.removePerk("godmode", true);
                }
            }
        }
    }
    /// <summary>
    /// Same pattern as godmode, keyed on the "dogmode" perk: state read from player 0, written to
    /// every playing player.
    /// </summary>
    public static bool dogmode{
        get
        {
            if (GamePlayManager.Self.playingPlayers.Count == 0)
            {
                return false;
            }
            return GamePlayManager.Self.playingPlayers[0].playerController.connector.gameUnit.getPerk("dogmode") != null;
        }
        set
        {
            foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers)
            {
                if (value)
                {
                    playerEntity.playerController.connector.gameUnit.addPerk("dogmode", null);
                }
                else
                {
                    playerEntity.playerController.connector.gameUnit.removePerk("dogmode", true);
                }
            }
        }


    }

    /// <summary>
    /// Unlike the perk-based toggles, this one is backed by the infiniteMana field on each player
    /// controller, again read from player 0 and written to all.
    /// </summary>
    public static bool super
    {
        get
        {
            if (GamePlayManager.Self.playingPlayers.Count == 0)
            {
                return false;
            }
            return GamePlayManager.Self.playingPlayers[0].playerController.infiniteMana;
        }
        set
        {   
            // Each branch assigns the same value it tests, so the loop just copies the requested
            // state onto every playing player's controller.
            foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers)
            {
                if (value)
                {
                    playerEntity.playerController.infiniteMana = true;
                }
                else
                {
                    playerEntity.playerController.infiniteMana = false;
                }
            }
        }
    }

    /// <summary>
    /// Perk-based like godmode, but the perk key is "killingField" while the property and console
    /// command are named killfield; keep both getter and setter on the same key.
    /// </summary>
    public static bool killfield{
        get
        {
            if (GamePlayManager.Self.playingPlayers.Count == 0)
            {
                return false;
            }
            return GamePlayManager.Self.playingPlayers[0].playerController.connector.gameUnit.getPerk("killingField") != null;
        }
        set
        {
            foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers)
            {
                if (value)
                {
                    playerEntity.playerController.connector.gameUnit.addPerk("killingField", null);
                }
                else
                {
                    playerEntity.playerController.connector.gameUnit.removePerk("killingField", true);
                }
            }
        }
    }
    
    
    /// <summary>
    /// Unity calls this once before the component's first Update, so none of these commands exist
    /// in the console until then. Every registration passes a name, a handler, a help string and a
    /// fourth argument that is null everywhere except openLevel, which supplies a delegate listing
    /// level names.
    /// </summary>
    private void Start()
    {
        // Treats any nonzero vSyncCount as on: a value of 2 takes the else branch and becomes 0,
        // while 0 becomes 1, so repeated calls settle into flipping between 0 and 1.
        EvilConsole.registerCommand("vsync", delegate(string command, string param, string[] parArray)
        {
            if (QualitySettings.vSyncCount == 0)
            {
                QualitySettings.vSyncCount = 1;
                // Messages are wrapped in [00ff00]...[-] for success and [ff0000]...[-] for
                // errors, and every command in this method follows that pattern.
                EvilConsole.log("[00ff00]Vsync Enabled[-]");
            }
            else
            {
                QualitySettings.vSyncCount = 0;
                EvilConsole.log("[00ff00]Vsync Disabled[-]");
            }
        }, "Toggles Vsync", null);
        // Syntax is setVar NAME VALUE: parArray[1] is the savegame key and parArray[2] the value,
        // so fewer than three entries means one of them is missing.
        EvilConsole.registerCommand("setVar", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length < 3)
            {
                EvilConsole.log("[ff0000]Specify variable and new value[-]");
                return;
            }
            // A missing key is only reported; execution continues and the Set call below creates
            // it.
            if (!TorletraProfileSavegame.containsDataVariable(parArray[1]))
            {
                Debug.LogError("Variable did not exits, creating...");
            }
            
            int num;
            bool flag;
            // The int parse is tried first, so "1" or "0" is stored as an int, never a bool; only
            // text like "true" or "false" reaches the bool parse. A value such as "1.5" fails both
            // parses and nothing is written.
            if (int.TryParse(parArray[2],out num))
            {
                TorletraProfileSavegame.SetSavedInt(parArray[1],num);
            }
            else if (bool.TryParse(parArray[2],out flag))
            {
                TorletraProfileSavegame.SetSavedBool(parArray[1],flag);
            }
            else
            {
                EvilConsole.log("[ff0000]Unable to parse variable value (need bool or int)[-]");
                return;
            }
            EvilConsole.log("[00ff00]Setting variable[-]");
        }, "Set a savegame variable to new value", null);

        // Marks five wizard-found flags true and clears the four BeliefDialog flags, leaving the
        // biscuit flags that skipIntro sets untouched.
        EvilConsole.registerCommand("unlockMages", delegate(string command, string param, string[] parArray)
        {            
            TorletraProfileSavegame.SetSavedBool("WizScarecrowFound", true);
            TorletraProfileSavegame.SetSavedBool("WizDonutFound", true);
            TorletraProfileSavegame.SetSavedBool("WizSoylentFound", true);
            TorletraProfileSavegame.SetSavedBool("WizPJBSandwichFound", true);
            TorletraProfileSavegame.SetSavedBool("WizCandyPopFound", true);
            TorletraProfileSavegame.SetSavedBool("PJBsandwichBeliefDialog", false);
            TorletraProfileSavegame.SetSavedBool("CandypopBeliefDialog", false);
            TorletraProfileSavegame.SetSavedBool("SoylentBeliefDialog", false);
            TorletraProfileSavegame.SetSavedBool("DonutBeliefDialog", false);
            EvilConsole.log("[00ff00]Setting variable[-]");
        }, "Unlocks all mages", null);

        // Mirrors unlockMages on the same keys with the found flags false; the four BeliefDialog
        // flags are set false here as well, so both commands leave them in the same state.
        EvilConsole.registerCommand("lockMages", delegate(string command, string param, string[] parArray)
        {            
            TorletraProfileSavegame.SetSavedBool("WizScarecrowFound", false);
            TorletraProfileSavegame.SetSavedBool("WizDonutFound", false);
            TorletraProfileSavegame.SetSavedBool("WizSoylentFound", false);
            TorletraProfileSavegame.SetSavedBool("WizPJBSandwichFound", false);
            TorletraProfileSavegame.SetSavedBool("WizCandyPopFound", false);
            TorletraProfileSavegame.SetSavedBool("PJBsandwichBeliefDialog", false);
            TorletraProfileSavegame.SetSavedBool("CandypopBeliefDialog", false);
            TorletraProfileSavegame.SetSavedBool("SoylentBeliefDialog", false);
            TorletraProfileSavegame.SetSavedBool("DonutBeliefDialog", false);
            EvilConsole.log("[00ff00]Setting variable[-]");
        }, "Locks all mages", null);

        // Sets fifteen UnlockedChar flags true; lockChars below clears the same fifteen keys, so a
        // character added here should also be added there.
        EvilConsole.registerCommand("unlockAllChars", delegate(string command, string param, string[] parArray)
        {
            TorletraProfileSavegame.SetSavedBool("UnlockedCharCulocane", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharDaw", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharEvilino", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharFlascio", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharMariangiongiangela", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharNonnoLaser", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharPesceman", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharSio", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharYogurt", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharBana", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharCook", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharBones", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharKogeema", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharMalvagius", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharSopheye", true);
            EvilConsole.log("[00ff00]Setting variable[-]");
        }, "Unlocks all characters", null);

        // Same as unlockAllChars minus Bana and Malvagius, thirteen flags in all; those two are
        // left at whatever value they already had, not locked.
        EvilConsole.registerCommand("unlockCharsEvent", delegate(string command, string param, string[] parArray)
        {
            TorletraProfileSavegame.SetSavedBool("UnlockedCharCulocane", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharDaw", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharEvilino", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharFlascio", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharMariangiongiangela", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharNonnoLaser", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharPesceman", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharSio", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharYogurt", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharCook", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharBones", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharKogeema", true);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharSopheye", true);
            EvilConsole.log("[00ff00]Setting variable[-]");
        }, "Unlocks characters for events", null);

        // Clears the same fifteen flags unlockAllChars sets.
        EvilConsole.registerCommand("lockChars", delegate(string command, string param, string[] parArray)
        {
            TorletraProfileSavegame.SetSavedBool("UnlockedCharCulocane", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharDaw", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharEvilino", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharFlascio", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharMariangiongiangela", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharNonnoLaser", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharPesceman", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharSio", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharYogurt", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharBana", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharCook", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharBones", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharKogeema", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharMalvagius", false);
            TorletraProfileSavegame.SetSavedBool("UnlockedCharSopheye", false);
            EvilConsole.log("[00ff00]Setting variable[-]");
        }, "Llocks all characters", null);
        
        // Zeroes villageDecoration, the shared stash and PatentiDungeon, and clears the seven
        // village building flags plus the ten Presentazione flags.
        EvilConsole.registerCommand("resetVillaggio", delegate(string command, string param, string[] parArray)
        {
            TorletraProfileSavegame.SetSavedInt("villageDecoration", 0);
            TorletraProfileSavegame.SetSavedBool("villageBank", false);
            TorletraProfileSavegame.SetSavedBool("villageNegozioUsabili", false);
            TorletraProfileSavegame.SetSavedBool("villageNegozioArmors", false);
            TorletraProfileSavegame.SetSavedBool("villageNegozioTrinkets", false);
            TorletraProfileSavegame.SetSavedBool("villageNegozioFumetteria", false);
            TorletraProfileSavegame.SetSavedBool("villageTaverna", false);
            TorletraProfileSavegame.SetSavedBool("villageLaboratory", false);
            TorletraProfileSavegame.SetSavedInt("playerSharedStash", 0);
            TorletraProfileSavegame.SetSavedBool("PresentazioneGioielliEis", false);
            TorletraProfileSavegame.SetSavedBool("PresentazioneLabCulocane", false);
            TorletraProfileSavegame.SetSavedBool("PresentazioneBancaBiciandalf", false);
            TorletraProfileSavegame.SetSavedBool("PresentazioneFumetteriaPaoPao", false);
            TorletraProfileSavegame.SetSavedBool("PresentazioneItemsMasterLele", false);
            TorletraProfileSavegame.SetSavedBool("PresentazioneArmorSdrinpallo", false);
            TorletraProfileSavegame.SetSavedBool("PresentazioneBarmanPa", false);
            TorletraProfileSavegame.SetSavedBool("PresentazioneBrenaRespec", false);
            TorletraProfileSavegame.SetSavedBool("PresentazioneMarisoDecor", false);
            TorletraProfileSavegame.SetSavedBool("PresentazionePatenti", false);
            TorletraProfileSavegame.SetSavedInt("PatentiDungeon", 0);
            EvilConsole.log("[00ff00]Setting variable[-]");
        }, "Set a savegame variable to new value", null);
        // Sets villageDecoration to 3 and the seven building flags true, but leaves the
        // Presentazione flags, the stash and PatentiDungeon as resetVillaggio left them, so after
        // a reset then rebuild the buildings exist with those flags still false.
        EvilConsole.registerCommand("rebuildVillaggio", delegate(string command, string param, string[] parArray)
        {
            TorletraProfileSavegame.SetSavedInt("villageDecoration", 3);
            TorletraProfileSavegame.SetSavedBool("villageBank", true);
            TorletraProfileSavegame.SetSavedBool("villageNegozioUsabili", true);
            TorletraProfileSavegame.SetSavedBool("villageNegozioArmors", true);
            TorletraProfileSavegame.SetSavedBool("villageNegozioTrinkets", true);
            TorletraProfileSavegame.SetSavedBool("villageNegozioFumetteria", true);
            TorletraProfileSavegame.SetSavedBool("villageTaverna", true);
            TorletraProfileSavegame.SetSavedBool("villageLaboratory", true);
            EvilConsole.log("[00ff00]Setting variable[-]");
        }, "Set a savegame variable to new value", null);
    
        // Sets eleven travel flags true; skipIntro sets two of the same keys, jailTravel and
        // academyTravel, and testAlbero clears jailTravel again.
        EvilConsole.registerCommand("unlockTravel", delegate(string command, string param, string[] parArray)
        {
            TorletraProfileSavegame.SetSavedBool("jailTravel", true);
            TorletraProfileSavegame.SetSavedBool("academyTravel", true);
            TorletraProfileSavegame.SetSavedBool("hillsTravel", true);
            TorletraProfileSavegame.SetSavedBool("volcanoTravel", true);
            TorletraProfileSavegame.SetSavedBool("mountainTravel", true);
            TorletraProfileSavegame.SetSavedBool("moonTravel", true);
            TorletraProfileSavegame.SetSavedBool("volcanoDungeonTravel", true);
            TorletraProfileSavegame.SetSavedBool("cryptDungeonTravel", true);
            TorletraProfileSavegame.SetSavedBool("hillsDungeonTravel", true);
            TorletraProfileSavegame.SetSavedBool("lavaBakeryTravel", true);
            TorletraProfileSavegame.SetSavedBool("cryptTravel", true);            
            EvilConsole.log("[00ff00]Setting variables to allow map travel[-]");
        }, "Set a savegame variable to new value", null);

        
        // Sets the intro-progress flags, then resets loaded beliefs and points, then unlocks
        // belief trees 0 and 1; the reset runs before the two unlocks.
        EvilConsole.registerCommand("skipIntro", delegate(string command, string param, string[] parArray)
        {
            TorletraProfileSavegame.SetSavedBool("canObtainExperience", true);
            TorletraProfileSavegame.SetSavedBool("jailTravel", true);
            TorletraProfileSavegame.SetSavedBool("academyTravel", true);
            TorletraProfileSavegame.SetSavedBool("cutsceneSeen1", true);
            TorletraProfileSavegame.SetSavedBool("cutsceneSeen2", true);
            TorletraProfileSavegame.SetSavedBool("WizBiscuitFound", true);
            TorletraProfileSavegame.SetSavedBool("KeikoGameIntro", true);
            TorletraProfileSavegame.SetSavedBool("BiscuitBeliefDialog", true);
            TorletraProfileSavegame.resetLoadedSaveBeliefsAndPoints(true);
            BeliefTreeManager.unlockTree(0);
            BeliefTreeManager.unlockTree(1);
            EvilConsole.log("[00ff00]Setting variables to skip intro[-]");
        }, "Set a savegame variable to new value", null);

        // Paths are built by plain concatenation, so savegamePath must already end with a
        // directory separator for the file names to land inside the folder.
        EvilConsole.registerCommand("testSave", delegate(string command, string param, string[] parArray)
        {
            var folder = SavegameUtility.savegamePath;
            var src = folder+"1.savegameTest";
            // Without the source file nothing is touched, so the existing 1.savegame survives a
            // failed call.
            if (!File.Exists(src))
            {
                EvilConsole.log("[ff0000]Cannot find test file[-]");
                return;
            }
            var dest = folder+"1.savegame";
            // File.Copy with two arguments throws if the destination exists, so the old save is
            // deleted first; the copy then writes a fresh 1.savegame.
            if (File.Exists(dest))
            {
                File.Delete(dest);
            }
            File.Copy(src,dest);
            EvilConsole.log("[00ff00]Reloaded test save[-]");
        }, "Copies Test savegame 1.savegameTest over 1.savegame", null);
        
        // Reinitializes story variables and locks trees 0 through 6, the same seven indices that
        // lockTree and unlockTree clamp to.
        EvilConsole.registerCommand("resetVars", delegate(string command, string param, string[] parArray)
        {
            TorletraProfileSavegame.initializeStoryVariables();
            BeliefTreeManager.lockTree(0);
            BeliefTreeManager.lockTree(1);
            BeliefTreeManager.lockTree(2);
            BeliefTreeManager.lockTree(3);
            BeliefTreeManager.lockTree(4);
            BeliefTreeManager.lockTree(5);
            BeliefTreeManager.lockTree(6);
            EvilConsole.log("[00ff00]Resetting savegame variables[-]");
        }, "Set a savegame variable to new value", null);



        // Checks the two gameplay singletons independently, so both, one or neither may be
        // reported as present.
        EvilConsole.registerCommand("checkGameplay", delegate(string command, string param, string[] parArray)
        {
            if (ChallengeGameplay.Self != null)
            {
                EvilConsole.log("[00ff00]Challenge Gameplay Exists[-]");
            }
            else
            {
                EvilConsole.log("[ff0000]Challenge Gameplay Not Found[-]");
            }

            if (ArenaGameplay.Self != null)
            {
                EvilConsole.log("[00ff00]Arena Gameplay Exists[-]");
            }
            else
            {
                EvilConsole.log("[ff0000]Arena Gameplay Not Found[-]");
            }

            
        }, "Debugs Gameplay Managers", null);

        
        // Clamps the override to -1..6: 9 becomes 6 and -5 becomes -1. A missing or non-numeric
        // level only logs the usage line and leaves the current override unchanged.
        EvilConsole.registerCommand("setDifficulty", delegate(string command, string param, string[] parArray)
        {
            int level;
            if (parArray.Length < 2 || !(int.TryParse(parArray[1],out level)))
            {
                EvilConsole.log("[ff0000]Specify difficulty override level, -1 to reset[-]");
            }
            else
            {
                BelsalorGameplay._difficultyDebugOverride = Mathf.Clamp(level, -1, 6);
                EvilConsole.log("[00ff00]Setting difficulty override to " + BelsalorGameplay._difficultyDebugOverride + "[-]");
            }
        }, "Set a difficulty level override, -1 to reset to current level", null);

        
        // With no argument the new state is the inverse of the current getter; otherwise only the
        // exact lowercase words "on" and "off" are accepted, since the switch is case-sensitive,
        // so "ON" is rejected.
        EvilConsole.registerCommand("super", delegate(string command, string param, string[] parArray)
        {
            bool flag;
            if (parArray.Length < 2)
            {
                flag = !super;
            }
            else
            {
                switch (parArray[1])
                {
                    case "on":
                        flag = true;
                        break;
                    case "off":
                        flag = false;
                        break;
                    default:
                        EvilConsole.log("[ff0000]Invalid parameter, valid parameters are: NULL on off[-]");
                        return;
                }
            }
            super = flag;
            // The message reads the property back instead of using flag, so with no playing
            // players the getter returns false and "Deactivated" is logged even after asking for
            // on.
            if (super)
            {
                EvilConsole.log("[00ff00]InfiniteSuper Activated[-]");
            }
            else
            {
                EvilConsole.log("[00ff00]InfiniteSuper Deactivated[-]");
            }
        }, "Gives players infinite super charges, valid parameters are: NULL on off", null);
        // Same argument handling as super: no argument toggles from player 0's perk state, "on" or
        // "off" sets it, anything else is rejected before any change.
        EvilConsole.registerCommand("godmode", delegate(string command, string param, string[] parArray)
        {
            bool flag;
            if (parArray.Length < 2)
            {
                flag = !godmode;
            }
            else
            {
                switch (parArray[1])
                {
                    case "on":
                        flag = true;
                        break;
                    case "off":
                        flag = false;
                        break;
                    default:
                        EvilConsole.log("[ff0000]Invalid parameter, valid parameters are: NULL on off[-]");
                        return;
                }
            }
            godmode = flag;
            // Read back from player 0, so with an empty player list this reports Deactivated
            // whatever was requested.
            if (godmode)
            {
                EvilConsole.log("[00ff00]Godmode Activated[-]");
            }
            else
            {
                EvilConsole.log("[00ff00]Godmode Deactivated[-]");
            }
        }, "Gives players damage immunity, valid parameters are: NULL on off", null);
        // Same on/off/toggle handling as godmode, applied to the dogmode perk.
        EvilConsole.registerCommand("dogmode", delegate(string command, string param, string[] parArray)
        {
            bool flag;
            if (parArray.Length < 2)
            {
                flag = !dogmode;
            }
            else
            {
                switch (parArray[1])
                {
                    case "on":
                        flag = true;
                        break;
                    case "off":
                        flag = false;
                        break;
                    default:
                        EvilConsole.log("[ff0000]Invalid parameter, valid parameters are: NULL on off[-]");
                        return;
                }
            }
            dogmode = flag;
            if (dogmode)
            {
                EvilConsole.log("[00ff00]Dogmode Activated[-]");
            }
            else
            {
                EvilConsole.log("[00ff00]Dogmode Deactivated[-]");
            }
        }, "Gives players the ability to eat all, walk on everything and be immune to stun, valid parameters are: NULL on off", null);
        
        // Same on/off/toggle handling, applied to the killingField perk through the killfield
        // property.
        EvilConsole.registerCommand("killfield", delegate(string command, string param, string[] parArray)
        {
            bool flag;
            if (parArray.Length < 2)
            {
                flag = !killfield;
            }
            else
            {
                switch (parArray[1])
                {
                    case "on":
                        flag = true;
                        break;
                    case "off":
                        flag = false;
                        break;
                    default:
                        EvilConsole.log("[ff0000]Invalid parameter, valid parameters are: NULL on off[-]");
                        return;
                }
            }
            killfield = flag;
            if (killfield)
            {
                EvilConsole.log("[00ff00]Kill Field Activated[-]");
            }
            else
            {
                EvilConsole.log("[00ff00]Kill Field Deactivated[-]");
            }
        }, "Gives players an aura that kills all nearby enemies instantly", null);
        // Syntax is spawn NAME [AMOUNT]. The amount defaults to 1; if it does not parse, TryParse
        // sets it to 0, so nothing spawns while the success line still reports x0, and a negative
        // amount also spawns nothing.
        EvilConsole.registerCommand("spawn", delegate(string command, string param, string[] parArray)
        {
            // Returns silently without a camera, since every spawn position comes from
            // CameraController.Self.
            if (!CameraController.singletonExists)
            {
                return;
            }
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Invalid parameter, specify a gameUnit name[-]");
                return;
            }
            int num = 1;
            if (parArray.Length > 2)
            {
                int.TryParse(parArray[2], out num);
            }
            bool flag = false;
            for (int i = 0; i < num; i++)
            {
                // Each copy gets its own ground lookup: a sphere of radius 0.2 is cast down from
                // 50 units above the watched point for up to 100 units against the character
                // movement mask, so ground between 50 above and 50 below is found and y snaps to
                // it; on a miss the watched point's own height is kept.
                Vector3 groundWatchedPoint = CameraController.Self.groundWatchedPoint;
                RaycastHit raycastHit;
                if (Physics.SphereCast(new Ray(groundWatchedPoint + Vector3.up * 50f, Vector3.down), 0.2f, out raycastHit, 100f, (int)GameOptions.Self.characterMovementMask))
                {
                    groundWatchedPoint.y = raycastHit.point.y;
                }
                // Scatters copies within a 2-unit radius on the horizontal plane; the y of 1 plus
                // the 0.1 lift puts each one 1.1 units above the found ground.
                Vector2 vector = UnityEngine.Random.insideUnitCircle * 2f;
                // The -1 argument sits in the slot where spawnEquip passes its 0-4 magic level;
                // the level's signature tagset and tier come from the active level, so this needs
                // BelsalorGameplay.Self with an active level.
                var listGu = LootSystem.rollAndDropLoot(parArray[1], groundWatchedPoint + Vector3.up * 0.1f + new Vector3(vector.x, 1f, vector.y), null, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, -1, true);
                // A null or empty result is taken as an unknown name and ends the loop at the
                // first failure; copies already spawned before it stay in the scene.
                if (listGu == null || listGu.Count==0)
                {
                    flag=true;
                    break;
                }
            }
            if (flag)
            {
                EvilConsole.log("[ff0000]Invalid parameter, unable to find gameUnit \"" + parArray[1] + "\"[-]");
            }
            else 
            {
                EvilConsole.log("[00ff00]Spawned gameUnit \"" + parArray[1] + "\" x" + num + "[-]");
            }
        }, "Spawns desired gameUnit at leading player's position, syntax: spawn NAME AMOUNT", null);
        // Syntax is openLevel LEVEL [SPAWN]. Three spawn values can reach openLevelFromMap: null
        // when omitted, an empty string when given as "-", or the given name.
        EvilConsole.registerCommand("openLevel", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Need level name[-]");
            }
            else
            {
                EvilConsole.log("[00ff00]Loading[-]");
                try
                {
                    // Loading goes through the world map GUI, so without that singleton only a
                    // failure is logged.
                    if (WorldMapGui.singletonExists)
                    {
                        string spawn = null;
                        if (parArray.Length>2)
                        {
                            spawn = parArray[2];
                            if (spawn == "-")
                            {
                                spawn = string.Empty;
                            }
                        }
                        WorldMapGui.Self.openLevelFromMap(parArray[1],spawn);
                    }
                    else
                    {
                        EvilConsole.log("[ff0000]Loading Failed[-]");
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                    EvilConsole.log("[ff0000]Loading Failed (Check Typo)[-]");
                }
            }
        }, "Opens Level, syntax: openLevel LEVEL", delegate()
        {
            // Supplies the candidate level names from the keys of GameLevelsManager.levelGroups,
            // the same names openLevel expects as its first argument.
            List<string> list = new List<string>();
            foreach (string item in GameLevelsManager.levelGroups.Keys)
            {
                list.Add(item);
            }
            return list.ToArray();
        });
        // Removes every ".scene" occurrence from the editor file name, not only a trailing one,
        // before passing the result as the tiles file name.
        EvilConsole.registerCommand("getTiles", delegate(string command, string param, string[] parArray)
        {
            EvilConsole.log("[00ff00]Scanning[-]");
            LevelTilesPoolManager.saveLevelTilesToFile(EditorGui.filename.Replace(".scene",string.Empty));
        }, "GetTilesAmount", null);
        
        // Opens the fixed level S_Hub_basement with an empty spawn string, the same value
        // openLevel produces for "-".
        EvilConsole.registerCommand("test", delegate(string command, string param, string[] parArray)
        {
            EvilConsole.log("[00ff00]Loading[-]");
            if (WorldMapGui.singletonExists)
            {
                WorldMapGui.Self.openLevelFromMap("S_Hub_basement", string.Empty);
            }
            else
            {
                EvilConsole.log("[ff0000]Loading Failed[-]");
            }
        }, "Opens Test Level (S_Hub_basement)", null);
        
        // Clears jailTravel before trying to load, so the flag is written even when WorldMapGui is
        // missing and the load fails.
        EvilConsole.registerCommand("testAlbero", delegate(string command, string param, string[] parArray)
        {            
            TorletraProfileSavegame.SetSavedBool("jailTravel", false);
            EvilConsole.log("[00ff00]Loading[-]");
            if (WorldMapGui.singletonExists)
            {
                WorldMapGui.Self.openLevelFromMap("St_WpdJail", "TestAlbero");
            }
            else
            {
                EvilConsole.log("[ff0000]Loading Failed[-]");
            }
        }, "Opens Test Albero Saggio", null);
        
        // Passes null as the spawn, unlike test which passes an empty string; openLevel yields
        // null the same way when its spawn is omitted.
        EvilConsole.registerCommand("testHills", delegate(string command, string param, string[] parArray)
        {
            EvilConsole.log("[00ff00]Loading[-]");
            if (WorldMapGui.singletonExists)
            {
                WorldMapGui.Self.openLevelFromMap("St_HillsDungeonBossRoom", null);
            }
            else
            {
                EvilConsole.log("[ff0000]Loading Failed[-]");
            }
        }, "Opens Test Hills Boss", null);
        // Spawns one of each name in the list, stops at the first name that yields nothing and
        // reports that name; a fully successful run logs nothing.
        EvilConsole.registerCommand("spawnAllThrowables", delegate(string command, string param, string[] parArray)
        {
            if (!CameraController.singletonExists)
            {
                return;
            }
            // Names carry a trailing 1, the same suffix spawnBacker appends to its pool entries.
            string[] stuff = new string[]{"AlienTriangleRock1","cryptBrick1","pot1","urn1","vase1","greenjelly1","jaw1","rupy1","skull1","pozor1","dawCandyA1","dawCandyB1","dawCandyC1","obsidianShard1","volcanicRock1","coal1","volcanicRockOnFire1","paninoAtomico1","boomerangDiFuoco1","lavabomb1","blackSandwitch1","cookie1","croissant1","crostata1","donut1","tortaViglia1","tbone1","ham1","wurstel1","roastedChicken1","sausage1","ananas1","blueberry1","chestnut1","coconut1","japaneseWatermelon1","melon1","watermelon1","brokenCoconut1","melonSlice1","lemon1","walnut1","carrot1","fragolaADueTeste1","walnutCore1","watermelonSlice1","paneDiMercato1","waterCan1","poisonTank1","buzzSaw1","oldChartWheel1","hayBale1","tractorWheel1","bomboniera1","mortadellaVolante1","gasolineTank1","wisdomBook1","lightBulb1","reader1","leaf1","goldenKey1","superCane1","bluePotion1","curvedGreenPotion1","doubleOrangePotion1","fatYellowPotion1","roundPurplePotion1","squareGreenPotion1","tripleRedPotion1","pozioneAntipatica1","fumettoDispettoso1","ludicomix1","trook1","vongolfiera1","barrel1","wikiPage1","air1","boulder1","rock1","rollo1","sassoFurbuffo1","pallinaDiGioia1","zumpronta1","razzotalpa1","crata1","Tone1","Salutone1","Frullato1","Pandizenzero1","Why1","Giudittinghili1","Trasformatore1","Bicchierefuoco1","Pannocchia1","Torcizeppola1","GymPizza1","monsterbomb1","bomb1","burger1","egg1","uovoStruzzo1","sgnopfunz1","redApple1","banana1","cactus1","leg1","brickPhone1","cosoboi1","japan1","seven1","lavaCookie1","panettorrondoro1","yellowPotion1","assorbitore1","ruttolone1","carciofo1","bobolo1","wctramp1","assuero1","slurpf1","bananau1","zornoft1","brompton1","tubbambolo1","sierogneppico1","woodenCrate1","techCrate1","officeCrate1","salamiBag1","salamiStack1","piggyBank1","snowBall1","fishCan1","tunaMeat1","ancor1","helm1","trumpRock1","coolRock1","realSkull1","realComputer1","realDwarf1","wisky1","acqua1","birra1","vino1","soda1","petrolio1","latte1","stunGrenade1","sopheyeGrenade1"};
            bool flag = false;
            string text=string.Empty;
            foreach (string text2 in stuff)
            {
                // Kept outside the loop's own variable so the error message after the loop can
                // name the entry that failed.
                text = text2;
                Vector3 groundWatchedPoint = CameraController.Self.groundWatchedPoint;
                RaycastHit raycastHit;
                // Same ground lookup as spawn: cast from 50 above the watched point down up to 100
                // units, snapping y on a hit.
                if (Physics.SphereCast(new Ray(groundWatchedPoint + Vector3.up * 50f, Vector3.down), 0.2f, out raycastHit, 100f, (int)GameOptions.Self.characterMovementMask))
                {
                    groundWatchedPoint.y = raycastHit.point.y;
                }
                Vector2 vector = UnityEngine.Random.insideUnitCircle * 2f;
                var listGu = LootSystem.rollAndDropLoot(text2, groundWatchedPoint + Vector3.up * 0.1f + new Vector3(vector.x, 1f, vector.y), null, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, -1, true);
                if (listGu == null || listGu.Count == 0)
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
            {
                EvilConsole.log("[ff0000]Invalid parameter, unable to find gameUnit \"" + text + "\"[-]");
            }
        }, "Spawns all game throwables", null);
        // Same stop-at-first-failure loop as spawnAllThrowables over a list of level 1 equipment
        // names; silent when every name spawns.
        EvilConsole.registerCommand("spawnAllEquip", delegate(string command, string param, string[] parArray)
        {
            if (!CameraController.singletonExists)
            {
                return;
            }
            string[] stuff = new string[]{"heroicArmor1","ruscoArmor1","trashArmor1","woodenArmor1","bambooArmor1","valkrieTop1","ninjaGear1","greenBikiniTop1","wrestlerFur1","kungfuVest1","karateMasterVest1","pirateJacket1","goldenBandArmor1","emeraldBandArmor1","goldenScaleMail1","scaleMail1","cardboardArmor1","oldScoolPlatemail1","rustyOldScoolPlatemail1","circusVest1","seriousVest1","redSailorTop1","bluSailorTop1","heavyMetalTshirt1","pirateBandana1","chiefWizardHatt1","simpleWizardHat1","proWizardHat1","trafficCone1","wrestlerMohawk1","skullcap1","yellowBandana1","pirateHat1","captainHat1","ruinedPirateHat1","magicTurban1","magicHat1","yellowTurban1","ruinedTophat1","tophat1","bubblegumPirateHat1","plasticPirateHat1","blackPirateHat1","yellowFlowerHat1","farmerHat1","wrestlerPants1","woodenPants1","ironPants1","flowerPants1","tigerStripesPants1","valkiryePants1","sexyUnderwear1","greenBikiniBottom1","grandpaPants1","expensivePants1","starShorts1","championShorts1","furryHeroicPants1","loverShorts1","footballShorts1","polkaSkirt1","azureSkirt1","redSkirt1","unicornRing1","bananaPaw1","fakeRock1","candyBar1","katatemanActionFigure1","extraWeight1","sword1","devilFork1","brokenPan1","wok1","powersword1","hook1","katana1","bone1","pirateGun1","shuriken1","en_shuriken1","en_moltenClub1","waterBlaster1","volcanicRockArmor1","volcanicRockPants1","obsidianBikiniTop1","obsidianBikiniBottom1","rawIronArmor1","moltenIronArmor1","rawIronPants1","moltenIronPants1","prisonerSuit1","detectiveJacket1","policemanSkirt1","detectivePants1","policemanPants1","prisonerHat1","policemanHat1","cowboyHat1","detectiveHat1","plunger1","toiletCleaner1","tonfa1","tomace1","pepperSword1","grassBlade1","en_grassBlade1","combatPlank1","stick1","broom1","WPDBadge1","en_face_bite_str1","powerStaffBlue1","en_powerStaffBlue1","simpleMagicWand1","rockSword1","rockDagger1","iceDagger1","rubySword1","emeraldSword1","lavaPopsicle1","rockMace1","pistacchioPopsicle1","obsidianSword1","rawIronCleaver1","robotPants1","amberPants1","rockPants1","amberRockPants1","robotChest1","amberArmor1","amberRockArmor1","rockArmor1","rockBra1","tribalChestpiece1","tribalPants1","orangeCristalHat1","rockPileHat1","angrySword1","logSword1","cactusSword1","karateSword1","remoteFist1","tribalStaff1","tribalHat1","powerStaffOrange1","en_powerStaffOrange1","en_face_friendbite_str1","en_rockMace1","poisonKris1","en_poisonKris1","carrotGun1","shovel1","gardenFork1","huntersHat1","cuteStrawHat1","strawHat1","oldLadysHat1","flannelShirt1","oldladysShawl1","oldladysSkirt1","jeansSalopette1","redCristal1","greenCristal1","blueCristal1","yellowCristal1","purpleCristal1","magicStoneCharm1","ironCharm1","amber1","trilobite1","lavaLamp1","rockCharm1","iceCharm1","eye1","obsidianShardAmulet1","goldenHeavyRing1","techRing1","throwingAxe1","en_throwingAxe1","en_mortarGun1","en_cornMachineGun1","bandoleer1","huntersGear1","pinkFarmerSalopette1","en_skeletonKingSlicer1","ironShield1","goldShield1","magicCane1","oldmansCane1","reinforcedShield1","carDoor1","maraca1","crystalBall1","muffinBook1","throwingMoustache1","justiceHammer1","electicSword1","kunai1","en_kunai1","ninjaBo1","capelliA1","capelliB1","capelliC1","capelliD1","capelliE1","capelliF1","capelliG1","capelliH1","capelliI1","capelliL1","tilesArmor1","beardArmor1","camiceDRB1","cacofono1","boccale1","colbaccoBislacco1","calzino1","splendiagrumi1","cosoDex1","attaccaFuoco1","va1","chicchiricchi1","chiaveViolino1","baffiCarini1","saltabubbolatore1","sdrexPants1","kickFistPants1","bagnacauda1","angurio1","lampaSpada1","tritaPeppe1","spadaFormaggio1","cureMagiche1","generatorePozzanghere1","sysReplacerHat1","sysReplacerItem1","sysReplacerPants1","sysReplacerTrinket1","sysReplacerOffhand1","sysReplacerChest1","espresso1","selfZapper1","megaphone1","crunchyChips1","coolShades1","redBlueGlasses1","securityMegaphone1","WCdoor1","carrotShield1","veggyBasket1","bouquet1","moltenShield1","cometShield1","firePriestSkull1","steamFist1","explosiveShield1","eruptionDetector1","astromancyManual1","dogmancyTome1","coldMachine1","monkBeads1","ninjaScroll1","noseEarring1","ladybug1","squareRing1","grandmasNecklace1","fireBug1","fireNecklace1","obsidianStar1","lavaGun1","rayGun1","woodenSquareRing1","redMuffinSeal1","alienAlarmClock1","brainfreezeHat1","monkHat1","safetyHelmet1","yetiFurPants1","animeFighterGirlPants1","animeFighterGirlArmor1","tinfoilHat1","chemtrailsDetector1","antivaxBand1","lastbyte1","en_carrotGun1","en_angurio1","en_obsidianSword1","fireFighterHat1","en_face_bite_energy1","en_face_bite_ice1","en_pirateGun1","en_face_bite_fire1","en_face_bite_poison1","noriUnderpants1","selfieStick1","wpdRiotShield1","capelliMalvagius1","winterJacket1","piratePants1","syderDisk11","syderDisk21","agentJacket1","professorJacket1","mailmanJacket1","mailmanHat1","en_sushiCannon1","en_shovel1","simpleWizSkirt1","proWizSkirt1","astroWizSkirt1","simpleWizRobe1","proWizRobe1","astroWizRobe1","knightArmor1","merchantHat1","knightPants1","knightHelmet1","cornMachineGun1","mortarGun1","sushiCannon1","protonCannon1","summoningFirePriestSkull1","en_moltenShield1","en_explosiveShield1","ruler1","cardboardShield1","en_simpleMagicWand1","cook_hat1","cook_uniform1","rollingPin1"};
            bool flag = false;
            string text=string.Empty;
            foreach (string text2 in stuff)
            {
                text = text2;
                Vector3 groundWatchedPoint = CameraController.Self.groundWatchedPoint;
                RaycastHit raycastHit;
                if (Physics.SphereCast(new Ray(groundWatchedPoint + Vector3.up * 50f, Vector3.down), 0.2f, out raycastHit, 100f, (int)GameOptions.Self.characterMovementMask))
                {
                    groundWatchedPoint.y = raycastHit.point.y;
                }
                Vector2 vector = UnityEngine.Random.insideUnitCircle * 2f;
                var listGu = LootSystem.rollAndDropLoot(text2, groundWatchedPoint + Vector3.up * 0.1f + new Vector3(vector.x, 1f, vector.y), null, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, -1, true);
                if (listGu == null || listGu.Count == 0)
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
            {
                EvilConsole.log("[ff0000]Invalid parameter, unable to find gameUnit \"" + text + "\"[-]");
            }
        }, "Spawns all game level 1 equip", null);
        // Syntax is spawnEquip [MAGICLEVEL] [AMOUNT], despite the NAME in the help text. With no
        // level, Random.Range(0, 5) on ints excludes the maximum and picks 0..4; a given level is
        // clamped to 0..4, and a non-numeric one parses to 0.
        EvilConsole.registerCommand("spawnEquip", delegate(string command, string param, string[] parArray)
        {
            if (!CameraController.singletonExists)
            {
                return;
            }
            int num = 0;
            if (parArray.Length < 2)
            {
                num = UnityEngine.Random.Range(0, 5);
            }
            else
            {
                int.TryParse(parArray[1], out num);
                num = Mathf.Clamp(num, 0, 4);
            }
            int num2 = 1;
            // A non-numeric amount parses to 0, so the loop runs zero times while the log still
            // reports x0.
            if (parArray.Length > 2)
            {
                int.TryParse(parArray[2], out num2);
            }
            for (int i = 0; i < num2; i++)
            {
                // Here the random offset is drawn before the ground lookup; the two are
                // independent, so the order makes no difference to placement.
                Vector2 vector = UnityEngine.Random.insideUnitCircle * 2f;
                Vector3 groundWatchedPoint = CameraController.Self.groundWatchedPoint;
                RaycastHit raycastHit;
                if (Physics.SphereCast(new Ray(groundWatchedPoint + Vector3.up * 50f, Vector3.down), 0.2f, out raycastHit, 100f, (int)GameOptions.Self.characterMovementMask))
                {
                    groundWatchedPoint.y = raycastHit.point.y;
                }
                // Rolls the "debugLoot" entry and passes num as the magic level, the same slot the
                // other spawners fill with -1.
                var listGu = LootSystem.rollAndDropLoot("debugLoot", groundWatchedPoint + Vector3.up * 0.1f + new Vector3(vector.x, 1f, vector.y), null, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, num, true);
                // An empty roll ends the loop without an error message, and the final log still
                // reports the requested count.
                if (listGu == null || listGu.Count == 0)
                {
                    break;
                }
            }
            EvilConsole.log("[00ff00]Spawned gameUnit of Magic Level " + num + " x" + num2 + "[-]");
        }, "Spawns random Equipment at leading player's position, syntax: spawn NAME MAGICLEVEL AMOUNT", null);
        // Matches player names case-insensitively by lowering both sides, kills only the first
        // match and stops looking.
        EvilConsole.registerCommand("suicide", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Invalid parameter, insert player name[-]");
            }
            else
            {
                bool flag = false;
                foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers)
                {
                    if (playerEntity.playerController.playerName.ToLower() == parArray[1].ToLower())
                    {
                        playerEntity.playerController.suicideCharacter(false);
                        EvilConsole.log("[00ff00]Killed " + parArray[1] + "[-]");
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    EvilConsole.log("[ff0000]Player " + parArray[1] + " not found[-]");
                }
            }
        }, "Instantly kills a player", null);
        // Works only while a ChallengeGameplay instance exists: lives are set to 0 first and then
        // every playing player is killed through the same suicideCharacter call the suicide
        // command uses.
        EvilConsole.registerCommand("lose", delegate(string command, string param, string[] parArray)
        {
            if (ChallengeGameplay.Self == null)
            {
                EvilConsole.log("[ff0000]Only allowed in Challenge Mode[-]");
                return;
            }
            ChallengeGameplay.lives = 0;
            foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers)
            {
                playerEntity.playerController.suicideCharacter(false);
            }
            EvilConsole.log("[00ff00]Done (Impossible to lose at Easy difficulty)[-]");
        }, "Instantly lose challenge level", null);
        EvilConsole.registerCommand("openDoors", delegate(string command, string param, string[] parArray)
        {
            // Takes no parameters; each call just flips the static door flag.
            DoorBehaviour.openOnTriggerCheat = !DoorBehaviour.openOnTriggerCheat;
            if (DoorBehaviour.openOnTriggerCheat)
            {
                EvilConsole.log("[00ff00]openDoors cheat Activated");
            }
            else
            {
                EvilConsole.log("[00ff00]openDoors cheat Deactivated");
            }
        }, "Unlock all doors", null);
        // Asks LootSystem.rollResource to turn the coin amount into a list of loot names, then
        // drops each within a 1-unit radius of the watched point with an empty tagset and tier 1.
        // There is no ground lookup here, so drops land at the watched point's height. The amount
        // goes through int.Parse, so a non-numeric value throws instead of logging a message.
        EvilConsole.registerCommand("testCoins", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Invalid parameter, insert coin amount[-]");
            }
            else
            {
                List<string> list = LootSystem.rollResource(int.Parse(parArray[1]), ResourceType.Coins, 1f);
                foreach (string text2 in list)
                {
                    Vector2 vector = UnityEngine.Random.insideUnitCircle;
                    LootSystem.rollAndDropLoot(text2, CameraController.Self.groundWatchedPoint + new Vector3(vector.x, 0f, vector.y), null, string.Empty, 1, -1, true);
                }
            }
        }, "TEST COINS", null);
        EvilConsole.registerCommand("toggleGui", delegate(string command, string param, string[] parArray)
        {
            // Does nothing when no GameGui instance exists.
            if (GameGui.Self != null)
            {
                GameGui.Self.toggleGui();
            }
        }, "TOGGLE GUI", null);
        // Subcommands are matched exactly and case-sensitively; with no subcommand the usage text
        // is printed.
        EvilConsole.registerCommand("demo", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length < 2)
            {
                EvilConsole.log("[00ff00]Demo Mode command use:\nsave - saves current savegames in the demo savegames folder \nload - manually loads demo savegames as current savegames \nclear - clears current demo savegames \nenable - enable demo mode \ndisable - disable demo mode[-]");
            }
            else if (parArray[1] == "save")
            {
                if (SavegameUtility.exportDemoSavegames())
                {
                    EvilConsole.log("[00ff00]Demo Saves Exported[-]");
                }
                else
                {
                    EvilConsole.log("[ff0000]Demo Saves Exporting Failed[-]");
                }
            }
            else if (parArray[1] == "load")
            {
                if (SavegameUtility.importDemoSavegames())
                {
                    EvilConsole.log("[00ff00]Demo Saves Imported[-]");
                }
                else
                {
                    EvilConsole.log("[ff0000]Demo Saves Importing Failed[-]");
                }
            }
            else if (parArray[1] == "enable")
            {
                // enable and disable only set the demoMode option; they do not import, export or
                // clear any savegames.
                GameOptions.Self.demoMode = true;
                EvilConsole.log("[00ff00]Demo Mode Enabled[-]");
            }
            else if (parArray[1] == "disable")
            {
                GameOptions.Self.demoMode = false;
                EvilConsole.log("[00ff00]Demo Mode Disabled[-]");
            }
            else if (parArray[1] == "clear")
            {
                SavegameUtility.clearDemoSavegames();
                EvilConsole.log("[00ff00]Demo Mode Saves Cleared[-]");
            }
            else
            {
                EvilConsole.log("[ff0000]Invalid parameter, insert save/load/enable/disable/clear[-]");
            }
        }, "Import, Export, Clear Demo savegames. Enable or disable demo mode", null);
        // Adds to the static coin total; negative values are accepted, so addCoins -50 can push
        // the total below zero, whereas setCoins clamps at 0.
        EvilConsole.registerCommand("addCoins", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Missing parameter: value[-]");
                return;
            }
            PlayerController.globalDogCoins += int.Parse(parArray[1]);
                EvilConsole.log("[00ff00]Adding Dog Coins[-]");
        }, "addCoins [value]", null);
        EvilConsole.registerCommand("setCoins", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Missing parameter: value[-]");
                return;
            }
            // Mathf.Max keeps the total at zero or above: setCoins -50 stores 0.
            PlayerController.globalDogCoins = Mathf.Max(0, int.Parse(parArray[1]));
            EvilConsole.log("[00ff00]Setting Dog Coins[-]");
        }, "setCoins [value]", null);
        EvilConsole.registerCommand("addExp", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Missing parameter: value[-]");
                return;
            }
            // Passes the parsed amount straight through; like the other value commands it uses
            // int.Parse, so a non-numeric value throws instead of logging a message.
            TorletraProfileSavegame.addExperiencePoints(int.Parse(parArray[1]));
            EvilConsole.log("[00ff00]Adding Experience[-]");
        }, "addExp [value]", null);
        // Syntax is expTable [rec|reset]. "reset" replaces the table with a new empty list and
        // "rec" turns recording on, each returning at once; any other argument falls through to
        // printing, as does no argument.
        EvilConsole.registerCommand("expTable", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length>1)
            {
                if (parArray[1] == "reset")
                {
                    // Only the list is replaced: the recording flag and expTableStart keep their
                    // values, so elapsed time still counts from the earlier start.
                    CharacterController.expTable = new List<CharacterController.ExpTableElement>();
                    EvilConsole.log("[00ff00]Table has been cleard[-]");
                    return;
                }
                else if (parArray[1]=="rec")
                {
                    CharacterController.recordExpTable = true;
                    EvilConsole.log("[00ff00]Exp Table is now being recorded[-]");
                    return;
                }
            }
            // Nothing is printed from an empty table, which also keeps the totals below from being
            // zero.
            if (CharacterController.expTable.Count == 0)
            {
                EvilConsole.log("[ff0000]Table is empty, kill some enemies![-]");
                return;
            }
            float num = Time.time - CharacterController.expTableStart;
            // Formats elapsed seconds as hours, minutes and seconds; TimeSpan.Hours is the hours
            // component only, so a run of 25 hours prints as 01.
            TimeSpan timeSpan = TimeSpan.FromSeconds((double)num);
            string text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            float num2 = 0f;
            float num3 = 0f;
            // Totals are accumulated as floats so the percentages below use floating-point
            // division.
            foreach (CharacterController.ExpTableElement expTableElement in CharacterController.expTable)
            {
                num2 += expTableElement.exp;
                num3 += expTableElement.occurrences;
            }
            foreach (CharacterController.ExpTableElement expTableElement2 in CharacterController.expTable)
            {
                // Each entry gets its share of all experience and of all kills, and expFactor is
                // their ratio: an entry with 30 of 100 total exp and 10 of 50 total kills has 30 /
                // 20 = 1.5, meaning above-average experience per kill.
                expTableElement2.expPercentage = expTableElement2.exp / num2 * 100f;
                expTableElement2.occurPercentage = expTableElement2.occurrences / num3 * 100f;
                expTableElement2.expFactor = expTableElement2.expPercentage / expTableElement2.occurPercentage;
            }
            // Comparing b to a sorts by expFactor in descending order, so the entries giving the
            // most experience per kill come first in both outputs.
            CharacterController.expTable.Sort((CharacterController.ExpTableElement a, CharacterController.ExpTableElement b) => b.expFactor.CompareTo(a.expFactor));
            EvilConsole.log("[00ff00]Table Logged. Time: " + text + ". Total Exp: " + num2.ToString("0") + "[-]");
            
            // Builds two outputs from the same sorted data: a readable text with each entry's
            // factor for ExpTable.log, and comma-separated lines for ExpTableCsv.log.
            string text2 = "Time: "+ text +".Total Exp: "+num2.ToString("0");
            // The first CSV line holds elapsed seconds and total exp; each following line is name,
            // occurrences, exp, with no factor column.
            string text3 = num.ToString("0") + "," + num2.ToString("0");
            foreach (CharacterController.ExpTableElement expTableElement3 in CharacterController.expTable)
            {
                text2 += "\n"+ expTableElement3.name +" n. "+ expTableElement3.occurrences.ToString("0") + " exp. " + expTableElement3.exp.ToString("0")
                         + " (" + expTableElement3.expFactor.ToString("0.00") + ")";      
                text3 += "\n"+ expTableElement3.name +"," + expTableElement3.occurrences.ToString("0") + "," + expTableElement3.exp.ToString("0");     
            }
            UtilityMethods.logToFile(text2, "ExpTable.log");
            UtilityMethods.logToFile(text3, "ExpTableCsv.log", true);
        }, "expTable [rec|reset] prints gained experience table", null);
        EvilConsole.registerCommand("resetExp", delegate(string command, string param, string[] parArray)
        {
            // Clears the experience of the current save; resetStatues and resetMuseum make the
            // same call after their own reset.
            TorletraProfileSavegame.resetCurrentSaveExperience();
            EvilConsole.log("[00ff00]Resetting Experience[-]");
        }, "resetExp", null);
        
        EvilConsole.registerCommand("respec", delegate(string command, string param, string[] parArray)
        {
            // Same belief and point reset skipIntro performs, with the same true argument, but
            // with no tree unlocks afterward.
            TorletraProfileSavegame.resetLoadedSaveBeliefsAndPoints(true);
            EvilConsole.log("[00ff00]Resetting Belief Trees[-]");
        }, "resetExp", null);
        
        // The amount goes to addDogPointsFromKnowledge; as with the other value commands, a
        // non-numeric value throws from int.Parse.
        EvilConsole.registerCommand("addKnowledgetPoints", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Missing parameter: value[-]");
                return;
            }
            TorletraProfileSavegame.addDogPointsFromKnowledge(int.Parse(parArray[1]));
            EvilConsole.log("[00ff00]Adding Knowledge Points[-]");
        }, "addQuestPoints [value]", null);
        // Same shape as addKnowledgetPoints but routed to addDogPointsFromCollection.
        EvilConsole.registerCommand("addCollectionPoints", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Missing parameter: value[-]");
                return;
            }
            TorletraProfileSavegame.addDogPointsFromCollection(int.Parse(parArray[1]));
            EvilConsole.log("[00ff00]Adding Collection Points[-]");
        }, "addFlaskPoints [value]", null);
        
        // Resets the obtained statues and then also clears the current save's experience.
        EvilConsole.registerCommand("resetStatues", delegate(string command, string param, string[] parArray)
        {
            TvStatue.resetObtainedStatuess();
            TorletraProfileSavegame.resetCurrentSaveExperience();
            EvilConsole.log("[00ff00]Done[-]");
        }, "resets tv statues[value]", null);
        
        // Resets the unlocked museum items and then also clears the current save's experience.
        EvilConsole.registerCommand("resetMuseum", delegate(string command, string param, string[] parArray)
        {
            MuseumManager.resetUnlockedBackerItems();
            TorletraProfileSavegame.resetCurrentSaveExperience();
            EvilConsole.log("[00ff00]Done[-]");
        }, "resets museum[value]", null);
        
        // Unlocks the seven trees 0 through 6 that resetVars locks.
        EvilConsole.registerCommand("unlockAllTrees", delegate(string command, string param, string[] parArray)
        {
            BeliefTreeManager.unlockTree(0);
            BeliefTreeManager.unlockTree(1);
            BeliefTreeManager.unlockTree(2);
            BeliefTreeManager.unlockTree(3);
            BeliefTreeManager.unlockTree(4);
            BeliefTreeManager.unlockTree(5);
            BeliefTreeManager.unlockTree(6);
            EvilConsole.log("[00ff00]Done[-]");
        }, "unlock all belief trees [value]", null);
        
        // Out-of-range numbers are clamped instead of rejected: lockTree 9 locks tree 6 and
        // lockTree -2 locks tree 0; only a missing or non-numeric argument stops the command.
        EvilConsole.registerCommand("lockTree", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Missing parameter: tree number[-]");
                return;
            }
            int num;
            if (!int.TryParse(parArray[1], out num))
            {
                EvilConsole.log("[ff0000]Bad parameter: tree number[-]");
                return;
            }
            num = Mathf.Clamp(num, 0, 6);
            BeliefTreeManager.lockTree(num);
            EvilConsole.log("[00ff00]Done[-]");
        }, "lock tree [value]", null);
        // Same clamp to 0..6 as lockTree, so unlockTree 9 unlocks tree 6.
        EvilConsole.registerCommand("unlockTree", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Missing parameter: tree number[-]");
                return;
            }
            int num;
            if (!int.TryParse(parArray[1], out num))
            {
                EvilConsole.log("[ff0000]Bad parameter: tree number[-]");
                return;
            }
            num = Mathf.Clamp(num, 0, 6);
            BeliefTreeManager.unlockTree(num);
            EvilConsole.log("[00ff00]Done[-]");
        }, "unlock tree [value]", null);
        
        // Reports the tier the savegame reports for the current level, which need not match the
        // active level's levelTier used by the spawn commands.
        EvilConsole.registerCommand("tierInfo", delegate(string command, string param, string[] parArray)
        {
            EvilConsole.log("[00ff00]Current Level Tier: "+TorletraProfileSavegame.getCurrentTierFromLevel()+"[-]");
        }, "get infos about current tier", null);

        
        // These four arrays are locals of Start, captured by the spawnBacker closure below and
        // kept alive by it after Start returns.
        string[] entries3 = {"mortadellaVolante","pallinaDiGioia","Pandizenzero","paneDiMercato","paninoAtomico","Pannocchia","pozioneAntipatica","pozor","razzotalpa","rollo","Salutone","sassoFurbuffo",
            "sgnopfunz","Tone","Torcizeppola",
            "tortaViglia","Trasformatore","trook","uovoStruzzo","vongolfiera","Why","zumpronta"};
        string[] entries0 = {"angurio","attaccaFuoco", "baffiCarini","bagnacauda","beardArmor",
            "boccale","cacofono","calzino", "camiceDRB","chiaveViolino","chicchiricchi","colbaccoBislacco","cosoDex","cureMagiche","generatorePozzanghere","kickFistPants","lampaSpada","saltabubbolatore","sdrexPants","spadaFormaggio","splendiagrumi","tilesArmor","tritaPeppe","va"
        };    
        string[] entries1 = {"antani","aspiranuvole","astronautoArmor","bottigliag","bricksPasta","cannoneAriaCompressa","cincillotto","collanaVisibilita","cucinobot","defibArmor",
            "dugongoArmor","ediblePants","essoTomahawk","fanfoffiache","focaMimetica","ghiaccioloOssobuco","goldrak","lanciaPiccioni","lastbyte","modellino","moparoid",
            "picchiBummi","pizzetto","polentaGlass","pollaroid","puzzoboll","redSword","scarArmor","scuotivento","serpenteASonetti","shishkebab","sirena","sputz","theremin",
            "tromba","trottola","verox"
        };
    
        string[] entries2 = {"assorbitore","ruttolone","carciofo","bobolo", "wctramp", "assuero", "slurpf", "bananau", "zornoft", "brompton", "tubbambolo","sierogneppico"};
        
        // Pool order is entries3, entries0, entries1, entries2, so spawnBacker 0 spawns the
        // entries3 names and spawnBacker 3 the entries2 names.
        string[][] backersStuff = new string[][]{entries3,entries0,entries1,entries2};
        
        // A non-numeric pool index falls back to 0 and any number is clamped to 0..3, so
        // spawnBacker 7 uses pool 3.
        EvilConsole.registerCommand("spawnBacker", delegate(string command, string param, string[] parArray)
        {
            if (!CameraController.singletonExists)
            {
                return;
            }
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Invalid parameter, specify 0,1,2,3[-]");
                return;
            }
            int num;
            if (!int.TryParse(parArray[1],out num))
            {
                num=0;
            }
            num = Mathf.Clamp(num, 0, 3);
            // Spawns every name of the chosen pool once, with the same ground lookup and 2-unit
            // scatter as spawn.
            for (int i = 0; i < backersStuff[num].Length; i++)
            {
                Vector3 groundWatchedPoint = CameraController.Self.groundWatchedPoint;
                RaycastHit raycastHit;
                if (Physics.SphereCast(new Ray(groundWatchedPoint + Vector3.up * 50f, Vector3.down), 0.2f, out raycastHit, 100f, (int)GameOptions.Self.characterMovementMask))
                {
                    groundWatchedPoint.y = raycastHit.point.y;
                }
                Vector2 vector = UnityEngine.Random.insideUnitCircle * 2f;
                // Appending the int 1 to a string concatenates it, turning "angurio" into
                // "angurio1". The result is not checked, so the success message is logged even for
                // names that spawn nothing.
                LootSystem.rollAndDropLoot(backersStuff[num][i] + 1, groundWatchedPoint + Vector3.up * 0.1f + new Vector3(vector.x, 1f, vector.y), null, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, -1, true);
            }
            EvilConsole.log("[00ff00]Spawned gameUnits[-]");
        }, "Spawns backer test items at leading player's position, syntax: spawnBacker NAME POOL (0,1,2)", null);
        
        // Spawns every blueprint whose name ends in "10", then removes each spawned unit whose
        // gameUnit[2][182] string differs from the given category, so only matching units remain.
        EvilConsole.registerCommand("spawnCategory", delegate(string command, string param, string[] parArray)
        {
            if (!CameraController.singletonExists)
            {
                return;
            }
            if (parArray.Length < 2)
            {
                EvilConsole.log("[ff0000]Invalid parameter, specify category[-]");
                return;
            }
            List<GameUnit> spawnList = new List<GameUnit>();
            foreach (string text in GameUnitFactory.getBlueprintsList())
            {
                // Only names ending in "10" pass this filter.
                if (!text.EndsWith("10"))
                {
                    continue;
                }
                // Each blueprint is spawned inside its own try, so one that fails is logged and
                // skipped and the rest still spawn; this also catches AddRange receiving a null
                // result.
                try
                {
                        Vector3 groundWatchedPoint = CameraController.Self.groundWatchedPoint;
                        RaycastHit raycastHit;
                        if (Physics.SphereCast(new Ray(groundWatchedPoint + Vector3.up * 50f, Vector3.down), 0.2f, out raycastHit, 100f, (int)GameOptions.Self.characterMovementMask))
                        {
                            groundWatchedPoint.y = raycastHit.point.y;
                        }
                        Vector2 vector = UnityEngine.Random.insideUnitCircle * 2f;
                        spawnList.AddRange(LootSystem.rollAndDropLoot(text, groundWatchedPoint + Vector3.up * 0.1f + new Vector3(vector.x, 1f, vector.y), null, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, -1, true));
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }
                
                
            }
            // Counts removed units so the log can report survivors as spawned minus removed: 40
            // spawned with 35 removed logs 5.
            int num = 0;
            foreach (GameUnit gameUnit in spawnList)
            {
                // The match is an exact, case-sensitive string comparison against parArray[1].
                if (gameUnit[2][182].asString != parArray[1])
                {
                    num++;
                    SceneManager.Self.removeGameUnit(gameUnit);
                }
            }
            EvilConsole.log("[00ff00]Spawned " + (spawnList.Count - num) + " gameUnits[-]");
        }, "Spawns test categorized items at leading player's position, syntax: spawnCategory Type (pants,offhand,etc...)", null);
        
         // Syntax is spawnEquipAnalysis world|champion|boss [COUNT]. It maps the type to a
         // debugLoot table, rolls it COUNT times (default 1000), tallies each result's magic level
         // into five buckets and removes every spawned unit, so it measures the drop distribution
         // without leaving items behind.
         EvilConsole.registerCommand("spawnEquipAnalysis", delegate(string command, string param, string[] parArray)
        {
            if (!CameraController.singletonExists)
            {
                return;
            }
            string type = string.Empty;
            if (parArray.Length > 1)
            {
                type = parArray[1];
                switch (type)
                {
                    case "world":
                        type = "debugLootWorld";
                        break;
                    case "champion":
                        type = "debugLootChampion";
                        break;
                    case "boss":
                        type = "debugLootBoss";
                        break;
                    default:
                        EvilConsole.log("[ff0000]Wrong Type[-]");
                        return;
                }
            }
            else
            {
                EvilConsole.log("[ff0000]Bad Command[-]");
                return;
            }
            // The default is 1000 rolls; a non-numeric count parses to 0, which rolls nothing and
            // prints 0|0|0|0|0.
            int num = 1000;
            if (parArray.Length > 2)
            {
                int.TryParse(parArray[2], out num);
            }
            // The ground is found once before the loop, and there is no random offset, so every
            // roll drops at the same point.
            Vector3 groundWatchedPoint = CameraController.Self.groundWatchedPoint;
            RaycastHit raycastHit;
            if (Physics.SphereCast(new Ray(groundWatchedPoint + Vector3.up * 50f, Vector3.down), 0.2f, out raycastHit, 100f, (int)GameOptions.Self.characterMovementMask))
            {
                groundWatchedPoint.y = raycastHit.point.y;
            }
            
            List<GameUnit> spawnList = new List<GameUnit>();
            var distrib = new int[5]{0,0,0,0,0};
            for (int i = 0; i < num; i++)
            {
                // Each roll's results are collected in one list, so the tally below covers every
                // unit from all rolls, not one per roll.
                spawnList.AddRange(LootSystem.rollAndDropLoot(type, groundWatchedPoint + Vector3.up * 0.1f, null, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, -1, true));
            }
            foreach (var glu in spawnList)
            {
                if (glu==null)
                {
                    continue;
                }
                // magicLevel is used directly as an index into the five buckets, so results are
                // assumed to fall in 0..4, the same range spawnEquip clamps to.
                distrib[glu.magicLevel]++;
                SceneManager.Self.removeGameUnit(glu);
            }

            // Printed as counts for magic levels 0 through 4 separated by "|"; for example
            // 812|150|30|7|1 from 1000 rolls that each dropped one unit.
            EvilConsole.log("[00ff00]Spawned gameUnits: "+distrib[0]+"|"+distrib[1]+"|"+distrib[2]+"|"+distrib[3]+"|"+distrib[4]+"[-]");
        }, "Spawns random Equipment at leading player's position for testing purposes, syntax: spawnEquipAnalysis DROPTYPE(world,champion,boss) #EVENTS", null);

        EvilConsole.registerCommand("setDemoTime", delegate(string command, string param, string[] parArray)
        {
            // TryParse writes straight into demoModePlayTime; a non-numeric value leaves it at 0,
            // which per the help text disables the time check.
            int.TryParse(parArray[1],out GameOptions.Self.demoModePlayTime);
            EvilConsole.log("[00ff00]Demo time: "+GameOptions.Self.demoModePlayTime+" minutes[-]");
        }, "setDemoTime [value] (in minutes), if 0 check is disabled", null);
        
        // Reports nothing numeric when demo mode is off or the limit is 0 or less; otherwise the
        // limit minus played minutes, floored at 0, so a 30 minute limit after 42 minutes played
        // shows 0.
        EvilConsole.registerCommand("remainingDemoTime", delegate(string command, string param, string[] parArray)
        {
            if (!GameOptions.Self.demoMode)
            {
                EvilConsole.log("[00ff00]demo mode is inactive[-]");
                return;
            }
            if (GameOptions.Self.demoModePlayTime <= 0)
            {
                EvilConsole.log("[00ff00]max play time is 0: unlimited time[-]");
                return;
            }
            EvilConsole.log("[00ff00]Remaining demo time: "+Mathf.Max(0,GameOptions.Self.demoModePlayTime-TorletraProfileSavegame.getPlayTime())+" minutes[-]");
        }, "setDemoTime [value] (in minutes), if 0 check is disabled", null);
        
        EvilConsole.registerCommand("dumpCommandTable", delegate(string command, string param, string[] parArray)
        {
            CatalogManager.dumpConversionTableForDebug();
            EvilConsole.log("[00ff00]Dumped current commands conversion table[-]");
        }, "Dumps current commands conversion table, for debug purposes", null);
        
        // Passes the given language straight to CatalogManager.loadCatalog; without one it only
        // asks for it.
        EvilConsole.registerCommand("loadCatalog", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length > 1)
            {
                CatalogManager.loadCatalog(parArray[1]);
            }
            else
            {
                EvilConsole.log("[ff0000]Specify language[-]");
            }
        }, "Toggles version information (NULL, on, off)", null);

        // Lowercases the argument, so unlike super or godmode "ON" and "Off" are accepted here;
        // with no argument the panel is toggled.
        EvilConsole.registerCommand("toggleVersion", delegate(string command, string param, string[] parArray)
        {
            if (parArray.Length > 1)
            {
                switch (parArray[1].ToLower())
                {
                    case "on":
                        VersionLabelGui.Self.toggleVersionPanel(true);
                        EvilConsole.log("[00ff00]enabled[-]");
                        break;
                    case "off":
                        VersionLabelGui.Self.toggleVersionPanel(false);
                        EvilConsole.log("[00ff00]disabled[-]");
                        break;
                    default:
                        EvilConsole.log("[ff0000]Invalid parameter, valid parameters are: NULL on off[-]");
                        break;
                }
            }
            else
            {
                VersionLabelGui.Self.toggleVersionPanel();
                EvilConsole.log("[00ff00]toggled[-]");
            }
        }, "Toggles version information (NULL, on, off)", null);
        
        // Each call spawns the next four allEnemies entries, from allEnemiesCursor up to but not
        // including cursor + 4, then advances the cursor, so the first call spawns entries 0-3 and
        // the second 4-7.
        EvilConsole.registerCommand("spawnAllEnemies", delegate(string command, string param, string[] parArray)
        {
            if (!CameraController.singletonExists)
            {
                return;
            }
           
            // The second condition stops at the end of the list: with 150 entries and the cursor
            // at 148, only entries 148 and 149 spawn; once the cursor reaches the count the loop
            // body never runs.
            for (int i = allEnemiesCursor; i < allEnemiesCursor+enemiesPerRound && i < allEnemies.Count; i++)
            {
                Vector3 groundWatchedPoint = CameraController.Self.groundWatchedPoint;
                RaycastHit raycastHit;
                if (Physics.SphereCast(new Ray(groundWatchedPoint + Vector3.up * 50f, Vector3.down), 0.2f, out raycastHit, 100f, (int)GameOptions.Self.characterMovementMask))
                {
                    groundWatchedPoint.y = raycastHit.point.y;
                }
                // Enemies scatter over a wider 3-unit radius than the 2 units the item spawners
                // use.
                Vector2 vector = UnityEngine.Random.insideUnitCircle * 3f;
                // Appending the int 6 builds the spawned name from the base entry, so "WereRock"
                // is rolled as "WereRock6". The result is not checked, so a name that fails does
                // not stop the remaining entries in the slice.
                LootSystem.rollAndDropLoot(allEnemies[i] + 6, groundWatchedPoint + Vector3.up * 0.1f + new Vector3(vector.x, 1f, vector.y), null, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, -1, true);
                
            }

            // The cursor advances by the full step even when fewer entries spawned because the
            // list ran out, and it is never wrapped back to zero.
            allEnemiesCursor += enemiesPerRound;
        }, "Spawns all enemies at leading player's position", null);
    }
}
