/*
 * Holds the game's tuning values and scene references on one MonoBehaviour, reached from anywhere
 * through the static Self accessor, together with static helpers the rest of the game shares.
 * Awake registers the instance, derives the boomerang buoyancy force and caches shader property
 * IDs, so those static IDs read 0 until it has run. Layer indices are looked up by name the first
 * time each property is read and then cached in private statics. Update runs two frame timing
 * measurements: a rolling rate sampled every 0.2 seconds, and an average taken while F2 is held
 * that is logged on release. Version strings live in small files under the streaming assets
 * folder, and versioningCheck compares the controls version there with an integer stored through
 * EvilFileSystem to decide whether controller mappings are saved or loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class GameOptions : MonoBehaviour {
    /// <summary>
    /// THIS IS SET THROUGH OPTIONS. DON'T MODIFY THIS DIRECTLY.
    /// </summary>
    public static bool guiPerformanceMode = false;
    public static bool blockCharactersSavingMode = false;

    /// <summary>
    /// Backing caches for the layer properties in the Layers IDs region; a value of 0 means the
    /// name has not been looked up yet.
    /// </summary>
    private static int _coinsLayer;
    private static int _evilGuiLayer;
    private static int _splinesLayer;
    private static int _gizmoLayer;
    private static int _lineDebuggerLayer;
    private static int _triggersLayer;
    private static int _ignoreRaycastLayer;
    private static int _gridLayer;
    private static int _mapOccluderLayer;
    private static int _uiLayer;
    private static int _twodUiLayer;
    private static int _roofLayer;
    private static int _groundTrapLayer;
    private static int _debirsLayer;
    private static int _pickableLayer;
    private static int _minimapLayer;
    private static int _bulletsLayer;
    private static int _characterLayer;
    private static int _defaultLayer;
    private static int _mapLayer;
    private static int _mapDecorationLayer;
    private static int _liquidLayer;
    private static int _stealthLayer;

    /// <summary>
    /// Instance that Self returns. Awake writes it directly, while Self fills it by searching the
    /// scene only while singletonIsSet is still false.
    /// </summary>
    protected static GameOptions _self;
    /// <summary>
    /// Becomes true after Self's first scene search, so the search runs at most once. A null result
    /// is kept as well, and Awake never touches this flag.
    /// </summary>
    private static bool singletonIsSet = false;

    public bool ___Game;
    public BuildPlatform buildPlatform = BuildPlatform.PC;
    public bool achievementsEnabled;
    /// <summary>
    /// Maps each regional setup to the language names offered for it. LanguageSetup.All has no key,
    /// so the Dictionary indexer throws KeyNotFoundException for it, while TryGetValue returns
    /// false.
    /// </summary>
    public Dictionary<LanguageSetup, List<string>> languageSetups = new Dictionary<LanguageSetup, List<string>> {
        { LanguageSetup.PS4Asia,   new List<string> { "English", "Traditional Chinese", "Simplified Chinese", "Korean" } },
        { LanguageSetup.PS4Japan,  new List<string> { "English", "Traditional Chinese", "Simplified Chinese", "Japanese", "Korean", "French", "German", "Spanish", "Brazilian", "Italian" } },
        { LanguageSetup.PS4Europe, new List<string> { "English", "Traditional Chinese", "Simplified Chinese", "Japanese", "Korean", "French", "German", "Spanish", "Brazilian", "Italian" } },
        { LanguageSetup.PS4NorthAmerica, new List<string> { "English", "Traditional Chinese", "Simplified Chinese", "Japanese", "Korean", "French", "German", "Spanish", "Brazilian", "Italian" } },
        { LanguageSetup.SwitchAsia, new List<string> { "English", "Traditional Chinese", "Simplified Chinese", "Japanese", "Korean" } },
        { LanguageSetup.SwitchEurope, new List<string> { "English", "French", "German", "Spanish", "Brazilian", "Italian" } },
        { LanguageSetup.SwitchNorthAmerica, new List<string> { "English", "French", "German", "Spanish", "Brazilian", "Italian" } },
        { LanguageSetup.Italy, new List<string> { "Italian" } }
    };
    public LanguageSetup languagesSetup;
    [HideInInspector]
    public bool japaneseControllerLayout;
    public bool allowCheatCodesActivation;
    public float cameraCullBoundary;
    
    public bool ___SAVEGAMES;
    public int numberOfBackupSavesPC;
    public int numberOfBackupSavesConsole;
    public bool backupSystemEnabled;


    public bool ___POOLERS_ADN_BUNDLES;
    public bool logicPoolingEnabled;
    public bool loadLogicsFromAssetBundle;
    public bool loadSpawnPresetsFromAssetBundle;
    public bool loadObjectsFromAssetBundle;
    public bool loadbakedMeshesFromAssetBundle;
    public LevelPrePoolingType levelprePoolingType;
    public TilesPoolingModes tilesPoolingMode;

    public bool ___QUADTREE;
    public int quadTreeSubdivisions = 0;
    public bool quadTreeCullDecorations;

    public bool ___INTERFACCE;
    public float padInterfaceInputTimeGap;

    public bool ___DEBUG;
    public bool debugLoadingThreads;
    [HideInInspector]
    public bool logicPoolDebugEnabled;
    public bool demoMode;
    public int demoModePlayTime;
    public bool cheatsMenu;
    public bool loadLevelsInOneFrame;
    public bool hideCostLabels;
    public bool logDroppedEquipment;
    public bool logDroppedResources;
    public int limitFrameRateTo;
    /// <summary>
    /// Update overwrites this and smootherdFrameRate every frame, so values typed into the
    /// inspector do not persist.
    /// </summary>
    public float detectedFrameRate; //dev debug
    public float smootherdFrameRate;//dev debug
    public float detectedFixedFrameRate;
    public bool debugFileSystem;
    public bool debugSceneManager;
    public bool debugLoadLevel;
    public bool debugPoolerSystem;
    public bool debugRewired;
    public bool showFramerate;
    public bool dumpSavegameToClipboard = false;

    public bool ___Generic;
    public ConsoleLogLevel EvilConsole_LogLEvel = ConsoleLogLevel.Info;
    public int defaultPoolerSize;
    public float audioMinTimeGap;


    public bool ___LuaScripting;
    public static string aiPath = "LogicEngine";
    public string gameStartupScriptsFolder;
    public string rpgStartupScriptsFolder;
    public string[] scriptsFolersToPreload;

    public bool ___LanguageManagement;
    public bool useSystemLanguage;
    public SystemLanguage fallbackLanguage;

    public bool ___GameConstants;
    public int[] navmeshNearSearchRadius;
    public int numberOfPlayers;
    public string controls_ProfileName;
    public string gameUnitsPath;
    public float menuAppearTime;
    public float gameFadeInTime;
    public string protectedPrefabDirectory;
    public string[] gamePrefabsDirectories;
    public Vector3 cameraFixedRotation;
    public float objectsBouncingTime;
    public Vector2 objectsBouncingScale;

    /// <summary>
    /// The quaternion (x 0, y 1, z 0, w 0) is a 180 degree rotation about the Y axis.
    /// </summary>
    public readonly static Quaternion quaternionFlipped = new Quaternion(0, 1, 0, 0);
    /// <summary>
    /// Preallocated buffers of 100 entries shared by every caller. Any results they hold are
    /// replaced the next time any code fills them, so read them before another query runs.
    /// </summary>
    public static RaycastHit[] raycastHits = new RaycastHit[100];
    public static Collider[] detectedColliders = new Collider[100];
    public static Collider2D[] detectedColliders2D = new Collider2D[100];

    public bool ___SceneObjects;
    public GameObject caneOverScreen;
    public TextAsset newGameUnitsListAsset;
    public TextAsset newPerksListAsset;
    public CreditsScroller creditsScroller;
    public NameReaderGui nameReaderGui;
    public GameObject GuiRoot;
    public Camera GuiRootCamera;
    public GameObject FlyingNumbersPanel;
    public GameObject InfoBalloonsPanel;
    public GameObject LifeBarsPanel;
    public GameObject TalkBalloonsPanel;
    public StoryAchievementGui storyAchievementGui;
    public GameDialogGui gameDialogGui;
    public AudioListener audioListener;
    public PrepoolManager prePoolManager;
    public GameObject reconnectControllerScreen;
    public GameObject focusLostScreen;

    public Rewired.Data.UserDataStore_PlayerPrefs rewiredSaveData;

    /// <summary>
    /// Recomputed on each access by appending a fixed relative path to Application.dataPath.
    /// Nothing is cached.
    /// </summary>
    public static string newPerksListPath { get { return Application.dataPath + "/Contents/Resources/NewPerkslistAsset.txt"; } }
    public static string newGameUnitsListPath { get { return Application.dataPath + "/Contents/Resources/NewGameUnitListAsset.txt"; } } 

    public bool ___Editor;
    public bool showTryButton;
    public bool simplifiedEditorBuild;
    public LayerMask editorRaycastMask;
    /// <summary>
    /// Serialized pair of an old and a new prefab name, edited in the inspector through
    /// prefabRenamingCouples.
    /// </summary>
    [System.Serializable]
    public class PrefabRenamingCouple {
        public string oldName;
        public string newName;

    }
    public PrefabRenamingCouple[] prefabRenamingCouples;

    public bool ___GuiAndFonts;
    /// <summary>
    /// Font with pixel offsets, plus a bold variant with its own offsets. One instance is kept per
    /// script family in the fields below.
    /// </summary>
    [System.Serializable]
    public class AutoAdjustingFont {
        public UIFont font;
        public int offsetX;
        public int offsetY;

        public UIFont boldFont;
        public int boldOffsetX;
        public int boldOffsetY;
    }
    public AutoAdjustingFont westernFont;
    public AutoAdjustingFont japaneseFont;
    public AutoAdjustingFont traditionalChineseFont;
    public AutoAdjustingFont simplifiedChineseFont;
    public AutoAdjustingFont koreanFont;

    public float talkCaptionLetterTime;
    public float talkAnimPeriod;
    public Color playerTalkingColor;
    public Color npcTalkingColor;

    public UIFont onomatopoeiasFontNew;
    public int onomatopoeiasFontSpacing;
    public UIFont infoTextsFontNew;
    public int infoTextsFontSpacing;
    public UIFont flyingNumbersFontNew;
    public UIFont flyingNumberIconFont;
    public int flyingNumbersFontSpacing;

    public bool ___FlyingNumbersGui;
    public Color itemPickupColor;
    public Color perkAppliedColor;
    public Color criticalAuxColor;
    public Color dodgeAuxColor;
    public Color damageHealingColor;
    public Color damagePhysicalColor;
    public Color damageFireColor;
    public Color damageIceColor;
    public Color damagePoisonColor;
    public Color damageEnergyColor;
    public Color damageTrueColor;
    public Color coinsPickedTextColor;
    public Color cookiesPickedTextColor;
    public float textFadeTime;
    public AnimationCurve sizeFlash;

    public float damageLifetime;
    public float damageSizeMult;
    public float damageCriticalSizeMult;
    public Vector2 damageDisplacement;
    public Vector2 damageAverageSpeed;
    public float damageDropAccel;

    public float onomLifetime;
    public float onomSizeMult;
    public Vector2 onomDisplacement;
    public Vector2 onomAverageSpeed;
    public float onomDropAccel;
    public float onomMinRotationAbsDeg;
    public float onomMaxRotationAbsDeg;
    public float onomRotationSpeed;

    public float infoLifetime;
    public float infoQueueDelay;
    public float infoSizeMult;
    public float infoDropAccel = 0;
    public Vector2 infoQueueSpeed;
    public Vector2 infoQueueFixedOffset;
    public Vector2 infoQueueRandomOffset;

    public float auxLifetime;
    public float auxQueueDelay;
    public float auxSizeMult;
    public float auxDropAccel;
    public float auxAngleZ = 0;
    public Vector2 auxQueueSpeed;
    public Vector2 auxQueueFixedOffset;
    public Vector2 auxQueueRandomOffset;

    public bool ___GameProgression;
    public float expRewardGlobalMultiplier = 1f;
    public int respecCostPerLevel;
    public int finalMaxDogLevels;
    public int currentMaxDogLevels;
    public int dogPointsPerLevel;
    public int maxDogPointsFromKnowlede;
    public int maxDogPointsFromCollection;
    public int dogLevelsPerTier;
    public int expCurveBase;
    public int expCurveIncrement;

    public bool ___Economy;
    public float coinDropGlobalMultiplier = 1f;
    public float cookieDropGlobalMultiplier = 1f;
    public float halfRandomFactorInResourceDrop = 0.35f;
    public float sellItemMoneyPercentage = 0.12f;
    /// <summary>
    /// Default holds five multipliers: 1, 1, 1.45, 2.25 and 1. Code that indexes it needs an index
    /// from 0 to 4 unless the inspector changes the length.
    /// </summary>
    public float[] itemMagicLevelCostMultiplier = new float[]{1f, 1f, 1.45f, 2.25f, 1f};

    public bool ___GamePlay;
    public bool chestAreKilledOnOpening;
    public float maxTargetBulletAimedDistance = 10.0f;
    public float friendlyFireMultiplier;
    public float vibrationMultiplier;
    public float interfaceOpeningTime;
    public float warningTimeScaleMultiplier;
    public float postActionWaitScaleMultiplier;
    public float npcActionSpeedScaleMultiplier;
    public float floorDamageTickInSeconds;
    public float enemyAiTargetingRadiusBoost;
    public float interactionPickupRange;
    public float rainStartHeight;
    public int rainPerTierDamage;
    public bool clickToAdvanceDialogs;
    public float dialogSkipMinTime;
    public int maxGameTier;
    public float genericColliderSizeZ;
    public float globalRespawnTime;
    public bool autoSwapInventory;
    public bool anisotropicMovement;
    public bool anisotropicAim;
    public float moneyDisappearTime;
    public float moneyDisappearFlashPeriod;
    public float moneyDisappearFlashTime;
    public float itemsDrowningTime;
    /// <summary>
    /// Both rarity arrays start with five entries and playerColors with four. The inspector can
    /// resize them, so the lengths are not fixed.
    /// </summary>
    public Color[] rarityColors = new Color[5];
    public Color[] rarityTextColors = new Color[5];
    public Color nonEquipHighlightColor;
    public string[] spawnSpecialTier = new string[] { "NON_EXISTING_CATEGORY" };
    public float[] explosionRadiuses = new float[3];

    public bool ___Player;
    public float runToggleTime;
    public float runToggleAccelerationTime;
    public float runToggleMaxAccelerationAddition;
    public float maxWalkAngle = 70;
    public Color[] playerColors = new Color[4];
    public Color[] playerColorsPS4Joypad = new Color[4];
    public LayerMask characterMovementMask;
    public LayerMask playerSensorsMask;
    public bool showSensorDebugRays;
    public Color debugRayHitColor;
    public Color debugRayMissColor;
    public float playerGraceTime;
    public float playerRespawnGraceTime;
    public float playerSuperGraceTime;
    public float hitFeedbackFlashPeriod;
    public Color hitFeedbackFlashColor;
    public Color goodHitFeedbackFlashColor;
    public float graceFeedbackFlashPeriod;
    public Color graceFeedbackFlashColor;
    public Color angerFlashColor;
    

    public bool ___ActionsGeneric;
    public float jumpCapsuleBaseHeight;
    public float jumpCapsuleRadius;
    public float meleeAttackDash;
    public float generalKnockBackScaleFacator;
    public float meleeAttackKnockback;    
    public float laserAttackKnockback;
    public float thrownKnockback;
    public float explosionKnockback;
    public float minimumStopTime;
    public float globalCooldown;
    public float baseExplosionPower;
    public float cumulativeStunTimeWindow;
    public float defaultStunTime;
    public float defaultPlayerStunAmount;
    public float basePlayerStunTime;
    public float basePickupStopTime;
    public float baseThrowStopTime;
    public float npcBounceAtRemainingTime;
    public float standardBulletHeight;
    public AnimationCurve npcBounceFunction;
    public float minNpcBounceTime;
    public float maxNpcBounceTimer;

    public bool ___ThrowGeneric;
    public float frontalThrowVerticalAngle;
    public float frontalThrowVerticalAngleForChar;
    public float throwPowerCalibIntersect;
    public float throwPowerCalibTangent;
    public float pickedColliderResizeTime;
    public Vector3 wallBounceMultipliers;
    public float minThrowDistance;
    public float maxThrowDistance;
    public int characterBodyStunPower;
    public float aimFollowAngularSpeed;
    public float aimFollowLinearSpeed;
    public float lightLandedItemDrag;
    public float mediumLandedItemDrag;
    public float heavyLandedItemDrag;
    public float inelasticLandedItemDrag;
    public GameObject explosionPrefab;
    

    public bool ___ThrowParabolic;
    public float parabolicAngle;
    public float parabolicTorque;

    public bool ___ThrowBoomerang;
    public float boomerangDecelerationX;
    public float boomerangAccelerationY;
    public float boomerangBuoyancy;
    [HideInInspector]
    public Vector3 boomerangBuoyancyForce;
    public float boomerangTorque;
    public float boomerangMidPointLerp;
    public float boomerangReturnMinBias;
    public float boomerangReturnMaxBias;
    public float boomerangStartVelocityPercentage;

    public bool ___ThrowFrontalShuriken;
    public float shurikenTorque;
    
    public bool ___Bullets;
    public AnimationCurve floatingBulletsDeceleration;
    public float maxBulletLifetime;

    [HideInInspector]
    public static int shaderPropertyId_MainTex;
    [HideInInspector]
    public static int shaderPropertyId_Color;
    [HideInInspector]
    public static int shaderPropertyId_TintColor;
    [HideInInspector]
    public static int shaderPropertyId_AdditiveColor;
    [HideInInspector]
    public static int shaderPropertyId_FogSamplePoint;
    [HideInInspector]
    public static int shaderPropertyId_FogOfWarTex;

    /// <summary>
    /// Each get reads the version file from disk and each set writes it. Nothing is cached, so
    /// repeated reads repeat the file access.
    /// </summary>
    public static string buildVersion {
        get { return EvilFileSystem.Self.ReadAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "version"), false); }
        set { EvilFileSystem.Self.WriteAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "version"), value, false); }
    }

    /// <summary>
    /// Its text must parse as an integer, because versioningCheck runs int.Parse on it.
    /// </summary>
    public static string controlsVersion {
        get { return EvilFileSystem.Self.ReadAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "version_c"), false); }
        set { EvilFileSystem.Self.WriteAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "version_c"), value, false); }
    }

    public static string beliefsVersion {
        get { return EvilFileSystem.Self.ReadAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "version_b"), false); }
        set { EvilFileSystem.Self.WriteAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "version_b"), value, false); }
    }

    public static string fogOfWarVersion {
        get { return EvilFileSystem.Self.ReadAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "version_f"), false); }
        set { EvilFileSystem.Self.WriteAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "version_f"), value, false); }
    }

    public enum BuildPlatform {
        PC,
        STEAM,
        PS4,
        XBOXONE,
        WIIU,
        SWITCH,
        TIM
    }

    public enum LanguageSetup {
        All,
        PS4Asia,
        PS4Japan,
        PS4Europe,
        PS4NorthAmerica,
        SwitchAsia,
        SwitchEurope,
        SwitchNorthAmerica,
        Italy
    }

    public enum LevelPrePoolingType {
        None,
        Full,
        LevelTailored
    }

    public enum TilesPoolingModes {
        NoPooling,
        LevelTilesPrePooling,
        LevelBakedMesh
    }

    /// <summary>
    /// Returns the serialized field as set in the inspector, with no platform detection.
    /// </summary>
    public GameOptions.BuildPlatform getBuildPlatform() {
        return buildPlatform;
    }
    
    /// <summary>
    /// Hard-wired to false, so asset bundle level loading is off whatever the other bundle flags
    /// say.
    /// </summary>
    public bool loadLevelsFromAssetBundle {
        get {
            return false;
        }
    }
    
    /// <summary>
    /// State for the F2 measurement. While counting, timeCounted holds the start time in seconds.
    /// On release it is replaced by the elapsed time in milliseconds.
    /// </summary>
    private int framesCounted;
    private float timeCounted;
    private bool countingFrames;

    #region Unity call backs

    void Awake() {
        Debug.Log("GameOptions -> Awake");
        _self = this;
        // Cancels gravity by the given fraction. With gravity (0, -9.81, 0) and boomerangBuoyancy
        // 0.5, the force is (0, 4.905, 0), and 1 would cancel gravity fully.
        boomerangBuoyancyForce = Vector3.up * -Physics.gravity.y * boomerangBuoyancy;
        buildPlatform = getBuildPlatform();

        // Done once in Awake so that later material calls can use the cached integers.
        shaderPropertyId_MainTex = Shader.PropertyToID("_MainTex");
        shaderPropertyId_Color = Shader.PropertyToID("_Color");
        shaderPropertyId_TintColor = Shader.PropertyToID("_TintColor");
        shaderPropertyId_AdditiveColor = Shader.PropertyToID("_AdditiveColor");
        shaderPropertyId_FogSamplePoint = Shader.PropertyToID("_FogSamplePoint");
        shaderPropertyId_FogOfWarTex = Shader.PropertyToID("_FogOfWarTex");
    }
    
    void OnValidate() {
        // Runs in the editor when inspector values change. It clamps the pool size to at least 1,
        // so 0 or -5 both become 1.
        defaultPoolerSize = Mathf.Max(defaultPoolerSize, 1);
    }

    #endregion

    #region Layers IDs
    /// <summary>
    /// Corresponds to the layer number for coins. It is lazy initialized from the layer's name.
    /// </summary>
    public static int coinsLayer {
        get {
            // NameToLayer returns -1 for an unknown name. That value is nonzero, so it stays
            // cached. A layer whose index really is 0 would be looked up again on every read. The
            // other lazy layer properties work the same way.
            if (_coinsLayer == 0) {
                _coinsLayer = LayerMask.NameToLayer("Coins");
            }
            return _coinsLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for the evil gui. It is lazy initialized from the layer's name.
    /// </summary>
    public static int evilGuiLayer {
        get {
            if (_evilGuiLayer == 0) {
                _evilGuiLayer = LayerMask.NameToLayer("EvilGui");
            }
            return _evilGuiLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for splines. It is lazy initialized from the layer's name.
    /// </summary>
    public static int splinesLayer {
        get {
            if (_splinesLayer == 0) {
                _splinesLayer = LayerMask.NameToLayer("Splines");
            }
            return _splinesLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for the gizmo. It is lazy initialized from the layer's name.
    /// </summary>
    public static int gizmoLayer {
        get {
            if (_gizmoLayer == 0) {
                _gizmoLayer = LayerMask.NameToLayer("gizmo");
            }
            return _gizmoLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for the line debugger. It is lazy initialized from the layer's name.
    /// </summary>
    public static int lineDebuggerLayer {
        get {
            if (_lineDebuggerLayer == 0) {
                _lineDebuggerLayer = LayerMask.NameToLayer("LineDebugger");
            }
            return _lineDebuggerLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for all the triggers, both copyable and non-copyable. It is lazy initialized from the layer's name.
    /// </summary>
    public static int triggersLayer {
        get {
            if (_triggersLayer == 0) {
                _triggersLayer = LayerMask.NameToLayer("Triggers");
            }
            return _triggersLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for objects which ignore the raycast of Unity. It is lazy initialized from the layer's name.
    /// </summary>
    public static int ignoreRaycastLayer {
        get {
            if (_ignoreRaycastLayer == 0) {
                // Ignore Raycast is one of Unity's built-in layers, so this lookup normally yields
                // 2.
                _ignoreRaycastLayer = LayerMask.NameToLayer("Ignore Raycast");
            }
            return _ignoreRaycastLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for grids for which the UnityGrid component is the top-most parent. It is lazy initialized from the layer's name.
    /// </summary>
    public static int gridLayer {
        get {
            if (_gridLayer == 0) {
                _gridLayer = LayerMask.NameToLayer("Grid");
            }
            return _gridLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for map occluders. It is lazy initialized from the layer's name.
    /// </summary>
    public static int mapOccluderLayer {
        get {
            if (_mapOccluderLayer == 0) {
                _mapOccluderLayer = LayerMask.NameToLayer("MapOccluder");
            }
            return _mapOccluderLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for UI elements. It is lazy initialized from the layer's name.
    /// </summary>
    public static int uiLayer {
        get {
            if (_uiLayer == 0) {
                // UI is a built-in Unity layer, normally at index 5.
                _uiLayer = LayerMask.NameToLayer("UI");
            }
            return _uiLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for 2D UI elements. It is lazy initialized from the layer's name.
    /// </summary>
    public static int twodUiLayer {
        get {
            if (_twodUiLayer == 0) {
                _twodUiLayer = LayerMask.NameToLayer("2D UI");
            }
            return _twodUiLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for roofss. It is lazy initialized from the layer's name.
    /// </summary>
    public static int roofLayer {
        get {
            if (_roofLayer == 0) {
                _roofLayer = LayerMask.NameToLayer("Roofs");
            }
            return _roofLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for ground traps. It is lazy initialized from the layer's name.
    /// </summary>
    public static int groundTrapLayer {
        get {
            if (_groundTrapLayer == 0) {
                _groundTrapLayer = LayerMask.NameToLayer("GroundTrap");
            }
            return _groundTrapLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for debirs. It is lazy initialized from the layer's name.
    /// </summary>
    public static int debrisLayer {
        get {
            if (_debirsLayer == 0) {
                _debirsLayer = LayerMask.NameToLayer("Debris");
            }
            return _debirsLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for pickable objects like coins, chests, cookies, etc. It is lazy initialized from the layer's name.
    /// </summary>
    public static int pickableLayer {
        get {
            if (_pickableLayer == 0) {
                _pickableLayer = LayerMask.NameToLayer("Pickable");
            }
            return _pickableLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for the minimap. It is lazy initialized from the layer's name.
    /// </summary>
    public static int minimapLayer {
        get {
            if (_minimapLayer == 0) {
                _minimapLayer = LayerMask.NameToLayer("Minimap");
            }
            return _minimapLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for bullets. It is lazy initialized from the layer's name.
    /// </summary>
    public static int bulletsLayer {
        get {
            if (_bulletsLayer == 0) {
                _bulletsLayer = LayerMask.NameToLayer("Bullets");
            }
            return _bulletsLayer;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for characters and NPCs. It is lazy initialized from the layer's name.
    /// </summary>
    public static int characterLayer {
        get {
            if (_characterLayer == 0) {
                _characterLayer = LayerMask.NameToLayer("Character");
            }
            return _characterLayer;
        }
    }

    /// <summary>
    /// Corresponds to the default layer. It is NEVER lazy initialized from the layer's name, since it always is the first layer.
    /// </summary>
    public static int defaultLayer {
        get {
            // I hard wired this because it never changes.
            return 0;
        }
    }

    /// <summary>
    /// Corresponds to the layer number for the maps (also NPCs and characters pass all checks with this layer). It is lazy initialized from the layer's name.
    /// </summary>
    public static int mapLayer {
        get {
            if (_mapLayer == 0) {
                _mapLayer = LayerMask.NameToLayer("Map");
            }
            return _mapLayer;
        }
    }

    /// <summary>
    /// Lazily cached index of the MapDecoration layer, with the same 0 marker and -1 for a missing
    /// name as the other layer properties.
    /// </summary>
    public static int mapDecorationLayer {
        get {
            if (_mapDecorationLayer == 0) {
                _mapDecorationLayer = LayerMask.NameToLayer("MapDecoration");
            }
            return _mapDecorationLayer;
        }
    }

    /// <summary>
    /// Lazily cached index of the Liquid layer. It is looked up again while the cached value is 0.
    /// </summary>
    public static int liquidLayer {
        get {
            if (_liquidLayer == 0) {
                _liquidLayer = LayerMask.NameToLayer("Liquid");
            }
            return _liquidLayer;
        }
    }

    /// <summary>
    /// Lazily cached index of the Stealth layer. A missing layer name leaves -1 cached.
    /// </summary>
    public static int stealthLayer {
        get {
            if (_stealthLayer == 0) {
                _stealthLayer = LayerMask.NameToLayer("Stealth");
            }
            return _stealthLayer;
        }
    }
    #endregion

    /// <summary>
    /// Returns the instance set by Awake if Awake ran first. Otherwise the first call searches the
    /// scene once, and that result, null included, is returned from then on unless Awake later
    /// assigns _self.
    /// </summary>
    public static GameOptions Self {
        get {
            if (!singletonIsSet) {
                // FindObjectOfType returns null when no active GameOptions is loaded.
                _self = FindObjectOfType(typeof(GameOptions)) as GameOptions;
                singletonIsSet = true;
            }
            return _self;
        }
    }

    public bool demoModeTimeExpired {
        get {
            // Reads demoMode from this instance but the time limit from Self. A limit of 0 or less
            // never expires. With a limit of 600 and a play time of 600, the result is true.
            if(!demoMode)
                return false;
            else return Self.demoModePlayTime > 0 && TorletraProfileSavegame.getPlayTime() >= Self.demoModePlayTime;
        }
    }

    /// <summary>
    /// Example: 20 current levels times 3 points per level gives 60.
    /// </summary>
    public int maxDogPointsFromLevels {
        get {
            return currentMaxDogLevels * dogPointsPerLevel;
        }
    }
    
    /// <summary>
    /// Gives the opening delay only in a running multiplayer game. Single player, or no
    /// BelsalorGameplay instance at all, yields 0.
    /// </summary>
    public float interfaceOpeningTimeByPlayers {
        get {
            if(BelsalorGameplay.Self != null && !BelsalorGameplay.Self.isSingleplayer)
                return interfaceOpeningTime;
            return 0;
        }
    }

    /// <summary>
    /// State for the rolling frame rate sample: elapsed time and frame count within the current 0.2
    /// second window, and the last computed rate.
    /// </summary>
    private float frameRateInterval = 0.2f;
    private float timeCounter;
    private int frameCounter;
    private float frameRate;
    private int testCounter;

    void Update() {
        // Counting happens before the key checks, so the frame where F2 goes down is not counted,
        // but the frame where it comes up is.
        if (countingFrames) {
            framesCounted++;
        }

        // Starts a measurement only when none is running, so keeping F2 held does not restart it.
        if (Input.GetKeyDown(KeyCode.F2) && !countingFrames) {
            framesCounted = 0;
            timeCounted = Time.realtimeSinceStartup;
            countingFrames = true;
        } else if (Input.GetKeyUp(KeyCode.F2) && countingFrames) {
            countingFrames = false;
            // Converts the elapsed seconds to milliseconds before dividing by the frame count.
            timeCounted = (Time.realtimeSinceStartup - timeCounted) * 1000f;
            // Example: F2 held for 0.5 s over 30 counted frames gives 500 / 30 = 16.67 ms, logged
            // as 60.0 fps.
            float result = timeCounted / framesCounted;
            Debug.LogError("Average Time per Frame: " + result.ToString("0.00") + " ms (" + (1000f / result).ToString("0.0") + " fps)");
        }
        
        // Adds deltaTime until the window reaches 0.2 s. The frame that closes the window computes
        // the rate and resets without adding its own time.
        if (timeCounter < frameRateInterval) {
            timeCounter += Time.deltaTime;
            frameCounter++;
        } else {
            // Example: at a steady 0.025 s per frame, 8 frames fill the window and the next frame
            // computes 8 / 0.2 = 40 fps. detectedFrameRate keeps that value until the next window
            // closes.
            frameRate = frameCounter / timeCounter;
            frameCounter = 0;
            timeCounter = 0.0f;
        }

        detectedFrameRate = frameRate;
        // Unity's smoothed delta time gives a steadier reading than the raw rate. A
        // smoothDeltaTime of 0 would give infinity.
        smootherdFrameRate = 1f / Time.smoothDeltaTime;
    }

    /// <summary>
    /// Returns true when the controls version file is newer than the stored number. In that case
    /// the current Rewired data is saved. Otherwise the stored mappings are loaded. Either way the
    /// file's version is then stored.
    /// </summary>
    public static bool versioningCheck() {
        bool v = false;
        // Defaults to 0 when nothing is stored yet, so on a first run any version file above 0
        // takes the save branch.
        int consoleControlsVersion = EvilFileSystem.Self.PPGetInt("ConstrolsVersion", 0);
        // int.Parse throws FormatException on text that is not an integer, and
        // ArgumentNullException on null, before any save or load happens.
        int comparableVersion = int.Parse(GameOptions.controlsVersion);
        if (comparableVersion > consoleControlsVersion) {
            // Example: stored 3, file 4 saves the data and returns true, and 4 is stored. The next
            // call then compares 4 with 4, loads the data and returns false.
            GameOptions.Self.rewiredSaveData.Save();
            v = true;
        } else {
            GameOptions.Self.rewiredSaveData.Load();
        }
        // Stored after either branch, so a file version lower than the stored one also overwrites
        // the stored number.
        EvilFileSystem.Self.PPSetInt("ConstrolsVersion", comparableVersion);
        return v;
    }

    public static string getRandomBlackLoadingScreenSentence() {
        // Integer Random.Range excludes its maximum, so this picks one of the keys
        // blackScreenLoad1 through blackScreenLoad12.
        return CatalogManager.Self["blackScreenLoad"+Random.Range(1,13)];
    }
}
