/*
 * Keeps the live registry of a level's game units and game prefabs, along with their parent links,
 * named groups and scene ids, and converts that registry to and from binary SceneData files. Save
 * gives each saved unit and each saved prefab an index within its own kind, and writes parent
 * links as pairs of those indexes. Loading reads SceneData from the cache, an asset bundle or
 * streaming assets. It then instantiates units and then prefabs in file order so the indexes line
 * up again, restores parenting and sends OnSceneLoaded. Registered listeners are told of every
 * add, remove and parent change, and a listener that joins late gets a replay of the current
 * state. A worker thread can prefill the deserialization cache, handing each result back to the
 * main thread.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;
using System.Threading;
using UnityEngine.Events;


/// <summary>
/// A single instance is reached through Self. Within this class, _self is set only by Create and
/// cleared only by destroy.
/// </summary>
public class SceneManager : MonoBehaviour
{
	/// <summary>
	/// Counter for automatic scene ids. assignSceneId post-increments it, so ids run 0, 1, 2 and so
	/// on. freeScene resets it to 0 together with sceneIdObjects.
	/// </summary>
	private uint nextSceneId = 0;
	/// <summary>
	/// Holds the coroutine from the most recent LoadViaCoroutine or LoadAdditiveViaCoroutine call.
	/// A newer call overwrites it and leaves the earlier coroutine running.
	/// </summary>
	public static Coroutine currentLoadingCoroutine = null;

	// Singleton
	protected static SceneManager _self;
	/// <summary>
	/// Null before the first Create and right after destroy.
	/// </summary>
	public static SceneManager Self
	{
		get
		{
			return _self;
		}
	}
	// -----------------------------------
	// ----  Serialized Scene Data -------

	private SceneData sceneData = new SceneData();

	// ----  Scene Data -------
	// -----------------------------------

	public HashSet<GameUnit> gameUnits = new HashSet<GameUnit>();
	/// <summary>
	/// Both sets can keep entries whose Unity objects were destroyed elsewhere.
	/// dumpSceneManagerLists counts these as null, and several loops below skip null prefabs.
	/// </summary>
	public HashSet<GamePrefab> gamePrefabs = new HashSet<GamePrefab>();

	/// <summary>
	/// Maps scene id to object. Dictionary.Add throws on a duplicate id, so an explicit id given to
	/// assignSceneId must not match one already stored.
	/// </summary>
	private Dictionary<uint, SceneObject> sceneIdObjects = new Dictionary<uint, SceneObject>();

	/// <summary>
	/// Only the field that matches parentType is filled; the other reference stays null.
	/// </summary>
	public struct ParentDescriptor
	{
		public SceneObjectType parentType; // game unit or game prefab
		public GameUnit gameUnit;
		public GamePrefab gamePrefab;
	}
	/// <summary>
	/// Keys are child objects: the GameUnitConnector for a unit and the GamePrefab itself for a
	/// prefab. An object with no entry is top-level, which is how freeScene and Save tell roots
	/// from children.
	/// </summary>
	public Dictionary<SceneObject, ParentDescriptor> gameObjectsParents = new Dictionary<SceneObject, ParentDescriptor>();

	/// <summary>
	/// Group name to connectors. registerGameUnit skips duplicates within a group, and freeScene
	/// clears every group.
	/// </summary>
	private Dictionary<string, List<GameUnitConnector>> objectGroups = new Dictionary<string, List<GameUnitConnector>>();  // objects ordered by group

	/// <summary>
	/// One counter shared by all ids in getFreeRpgunitId. "Door" followed by "Box" yields "Door1"
	/// and then "Box2", never "Box1".
	/// </summary>
	private long incrementalId = 0;

	private List<ISceneManagerListener> listeners = new List<ISceneManagerListener>(); // callbacks for game unit and game prefabs creation

	/// <summary>
	/// status is treated as a fraction where 1 means done. _Load averages the statuses of all
	/// registered processes and waits until that average reaches 1.
	/// </summary>
	public class LoadingProcess
	{
		public float status;
	}

	/// <summary>
	/// Filled through registerLoadingProcess and emptied only when a top-level _Load finishes
	/// waiting on it.
	/// </summary>
	private List<LoadingProcess> loadingProcesses = new List<LoadingProcess>();

	/// <summary>
	/// Set at the start of Save and reset at its end, so other code can tell whether the running
	/// save targets a .playscene file.
	/// </summary>
	public static bool playmodeSaveProcess = false;

	/// <summary>
	/// On reuse, freeScene runs first, so the caller always receives an empty registry. The first
	/// call builds the host GameObject and component.
	/// </summary>
	public static SceneManager Create()
	{
		if (GameOptions.Self.debugSceneManager) Debug.Log("SCENEMANAGER -> Create");
		if (Self != null)
		{
			Self.freeScene();
			return Self;
		}
		GameObject go = new GameObject("SceneManager");
		_self = go.AddComponent<SceneManager>();

		return _self;
	}

	/// <summary>
	/// Unity's Destroy is deferred to the end of the frame, but _self is cleared at once, so Self
	/// returns null before OnDestroy has run.
	/// </summary>
	public void destroy()
    {
		Destroy(gameObject);
		_self = null;
    }

	/// <summary>
	/// Unloads the additive scene named "void" if it is still loaded, matching the last step of
	/// freeScene.
	/// </summary>
	private void OnDestroy()
	{
		if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("void").isLoaded)
		{
			UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("void");
		}
	}

	public SceneData getLoadedSceneData()
    {
		return sceneData;
    }

	/// <summary>
	/// With nextSceneId at 3, a call without id gives the object 3 and leaves the counter at 4.
	/// Passing id 10 stores 10 and leaves the counter unchanged. In both cases the object is also
	/// registered for getObjectFromSceneId.
	/// </summary>
	public void assignSceneId(SceneObject obj, uint? id=null)
    {
		Debug.Log("SCENEMANAGER -> assignSceneId");

		if (id == null)
			obj.sceneId = nextSceneId++;
		else
        {
			obj.sceneId = id.Value;
        }
		sceneIdObjects.Add(obj.sceneId.Value, obj);
	}

	/// <summary>
	/// Totals count every set entry, destroyed ones included. The name tables are passed by ref and
	/// added to rather than reset, so counts pile onto whatever the caller passed in. For example,
	/// two live units named "Guard" and one destroyed unit give smGameUnits 3, smGameUnitsNull 1
	/// and add 2 to the "Guard" entry.
	/// </summary>
	public void dumpSceneManagerLists(out int smGameUnits, out int smGameUnitsNull, out int smGamePrefabs, out int smGamePrefabsNull,
		ref Dictionary<string, int> smGameUnitsList, ref Dictionary<string, int> smGamePrefabsList)
	{
		if (GameOptions.Self.debugSceneManager) Debug.Log("SCENEMANAGER -> dumpSceneManagerLists");
		int nullGameUnits = 0;
		foreach (var item in gameUnits)
        {
			if (item == null)
            {
				nullGameUnits += 1;
				continue;
            }
			if (smGameUnitsList.ContainsKey(item.gameUnitName))
				smGameUnitsList[item.gameUnitName]++;
			else
				smGameUnitsList.Add(item.gameUnitName, 1);
        }
		smGameUnits = gameUnits.Count;
		smGameUnitsNull = nullGameUnits;
		// The same counter is reset and reused for the prefab pass.
		nullGameUnits = 0;

		foreach (var item in gamePrefabs)
        {
			if (item == null)
			{
				nullGameUnits += 1;
				continue;
			}
			if (smGamePrefabsList.ContainsKey(item.name))
				smGamePrefabsList[item.name]++;
			else
				smGamePrefabsList.Add(item.name, 1);
		}

		smGamePrefabs = gamePrefabs.Count;
		smGamePrefabsNull = nullGameUnits;
	}

	/// <summary>
	/// One static formatter with no binder, shared by the caching thread and the asset-bundle path
	/// of loadLevelScene. The streaming-assets path and Save build their own formatter with
	/// VersionDeserializationBinder.
	/// </summary>
	static System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

    /// <summary>
    /// Keyed by the lowercased scene file name ending in .playscene. Both load methods clear it
    /// whenever EditorGui exists, so editor loads always reread the source.
    /// </summary>
    private Dictionary<string, SceneData> loadCache = new Dictionary<string, SceneData>();

	public void registerLoadingProcess(LoadingProcess loadingProcess)
	{
		loadingProcesses.Add(loadingProcess);
	}

	/// <summary>
	/// Deserializes every asset on a new thread, matching names to byte arrays by index. Only the
	/// cache insert and the final callback run on the main thread, through
	/// UnityMainThreadDispatcher, so loadCache is never touched by the worker. An entry already in
	/// the cache is kept. The finish callback is queued after all the inserts.
	/// </summary>
	public void cacheLevelsThreaded(string[] allLevelNames, byte[][] dataAssetsToCache, string debugLog, Action onFinish = null)
    {
		Thread loadThread = new Thread(new ThreadStart(() =>
		{
			int assetsn = allLevelNames.Length;
			for (var i = 0; i < assetsn; i++)
			{
				MemoryStream dataStream = new MemoryStream(dataAssetsToCache[i]);
				var sceneDataToCache = (SceneData)formatter.Deserialize(dataStream);
				dataStream.Close();

				// A for loop shares one variable i across iterations, so each queued lambda
				// captures its own copy here.
				var levelIndex = i;
				UnityMainThreadDispatcher.Instance().Enqueue(() =>
				{
					// Turns the asset path into the key loadLevelScene looks up. For example,
					// "assets/assetbundlesgenerators/level1.bytes" becomes "level1.playscene".
					var realKey = allLevelNames[levelIndex].Replace("assets/assetbundlesgenerators/", string.Empty).Replace(".bytes", ".playscene");
					if (!loadCache.ContainsKey(realKey))
						loadCache.Add(realKey, sceneDataToCache);
					return;
				});
			}

			UnityMainThreadDispatcher.Instance().Enqueue(() =>
			{
				if (GameOptions.Self.debugLoadingThreads)
				{
					Debug.LogError(debugLog + Time.realtimeSinceStartup);
					SavingGui.Self.showErrorWindow(debugLog + Time.realtimeSinceStartup);
				}

				if (onFinish != null)
                {
					onFinish.Invoke();
					// Clearing the captured variable releases the delegate once it has run.
					onFinish = null;
				}
				return;
			});

		}));
		loadThread.Start();
	}

	/// <summary>
	/// On a cache miss, the source depends on three conditions. If loadLevelsFromAssetBundle is
	/// set, no LevelGeneratorBehaviour singleton exists and the file is not the test generator
	/// scene, the data comes from delayedScenesBundle, with .playscene swapped for .bytes in the
	/// lowercase key. Otherwise it is read from streaming assets through EvilFileSystem, using the
	/// original casing. Either result is then cached under the lowercase key.
	/// </summary>
	private void loadLevelScene(string filename, out SceneData sceneData)
    {
		var filenameAsKey = filename.ToLower();
		if (!loadCache.TryGetValue(filenameAsKey, out sceneData))
		{
			if (GameOptions.Self.loadLevelsFromAssetBundle && !LevelGeneratorBehaviour.singletonExits && filename != "Scenes/TestGenerator.scene")
			{
				var dataAsset = DaldaDexManager.Self.delayedScenesBundle.LoadAsset<TextAsset>(filenameAsKey.Replace(".playscene", ".bytes"));
				byte[] rawData = dataAsset.bytes;
				MemoryStream dataStream = new MemoryStream(rawData);
				sceneData = (SceneData)formatter.Deserialize(dataStream);
				dataStream.Close();
			}
			else
			{
				var fullFilePath = Application.streamingAssetsPath + "/" + filename;
				Stream fileptr = EvilFileSystem.Self.FileOpen(fullFilePath, FileMode.Open, FileAccess.Read, false);
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new VersionDeserializationBinder();
				sceneData = (SceneData)bf.Deserialize(fileptr);
				fileptr.Close();
			}
			loadCache.Add(filenameAsKey, sceneData);
		}
	}

	/// <summary>
	/// Builds a SceneData snapshot of all saved, top-level-registered objects and writes it under
	/// streaming assets, overwriting any existing file.
	/// </summary>
	public void Save(string filename, bool playmodeSave = false)
	{
		playmodeSaveProcess = playmodeSave;
		if (GameOptions.Self.debugSceneManager) Debug.Log("SCENEMANAGER -> save: " + filename);

		// The extension is replaced according to playmodeSave. For example, "Levels/a.txt" becomes
		// "Levels/a.scene", or "Levels/a.playscene" for a play-mode save.
		filename = Path.GetDirectoryName(filename) + "/" + Path.GetFileNameWithoutExtension(filename);
		if (!playmodeSave)
			filename += ".scene";
		else
			filename += ".playscene";

		// Camera placement is stored only while the editor GUI exists; otherwise the fields keep
		// what the last load or save left in sceneData.
		if (EditorGui.singletonExists)
		{
			sceneData.editorCameraPosition = new SerializableVector3();
			sceneData.editorCameraRotation = new SerializableVector3();
			sceneData.editorCameraPosition.Set(CameraManager.Self.getCamera("EditorCamera").position);
			sceneData.editorCameraRotation.Set(CameraManager.Self.getCamera("EditorCamera").rotation.eulerAngles);
		}
		List<GameObjectParentEditorSavedata> gameParentsList = new List<GameObjectParentEditorSavedata>();
		// Maps each saved object to its index within its own kind's array, so a unit and a prefab
		// can both have index 0. A single map serves both kinds because the keys are distinct
		// objects.
		Dictionary<System.Object, int> savedObjects = new Dictionary<System.Object, int>();
		int _i = 0;

		List<GameUnitEditorSavedata> guList = new List<GameUnitEditorSavedata>();
		foreach (GameUnit gu in gameUnits)  // save all game units except scene prefabs
		{
			// Objects under a ScenePrefab are skipped, as are those with save off. Skipped objects
			// take no index, so indexes stay dense.
			if (GetRootScenePrefab(gu.gameObject.transform) != null)
				continue;
			if (!gu.save)
				continue;
			savedObjects.Add(gu, _i);

			var gued = new GameUnitEditorSavedata(gu, false);
			guList.Add(gued);

			_i++;
		}
		sceneData.gameUnits = guList.ToArray();
		guList.Clear();

		_i = 0;
		List<GamePrefabEditorSavedata> gpList = new List<GamePrefabEditorSavedata>();
		foreach (GamePrefab gp in gamePrefabs)
		{
			if (GetRootScenePrefab(gp.transform) != null)
				continue;
			if (!gp.save)
				continue;
			savedObjects.Add(gp, _i);

			var gued = new GamePrefabEditorSavedata(gp);
			gpList.Add(gued);

			_i++;
		}
		sceneData.gamePrefabs = gpList.ToArray();
		gpList.Clear();


		// Writes one parent record per saved object that has an entry in gameObjectsParents. For
		// example, a unit at index 2 parented to the prefab at index 0 becomes objectI 2
		// (GameUnit) and parentI 0 (GamePrefab).
		foreach (var kvp in savedObjects)
		{
			// This is an exact-type test, so an instance of a subclass matches neither branch and
			// gets no parent record.
			if (kvp.Key.GetType() == typeof(GameUnit))
			{
				var gu = (GameUnit)kvp.Key;
				if (gameObjectsParents.ContainsKey(gu.connector))
				{
					var o = new GameObjectParentEditorSavedata();
					o.objectI = kvp.Value;
					o.objectType = SceneObjectType.GameUnit;
					var parent = gameObjectsParents[gu.connector];
					int parentI;
					switch (parent.parentType)
					{
						case SceneObjectType.GameUnit:
							o.parentType = SceneObjectType.GameUnit;
							// Inside the switch, continue moves to the next foreach item. A link
							// whose parent was not saved is therefore dropped, and the child loads
							// as top-level.
							if (!savedObjects.TryGetValue(parent.gameUnit, out parentI))
								continue;
							o.parentI = parentI;
							break;
						case SceneObjectType.GamePrefab:
							o.parentType = SceneObjectType.GamePrefab;
							if (!savedObjects.TryGetValue(parent.gamePrefab, out parentI))
								continue;
							o.parentI = parentI;
							break;
					}
					gameParentsList.Add(o);
				}
			}
			else if (kvp.Key.GetType() == typeof(GamePrefab))
			{
				var gp = (GamePrefab)kvp.Key;
				if (gameObjectsParents.ContainsKey(gp))
				{
					var o = new GameObjectParentEditorSavedata();
					o.objectI = kvp.Value;
					o.objectType = SceneObjectType.GamePrefab;
					var parent = gameObjectsParents[gp];
					int parentI;
					switch (parent.parentType)
					{
						case SceneObjectType.GameUnit:
							o.parentType = SceneObjectType.GameUnit;
							if (!savedObjects.TryGetValue(parent.gameUnit, out parentI))
								continue;
							o.parentI = parentI;
							break;
						case SceneObjectType.GamePrefab:
							o.parentType = SceneObjectType.GamePrefab;
							if (!savedObjects.TryGetValue(parent.gamePrefab, out parentI))
								continue;
							o.parentI = parentI;
							break;
					}
					gameParentsList.Add(o);
				}
			}
		}

		savedObjects.Clear();

		sceneData.gameObjectsParents = gameParentsList.ToArray();

		// FileMode.Create truncates an existing file.
		Stream fileptr = System.IO.File.Open(Application.streamingAssetsPath + "/" + filename, FileMode.Create);
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new VersionDeserializationBinder();
		Debug.Log("Writing Information");
		bf.Serialize(fileptr, sceneData);
		fileptr.Close();
		playmodeSaveProcess = false;
		if (GameOptions.Self.debugSceneManager) Debug.Log("SCENEMANAGER -> save (end)");
	}

	/// <summary>
	/// Synchronous version of _Load. It loads the linked Unity scene on any top-level load, not
	/// only in the editor. It does not wait on loading processes, and it passes null to
	/// onLoadComplete.
	/// </summary>
	private void _LoadInstant(string filename, GameObject parentObject, string prefix, OnLoadComplete onLoadComplete)
	{
		if (GameOptions.Self.debugSceneManager) Debug.Log("SCENEMANAGER -> _LoadInstant: " + filename);
		SceneData sceneData = null;

		if (EditorGui.singletonExists)
			loadCache.Clear();

		loadLevelScene(filename, out sceneData);

        // A null parentObject means a top-level load, which adopts the file's SceneData and
        // ambient light. Otherwise the contents are placed under parentObject and the current
        // sceneData is kept.
        bool isParentObjectNull = parentObject == null;
        if (isParentObjectNull)
        {
			this.sceneData = sceneData;

			if (sceneData.ambientLightColor != null)
				RenderSettings.ambientLight = sceneData.ambientLightColor.ToColor();
		}

		if (sceneData.scene != string.Empty && isParentObjectNull)
		{
			LoadUnityScene(sceneData.scene, "Scene", 0f, 0f, 0f);
		}

		List<SceneObject> loadedObjects = new List<SceneObject>();
		List<GameUnit> loadedGu = new List<GameUnit>();
		List<GamePrefab> loadedGp = new List<GamePrefab>();

		// loadedGu[i] must stay aligned with sceneData.gameUnits[i], because inventories and
		// parent records use those indexes. A unit that fails to instantiate is replaced by a
		// "NOT_FOUND" unit at the saved position to keep the count.
		foreach (GameUnitEditorSavedata savedata in sceneData.gameUnits)
		{
			GameUnit gu = savedata.instantiate(false, null, prefix);
			
			if (gu == null)
			{
				Debug.LogError("cant instantiatie GameUnit: " + savedata.id);
				gu = addGameUnit("NOT_FOUND", new Vector3(savedata.x, savedata.y, savedata.z), Quaternion.identity);
			}
			
			loadedObjects.Add(gu.connector);
			loadedGu.Add(gu);
		}

		if (sceneData.gameUnits.Length != loadedGu.Count)
		{
			Debug.LogError("Inconsistent GameUnits number");
		}

		// Inventories are filled only after every unit exists, using the same prefix.
		for (int i = 0; i < sceneData.gameUnits.Length; i++)
		{
			if (loadedGu[i] != null && sceneData.gameUnits[i].inventory != null)
			{
				sceneData.gameUnits[i].inventory.fill(loadedGu[i].rpgUnit.inventory, prefix, true);
			}
		}

		foreach (var savedata in sceneData.gamePrefabs)
		{
			GamePrefab gp = savedata.instantiate(false, prefix);
			loadedObjects.Add(gp);
			loadedGp.Add(gp);
		}

		// Parent records are resolved after all objects exist, since an index can point to an
		// object later in the file.
		if (sceneData.gameObjectsParents != null)
		{
			foreach (var sd in sceneData.gameObjectsParents)
			{
				SceneObject source = null;
				switch (sd.objectType)
				{
					case SceneObjectType.GameUnit:
						if (loadedGu[sd.objectI] != null)
							source = loadedGu[sd.objectI].connector;
						break;
					case SceneObjectType.GamePrefab:
						if (loadedGp[sd.objectI] != null)
							source = loadedGp[sd.objectI];
						break;
				}

				if (source == null)
					continue;

				switch (sd.parentType)
				{
					case SceneObjectType.GameUnit:
						ParentToGameUnit(source, loadedGu[sd.parentI]);
						break;
					case SceneObjectType.GamePrefab:
						ParentToGamePrefab(source, loadedGp[sd.parentI]);
						break;
				}
			}
		}

		// For a load under a parent, each object that has no parent transform is rotated about the
		// world origin by the parent's rotation, moved by the parent's position and then
		// registered as its child. For example, with a parent at (10,0,0) and no rotation, an
		// object saved at (1,0,0) ends up at (11,0,0).
		foreach (var item in loadedObjects)
		{
			if (!isParentObjectNull && item.transform.parent == null)
			{
				item.transform.SetPositionAndRotation(
					parentObject.transform.rotation * item.transform.position,
					parentObject.transform.rotation * item.transform.rotation);
				item.transform.Translate(parentObject.transform.position, Space.World);
				ParentTo(item, parentObject);
			}

			item.SendMessage("OnSceneLoaded", SendMessageOptions.DontRequireReceiver);
		}

		Resources.UnloadUnusedAssets();		// clear unused assets, empty subscenes

		if (onLoadComplete != null)
			onLoadComplete(null);
		if (GameOptions.Self.debugSceneManager) Debug.Log("SCENEMANAGER -> _LoadInstant (end)");
	}

	/// <summary>
	/// Coroutine that loads in stages, yielding to the end of the frame between them. It reports
	/// fixed progress values 0.2, 0.4, 0.6, 0.8, 0.9 and 0.95, then the loading-process average,
	/// and finally 1. Unlike _LoadInstant, it loads the linked Unity scene only when the editor GUI
	/// exists.
	/// </summary>
	private IEnumerator _Load(string filename, GameObject parentObject, string prefix, OnLoadProgress onLoadProgress, OnLoadComplete onLoadComplete)
	{
        if (GameOptions.Self.debugLoadLevel)
        {
			DebugTimers.StartTimer("Level Loading Times");
		}

		if (GameOptions.Self.debugSceneManager) Debug.Log("SCENEMANAGER -> _Load: " + filename);

		bool hasLoadProgressDelegate = false;
		if (onLoadProgress != null)
        {
			hasLoadProgressDelegate = true;
		}

		SceneData sceneData = null;
		if (EditorGui.singletonExists)
			loadCache.Clear();

		loadLevelScene(filename, out sceneData);

		bool isParentObjectNull = parentObject == null;
		if (isParentObjectNull)
        {
            this.sceneData = sceneData;

			if (sceneData.ambientLightColor != null)
				RenderSettings.ambientLight = sceneData.ambientLightColor.ToColor();
		}

		if (hasLoadProgressDelegate)
        {
			onLoadProgress(0.2f);
		}
		
		yield return Yielders.EndOfFrame;

		if (sceneData.scene != string.Empty && isParentObjectNull && EditorGui.singletonExists)
		{
			LoadUnityScene(sceneData.scene, "Scene", 0f, 0f, 0f);
		}

		List<SceneObject> loadedObjects = new List<SceneObject>();
		List<GameUnit> loadedGu = new List<GameUnit>();
		List<GamePrefab> loadedGp = new List<GamePrefab>();

		if (hasLoadProgressDelegate)
		{
			onLoadProgress(0.4f);
		}
		yield return Yielders.EndOfFrame;


		float readFromGameUnitsTime = Time.realtimeSinceStartup;
		int loadI = 0;
        float gameUnitDebug;
		foreach (GameUnitEditorSavedata savedata in sceneData.gameUnits)
		{
            gameUnitDebug = Time.realtimeSinceStartup;
			GameUnit gu = savedata.instantiate(false, null, prefix);
			
			if (gu == null)
			{
				Debug.LogError("cant instantiatie GameUnit: " + savedata.id);
				gu = addGameUnit("NOT_FOUND", new Vector3(savedata.x, savedata.y, savedata.z), Quaternion.identity);
			}
			
			loadedObjects.Add(gu.connector);
			loadedGu.Add(gu);
			loadI++;
			// A per-object time is logged only when one instantiate takes longer than a second.
			if(GameOptions.Self.debugLoadLevel && Time.realtimeSinceStartup - gameUnitDebug > 1f)
            {
				Debug.Log("[LOAD LEVEL] " + savedata.id + " time: " + (Time.realtimeSinceStartup - gameUnitDebug));
			}
		}
		if (GameOptions.Self.debugLoadLevel)
		{
			Debug.Log("[LOAD LEVEL] TOTAL GAME UNITS time: " + (Time.realtimeSinceStartup - readFromGameUnitsTime));
		}

		if (sceneData.gameUnits.Length != loadedGu.Count)
		{
			Debug.LogError("Inconsistent GameUnits number");
		}

		if (hasLoadProgressDelegate)
		{
			onLoadProgress(0.6f);
		}
		yield return Yielders.EndOfFrame;


		// Same index alignment as in _LoadInstant: inventories are filled once all units exist.
		for (int i = 0; i < sceneData.gameUnits.Length; i++)
		{
			if (loadedGu[i] != null && sceneData.gameUnits[i].inventory != null)
			{
				sceneData.gameUnits[i].inventory.fill(loadedGu[i].rpgUnit.inventory, prefix, true);
			}
		}
		if (hasLoadProgressDelegate)
		{
			onLoadProgress(0.8f);
		}
		yield return Yielders.EndOfFrame;

		float readFromGameObjectsTime = Time.realtimeSinceStartup;
		float resourceSpawnDebug;
		foreach (var savedata in sceneData.gamePrefabs)
		{
            resourceSpawnDebug = Time.realtimeSinceStartup;
			GamePrefab gp = savedata.instantiate(false, prefix);
			loadedObjects.Add(gp);
			loadedGp.Add(gp);
			loadI++;
			if (GameOptions.Self.debugLoadLevel && Time.realtimeSinceStartup - resourceSpawnDebug > 1f)
			{
				Debug.Log("[LOAD LEVEL] " + savedata.id + " time: " + (Time.realtimeSinceStartup - resourceSpawnDebug));
			}
		}
		if (GameOptions.Self.debugLoadLevel)
		{
			Debug.Log("[LOAD LEVEL] TOTAL GAME PREFABS time: " + (Time.realtimeSinceStartup - readFromGameObjectsTime));
		}


		if (hasLoadProgressDelegate)
		{
			onLoadProgress(0.9f);
		}
		yield return Yielders.EndOfFrame;

		// Parenting waits until both lists are complete, because parent indexes may refer to
		// either kind.
		if (sceneData.gameObjectsParents != null)
		{
			foreach (var sd in sceneData.gameObjectsParents)
			{
				SceneObject source = null;
				switch (sd.objectType)
				{
					case SceneObjectType.GameUnit:
						if (loadedGu[sd.objectI] != null)
							source = loadedGu[sd.objectI].connector;
						break;
					case SceneObjectType.GamePrefab:
						if (loadedGp[sd.objectI] != null)
							source = loadedGp[sd.objectI];
						break;
				}

				if (source == null)
					continue;

				switch (sd.parentType)
				{
					case SceneObjectType.GameUnit:
						ParentToGameUnit(source, loadedGu[sd.parentI]);
						break;
					case SceneObjectType.GamePrefab:
						ParentToGamePrefab(source, loadedGp[sd.parentI]);
						break;
				}
			}
		}

		float startMessageTime = Time.realtimeSinceStartup;
		loadI = 0;
		float entityMessageTime;
		// Same placement under parentObject as in _LoadInstant, with optional timing of each
		// OnSceneLoaded receiver.
		foreach (var item in loadedObjects)
		{
			entityMessageTime = Time.realtimeSinceStartup;
			string itemName = item.name;
			if (parentObject != null)
			{
				if (item.transform.parent == null)
				{
					item.transform.SetPositionAndRotation(
						parentObject.transform.rotation * item.transform.position,
						parentObject.transform.rotation * item.transform.rotation);
					item.transform.Translate(parentObject.transform.position, Space.World);
					ParentTo(item, parentObject);
				}
			}

			item.SendMessage("OnSceneLoaded", SendMessageOptions.DontRequireReceiver);
			loadI++;
			if (GameOptions.Self.debugLoadLevel && Time.realtimeSinceStartup - entityMessageTime > 1f)
			{
				Debug.Log("[LOAD LEVEL] " + itemName + " time: " + (Time.realtimeSinceStartup - entityMessageTime));
			}
		}
		if (GameOptions.Self.debugLoadLevel)
		{
			Debug.Log("[LOAD LEVEL] TOTAL END MESSAGE time: " + (Time.realtimeSinceStartup - startMessageTime));
		}


		if (hasLoadProgressDelegate)
		{
			onLoadProgress(0.95f);
		}
		yield return Yielders.EndOfFrame;


		// Only a top-level load waits. Each frame the statuses are averaged and reported as
		// progress; for example, 1.0 and 0.5 give 0.75, so reported progress can fall below 0.95.
		// The loop ends when the list is empty or the average reaches 1. Processes registered
		// during the wait are included from the next frame.
		if (parentObject == null)
		{
			// wait for al loging process to stop
			float overallProcessStatus = 0f;
			while (loadingProcesses.Count > 0 && overallProcessStatus < 1f)
			{
				overallProcessStatus = 0f;
				for (int i = 0; i < loadingProcesses.Count; i++)
				{
					overallProcessStatus += loadingProcesses[i].status;
				}
				overallProcessStatus /= loadingProcesses.Count;

				if (hasLoadProgressDelegate)
				{
					onLoadProgress(overallProcessStatus);
				}
				yield return Yielders.EndOfFrame;
			}
			loadingProcesses.Clear();
		}

        Debug.Log("_LOAD UnloadUnusedAssets");
		Resources.UnloadUnusedAssets();     // clear unused assets, empty subscenes

        if (hasLoadProgressDelegate)
        {
            onLoadProgress(1f);
        }

        // The callback receives the progress delegate, which may be null.
        if (onLoadComplete != null)
			onLoadComplete(onLoadProgress);
		if (GameOptions.Self.debugSceneManager) Debug.Log("SCENEMANAGER -> _Load (end)");
	}


	/// <summary>
	/// Removes only top-level units and prefabs directly. removeGameUnit takes the children
	/// parented to each unit with it. Afterwards it destroys the "Scene" object from
	/// LoadUnityScene, empties every registry, resets both id counters and clears camera and pooled
	/// state. It collects garbage twice, with pending finalizers run in between, so objects
	/// released by finalizers are freed as well.
	/// </summary>
	public void freeScene()
	{
		List<GameUnit> guToDelete = new List<GameUnit>();
		foreach (var gu in gameUnits)
		{
			if (!gameObjectsParents.ContainsKey(gu.connector))
				guToDelete.Add(gu);
		}

		foreach (var gu in guToDelete)
		{
			removeGameUnit(gu, true);
		}

		List<GamePrefab> toDelete = new List<GamePrefab>();
		foreach (var gp in gamePrefabs)
		{
			if (gp == null)
				continue;
			if (!gameObjectsParents.ContainsKey(gp))
				toDelete.Add(gp);
		}

		foreach (var gp in toDelete)
		{
			if (gp == null)
				continue;
			removeGamePrefab(gp, true);
		}

		GameObject scene = GameObject.Find("Scene");
		if (scene != null)
		{
			DestroyImmediate(scene);
		}

		gameUnits.Clear();
		gamePrefabs.Clear();
		objectGroups.Clear();

		sceneIdObjects.Clear();
		nextSceneId = 0;

		incrementalId = 0;

		CameraManager.Self.reset();

		ResourceManager.destroyAllPooledObjects();

		Resources.UnloadUnusedAssets();

		if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("void").isLoaded)
        {
			UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("void");
		}

		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
	}

	/// <summary>
	/// The handler removes itself on its first call, so it runs once, on the next sceneLoaded
	/// event. It finds masterObject by name, tags it and all its descendants with the scene name
	/// and moves it to pos.
	/// </summary>
	public void _loadSceneSync(string name, string masterObject, Vector3 pos)
	{
		UnityAction<Scene, LoadSceneMode> onLoaded = null;
		onLoaded = (loadedScene, loadMode) =>
		{
			UnityEngine.SceneManagement.SceneManager.sceneLoaded -= onLoaded;
			GameObject myObj = GameObject.Find(masterObject);
			if (myObj != null)
			{
				addUnityEditorcomponent(myObj, name);
				myObj.transform.position = pos;
			}
		};
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += onLoaded;
		UnityEngine.SceneManagement.SceneManager.LoadScene(name, LoadSceneMode.Additive);
	}

	/// <summary>
	/// Holds the operation from the latest _loadSceneAsync call.
	/// </summary>
	private AsyncOperation async;
	/// <summary>
	/// Same steps as _loadSceneSync, done after the AsyncOperation completes.
	/// </summary>
	public IEnumerator _loadSceneAsync(string name, string masterObject, Vector3 pos)
	{
		 async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
		yield return async;
		GameObject myObj = GameObject.Find(masterObject);
		if (myObj != null)
		{
			addUnityEditorcomponent(myObj, name);
			myObj.transform.position = pos;
		}
	}

	/// <summary>
	/// Records the name in sceneData.scene, so the next Save writes it and loads bring the Unity
	/// scene back.
	/// </summary>
	public void LoadUnityScene(string name, string masterObject, float x, float y, float z)
	{
		sceneData.scene = name;
		_loadSceneSync(name, masterObject, new Vector3(x, y, z));
	}


	/// <summary>
	/// A top-level load first frees the current scene. LoadAdditiveViaCoroutine skips that step
	/// even when parentObject is null, in which case _Load adopts the new SceneData while keeping
	/// the existing objects.
	/// </summary>
	public void LoadViaCoroutine(string filename, GameObject parentObject=null, string prefix = null, OnLoadProgress onLoadProgress = null, OnLoadComplete onLoadComplete = null)
	{
        if (parentObject == null)
        {
			freeScene();
        }
		currentLoadingCoroutine = StartCoroutine(_Load(filename, parentObject, prefix, onLoadProgress, onLoadComplete));
	}

	public void LoadAdditiveViaCoroutine(string filename, GameObject parentObject = null, string prefix = null, OnLoadProgress onLoadProgress = null, OnLoadComplete onLoadComplete = null)
	{
		currentLoadingCoroutine = StartCoroutine(_Load(filename, parentObject, prefix, onLoadProgress, onLoadComplete));
	}

	/// <summary>
	/// Synchronous counterpart of LoadViaCoroutine; the matching additive form is
	/// LoadAdditiveImmediate.
	/// </summary>
	public void LoadImmediate(string filename, GameObject parentObject=null, string prefix = null, OnLoadComplete onLoadComplete = null)
	{
		if (parentObject == null)
		{
			freeScene();
		}
		_LoadInstant(filename, parentObject, prefix, onLoadComplete);
	}

	public delegate void OnLoadComplete(OnLoadProgress onLoadProgress);

	public delegate void OnLoadProgress(float progress);
	public delegate void PostSpawnGameUnitSetup(GameUnit spawnedGu);

	public delegate void PostSpawnGameObjectSetup(GameObject spawnedGO);

    public void LoadAdditiveImmediate(string filename, GameObject parentObject = null, string prefix = null, OnLoadComplete onLoadComplete = null)
    {
		_LoadInstant(filename, parentObject, prefix, onLoadComplete);
	}


    /// <summary>
    /// Without a LevelGeneratorBehaviour singleton, returns the hierarchy root. With one, returns
    /// the nearest SceneObject on obj or its ancestors, or null if there is none.
    /// </summary>
    public static Transform GetRootGameObject(Transform obj)
    {
		if (!LevelGeneratorBehaviour.singletonExits)
			return obj.root;

		var rpgUnit = obj.GetComponentInParent<SceneObject>();
		if (rpgUnit == null)
			return null;
        return rpgUnit.transform;
	}

	/// <summary>
	/// Walks up from obj itself, so IsParent(x, x) is true.
	/// </summary>
	public bool IsParent(Transform obj, Transform parent)
	{
		for (Transform p = obj; p != null; p = p.parent)
		{
			if (p == parent)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Starts at obj.parent, so a ScenePrefab on obj itself is ignored. Returns the nearest one
	/// above it, or null.
	/// </summary>
	public ScenePrefab GetRootScenePrefab(Transform obj)
	{
		for (Transform p = obj.parent; p != null; p = p.parent)
		{
			ScenePrefab scenePrefab = p.GetComponent<ScenePrefab>();
			if (scenePrefab != null)
			{
				return scenePrefab;
			}
		}

		return null;
	}


	/// <summary>
	/// With incrementalId at 4, the id "Door" returns "Door5".
	/// </summary>
	public string getFreeRpgunitId(string id)
	{
		incrementalId++;
		return id + incrementalId.ToString();    // unique id
	}

    /// <summary>
    /// Throws KeyNotFoundException when the id was never assigned or has been cleared by freeScene.
    /// </summary>
    public SceneObject getObjectFromSceneId(uint id)
    {
		return sceneIdObjects[id];
    }

	/// <summary>
	/// Returns null without registering anything when the id is empty or the factory returns null.
	/// The object name is set to id, and the logic id is made unique unless told otherwise.
	/// postSpawnSetup runs before listeners, so they see the configured unit.
	/// </summary>
	public GameUnit addGameUnit(string id, Vector3 pos, Quaternion rotation, PostSpawnGameUnitSetup postSpawnSetup = null, bool enforceUniqueId = true)
	{
		if (string.IsNullOrEmpty(id))
		{
			Debug.LogError("Cant instantiate NULL game unit");
			return null;
		}
		GameUnit result = GameUnitFactory.instantiateGameUnit(id, pos, rotation);
		if (result == null)
		{
			return result;
		}
		gameUnits.Add(result);
		result.gameObject.name = id;

		if (enforceUniqueId)
		{
			result.gameUnitLogicID = getFreeRpgunitId(id);
		}

		if (postSpawnSetup != null)
		{
			postSpawnSetup(result);
		}

		foreach (var listener in listeners)
		{
			listener.addGameUnit(result);
		}

		return result;
	}

	/// <summary>
	/// Reuses a GamePrefab component already on the instance or adds one. The set check keeps
	/// registration single. dontSave turns save off, and listeners hear only about prefabs that are
	/// saved.
	/// </summary>
	public GamePrefab addGamePrefabViaResourceManager(string prefab, Vector3 pos, Quaternion rotation, bool dontSave = false)
	{
		GameObject res = ResourceManager.loadAndInstantiateGameObject(prefab, pos, rotation, true);

		res.name = prefab;

		GamePrefab gp = res.GetComponent<GamePrefab>();
		if (gp == null)
			gp = res.AddComponent<GamePrefab>();

		if (!gamePrefabs.Contains(gp))
			gamePrefabs.Add(gp);

		if (dontSave)
			gp.save = false;

		if (gp.save)
        {
			foreach (var listener in listeners)
			{
				listener.addGamePrefab(gp);
			}
		}

		return gp;

	}

	/// <summary>
	/// The name is copied from the prefab, replacing the "(Clone)" suffix Unity gives instances.
	/// </summary>
	public GamePrefab addGamePrefab(UnityEngine.Object prefab, Vector3 pos, Quaternion rotation, bool dontSave = false)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, pos, rotation);

		go.name = prefab.name;

		GamePrefab gp = go.GetComponent<GamePrefab>();
		if (gp == null)
			gp = go.AddComponent<GamePrefab>();

		if (!gamePrefabs.Contains(gp))
			gamePrefabs.Add(gp);

		if (dontSave)
			gp.save = false;

		if (gp.save)
		{
			foreach (var listener in listeners)
			{
				listener.addGamePrefab(gp);
			}
		}

		return gp;
	}

	/// <summary>
	/// Returns the GameObject of the prefab created by the string overload of addGamePrefab.
	/// </summary>
	public GameObject NewAddGamePrefab(string prefab, Vector3 pos, Quaternion rotation, PostSpawnGameObjectSetup postSpawnSetup = null)
	{
		return addGamePrefab(prefab, pos, rotation, postSpawnSetup).gameObject;
	}

	public void NewRemoveGamePrefab(GameObject go, bool immediate = false)
	{
		removeGamePrefab(go.GetComponent<GamePrefab>(), immediate);
	}

	/// <summary>
	/// Returns null when ResourceManager gives nothing. Unlike addGameUnit, postSpawnSetup runs
	/// after listeners have been told.
	/// </summary>
	public GamePrefab addGamePrefab(string prefab, Vector3 pos, Quaternion rotation, PostSpawnGameObjectSetup postSpawnSetup = null)
	{
		GameObject res = ResourceManager.loadAndInstantiateGameObject(prefab, pos, rotation, true);
		if (!res)
		{
			Debug.LogWarning("Unable to find resource named " + prefab);
			return null;
		}
		GamePrefab gp = res.GetComponent<GamePrefab>();
		if (gp == null)
			gp = res.AddComponent<GamePrefab>();

		if (!gamePrefabs.Contains(gp))
			gamePrefabs.Add(gp);

		if (gp.save)
		{
			foreach (var listener in listeners)
			{
				listener.addGamePrefab(gp);
			}
		}

		if (postSpawnSetup != null)
			postSpawnSetup(res);

		return gp;
	}

	/// <summary>
	/// Registers an existing object without notifying listeners and without touching its save flag.
	/// </summary>
	public GamePrefab registerAsGamePrefab(GameObject obj)
	{
		GamePrefab gp = obj.GetComponent<GamePrefab>();
		if (gp == null)
			gp = obj.AddComponent<GamePrefab>();
		
		if (!gamePrefabs.Contains(gp))
			gamePrefabs.Add(gp);

		return gp;
	}

	/// <summary>
	/// Creates a "ScenePrefab" unit and replaces its logic id with the file's base name plus the
	/// shared counter, so "Levels/house.scene" can become "house7". The filename is set before
	/// OnSceneLoaded so receivers can read it.
	/// </summary>
	public GameUnit AddScenePrefab(string filename, Vector3 pos, Quaternion rot)
	{
		if (GameOptions.Self.debugSceneManager) Debug.Log("SCENEMANAGER -> AddScenePrefab: " + filename);
		GameUnit gu = addGameUnit("ScenePrefab", pos, rot);
		if (gu == null)
			return null;
		gu.gameUnitLogicID = getFreeRpgunitId(Path.GetFileNameWithoutExtension(filename));
		gu.connector.GetComponent<ScenePrefab>().filename = filename;
		gu.gameObject.SendMessage("OnSceneLoaded", SendMessageOptions.DontRequireReceiver);
		if (GameOptions.Self.debugSceneManager) Debug.Log("SCENEMANAGER -> AddScenePrefab (end)");
		return gu;
	}

	/// <summary>
	/// Collects this unit's children first, since gameObjectsParents cannot change while it is
	/// being enumerated. It then drops the unit's own link and removes each child recursively,
	/// prefabs through removeGamePrefab. Finally it tells listeners, unregisters the unit, detaches
	/// its transform from any parent and hands it to GameUnitFactory.
	/// </summary>
	public void removeGameUnit(GameUnit gu, bool immediate = false)
	{
        if (gu == null)
        {
			return;
        }

        if (gu.gameObject == null)
        {
			return;
        }

        List<SceneObject> c = new List<SceneObject>();
		foreach (var item in Self.gameObjectsParents.Keys)
		{
			if (item == null)
				continue;
			var p = Self.gameObjectsParents[item];
			if (p.parentType == SceneObjectType.GameUnit && p.gameUnit == gu)
            {
                if (item != null)
                {
					c.Add(item);
				}
			}
		}

		gameObjectsParents.Remove(gu.connector);

		foreach (var item in c)
        {
			if (item is GamePrefab)
            {
				removeGamePrefab((GamePrefab)item, immediate);
            }
			else
            {
				removeGameUnit(((GameUnitConnector)item).gameUnit, immediate);
			}
		}

		foreach (var listener in listeners)
		{
			listener.removeGameUnit(gu);
		}

		gameUnits.Remove(gu);

		gu.gameObject.transform.parent = null; 
		GameUnitFactory.freeGameUnit(gu, false, true);

		if (immediate)
			GameObject.DestroyImmediate(gu.gameObject);
	}

	/// <summary>
	/// Removes only this prefab's own parent link; objects parented to it keep their entries. An
	/// attached game unit is released through GameUnitFactory. The object is then destroyed at once
	/// or handed back to ResourceManager.
	/// </summary>
	public void removeGamePrefab(GamePrefab gp, bool immediate = false)
	{
		if (gp == null)
			return;

		gameObjectsParents.Remove(gp);

		var listoner_ = listeners.GetEnumerator();
		while (listoner_.MoveNext())
		{
			listoner_.Current.removeGamePrefab(gp);
		}

		gamePrefabs.Remove(gp);

		GameUnit gu = gp.gameUnit;
		if (gu != null)
			GameUnitFactory.freeGameUnit(gu, true, false);

		if (immediate)
			GameObject.DestroyImmediate(gp.gameObject);
		else
			ResourceManager.freeGameObject(gp.gameObject, true, true);
	}


	/// <summary>
	/// Clones through a savedata round trip, so the copy is a fresh registered instance with no
	/// parent link. The GamePrefab test comes first, so an object carrying both components is
	/// cloned as a prefab.
	/// </summary>
	public GameObject cloneObject(GameObject obj, bool enforceUniqueId = true)
	{
		GamePrefab gameObjectConn = obj.GetComponent<GamePrefab>();
		if (gameObjectConn != null)
		{
			var gued = new GamePrefabEditorSavedata(gameObjectConn);
			return gued.instantiate(enforceUniqueId, null).gameObject;
		}

		GameUnitConnector gameUnitConn = obj.GetComponent<GameUnitConnector>();
		if (gameUnitConn != null)
		{
			var gued = new GameUnitEditorSavedata(gameUnitConn.gameUnit, false);
			return gued.instantiate(enforceUniqueId, null, null).gameObject;
		}

		Debug.LogError("Incompatible object");
		return null;
	}

	/// <summary>
	/// A GamePrefab on parent takes precedence over a GameUnitConnector.
	/// </summary>
	public void ParentTo(SceneObject obj, GameObject parent)
	{
		var gp = parent.GetComponent<GamePrefab>();
		if (gp == null)
		{
			GameUnitConnector gu = parent.GetComponent<GameUnitConnector>();
			if (gu == null)
			{
				Debug.LogError("ParentTo: GameUnitConnector is null");
				return;
			}
			ParentToGameUnit(obj, gu.gameUnit);
		}
		else
		{
			ParentToGamePrefab(obj, gp);
		}
	}

	/// <summary>
	/// Does nothing when parent is obj or lies below obj, which prevents cycles. Otherwise it
	/// replaces or adds the entry, reparents the transform and then notifies listeners.
	/// </summary>
	public void ParentToGameUnit(SceneObject obj, GameUnit parent)
	{
		// don't parent to an object that is already a child of obj
		if (IsParent(parent.gameObject.transform, obj.transform))
		    return;

		ParentDescriptor parentDescriptor = new ParentDescriptor();

		if (gameObjectsParents.ContainsKey(obj))
		{
			parentDescriptor.parentType = SceneObjectType.GameUnit;
			parentDescriptor.gameUnit = parent;
			gameObjectsParents[obj] = parentDescriptor;
		}
		else
		{
			parentDescriptor.parentType = SceneObjectType.GameUnit;
			parentDescriptor.gameUnit = parent;
			gameObjectsParents.Add(obj, parentDescriptor);
		}
		obj.transform.parent = parent.gameObject.transform;

		foreach (var listener in listeners)
		{
			listener.parentTo(obj, parent);
		}
	}

	/// <summary>
	/// Same steps as ParentToGameUnit, recording a prefab parent instead.
	/// </summary>
	public void ParentToGamePrefab(SceneObject obj, GamePrefab parent)
	{
		// don't parent to an object that is already a child of obj
		if (IsParent(parent.gameObject.transform, obj.transform))
			return;

		ParentDescriptor parentDescriptor = new ParentDescriptor();

		if (gameObjectsParents.ContainsKey(obj))
		{
			parentDescriptor.parentType = SceneObjectType.GamePrefab;
			parentDescriptor.gamePrefab = parent;
			gameObjectsParents[obj] = parentDescriptor;
		}
		else
		{
			parentDescriptor.parentType = SceneObjectType.GamePrefab;
			parentDescriptor.gamePrefab = parent;
			gameObjectsParents.Add(obj, parentDescriptor);
		}
		obj.transform.parent = parent.transform;

		foreach (var listener in listeners)
		{
			listener.parentTo(obj, parent);
		}
	}


	/// <summary>
	/// Removing a missing key is a no-op, but listeners are still told.
	/// </summary>
	public void unparentObject(SceneObject obj)
	{
		gameObjectsParents.Remove(obj);
		obj.transform.parent = null;

		foreach (var listener in listeners)
		{
			listener.unparent(obj);
		}
	}

	/// <summary>
	/// Recurses through every descendant. AddComponent adds another GameObjectSceneConnector even
	/// if one is already present.
	/// </summary>
	void addUnityEditorcomponent(GameObject obj, string scene)
	{
		GameObjectSceneConnector comp = obj.AddComponent<GameObjectSceneConnector>();
		comp.scene = scene;
		foreach (Transform child in obj.transform)
		{
			addUnityEditorcomponent(child.gameObject, scene);
		}
	}

	/// <summary>
	/// Replays the current state to the new listener in a fixed order: saved prefabs, units with a
	/// connector, every parent link and finally sceneComplete.
	/// </summary>
	public void addSceneListener(ISceneManagerListener listener)
	{
		if (GameOptions.Self.debugSceneManager) Debug.Log("SCENEMANAGER -> addSceneListener");
		listeners.Add(listener);

		// we notify already loaded game units to this listener.
		foreach (var item in gamePrefabs)
		{
			if (item != null && item.save)
				listener.addGamePrefab(item);

		}
		foreach (var item in gameUnits)
		{
			if (item.connector != null)
				listener.addGameUnit(item);
		}
		foreach (var item in gameObjectsParents.Keys)
		{
			var parentDesc = gameObjectsParents[item];
			switch (parentDesc.parentType)
			{
				case SceneObjectType.GamePrefab:
					listener.parentTo(item, parentDesc.gamePrefab);
					break;
				case SceneObjectType.GameUnit:
					listener.parentTo(item, parentDesc.gameUnit);
					break;
			}
		}

		listener.sceneComplete();
	}

	public void removeSceneListener(ISceneManagerListener listener)
	{
		listeners.Remove(listener);
	}

	#region game objects groups

	/// <summary>
	/// Creates the group's list on first use. Null objects and repeats within a group are ignored.
	/// </summary>
	public void registerGameUnit(GameUnitConnector obj, string group)
	{
		if (obj == null)
			return;

		if (!objectGroups.ContainsKey(group))
			objectGroups.Add(group, new List<GameUnitConnector>());

		if (!objectGroups[group].Contains(obj))
			objectGroups[group].Add(obj);
	}

	public void deregisterGameUnit(GameUnitConnector obj, string group)
	{
		if (objectGroups.ContainsKey(group))
			objectGroups[group].Remove(obj);
	}

	/// <summary>
	/// Exact match on gameUnitLogicID; the first match in registration order wins.
	/// </summary>
	public GameUnitConnector getRegisteredGameUnit(string name, string group)
	{
		if (objectGroups.ContainsKey(group))
		{
			foreach (var item in objectGroups[group])
				if (item.gameUnit.gameUnitLogicID == name)
					return item;
		}
		return null;
	}

	/// <summary>
	/// Substring match, so "Guard" finds "Guard12". The first match in registration order wins.
	/// </summary>
	public GameUnitConnector getLooselyRegisteredGameUnit(string name, string group)
	{
		if (objectGroups.ContainsKey(group))
		{
			foreach (var item in objectGroups[group])
				if (item.gameUnit.gameUnitLogicID.Contains(name))
					return item;
		}
		return null;
	}

	public GameUnitConnector[] getRegisteredGameunitsArray(string group)
	{
		if (!objectGroups.ContainsKey(group))
			return null;
		return objectGroups[group].ToArray();
	}

	/// <summary>
	/// Returns the live list, so a caller's changes alter the registry, unlike
	/// getRegisteredGameunitsArray.
	/// </summary>
	public List<GameUnitConnector> getRegisteredGameunits(string group)
	{
		if (!objectGroups.ContainsKey(group))
			return null;
		return objectGroups[group];
	}

	public string[] getRegisteredGameunitsId(string group)
	{
		if (!objectGroups.ContainsKey(group))
			return null;
		List<string> result = new List<string>();
		foreach (var item in objectGroups[group])
			result.Add(item.gameUnit.gameUnitLogicID);
		return result.ToArray();
	}

	#endregion

	#region entities

	/// <summary>
	/// Unit ids come first, then the ids of game units attached to prefabs.
	/// </summary>
	public string[] getRpgUnitsId()
	{
		List<string> result = new List<string>();
		foreach (GameUnit gu in gameUnits)
		{
			result.Add(gu.gameUnitLogicID);
		}
		foreach (GamePrefab gp in gamePrefabs)
		{
			if (gp.gameUnit != null)
			{
				result.Add(gp.gameUnit.gameUnitLogicID);
			}
		}
		return result.ToArray();
	}

	public GameUnitConnector[] getRpgUnits()
	{
		List<GameUnitConnector> result = new List<GameUnitConnector>();
		foreach (var gu in gameUnits)
		{
			result.Add(gu.connector);
		}
		foreach (var gp in gamePrefabs)
		{
			if (gp.gameUnit != null)
			{
				result.Add(gp.gameUnit.connector);
			}
		}

		return result.ToArray();
	}

	/// <summary>
	/// Searches registered units first, then units attached to prefabs, and returns the first one
	/// whose id matches.
	/// </summary>
	public GameUnit getRpgUnit(string id)
	{
		if (id == string.Empty)
		{
			return null;
		}
		foreach (var gu in gameUnits)
		{
			if (gu.gameUnitLogicID == id)
			{
				return gu;
			}
		}
		foreach (var gp in gamePrefabs)
		{
			if (gp.gameUnit != null && gp.gameUnit.gameUnitLogicID == id)
			{
				return gp.gameUnit;
			}
		}
		return null;
	}

	#endregion

	#region messages

	/// <summary>
	/// An inactive obj is switched on for the broadcast and off again afterwards. Inactive children
	/// keep their own state.
	/// </summary>
	public void broadcastMessage(GameObject obj, string message, SavedataProperties prop)
	{
		if (!obj.activeSelf)
		{
			obj.SetActive(true);
			_broadcast(obj, obj, message, prop);
			obj.SetActive(false);
		}
		else
		{
			_broadcast(obj, obj, message, prop);
		}
	}

	/// <summary>
	/// Sends to obj and then recurses into its children, stopping at any object whose root per
	/// GetRootGameObject is not parent. With a level generator present, this stops the broadcast at
	/// nested SceneObjects. Without one, the root is the hierarchy root, so nothing is sent unless
	/// parent is that root.
	/// </summary>
	private void _broadcast(GameObject parent, GameObject obj, string message, SavedataProperties prop)
	{
		if (GetRootGameObject(obj.transform) != parent.transform)
			return;

		obj.SendMessage(message, prop, SendMessageOptions.DontRequireReceiver);

		foreach (Transform child in obj.transform)
		{
			_broadcast(parent, child.gameObject, message, prop);
		}
	}

	#endregion

	#region graph execution

	/// <summary>
	/// Resumes the AI of registered units and of units attached to prefabs, skipping missing
	/// connectors.
	/// </summary>
	public void resumeLogic()
	{
		foreach (var item in gameUnits)
		{
			if (item.connector != null)
				item.connector.resumeAi();
		}

		foreach (var item in gamePrefabs)
		{
			if (item.gameUnit == null)
				continue;
			GameUnitConnector gc = item.gameUnit.connector;
			if (gc != null)
				gc.resumeAi();
		}
	}

	/// <summary>
	/// Pauses the logic graphs of the same units that resumeLogic covers, skipping those without a
	/// graph.
	/// </summary>
	public void pauseLogic()
	{
		foreach (var item in gameUnits)
		{
			if (item.connector.logicGraph != null)
				item.connector.logicGraph.pause();
		}

		foreach (var item in gamePrefabs)
		{
			if (item.gameUnit == null)
				continue;
			GameUnitConnector gc = item.gameUnit.connector;
			if (gc.logicGraph != null)
				gc.logicGraph.pause();
		}
	}

	#endregion

}
