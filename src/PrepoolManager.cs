/*
 * Loads game prefabs ahead of play and then fills object pools with set numbers of copies.
 * preLoadAllObjects takes one of two paths. It either loads a single asset bundle asynchronously
 * and hands all its assets to ResourceManager in one call, or it loads Resources folders and
 * queues one async request per object prefab, which Update drains frame by frame. Both paths end
 * by calling DaldaDexManager.Self.finishedLoadingPrePooler. The two prepool overloads then ask
 * ResourceManager to populate free pools, either by category, with counts from the inspector
 * fields and fixed tables, or per level from levelPrepoolTable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering.PostProcessing;

public class PrepoolManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke last and read through Self.
    /// </summary>
    private static PrepoolManager _self;
    /// <summary>
    /// Copies per prefab for each category. A value of 0 makes prepool skip that category's whole
    /// list.
    /// </summary>
    public int bulletsPrepool;
    public int combatZonesPrepool;
    public int effectsPrePool;
    public int throwablesPrePool;
    public int equipmentPrePool;
    /// <summary>
    /// This field is not public, so Unity's inspector does not set it. While it holds 0,
    /// prepoolObjectList skips CustomEntities lists.
    /// </summary>
    private int customEntitiesPrePool;
    /// <summary>
    /// Prefab names that get appended to fixed Resources folders. puppetsList is also walked by
    /// preLoadAllObjects and by both puppet tables in prepool.
    /// </summary>
    public List<string> bulletsList;
    public List<string> combatPrefabsList;
    public List<string> effectsList;
    public List<string> puppetsList;

    /// <summary>
    /// Object lists per theme. UniversalExpanded is pooled on every level, and each of the others
    /// only when the level's signatureTagset names its theme.
    /// </summary>
    public List<PrefabLists> objectsListsUniversalExpanded;
    public List<PrefabLists> objectsListsAncient;
    public List<PrefabLists> objectsListsVolcano;
    public List<PrefabLists> objectsListsHills;
    public List<PrefabLists> objectsListsCrystal;
    public List<PrefabLists> objectsListsReal;
    public List<PrefabLists> objectsListsWpd;
    public List<PrefabLists> objectsListsDaw;

    /// <summary>
    /// addGameUnit keeps this list free of duplicates.
    /// </summary>
    private List<string> allGameUnits = new List<string>();
    /// <summary>
    /// Pending Resources.LoadAsync requests, keyed by full Resources path. preLoadObjectList fills
    /// it, and Update empties it as each request finishes.
    /// </summary>
    private Dictionary<string, ResourceRequest> loadRequests = new Dictionary<string, ResourceRequest>();
    /// <summary>
    /// Scratch list that lets Update remove finished keys after the foreach, because a Dictionary
    /// cannot be changed while it is being enumerated.
    /// </summary>
    private List<string> toRemove = new List<string>();
    /// <summary>
    /// Maps a level name to prefab names and target counts. It is read only by prepool(string).
    /// </summary>
    private Dictionary<string, Dictionary<string, int>> levelPrepoolTable = new Dictionary<string, Dictionary<string, int>>();

    public static PrepoolManager Self
    {
        get
        {
            return _self;
        }
    }

    void Awake()
    {
        _self = this;

        // Update reports loading finished whenever loadRequests is empty. Starting disabled keeps
        // it from firing finishedLoadingPrePooler on the first frame, before anything is queued.
        enabled = false;
    }

    public void addGameUnit(string name)
    {
        // Contains is a linear scan, so each add gets slower as the list grows.
        if (!allGameUnits.Contains(name))
        {
            allGameUnits.Add(name);
        }
    }

    public void preLoadAllObjects()
    {
        if (GameOptions.Self.loadObjectsFromAssetBundle)
        {
            string directory = Application.streamingAssetsPath + "/" + GameOptions.aiPath + "/";

            string assetPath = System.IO.Path.Combine(Application.streamingAssetsPath, "AssetBundles/allgameobjects");

            Action<AsyncOperation> someFunction = delegate (UnityEngine.AsyncOperation asyncOp) {
                // Runs once the bundle file has loaded. A null bundle still calls
                // finishedLoadingPrePooler, so the loading flow is not left waiting.
                AssetBundle objectsAssetBundle = (asyncOp as AssetBundleCreateRequest).assetBundle;

                if (objectsAssetBundle == null)
                {
                    Debug.LogError("Failed to load all objects asset bundle!");
                    DaldaDexManager.Self.finishedLoadingPrePooler();
                    return;
                }

                // The names are read here, before the asset load starts, and the inner callback
                // captures them.
                string[] allObjectNames = objectsAssetBundle.GetAllAssetNames();

                Action<AsyncOperation> someFunction2 = delegate (UnityEngine.AsyncOperation assetsLoadAsyncOp) {
                    UnityEngine.Object[] allObjectsArray = (assetsLoadAsyncOp as AssetBundleRequest).allAssets;
                    int numObjects = allObjectNames.Length;

                    if (objectsAssetBundle == null)
                    {
                        Debug.LogError("Failed to load all objects asset bundle!");
                    }
                    else
                    {
                        for (int i = 0; i < numObjects; i++)
                        {
                            allObjectNames[i] = allObjectNames[i].Replace("assets/assetbundlesgenerators/gameobjectassets/", string.Empty).Replace("^", "/").Replace(".prefab", string.Empty);
                        }

                        ResourceManager.loadAllGameObjecsPassedAsLowercase(allObjectNames, allObjectsArray);
                    }

                    // Runs after both branches, so the caller gets one signal on this path whether
                    // or not the assets could be handed over.
                    DaldaDexManager.Self.finishedLoadingPrePooler();
                };

                (objectsAssetBundle.LoadAllAssetsAsync() as AsyncOperation).completed += someFunction2;
            };

            (UnityEngine.AssetBundle.LoadFromFileAsync(assetPath) as AsyncOperation).completed += someFunction;
        }
        else
        {
            // These folders go through ResourceManager directly rather than through loadRequests,
            // so Update does not wait on them.
            ResourceManager.loadAllGameObjecsInPath("StaticObjects/Bullets/");
            ResourceManager.loadAllGameObjecsInPath("StaticObjects/CombatPrefabs/");
            ResourceManager.loadAllGameObjecsInPath("StaticObjects/Effects/");

            // Turns Update on. It will call finishedLoadingPrePooler once every request queued
            // below has been consumed.
            enabled = true;

            // Every theme list is preloaded whatever the level is. Only prepool narrows the pools
            // down to the active theme.
            preLoadObjectList(objectsListsUniversalExpanded);
            preLoadObjectList(objectsListsHills);
            preLoadObjectList(objectsListsVolcano);
            preLoadObjectList(objectsListsAncient);
            preLoadObjectList(objectsListsCrystal);
            preLoadObjectList(objectsListsWpd);
            preLoadObjectList(objectsListsReal);
            preLoadObjectList(objectsListsDaw);

            foreach (string unitName in puppetsList)
            {
                // The three Default placeholders are skipped. Every other puppet name loads from
                // Objects/DefaultBlueprints/.
                switch (unitName)
                {
                    case "DefaultChest":
                    case "DefaultEquipment":
                    case "DefaultThrowable":
                        break;

                    default:
                        ResourceManager.loadGameObject("Objects/DefaultBlueprints/" + unitName);
                        break;
                }
            }

            ResourceManager.loadAllGameObjecsInPath("StaticObjects/Currency/");
        }
    }

    /// <summary>
    /// Queues one Resources.LoadAsync per prefab, using the enum name as the folder. For example,
    /// category EquipHats with standard object cap gives Objects/Objects/EquipHats/cap, and
    /// protected object crown gives Objects/Objects/EquipHats/Protected/crown. The ContainsKey
    /// checks stop a prefab shared by two lists from being requested twice, which would also make
    /// Dictionary.Add throw.
    /// </summary>
    private void preLoadObjectList(List<PrefabLists> currentObjectList)
    {
        foreach (PrefabLists list in currentObjectList)
        {
            string prefabName;
            string objectsFolderPath = "Objects/Objects/" + list.objectsDirectory + "/";
            string protectedObjectsFolder = objectsFolderPath + "Protected/";

            foreach (string standardObject in list.standardObjects)
            {
                prefabName = objectsFolderPath + standardObject;

                if (!loadRequests.ContainsKey(prefabName))
                {
                    loadRequests.Add(prefabName, Resources.LoadAsync<GameObject>(prefabName));
                }
            }

            foreach (string protectedObject in list.protectedObjects)
            {
                prefabName = protectedObjectsFolder + protectedObject;
                if(!loadRequests.ContainsKey (prefabName))
                {
                    loadRequests.Add(prefabName, Resources.LoadAsync<GameObject>(prefabName));
                }
            }
        }
    }

    /// <summary>
    /// Pools each list's prefabs, building the same paths as preLoadObjectList.
    /// </summary>
    private void prepoolObjectList(List<PrefabLists> currentObjectList)
    {
        foreach (PrefabLists list in currentObjectList)
        {
            int objectsNumber = 0;

            // The count comes from the category. Chests and Throwables both take
            // throwablesPrePool, CustomEntities takes customEntitiesPrePool, and every Equip
            // category falls to equipmentPrePool.
            switch (list.objectsDirectory)
            {
                case PrepoolManager.ItemCategories.Chests:
                    objectsNumber = throwablesPrePool;
                    break;
                case PrepoolManager.ItemCategories.CustomEntities:
                    objectsNumber = customEntitiesPrePool;
                    break;
                case PrepoolManager.ItemCategories.Throwables:
                    objectsNumber = throwablesPrePool;
                    break;
                default:
                    objectsNumber = equipmentPrePool;
                    break;
            }

            // A zero count skips the whole list, protected objects included.
            if (objectsNumber == 0)
            {
                continue;
            }

            foreach (string standardObject in list.standardObjects)
            {
                poolObject("Objects/Objects/" + list.objectsDirectory + "/" 
                    + standardObject, objectsNumber);
            }

            foreach (string protectedObject in list.protectedObjects)
            {
                poolObject("Objects/Objects/" + list.objectsDirectory + "/Protected/"
                    + protectedObject, objectsNumber);
            }
        }
    }

    /// <summary>
    /// All fills every group, and each other value fills one group. Bullets, combat prefabs and
    /// effects also need a nonzero count field. The puppet table depends on whether
    /// ArenaGameplay.Self exists, and currencies are pooled only when it is null.
    /// </summary>
    public void prepool(PrepoolTypes perpoolType = PrepoolTypes.All)
    {
        if (perpoolType == PrepoolTypes.All || perpoolType == PrepoolTypes.EffectsAndBullets)
        {
            if (bulletsPrepool != 0)
            {
                foreach (string bullet in bulletsList)
                {
                    poolObject("StaticObjects/Bullets/" + bullet, bulletsPrepool);
                }
            }
        }

        if (combatZonesPrepool != 0)
        {
            if (perpoolType == PrepoolTypes.All || perpoolType == PrepoolTypes.EffectsAndBullets)
            {
                foreach (string combatZone in combatPrefabsList)
                {
                    poolObject("StaticObjects/CombatPrefabs/" + combatZone, combatZonesPrepool);
                }
            }
        }

        if (effectsPrePool != 0)
        {
            if (perpoolType == PrepoolTypes.All || perpoolType == PrepoolTypes.EffectsAndBullets)
            {
                foreach (string effect in effectsList)
                {
                    poolObject("StaticObjects/Effects/" + effect, effectsPrePool);
                }
            }
        }

        if (perpoolType == PrepoolTypes.All || perpoolType == PrepoolTypes.OtherGameUnits)
        {
            prepoolObjectList(objectsListsUniversalExpanded);

            // The tagset checks run in this order and the first match wins. A tagset holding both
            // hills and real pools only the Hills list, and one matching none pools just
            // UniversalExpanded. string.Contains is case sensitive.
            string levelType = BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset;
            if (levelType.Contains("hills"))
            {
                prepoolObjectList(objectsListsHills);
            }
            else if (levelType.Contains("volcano"))
            {
                prepoolObjectList(objectsListsVolcano);

            } else if (levelType.Contains("ancient"))
            {
                prepoolObjectList(objectsListsAncient);
            } else if (levelType.Contains("crystal"))
            {
                prepoolObjectList(objectsListsCrystal);
            } else if (levelType.Contains("wpd"))
            {
                prepoolObjectList(objectsListsWpd);
            } else if (levelType.Contains("real"))
            {
                prepoolObjectList(objectsListsReal);
            } else if (levelType.Contains("daw"))
            {
                prepoolObjectList(objectsListsDaw);
            }
        }
      

        if (ArenaGameplay.Self != null)
        {
            if (perpoolType == PrepoolTypes.All || perpoolType == PrepoolTypes.Puppets)
            {
                foreach (string unitName in puppetsList)
                {
                    // Any name not listed in the switch keeps this default of one copy.
                    int objectsNumber = 1;

                    // Arena table: face_puppet and humanoid_puppet get 20 copies each, and every
                    // other listed name is skipped.
                    switch (unitName)
                    {
                        case "DefaultChest":
                        case "DefaultEquipment":
                        case "DefaultThrowable":
                            objectsNumber = 0;
                            break;
                        case "boulderBully_puppet":
                            objectsNumber = 0;
                            break;
                        case "dog_puppet":
                            objectsNumber = 0;
                            break;
                        case "face_puppet":
                            objectsNumber = 20;
                            break;
                        case "flyingFace_puppet":
                            objectsNumber = 0;
                            break;
                        case "humanoid_puppet":
                            objectsNumber = 20;
                            break;
                        case "HumanoidBoss_puppet":
                            objectsNumber = 0;
                            break;
                        case "humanoidBully_puppet":
                            objectsNumber = 0;
                            break;
                        case "plantedEnemy_puppet":
                            objectsNumber = 0;
                            break;
                        case "plantedEnemy4Way_puppet":
                            objectsNumber = 0;
                            break;
                        default:
                            break;
                    }

                    if (objectsNumber == 0)
                    {
                        continue;
                    }

                    poolObject("Objects/DefaultBlueprints/" + unitName, objectsNumber);
                }
            }
        }
        else
        {
            if (perpoolType == PrepoolTypes.All || perpoolType == PrepoolTypes.Puppets)
            {
                foreach (string unitName in puppetsList)
                {
                    int objectsNumber = 1;

                    // Table outside the arena: humanoid_puppet 25, face_puppet and
                    // flyingFace_puppet 15 each, humanoidBully_puppet 8, boulderBully_puppet 5,
                    // plantedEnemy4Way_puppet 4, HumanoidBoss_puppet and plantedEnemy_puppet 2
                    // each. dog_puppet and the Default entries are skipped.
                    switch (unitName)
                    {
                        case "DefaultChest":
                        case "DefaultEquipment":
                        case "DefaultThrowable":
                            objectsNumber = 0;
                            break;
                        case "boulderBully_puppet":
                            objectsNumber = 5;
                            break;
                        case "dog_puppet":
                            objectsNumber = 0;
                            break;
                        case "face_puppet":
                            objectsNumber = 15;
                            break;
                        case "flyingFace_puppet":
                            objectsNumber = 15;
                            break;
                        case "humanoid_puppet":
                            objectsNumber = 25;
                            break;
                        case "HumanoidBoss_puppet":
                            objectsNumber = 2;
                            break;
                        case "humanoidBully_puppet":
                            objectsNumber = 8;
                            break;

                        case "plantedEnemy_puppet":
                            objectsNumber = 2;
                            break;
                        case "plantedEnemy4Way_puppet":
                            objectsNumber = 4;
                            break;
                        default:
                            break;
                    }

                    if (objectsNumber == 0)
                    {
                        continue;
                    }

                    poolObject("Objects/DefaultBlueprints/" + unitName, objectsNumber);
                }
            }
         

            if (perpoolType == PrepoolTypes.All || perpoolType == PrepoolTypes.Currencies)
            {
                // Fixed counts: 15 for each 1 and 10 coin variant, 8 for each 100 coin variant, 20
                // for the 1 and 10 cookies and 10 for the 100 cookie.
                poolObject("StaticObjects/Currency/coin1_1", 15);
                poolObject("StaticObjects/Currency/coin1_2", 15);
                poolObject("StaticObjects/Currency/coin1_3", 15);
                poolObject("StaticObjects/Currency/coin10_1", 15);
                poolObject("StaticObjects/Currency/coin10_2", 15);
                poolObject("StaticObjects/Currency/coin10_3", 15);
                poolObject("StaticObjects/Currency/coin100_1", 8);
                poolObject("StaticObjects/Currency/coin100_2", 8);
                poolObject("StaticObjects/Currency/coin100_3", 8);
                poolObject("StaticObjects/Currency/dogCookie1", 20);
                poolObject("StaticObjects/Currency/dogCookie10", 20);
                poolObject("StaticObjects/Currency/dogCookie100", 10);
            }
        }
    }

    private void poolObject(string name, int quantity)
    {
        // Every pool request made by prepool(PrepoolTypes) passes through here with the same
        // trailing flag.
        ResourceManager.populateFreeGameObjectPool(name, quantity, true);
    }

    void Update()
    {
        // An empty table means every queued request has been consumed. The method reports
        // completion once and disables itself, so the call does not repeat each frame.
        if (loadRequests.Count <= 0)
        {
            DaldaDexManager.Self.finishedLoadingPrePooler();
            enabled = false;
            return;
        }

        bool dataArrived = false;

        foreach (KeyValuePair<string, ResourceRequest> resourceLoadRequest in loadRequests)
        {
            ResourceRequest resourceRequest = resourceLoadRequest.Value;

            // Requests still loading stay in the table and are checked again next frame.
            if (resourceRequest.isDone)
            {
                dataArrived = true;

                string path = resourceLoadRequest.Key;
                // The asset is null when the path does not resolve, and it is passed on as is.
                ResourceManager.preloadGameObject(path, resourceRequest.asset as GameObject);

                toRemove.Add(path);
            }
        }

        // toRemove is cleared after the removals, so the next frame starts with an empty scratch
        // list.
        if(dataArrived)
        {
            foreach (string path in toRemove)
            {
                loadRequests.Remove(path);
            }

            toRemove.Clear();
        }
    }

    /// <summary>
    /// Tops up the pools for one level, and an unknown level name does nothing. Each value is a
    /// target total. With a recipe of 10 and 4 pools already registered, 6 more copies are
    /// requested.
    /// </summary>
    public void prepool(string levelName)
    {
        Dictionary<string, int> prepoolInfo;

        if(levelPrepoolTable.TryGetValue(levelName, out prepoolInfo))
        {
            foreach (KeyValuePair<string, int> prepoolRecipe in prepoolInfo)
            {
                int items = prepoolRecipe.Value;
                string prefabName = prepoolRecipe.Key;

                int totalPoolsRegistered = ResourceManager.getTotalPoolsForObject(prefabName);
                ResourceManager.populateFreeGameObjectPool(prefabName, items - totalPoolsRegistered, true);
            }
        }
    }

    [System.Serializable]
    public class PoolInfo
    {
        public string id;
        public int number;
    }

    /// <summary>
    /// A group of prefab names under one category folder, editable in the inspector.
    /// protectedObjects sit in that folder's Protected subfolder.
    /// </summary>
    [System.Serializable]
    public class PrefabLists
    {
        public ItemCategories objectsDirectory;
        public List<string> standardObjects;
        public List<string> protectedObjects;

        public PrefabLists(ItemCategories directory)
        {
            objectsDirectory = directory;
        }
    }

    /// <summary>
    /// Chooses which groups prepool(PrepoolTypes) fills. All fills every group.
    /// </summary>
    public enum PrepoolTypes
    {
        All,
        EffectsAndBullets,
        Currencies,
        Puppets,
        OtherGameUnits,
    }

    /// <summary>
    /// These names double as folder names under Objects/Objects/, because the enum value is joined
    /// straight into load paths.
    /// </summary>
    public enum ItemCategories
    {
        Chests,
        CustomEntities,
        EquipChests,
        EquipHats,
        EquipItems,
        EquipOffhands,
        EquipPants,
        EquipTrinkets,
        Throwables,
    }
}
