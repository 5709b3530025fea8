/*
 * Tracks the game units a spawn point creates and reports their progress to logic-engine
 * callbacks. Subclasses call spawn to mark content as spawned and enable Update, and register each
 * created unit through addGameUnitToCount. That method also follows child spawns, child removals
 * and triggers from character prefabs, and drops a unit from the list when its connector reports
 * removal. Update waits until the list is empty, fires the stored onDefeat callback and disables
 * itself; if the connector is missing it destroys the spawner instead. clearSpawn kills or
 * explodes every tracked unit and reports onComplete.
 */
using UnityEngine;
using System.Collections.Generic;
public abstract class RoomSpawnPointBehaviour : MonoBehaviour {
	[HideInInspector] public string packPreset;
	[HideInInspector]
	public string preset = string.Empty;
	public bool isLogicSpawn = false;
	public abstract bool isPack();
	protected LEBCallMethod.MessageCallback defeatCallback;
	protected LEBCallMethod.MessageCallback triggeredCallback;

	[HideInInspector]
	public List<string> gameUnitCategories = new List<string>(); //categories of random object to spawn from
	protected List<GameUnit> allSpawnedGameUnits = new List<GameUnit>();
	protected bool hasSpawnedContent = false;
	public abstract void OnSaveScene(SavedataProperties properties);
	public abstract void OnLoadScene(SavedataProperties properties);
	protected GameUnitConnector connector;
	protected bool hasConnector {
		get {
			return connector != null;
		}
	}
	private bool checkedWithRoomList = false;
	private bool beingDeleted = false;

	[LogicEngineMethod(typeof(void), "onDefeat")]
	public void defeatEvent(LEBCallMethod.MessageCallback _defeatCallback = null) {
		defeatCallback =  _defeatCallback;
	}


	[LogicEngineMethod(typeof(void), "onTriggered")]
	public void triggeredEvent(LEBCallMethod.MessageCallback _triggeredCallback = null) {
		triggeredCallback = _triggeredCallback;
	}

	[LogicEngineMethod(typeof(void), "onComplete")]
	public void clearSpawn(LEBCallMethod.MessageCallback callback = null) {
		hasSpawnedContent = false;
		// Together with hasSpawnedContent = false, this keeps Update from reporting onDefeat once
		// these units are gone.
		defeatCallback = null;

		// Iterates a copy so that removals from the list during the loop, such as by the onRemoved
		// handler, cannot shift the indices being walked.
		GameUnit[] units = allSpawnedGameUnits.ToArray();
		for(int i=0; i<units.Length; i++) {
			CharacterController chr = units[i].connector.GetComponent<CharacterController>();
			if(chr != null) {
				chr.die(null);
			} else {
				Transform t = units[i].connector.transform;
				EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionAirS", t.position, EvilAudioManager.LoopType.NoLoop);
				SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveAir", t.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0, Random.Range(0, 360)), null).GetComponent<ExplosionAreaTween>();
				SceneManager.Self.removeGameUnit(units[i]);
			}
		}
		allSpawnedGameUnits.Clear();
		callback("onComplete", null);
	}

	[LogicEngineMethod(typeof(void))]
	public void disableEvent(LEBCallMethod.MessageCallback callback = null) {
		for(int i=0; i<allSpawnedGameUnits.Count; i++){
			if(allSpawnedGameUnits[i].connector != null){
				this.SendMessage("DisabledByLE", null, SendMessageOptions.DontRequireReceiver);
				// Each tracked unit that still has a connector gets a DISABLED message from the
				// dispatcher with sender -1.
				MessageDispatcher.Self.sendMessage(-1, allSpawnedGameUnits[i].getID(), "DISABLED", string.Empty);

			}
		}
	}
	[LogicEngineMethod(typeof(void))]
	public void enableEvent(LEBCallMethod.MessageCallback callback = null) {
		for(int i=0; i<allSpawnedGameUnits.Count; i++){
			if(allSpawnedGameUnits[i].connector != null){
				this.SendMessage("EnabledByLE", null, SendMessageOptions.DontRequireReceiver);
				MessageDispatcher.Self.sendMessage(-1, allSpawnedGameUnits[i].getID(), "ENABLED", string.Empty);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// if has not spawned content or is being deleted don't do any work
		if(!hasSpawnedContent || beingDeleted)
			return;
		// has connector check is a fail safe to delete stale spawners
		if(!hasConnector) {
			// Setting this first makes the early return above skip all further work while the
			// deferred Destroy is pending.
			beingDeleted = true;
			GamePrefab gamePrefab = this.GetComponent<GamePrefab>();
			if (gamePrefab!= null) {
				SceneManager.Self.gamePrefabs.Remove(gamePrefab);
			}
			Destroy(this.gameObject);
			return;
		}

		// While any tracked unit or child remains, defeat is not reported.
		if(allSpawnedGameUnits.Count > 0)
			return;

		if(defeatCallback != null)
			defeatCallback("onDefeat", null);
		// Stopping Update means onDefeat fires once per spawn; spawn turns it back on.
		enabled = false;
	}

	protected void triggerSpawner() {
		if(triggeredCallback != null)
			triggeredCallback("onTriggered", null);
	}

	protected void addGameUnitToCount(GameUnit gu){
		allSpawnedGameUnits.Add(gu);
		CharacterPrefab j = gu.connector.GetComponent<CharacterPrefab>();
		if(j != null){
			// Children spawned by this character are counted too, and this method subscribes to
			// their events in turn, so defeat waits for the whole chain.
			j.spawningNpcChild += addGameUnitToCount;
			j.removingNpcChild += removeGameUnitFromCount;
			j.triggeringSpawner += triggerSpawner;
		}
		// The closure captures gu, so removal drops exactly this unit and unsubscribes from the
		// removed object's prefab events.
		gu.connector.onRemoved += delegate(GameObject go) {
			CharacterPrefab c = go.GetComponent<CharacterPrefab>();
			if(c != null){
				c.spawningNpcChild -= addGameUnitToCount;
				c.removingNpcChild -= removeGameUnitFromCount;
				c.triggeringSpawner -= triggerSpawner;
			}
			allSpawnedGameUnits.Remove(gu);
		};
	}	
	protected void removeGameUnitFromCount(GameUnit gu){
		allSpawnedGameUnits.Remove(gu);
	}

	void OnSceneLoaded() {
		// if in editors
		if(RoomEditorBehaviour.Self == null && !EditorGui.singletonExists) {
			// if other levels load don't spawn just delete unless its a logic spawn point
			if(LevelGeneratorBehaviour.Self != null && !isLogicSpawn) {
				DestroyImmediate(this.gameObject);
			}
			else {
				// else if on the proper level spawn on load complete
				TileMap3dManager.Self.onLoadComplete += spawn;
			}
		}
		beingDeleted = false;
	}

	protected virtual void spawn() {
		// at this junction all checks are done and I can spawn the character object
		hasSpawnedContent = true;
		enabled = true;
	}

	void OnDestroy() {
		// if destroyed remove from the room editor list to prevent null exceptions in the re-ordering editor loop
		if(RoomEditorBehaviour.Self != null) {
			RoomEditorBehaviour.Self.spawnPoints.Remove(this);
		}
	}

	public abstract void OnEditorGUI();

	public GameObject emptyGizmo;
}
