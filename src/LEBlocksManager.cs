/*
 * Holds a static catalogue of block class names sorted into categories, and creates blocks from
 * those names. The static constructor registers every entry once, on first use of the class. The
 * group list keeps groups in the order they first appeared, and each group's list keeps its
 * classes in the order they were registered. instantiateBlock turns a registered name back into a
 * new block through reflection.
 */
using System;
using System.Collections.Generic;

public class LEBlocksManager
{
    /// <summary>
    /// C# runs the static field initializers before this body, even though the fields are declared
    /// at the end of the class, so blocks and blockKeys already exist when addBlock is first called
    /// here.
    /// </summary>
    static LEBlocksManager()
    {
        // The class name strings must match real type names exactly, because instantiateBlock
        // resolves them with Type.GetType. Activator.CreateInstance needs a public parameterless
        // constructor, and the blocks defined in this program all have one.
        LEBlocksManager.addBlock("Logic", "LEBPropagate");
        LEBlocksManager.addBlock("Logic", "LEBDisable");
        LEBlocksManager.addBlock("Logic", "LEBPropagateBool");
        LEBlocksManager.addBlock("Logic", "LEBPropagateGameUnit");

        LEBlocksManager.addBlock("Logic", "LEBAnd");
        LEBlocksManager.addBlock("Logic", "LEBIf");

        LEBlocksManager.addBlock("Logic", "LEBVariableDemux");
        LEBlocksManager.addBlock("Logic", "LEBDemux");
        LEBlocksManager.addBlock("Logic", "LEBDemuxSignal");

        // These four write to the savegame, a global variable, a graph-local variable and a
        // difficulty-chosen graph-local variable, and they appear in the Logic list in this order.
        LEBlocksManager.addBlock("Logic", "LEBSetSavegameData");
        LEBlocksManager.addBlock("Logic", "LEBSetGlobalVar");
        LEBlocksManager.addBlock("Logic", "LEBSetLocalVar");
        LEBlocksManager.addBlock("Logic", "LEBSetLocalVarByDiff");

        LEBlocksManager.addBlock("Logic", "LEBSendValue");
        LEBlocksManager.addBlock("Logic", "LEBReciveValue");

        LEBlocksManager.addBlock("Logic", "LEBEvilSound");
        LEBlocksManager.addBlock("Logic", "LEBEvilMusic");

        LEBlocksManager.addBlock("Logic", "LEBCompare");

        // This creates Flow with LEBSequencer as its first entry, so Flow sits right after Logic
        // in the group list.
        LEBlocksManager.addBlock("Flow", "LEBSequencer");
        LEBlocksManager.addBlock("Flow", "LEBRandomSequencer");
        LEBlocksManager.addBlock("Flow", "LEBProgression");
        LEBlocksManager.addBlock("Flow", "LEBSequencerExt");
        LEBlocksManager.addBlock("Flow", "LEBRandom");

        LEBlocksManager.addBlock("Timers", "LEBTimer");
        LEBlocksManager.addBlock("Timers", "LEBDelay");
        LEBlocksManager.addBlock("Timers", "LEBRandomDelay");
        LEBlocksManager.addBlock("Timers", "LEBDelayGate");

        // Flow already exists, so these four are added after LEBRandom instead of forming a new
        // group, and Timers stays listed after Flow.
        LEBlocksManager.addBlock("Flow", "LEBCooldown");
        LEBlocksManager.addBlock("Flow", "LEBNTimes");
        LEBlocksManager.addBlock("Flow", "LEBNTimesUnique");
        LEBlocksManager.addBlock("Flow", "LEBEnableDisable");

        LEBlocksManager.addBlock("Messages", "LEBReceiveMessage");
        LEBlocksManager.addBlock("Messages", "LEBSendMessage");
        LEBlocksManager.addBlock("Messages", "LEBMessageSwitch");

        LEBlocksManager.addBlock("Debug", "LEBLog");
        LEBlocksManager.addBlock("Debug", "LEBResetGraph");

        LEBlocksManager.addBlock("GameUnit", "LEBTag");
        LEBlocksManager.addBlock("GameUnit", "LEBUntag");

        LEBlocksManager.addBlock("Effects", "LEBPlaySound");
        LEBlocksManager.addBlock("Effects", "LEBPlayEvilSfx");

        LEBlocksManager.addBlock("GameObjectHandling", "LEBCallFunction");
        LEBlocksManager.addBlock("GameObjectHandling", "LEBAddComponent");
        LEBlocksManager.addBlock("GameObjectHandling", "LEBPlayAnimation");
        LEBlocksManager.addBlock("GameObjectHandling", "LEBRemoveComponent");
        LEBlocksManager.addBlock("GameObjectHandling", "LEBSpawnGameUnit");
        LEBlocksManager.addBlock("GameObjectHandling", "LEBSpawnPrefab");
        LEBlocksManager.addBlock("GameObjectHandling", "LEBFollowPath");
        LEBlocksManager.addBlock("GameObjectHandling", "LEBMoveToPlaceholder");
        LEBlocksManager.addBlock("GameObjectHandling", "LEBCallMethod");
        LEBlocksManager.addBlock("GameObjectHandling", "LEBTranslatePosition");

        LEBlocksManager.addBlock("Camera", "LEBNewCamera");
        LEBlocksManager.addBlock("Camera", "LEBDestroyCamera");
        LEBlocksManager.addBlock("Camera", "LEBCameraFollowPath");
        LEBlocksManager.addBlock("Camera", "LEBShakeCamera");
        LEBlocksManager.addBlock("Camera", "LEBSetMainCamera");
        LEBlocksManager.addBlock("Camera", "LEBFadeInOutCamera");
        LEBlocksManager.addBlock("Camera", "LEBCinemaMode");
        LEBlocksManager.addBlock("Camera", "LEBPlayVideo");
        LEBlocksManager.addBlock("Camera", "LEBRollCredits");
        LEBlocksManager.addBlock("Camera", "LEBToggleBlackCurtain");

        // These two belong to the same group as the batch above, so they simply extend Camera's
        // list.
        LEBlocksManager.addBlock("Camera", "LEBSetBlackCurtainLabel");
        LEBlocksManager.addBlock("Camera", "LEBManageCameraTargets");

        LEBlocksManager.addBlock("Dialog", "LEBGameDialog");
        LEBlocksManager.addBlock("Dialog", "LEBOpenGameDialog");
        LEBlocksManager.addBlock("Dialog", "LEBCloseGameDialog");
        LEBlocksManager.addBlock("Dialog", "LEBGameDialogAnswer");
        LEBlocksManager.addBlock("Dialog", "LEBGameDialogSay");
        LEBlocksManager.addBlock("Dialog", "LEBGameDialogSayString");
        LEBlocksManager.addBlock("Dialog", "LEBGameDialogChoice");
        LEBlocksManager.addBlock("Dialog", "LEBOpenBaloon");
        LEBlocksManager.addBlock("Dialog", "LEBToggleDialogPause");
        LEBlocksManager.addBlock("Dialog", "LEBTalkBaloon");
        LEBlocksManager.addBlock("Dialog", "LEBPropagateLastOwerGameUnit");
        LEBlocksManager.addBlock("Dialog", "LEBOpenPlayerInterface");

        LEBlocksManager.addBlock("Player", "LEBSetPlayerGuiLabel");
        LEBlocksManager.addBlock("Player", "LEBSetPlayerHintImage");
        LEBlocksManager.addBlock("Player", "LEBMovePlayerTo");
        LEBlocksManager.addBlock("Player", "LEBPlayerFall");
        LEBlocksManager.addBlock("Player", "LEBAttachToInteractionPoint");
        LEBlocksManager.addBlock("Player", "LEBUseInteractionPoint");
        LEBlocksManager.addBlock("Player", "LEBDetachFromInteractionPoint");
        LEBlocksManager.addBlock("Player", "LEBLockPlayer");
        LEBlocksManager.addBlock("Player", "LEBPlayerAnimator");
        LEBlocksManager.addBlock("Player", "LEBSearchInInventory");
        LEBlocksManager.addBlock("Player", "LEBTogglePlayersControls");

        LEBlocksManager.addBlock("EvilGui", "LEBSetGuiLabel");
        LEBlocksManager.addBlock("EvilGui", "LEBSetGuiImage");
        LEBlocksManager.addBlock("EvilGui", "LEBFadeGuiPanel");
        LEBlocksManager.addBlock("EvilGui", "LEBKeyPressed");

        LEBlocksManager.addBlock("Game", "LEBBecameSpawnPoint");
        LEBlocksManager.addBlock("Game", "LEBRoomIsClear");
        LEBlocksManager.addBlock("Game", "LEBChallengeComplete");
        LEBlocksManager.addBlock("Game", "LEBRoomCompleted");
        LEBlocksManager.addBlock("Game", "LEBGetGameplayMode");
        LEBlocksManager.addBlock("Game", "LEBGetDifficultyLevel");
        LEBlocksManager.addBlock("Game", "LEBGetPlayersNumber");
        LEBlocksManager.addBlock("Game", "LEBGenericDamage");
        LEBlocksManager.addBlock("Game", "LEBRemovePerk");
        LEBlocksManager.addBlock("Game", "LEBGenericFlyingGui");
        LEBlocksManager.addBlock("Game", "LEBGotoWorldMap");
        LEBlocksManager.addBlock("Game", "LEBGotoPlayMenu");
        LEBlocksManager.addBlock("Game", "LEBGotoCurrentLevelDepth");
        LEBlocksManager.addBlock("Game", "LEBRespecBeliefTrees");
        LEBlocksManager.addBlock("Game", "LEBUnlockBeliefTree");
        LEBlocksManager.addBlock("Game", "LEBPayCurrency");
        LEBlocksManager.addBlock("Game", "LEBGiveExperience");
        LEBlocksManager.addBlock("Game", "LEBUnlockBackerItem");
        LEBlocksManager.addBlock("Game", "LEBRemoveIfPlayerExists");
        LEBlocksManager.addBlock("Game", "LEBRestorePlayerPools");
        LEBlocksManager.addBlock("Game", "LEBDisappearByVariable");
        LEBlocksManager.addBlock("Game", "LEBDisappear");
        LEBlocksManager.addBlock("Game", "LEBToggleGameGui");
        LEBlocksManager.addBlock("Game", "LEBGetPlayerControls");
        LEBlocksManager.addBlock("Game", "LEBManageMeteorSystem");
        LEBlocksManager.addBlock("Game", "LEBAmbientSettings");
        LEBlocksManager.addBlock("Game", "LEBDisplayGuiMessage");
        LEBlocksManager.addBlock("Game", "LEBUpdateQuest");
        LEBlocksManager.addBlock("Game", "LEBQuestIsComplete");
        LEBlocksManager.addBlock("Game", "LEBSetQuestNextStep");
        LEBlocksManager.addBlock("Game", "LEBCheckAchievement");
        LEBlocksManager.addBlock("Game", "LEBDLCOwned");

        LEBlocksManager.addBlock("Story", "LEBOpenNameReaders");
        LEBlocksManager.addBlock("Story", "LEBOpenSpecificNameReader");
        LEBlocksManager.addBlock("Story", "LEBStoryAchievement");
        LEBlocksManager.addBlock("Story", "LEBSetPlayerPrefBool");
        LEBlocksManager.addBlock("Story", "LEBVillageRebuilt");
        LEBlocksManager.addBlock("Story", "LEBGetCurrentTier");
        // Story contains both blocks that read a game unit owner and blocks that do not; the
        // grouping has no effect on how a block runs.
        LEBlocksManager.addBlock("Story", "LEBKeikoDelay");
        LEBlocksManager.addBlock("Story", "LEBMuseumItems");
        LEBlocksManager.addBlock("Story", "LEBUnlockMuseumOnlyItem");
        LEBlocksManager.addBlock("Story", "LEBToggleSaveDenial");
        LEBlocksManager.addBlock("Story", "LEBSaveNow");

        LEBlocksManager.addBlock("Other", "LEBUnlockAchievement");

        // Registering a class under Obsolete keeps it in the catalogue, still creatable by name,
        // inside its own group.
        LEBlocksManager.addBlock("Obsolete", "LEBSetVideoSub");
    }

    /// <summary>
    /// The first call for a group name creates an empty list and adds the name to blockKeys once;
    /// later calls for that group only add to its list. Nothing stops the same class from being
    /// added twice, in which case it is listed twice.
    /// </summary>
    public static void addBlock(string blocksGroup, string className)
    {
        if (!LEBlocksManager.blocks.ContainsKey(blocksGroup))
        {
            LEBlocksManager.blocks[blocksGroup] = new List<string>();
            LEBlocksManager.blockKeys.Add(blocksGroup);
        }
        LEBlocksManager.blocks[blocksGroup].Add(className);
    }

    public static List<string> getBlockGroups()
    {
        // Returns the live list, not a copy, so a caller that changes it changes the catalogue
        // itself.
        return LEBlocksManager.blockKeys;
    }

    public static List<string> getBlocksForGroup(string groupName)
    {
        // Also returns the live list. An unknown group name throws KeyNotFoundException from the
        // dictionary indexer instead of returning an empty list.
        return LEBlocksManager.blocks[groupName];
    }

    public static LEBlock instantiateBlock(string blockName)
    {
        // Given a bare name, Type.GetType searches only the calling assembly and mscorlib. For an
        // unknown name it returns null, and CreateInstance then throws ArgumentNullException. The
        // new block is returned without any setup or init call.
        Type type = Type.GetType(blockName);
        return (LEBlock)Activator.CreateInstance(type);
    }

    /// <summary>
    /// Maps each group name to its class names. Because Dictionary does not guarantee enumeration
    /// order, group order is read from blockKeys instead.
    /// </summary>
    private static Dictionary<string, List<string>> blocks = new Dictionary<string, List<string>>();

    /// <summary>
    /// Group names in order of first registration: Logic, Flow, Timers, Messages, Debug and so on,
    /// ending with Other and Obsolete.
    /// </summary>
    private static List<string> blockKeys = new List<string>();
}
