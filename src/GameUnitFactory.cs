/*
 * Holds the registry of game unit blueprints by ID and builds live units from them. addGameUnit
 * records a blueprint and its prefab name. _instantiateGameUnit clones the blueprint into a
 * GameObject with a GameUnitConnector, registers it with MessageDispatcher, tags it with its own
 * name and calls manualOnSpawn from its GameUnitInformation; getEmptyGameUnit does the same
 * without a GameObject. freeGameUnit unregisters a unit and destroys its connector. init must run
 * before any other static method, since both collections start null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameUnitFactory {
	protected static GameUnitFactory _self;
	public static GameUnitFactory Self {
		get {
			if (GameUnitFactory._self == null)
				GameUnitFactory._self = new GameUnitFactory ();
			
			return GameUnitFactory._self;
		}
	}

	protected static Dictionary<string, GameUnit> gameUnitBlueprints;

	/// <summary>
	/// Prefab names are stored upper-cased, so isGameUnitPrefab matches them regardless of case.
	/// </summary>
	protected static HashSet<string> gameUnitPrefabs;

	public static void init() {
		gameUnitBlueprints=new Dictionary<string, GameUnit> ();
		gameUnitPrefabs=new HashSet<string>();
	}

	/// <summary>
	/// Reusing an id replaces the blueprint; the prefab set only grows.
	/// </summary>
	public static void addGameUnit(string id, string prefabName, string rpgType) {
		GameUnit gu = new GameUnit (id, prefabName, rpgType);
		gameUnitBlueprints [id] = gu;

		string tmpUpperCase = gu.prefabName.ToUpper ();

		if (!gameUnitPrefabs.Contains (tmpUpperCase)) {
			gameUnitPrefabs.Add (tmpUpperCase);
		}
	}

	public static RPGUnit getRPGUnit(string id) {
		GameUnit gu;

		if (!gameUnitBlueprints.TryGetValue (id, out gu)) {
			EvilLogger.log ("GameUnitFactory, getRPGUnit: " + id + " gameUnit not found", LogMode.error);
			return null;
		}

		RPGUnit ru=new RPGUnit();
		ru.init (gu.rpgUnitName);

		return ru;
	}

	public static GameUnit getEmptyGameUnit(string id) {
		GameUnit gu;
		
		if (!gameUnitBlueprints.TryGetValue (id, out gu)) {
			EvilLogger.log ("GameUnitFactory, getEmptyGameUnit: " + id + " gameUnit not found", LogMode.error);
			return null;
		}

		// cloneEmpty registers the unit with MessageDispatcher but, unlike _instantiateGameUnit,
		// gives it no GameObject, connector or name tag.
		GameUnit newGameUnit = gu.cloneEmpty ();

		GameUnitInformation gunitinfo;

		if (GameUnitsManager.tryGetGameUnitInfo(id, out gunitinfo))
		{
			gunitinfo.manualOnSpawn(newGameUnit);
		}
		
		return newGameUnit;
	}

	public static GameUnit _instantiateGameUnit(GameObject prefab, string id, Vector3 pos, Quaternion rot, bool dontExecuteOnSpawn = false) {

		try
		{
			GameUnit gu;

			if (!gameUnitBlueprints.TryGetValue (id, out gu)) {
				EvilLogger.log ("GameUnitFactory, createGameUnit: " + id + " gameUnit not found", LogMode.error);
				return null;
			}

			GameUnit instance = gu.cloneAndFill (prefab);

			// A passed-in object keeps its own transform; pos and rot apply only to a freshly
			// loaded prefab.
			if (prefab==null)
				instance.gameObject.transform.SetPositionAndRotation(pos, rot);

			MessageDispatcher.registerReceiver (instance);
			instance.tag (instance.gameUnitName);

			GameUnitInformation gunitinfo;

			if (!dontExecuteOnSpawn && GameUnitsManager.tryGetGameUnitInfo(instance.gameUnitName, out gunitinfo))
			{
				gunitinfo.manualOnSpawn(instance);
			}

			return instance;
		}
		catch(Exception e)
		{
			// Any exception during cloning or spawning is logged and turns into a null return.
			Debug.LogError("Failed to instantiate gameunit: " + id);
			Debug.LogException (e);
			return null;
		}
	}

	public static GameUnit instantiateGameUnit(string id, Vector3 pos, Quaternion rot, bool dontExecuteOnSpawn = false) {
		return _instantiateGameUnit(null, id, pos, rot, dontExecuteOnSpawn);
	}

	//free a single unit, should be garbage collected
	public static void freeGameUnit(GameUnit gu, bool unmanagedResource=false, bool immediate=false) {


		MessageDispatcher.unregisterReceiver (gu);

		if (!unmanagedResource) {
			// With unmanagedResource true the GameObject is left to the caller; otherwise it goes
			// back to ResourceManager only if a connector was attached.
			if (gu.gameObject != null && gu.connector != null) {
				ResourceManager.freeGameObject (gu.gameObject, true, true);
			}
		}

		if (gu.gameObject != null) {
			GameUnitConnector gunitConnector = gu.gameObject.GetComponent<GameUnitConnector> ();

			// Destroying the connector runs its OnDestroy, which raises onRemoved and calls the
			// RPGUnit's OnDestroy; Destroy defers this to the end of the frame.
			if (immediate) {
				MonoBehaviour.DestroyImmediate (gunitConnector);
			} else {
				MonoBehaviour.Destroy (gunitConnector);
			}
		}
	}

	public static string[] getBlueprintsList() {
		string[] list = new string[gameUnitBlueprints.Count];
		gameUnitBlueprints.Keys.CopyTo (list, 0);
		return list;
	}

	public static string getBlueprintPrefabName(string key) {
		GameUnit gu;
		
		if (!gameUnitBlueprints.TryGetValue (key, out gu)) {
			return string.Empty;
		}

		return gu.prefabName;
	}

	public static GameUnit getBlueprint(string key) {
		GameUnit gu;
		
		if (!gameUnitBlueprints.TryGetValue (key, out gu)) {
			return null;
		}

		return gu;
	}

	public static bool isGameUnitPrefab(string name) {
		return gameUnitPrefabs.Contains (name.ToUpper());
	}
}
