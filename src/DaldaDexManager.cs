/*
 * Boots the game once and then drives it each frame. Update waits for readyToStartGameApplication,
 * runs startGameApplication a single time on the main thread, and from then on updates the state
 * manager and message dispatcher. Startup initializes subsystems in sequence, then starts worker
 * threads and asynchronous asset-bundle loads for game units, perks, stat sheets, logic graphs,
 * baked level meshes, level scenes and spawn presets. Each job returns its completion to the main
 * thread through UnityMainThreadDispatcher, where it sets a private flag.
 * hasLoadedAllStartingAssetsAndPools reports when all eight required flags are set. The delayed
 * level and mesh bundles are opened during startup but only processed through
 * loadDelayedLevelsAsync and loadDelayedBakedMeshesAsync after that point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine.SceneManagement;
using System.Threading;

public class DaldaDexManager : MonoBehaviour 
{

    /// <summary>
    /// Replaced by a new StateManager inside startGameApplication; Update only calls it after
    /// startup has run.
    /// </summary>
    public StateManager gameStates;

    /// <summary>
    /// Outside code sets this to request startup; Update consumes it once and clears it.
    /// </summary>
    public bool readyToStartGameApplication = false;
    /// <summary>
    /// Once true, Update ignores readyToStartGameApplication, so startup can never run twice.
    /// </summary>
    private bool alreadyStarted = false;

    /// <summary>
    /// Set when logic pooling is disabled, when file-based graph caching finishes, or through
    /// finishedLoadingLogics; the bundle-based logic path in startup sets only pooledLogics.
    /// </summary>
    private bool loadedLogics = false;
    private bool loadedPerks = false;
    private bool loadedSheets = false;
    private bool loadedGameUnits = false;

    private bool pooledLogics = false;
    private bool loadedPrepool = false;

    public AssetBundle spawnPresetsBundle;
    private bool spawnPresetsLoaded = false;

    /// <summary>
    /// Only the essential flags feed the readiness check; the two delayed flags just record that a
    /// delayed load was requested.
    /// </summary>
    private bool essentialGameLevelsLoaded = false;
    private bool essentialBakedMeshesLoaded = false;
    /// <summary>
    /// Assigned in the startup callbacks before the matching essential part is processed, so by the
    /// time readiness is true these are already set (null if the file failed to load).
    /// </summary>
    public AssetBundle delayedBakedLevelMeshesBundle;
    public AssetBundle delayedScenesBundle;
    private bool loadedDelayedLevelsBundle = false;
    private bool loadedDelayedBakedMeshesBundle = false;
    
    private static DaldaDexManager self;
    /// <summary>
    /// Lazily searches the scene for an instance on first access and caches it; returns null while
    /// none exists.
    /// </summary>
    public static DaldaDexManager Self
    {
        get
        {
            if (self == null) { self = FindObjectOfType(typeof(DaldaDexManager)) as DaldaDexManager;}
            return self;
        }
    }
	
	/// <summary>
	/// Hooks: beforeGameInit runs right after the stopwatch starts, afterGameInit after console
	/// commands are registered, and startGame last, after GC.Collect.
	/// </summary>
	public virtual void beforeGameInit(){}
	public virtual void afterGameInit(){}
	public virtual void startGame(){}

    public void finishedLoadingLogics() { loadedLogics = true; }
    public void finishedLoadingPrePooler() { loadedPrepool = true; }
    /// <summary>
    /// Example: with logic pooling disabled and every bundle option off, the logic, level, mesh and
    /// spawn-preset flags are set immediately, leaving prepool, game units, perks and stat sheets
    /// to wait on.
    /// </summary>
    public bool hasLoadedAllStartingAssetsAndPools() { return loadedPrepool && loadedLogics && loadedGameUnits && loadedPerks && loadedSheets && spawnPresetsLoaded && essentialGameLevelsLoaded && essentialBakedMeshesLoaded; }

    /// <summary>
    /// Calls before readiness are ignored and can be retried. The flag is set before the option
    /// check, so once past readiness this runs at most once, even when levels are not loaded from
    /// bundles.
    /// </summary>
    public void loadDelayedLevelsAsync()
    {
        if (loadedDelayedLevelsBundle) { return; }
        if (!hasLoadedAllStartingAssetsAndPools()) { return; }
        loadedDelayedLevelsBundle = true;
        if (!GameOptions.Self.loadLevelsFromAssetBundle) { 
            return; 
        }

        loadLevelScenes(delayedScenesBundle, "THREAD: LOADED LEVELS POOL 2 : ");
    }

    /// <summary>
    /// Same guard pattern as loadDelayedLevelsAsync, for the second baked-mesh bundle.
    /// </summary>
    public void loadDelayedBakedMeshesAsync()
    {
        if (loadedDelayedBakedMeshesBundle) { return; }
        if (!hasLoadedAllStartingAssetsAndPools()) { return; }
        loadedDelayedBakedMeshesBundle = true;
        if (!GameOptions.Self.loadbakedMeshesFromAssetBundle) {             return;         }
        
        loadBakedMeshes(delayedBakedLevelMeshesBundle, "THREAD: LOADED LEVELS BAKED MESHES 2 : ");
    }

    /// <summary>
    /// Steps run in a fixed order: StateManager before initGameStates, and MessageDispatcher before
    /// Update first calls its update. Heavy parsing goes to worker threads started partway through,
    /// so later main-thread steps overlap with them.
    /// </summary>
    private void startGameApplication()
    {
        // Instantiates the audio manager prefab from Resources only when no instance exists yet.
        if (EvilAudioManager.Self == null) { Instantiate(Resources.Load("EvilAudioManager")); }
        GamePlayManager.Self.Init();

        System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();


        stopWatch.Start();
        // Kept as parallel lists: after each step the elapsed time goes into ts and a label into
        // ss at the same index.
        List<TimeSpan> ts = new List<TimeSpan>();
        List<string> ss = new List<string>();
        beforeGameInit();


        Debug.Log("Setting audio settings");
        AudioSettings.loadAndApply();
        ts.Add(stopWatch.Elapsed);
        ss.Add("LoadAndApply");

        Debug.Log("Setting resolution");
        ScreenResolution.loadAndApply();

       

        Debug.Log("Initializing static objects");
        ResourceManager.init();
        ts.Add(stopWatch.Elapsed);
        ss.Add("Init static objects");

        GameUnitFactory.init();
        ts.Add(stopWatch.Elapsed);
        ss.Add("GameUnityFactory Init");

        Debug.Log("Initializing Game States Manager");
        // Created before initGameStates is called.
        gameStates = new StateManager();
        ts.Add(stopWatch.Elapsed);
        ss.Add("State Manager");

        Debug.Log("Initializing log system");
        EvilLogger.logSystemInfo();
        ts.Add(stopWatch.Elapsed);
        ss.Add("LogSystems");

        Debug.Log("Creating game states");
        initGameStates();
        ts.Add(stopWatch.Elapsed);
        ss.Add("Creating Game states");

        Debug.Log("Pre Loading Pooled Objects");
        PrepoolManager.Self.preLoadAllObjects();
        ts.Add(stopWatch.Elapsed);
        ss.Add("Pre loading pooled objects");

        Debug.Log("Loading catalogs");
        CatalogManager.init();
        ts.Add(stopWatch.Elapsed);
        ss.Add("Catalogs");

        CatalogManager.loadCurrentLanguageCatalog();
        ts.Add(stopWatch.Elapsed);
        ss.Add("Load catalogs");

        Debug.Log("Initializing MessageDispatcher");
        MessageDispatcher.createMessageDispatcher();
        ts.Add(stopWatch.Elapsed);
        ss.Add("MessageDispatcher");


        Yielders.InitializeRandomSmearedSec1000();

        GameUnitsManager.initializeCustomGameUnits();
        ts.Add(stopWatch.Elapsed);
        ss.Add("InitCustomGameUnits");

        // The file is read on the main thread; only initlizeGameUnits runs on the worker, and the
        // caching step plus the flag are queued back to the main thread.
        string[] guLines = GameUnitsManager.readGameUnitsFromFile();

        Thread gameUnitsThread = new Thread(() => 
        {
            
            //init and load gameunits from files
            GameUnitsManager.initlizeGameUnits(guLines);
            
            // Running this through the dispatcher keeps loadAllInitializaedGameUnits and the flag
            // write on the main thread.
            UnityMainThreadDispatcher.Instance().Enqueue(() => 
            {
                //cache purchasecosts, affixes and crafting recipes on the game units
                GameUnitsManager.loadAllInitializaedGameUnits();               
                loadedGameUnits = true;
            });        
        });
        gameUnitsThread.Start();

        ts.Add(stopWatch.Elapsed);
        ss.Add("InitGameUnits THREAD START");

        // Same split as game units: read lines here, parse on a worker, set the flag on the main
        // thread.
        string[] perkLines = PerksManager.getPerksLinesFromFile();

        Thread perkThread = new Thread(() => 
        {
            
            PerksManager.initlizePerksAndAffixes(perkLines);

            UnityMainThreadDispatcher.Instance().Enqueue(()=> 
            {
                loadedPerks = true;           
            });
        });

        perkThread.Start();        

        ts.Add(stopWatch.Elapsed);
        ss.Add("Perks THREAD START");

        GameLevelsManager.initializeGameLevels();
        ts.Add(stopWatch.Elapsed);
        ss.Add("Game Levels");


        LEBCallMethod.precacheMethodInfos();
        ts.Add(stopWatch.Elapsed);
        ss.Add("Precache");

        // Must exist before level loading, whose completion calls
        // SceneManager.Self.cacheLevelsThreaded.
        if (SceneManager.Self == null) { SceneManager.Create(); }

        // Chained loads: the essential bundle opens first, then the delayed bundle, and only then
        // are the essential meshes processed; essentialBakedMeshesLoaded is set after that
        // processing. With the option off the flag is set at once.
        if (GameOptions.Self.loadbakedMeshesFromAssetBundle)
        {

            string essentialBakedMeshesPath = System.IO.Path.Combine(Application.streamingAssetsPath, "AssetBundles/bakedlevels1");
            string delayedBakedMeshesPath = System.IO.Path.Combine(Application.streamingAssetsPath, "AssetBundles/bakedlevels2");

            var essentialBundleRequest = AssetBundle.LoadFromFileAsync(essentialBakedMeshesPath);
            essentialBundleRequest.completed += (bundleLoadAsyncOp1) => {
                AssetBundle essentialBakedLevelMeshesBundle = (bundleLoadAsyncOp1 as AssetBundleCreateRequest).assetBundle;

                var delayedBundleRequest = AssetBundle.LoadFromFileAsync(delayedBakedMeshesPath);
                delayedBundleRequest.completed += (bundleLoadAsyncOp2) => {
                    delayedBakedLevelMeshesBundle = (bundleLoadAsyncOp2 as AssetBundleCreateRequest).assetBundle;
                    loadBakedMeshes(essentialBakedLevelMeshesBundle, "THREAD: LOADED LEVELS BAKED MESHES 1 : ", () => {
                        essentialBakedMeshesLoaded = true;
                    });
                };
            };
        }
        else
        {
            essentialBakedMeshesLoaded = true;
        }

        // Same chain as the baked meshes, for level scenes; essentialGameLevelsLoaded is set only
        // when cacheLevelsThreaded reports completion.
        if (GameOptions.Self.loadLevelsFromAssetBundle)
        {
            
            string essentialScenesPath = System.IO.Path.Combine(Application.streamingAssetsPath, "AssetBundles/levelscenes1");
            string delayedScenesBundlePath = System.IO.Path.Combine(Application.streamingAssetsPath, "AssetBundles/levelscenes2");


            var essentialBundleRequest = AssetBundle.LoadFromFileAsync(essentialScenesPath);
            essentialBundleRequest.completed += (bundleLoadAsyncOp1) => {
                AssetBundle essentialScenesBundle = (bundleLoadAsyncOp1 as AssetBundleCreateRequest).assetBundle;
                var delayedBundleRequest = AssetBundle.LoadFromFileAsync(delayedScenesBundlePath);
                delayedBundleRequest.completed += (bundleLoadAsyncOp2) => {
                    delayedScenesBundle = (bundleLoadAsyncOp2 as AssetBundleCreateRequest).assetBundle;
                    loadLevelScenes(essentialScenesBundle, "THREAD: LOADED LEVELS POOL 1 : ", () => {
                        essentialGameLevelsLoaded = true;                        
                    });   
                };
            };
        }
        else 
        {
            essentialGameLevelsLoaded = true;
        }

        // Spawn presets need no processing, so the flag is set as soon as the bundle opens.
        if (GameOptions.Self.loadSpawnPresetsFromAssetBundle)
        {
            string combinedPath = System.IO.Path.Combine(Application.streamingAssetsPath, "AssetBundles/spawnpresets");
            var spawnPresetsRequest = AssetBundle.LoadFromFileAsync(combinedPath);
            spawnPresetsRequest.completed += (bundleLoadAsyncOp) => {
                spawnPresetsBundle = (bundleLoadAsyncOp as AssetBundleCreateRequest).assetBundle;
                spawnPresetsLoaded = true;
            };
        }
        else { spawnPresetsLoaded = true;}


        if (!GameOptions.Self.logicPoolingEnabled)
        {
            loadedLogics = true;
            Debug.LogWarning("Logic Prepooler Disabled");
        }
        else
        {
            // Built with explicit "/" separators and a trailing slash, passed to both caching
            // paths.
            string aiPathString = Application.streamingAssetsPath + "/" + GameOptions.aiPath + "/";
            string combinedPath = System.IO.Path.Combine(Application.streamingAssetsPath, "AssetBundles/gamelogics");

            if (GameOptions.Self.loadLogicsFromAssetBundle)
            {
                var logicsBundleRequest = AssetBundle.LoadFromFileAsync(combinedPath);
                logicsBundleRequest.completed += (bundleLoadAsyncOp) =>
                {
                    AssetBundle logicsAssetBundle = (bundleLoadAsyncOp as AssetBundleCreateRequest).assetBundle;
                    // On failure this returns without setting either logic flag.
                    if (logicsAssetBundle == null)
                    {
                        Debug.LogError("Failed to load logic asset bundle!");
                        return;
                    }

                    string[] allLogicNames = logicsAssetBundle.GetAllAssetNames();
                    var assetsLoadRequest = logicsAssetBundle.LoadAllAssetsAsync();
                    assetsLoadRequest.completed += (assetsLoadAsyncOp) => {
                        UnityEngine.Object[] allAssets = (assetsLoadAsyncOp as AssetBundleRequest).allAssets;
                        // Names and loaded assets are paired by index, using the names' count for
                        // both arrays.
                        int assetsCount = allLogicNames.Length;
                        Byte[][] dataAssetsToCache = new byte[assetsCount][];
                        for (int i = 0; i < assetsCount; i++) {
                            // TextAsset bytes are read here on the main thread, so the worker
                            // receives only plain arrays.
                            dataAssetsToCache[i] = (allAssets[i] as TextAsset).bytes;
                        }

                        Thread logicsThread = new Thread(() =>
                        {
                            LogicEngineGraphsPooler.cacheAllLogicEngineGraphs(aiPathString, allLogicNames, dataAssetsToCache, assetsCount);

                            UnityMainThreadDispatcher.Instance().Enqueue(() => 
                            {
                                pooledLogics = true;
                                if (GameOptions.Self.debugLoadingThreads)
                                {
                                    Debug.LogError("THREAD: LOADED LOGIC GRAPHS POOL : " + Time.realtimeSinceStartup);
                                    SavingGui.Self.showErrorWindow("THREAD: LOADED LOGIC GRAPHS POOL : " + Time.realtimeSinceStartup);
                                }
                            });
                        });
                        logicsThread.Start();
                    };
                };

            }
            else
            {
                // Called on the main thread before the file-based caching thread starts.
                LogicEngineGraphsPooler.setAiPath();

                Thread logicsThread = new Thread(() =>
                {
                    LogicEngineGraphsPooler.cacheAllLogicEngineGraphsFromFiles(aiPathString);

                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        loadedLogics = true;
                        pooledLogics = true;
                    });
                });
                logicsThread.Start();
            }
            
        }

        


        //cache and load StatSheets            
        Thread statSheetsThread = new Thread(() => 
        {            
            StatSheetManager.initStatSheets();            

            // These appends run on the stat-sheet thread, not the main thread.
            ts.Add(stopWatch.Elapsed);
            ss.Add("Stat Sheets");

            UnityMainThreadDispatcher.Instance().Enqueue(() => 
            {                
                loadedSheets = true;                
            });             
        });

        statSheetsThread.Start();
        

        // Runs on the main thread while the worker threads and bundle loads continue.
        Shader.WarmupAllShaders();

        ts.Add(stopWatch.Elapsed);
        ss.Add("Warumup shaders");

        SimpleGameMenu.preLoadMenuBlueprints();

        ts.Add(stopWatch.Elapsed);
        ss.Add("Preload blueprints");


        //register console commands and their params
        PlayerProfileManager.Self.registerConsoleCommands();

		

        afterGameInit();
        ts.Add(stopWatch.Elapsed);
        ss.Add("After Game Init");

        // Forces a collection after initialization and before startGame.
        GC.Collect();
        ts.Add(stopWatch.Elapsed);
        ss.Add("GC Collect");

        //start game
        startGame();
        ts.Add(stopWatch.Elapsed);
        ss.Add("start game");     

    }

    public virtual void initGameStates()
    {
        
    }


    /// <summary>
    /// Until startup, does nothing each frame. On the frame the request is seen it runs startup
    /// instead of updating, and from the next frame it updates gameStates, then MessageDispatcher.
    /// </summary>
    void Update()
    {
        if(alreadyStarted)
        {
            gameStates.update();
            MessageDispatcher.Self.update();
        }
        else if (readyToStartGameApplication)
        {
            readyToStartGameApplication = false;
            alreadyStarted = true;
            startGameApplication();
        }
    }


    public static void log(String lg)
    {
        Debug.Log(lg);
    }

    /// <summary>
    /// Loads every GameObject in the bundle asynchronously, then on a worker thread caches each
    /// under a name derived from its asset path, pairing names and assets by index. Debug output
    /// and onFinish run back on the main thread.
    /// </summary>
    private void loadBakedMeshes(AssetBundle bakedLevelMeshesBundle, String debugLogprefix, Action onFinish = null)
    {
        String[] allLevelNames = bakedLevelMeshesBundle.GetAllAssetNames();
        var assetsLoadRequest = bakedLevelMeshesBundle.LoadAllAssetsAsync<GameObject>();
        assetsLoadRequest.completed += (assetsLoadAsyncOp) =>
        {
            UnityEngine.Object[] allLevelAssets = (assetsLoadAsyncOp as AssetBundleRequest).allAssets;
            Thread assetsThread = new Thread(() => {
                for (int i = 0, j = allLevelNames.Length; i < j; i++)
                {
                    // Example: "assets/assetbundlesgenerators/bakedlevels/forest.prefab" becomes
                    // "forest".
                    string levelName = allLevelNames[i].Replace("assets/assetbundlesgenerators/bakedlevels/", string.Empty).Replace(".prefab", string.Empty);
                    TileMap3dManager.cacheBakedLevel(levelName, allLevelAssets[i] as GameObject);
                }

                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    if (GameOptions.Self.debugLoadingThreads)
                    {
                        Debug.LogError(debugLogprefix + Time.realtimeSinceStartup);
                        SavingGui.Self.showErrorWindow(debugLogprefix + Time.realtimeSinceStartup);
                    }
                    // Invoked once and cleared.
                    if (onFinish != null)
                    {
                        onFinish();
                        onFinish = null;
                    }
                });
            });
            assetsThread.Start();
        };
    }

    /// <summary>
    /// Reads each loaded TextAsset into a byte array on the main thread, then hands the names,
    /// bytes and onFinish to SceneManager.Self.cacheLevelsThreaded, which reports completion
    /// through onFinish.
    /// </summary>
    private void loadLevelScenes(AssetBundle gameLevelsBundle, String debugLogprefix, Action onFinish = null)
    {
        String[] allLevelNames = gameLevelsBundle.GetAllAssetNames();
        var assetsLoadRequest = gameLevelsBundle.LoadAllAssetsAsync();
        assetsLoadRequest.completed += (assetsLoadAsyncOp) => {
            UnityEngine.Object[] allLevelAssets = (assetsLoadAsyncOp as AssetBundleRequest).allAssets;

            int assetsCount = allLevelNames.Length;
            Byte[][] dataAssetsToCache = new byte[assetsCount][];
            for (int i = 0; i < assetsCount; i++) {
                dataAssetsToCache[i] = (allLevelAssets[i] as TextAsset).bytes;
            }

            SceneManager.Self.cacheLevelsThreaded(allLevelNames, dataAssetsToCache, debugLogprefix, onFinish);
        };
    }
}
