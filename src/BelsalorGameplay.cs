/*
 * Runs one level session for the gameplay modes derived from it. onPreInitGame publishes the
 * instance as Self, resolves the level configuration and fills the per-tier affix pools.
 * onInitGame caches GUI prefabs and, once the height map is ready, builds the minimap, starts
 * music and flags the level as playing; instantiatePlayerPrefabs creates the players and the
 * shared inventories. update polls the menu button and ticks meteor systems, while every goto
 * method sets nextState and calls onEndGame, which tears down through clearGame and changes state
 * on the next frame. Much of the state is static (Self, shared inventories, affix pools, dog-mode
 * flags), so one session is expected at a time and clearGame resets it.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public abstract class BelsalorGameplay : Gameplay {
	/// <summary>
	/// Any value other than -1 is returned directly by getCurrentCompositeDifficultyLevel, skipping
	/// the savegame and party-size logic.
	/// </summary>
	public static int _difficultyDebugOverride = -1;
	
	protected List<DeadPlayer> deadPlayers = new List<DeadPlayer>();
	
	protected const float respawnTimeDelay = .5f;
	
	/// <summary>
	/// Set by onPreInitGame and cleared by clearGame and clearGameplay, so Self is null before
	/// pre-init and after teardown.
	/// </summary>
	protected static BelsalorGameplay _self;
	
	/// <summary>
	/// Keyed by a caller-chosen id; update calls checkFireMeteor on every entry each frame, and
	/// clearGame empties it.
	/// </summary>
	private Dictionary<string, MeteorRainSystem> meteorSystems = new Dictionary<string, MeteorRainSystem>();
	
	/// <summary>
	/// Pairs a player controller with the time it died.
	/// </summary>
	protected class DeadPlayer {
		public PlayerController playerController;
		
		public float deathTime;
	}
	
	public string level;
	
	/// <summary>
	/// Its levelConfiguration is replaced in onPreInitGame by the entry from
	/// GameLevelsManager.levelGroups that matches levelId and levelNumber.
	/// </summary>
	public LevelData activeLevel = new LevelData();

	/// <summary>
	/// True from the end of initGamePostHeightMap until clearGame.
	/// </summary>
	private static bool _isPlayingLevel;

	public Vector3 lastLeaderPosition;

	/// <summary>
	/// Key into GamePlayManager.activeGamePlayers; null means there is no leader, and the leader
	/// getters then return null.
	/// </summary>
	protected int? leadingPlayer = null;

	/// <summary>
	/// Loaded or created by setupSharedInventory each time players are instantiated.
	/// </summary>
	public static GameUnit sharedInventory = null;
	/// <summary>
	/// Five stash units, one per array slot; setupSharedStashInventory refills every slot.
	/// </summary>
	public static GameUnit[] sharedStashInventories = new GameUnit[5];

	/// <summary>
	/// Copied from the level configuration in instantiatePlayerPrefabs. While it is set, player 0's
	/// selected character is swapped to Zero1 and the previous name is held in
	/// finalDogModeSavedChar until clearGame restores it.
	/// </summary>
	public static bool finalDogModeEnabled = false;
	public static bool forceStartingCharactersEnabled = false;
	public static string finalDogModeSavedChar;
	
	/// <summary>
	/// State entered by the third menu callback in pause; subclasses may assign another one.
	/// </summary>
	protected string onQuitState = "WorldMap";
	
	/// <summary>
	/// Gameplay-timer reading that play time is measured from; set in onPreInitGame and moved
	/// forward by addPartialPlayTime.
	/// </summary>
	private float startTime;
	
	/// <summary>
	/// Weighted pools of prefix affixes per equipment slot. onPreInitGame fills them using each
	/// affix's rarity as its weight, and clearGame replaces them with empty pools.
	/// </summary>
	public static Dictionary<string, EvilWRandom<AffixModifier>> currentPrefixesList = new Dictionary<string, EvilWRandom<AffixModifier>>() {
		{ "pants", new EvilWRandom<AffixModifier>() },
		{ "hat", new EvilWRandom<AffixModifier>() },
		{ "chest", new EvilWRandom<AffixModifier>() },
		{ "trinket", new EvilWRandom<AffixModifier>() },
		{ "item", new EvilWRandom<AffixModifier>() },
		{ "offhand", new EvilWRandom<AffixModifier>() }
	};
	
	public static Dictionary<string, EvilWRandom<AffixModifier>> currentSuffixesList = new Dictionary<string, EvilWRandom<AffixModifier>>() {
		{ "pants", new EvilWRandom<AffixModifier>() },
		{ "hat", new EvilWRandom<AffixModifier>() },
		{ "chest", new EvilWRandom<AffixModifier>() },
		{ "trinket", new EvilWRandom<AffixModifier>() },
		{ "item", new EvilWRandom<AffixModifier>() },
		{ "offhand", new EvilWRandom<AffixModifier>() }
	};
	
	/// <summary>
	/// Trait pools also have SAME and OPPOSITE variants for item and offhand, chosen by an affix's
	/// allowedActionHitTags.
	/// </summary>
	public static Dictionary<string, EvilWRandom<AffixModifier>> currentTraitsList = new Dictionary<string, EvilWRandom<AffixModifier>>() {
		{ "pants", new EvilWRandom<AffixModifier>() },
		{ "hat", new EvilWRandom<AffixModifier>() },
		{ "chest", new EvilWRandom<AffixModifier>() },
		{ "trinket", new EvilWRandom<AffixModifier>() },
		{ "itemSAME", new EvilWRandom<AffixModifier>() },
		{ "itemOPPOSITE", new EvilWRandom<AffixModifier>() },
		{ "item", new EvilWRandom<AffixModifier>() },
		{ "offhandSAME", new EvilWRandom<AffixModifier>() },
		{ "offhandOPPOSITE", new EvilWRandom<AffixModifier>() },
		{ "offhand", new EvilWRandom<AffixModifier>() }
	};
	
	/// <summary>
	/// Name of the state that onEndGame switches to; every goto method sets it before calling
	/// onEndGame.
	/// </summary>
	protected string nextState;
	
	private IngameMenuGui ingameMenuGui;
	
	/// <summary>
	/// Checks the system player first, then each playing player's Rewired input, and returns on the
	/// first hit. The Down and Up variants below use the same order.
	/// </summary>
	public static bool getAnyButton() {
		if(ReInput.players.SystemPlayer.GetAnyButton()) return true;
		
		foreach(GamePlayManager.PlayerEntity player in GamePlayManager.Self.playingPlayers) {
			if(player.playerRewiredInput.GetAnyButton()) return true;
		}
		
		return false;
	}
	
	public static bool getAnyButtonDown() {
		if(ReInput.players.SystemPlayer.GetAnyButtonDown()) return true;
		
		foreach(GamePlayManager.PlayerEntity player in GamePlayManager.Self.playingPlayers) {
			if(player.playerRewiredInput.GetAnyButtonDown()) return true;
		}
		
		return false;
	}
	
	public static bool getAnyButtonUp() {
		if(ReInput.players.SystemPlayer.GetAnyButtonUp()) return true;
		
		foreach(GamePlayManager.PlayerEntity player in GamePlayManager.Self.playingPlayers) {
			if(player.playerRewiredInput.GetAnyButtonUp()) return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Adds 1, plus 1 more when more than two players are playing, to the difficulty index and
	/// clamps the sum to 0..6. For example, three players at index 2 give 1 + 1 + 2 = 4, and three
	/// players at index 5 give 7, clamped to 6. Without a loaded savegame or an active session it
	/// logs an error and returns 0.
	/// </summary>
	public static int getCurrentCompositeDifficultyLevel() {
		if(_difficultyDebugOverride != -1) {
			return _difficultyDebugOverride;
		}
		
		if(TorletraProfileSavegame.isSavegameLoaded()) {
			if(Self != null && Self.activeLevel != null) {
				int partymod = 0;
				if(Self.getPlayersNumber() > 2) {
					partymod = 1;
				}
				
				return Mathf.Clamp(1 + partymod + GameDifficulty.currentDifficulty.difficultyIndex, 0, 6);
			}
			
			Debug.LogError("No Level Loaded. Difficulty set to zero");
			return 0;
		}
		
		Debug.LogError("No Profile Loaded. Difficulty set to zero");
		return 0;
	}
	
	/// <summary>
	/// Dictionary.Add throws ArgumentException if the id is already registered. Setting
	/// lastFireTime to the current gameplay time makes the system count its interval from the
	/// moment of registration.
	/// </summary>
	public void addMeteorSystem(string id, MeteorRainSystem system) {
		this.meteorSystems.Add(id, system);
		system.lastFireTime = EvilTimer.gameplayTimer.time;
	}
	
	public void removeMeteorSystem(string id) {
		this.meteorSystems.Remove(id);
	}

	public static BelsalorGameplay Self {
		get {
			return _self;
		}
	}
	
	/// <summary>
	/// Resets the static session handle and the pending State_Game level request without running
	/// clearGame's teardown.
	/// </summary>
	public static void clearGameplay() {
		_self = null;
		State_Game.openLevel = null;
		State_Game.openLevelSpawnPoint = string.Empty;
		State_Game.openLevelDepth = 0;
		GamePlayManager.Self.resetPlayerSpawns();
	}
	
	/// <summary>
	/// Empty string when no level is active.
	/// </summary>
	public override string getScene() {
		if(this.activeLevel == null) {
			return string.Empty;
		}
		
		return this.activeLevel.levelConfiguration.scene;
	}
	
	public int getPlayersNumber() {
		return GamePlayManager.Self.playingPlayers.Count;
	}
	
	/// <summary>
	/// Counts living players in playingPlayers order and stops at the first player whose controller
	/// is not instantiated yet, so players after that one are not counted. The result is at least
	/// 1: with no living player it still returns 1.
	/// </summary>
	public int getAlivePlayersNumber() {
		int amount = 0;
		
		foreach(GamePlayManager.PlayerEntity player in GamePlayManager.Self.playingPlayers) {
			if(player.playerController == null) break; //this player is not instantiated yet
			if(player.playerController.isDead()) continue; //player is not alive
			
			amount += 1;
		}
		
		if(amount == 0) amount = 1; //fallback
		
		return amount;
	}
	
	public static bool isPlayingLevel {
		get {
			return _isPlayingLevel;
		}
	}
	
	/// <summary>
	/// Loads the spatial partitioner and logs how long it took, caches GUI prefabs and applies the
	/// level's ambient settings instantly. The rest of setup needs the height map, so it runs now
	/// if the tilemap reports the map ready, and otherwise on HeightMap.onHeightMapReady, queued
	/// through UnityMainThreadDispatcher so it executes on the main thread.
	/// </summary>
	public override void onInitGame() {
		float t = Time.realtimeSinceStartup;
		SpatialPartitioner.Self.Load();
		UnityEngine.Debug.Log("[LOADING] SpatialPartitioner: " + (UnityEngine.Time.realtimeSinceStartup - t) + "s");
		
		t = Time.realtimeSinceStartup;
		FlyingNumbersGui.cacheFlyingGuis();
		BaloonGui.cacheBalloonGuis();
		TalkBalloonBehaviour.cacheTalkBaloonGuis();
		LifeBarGui.cacheLifeBarGuis();
		SCMInventory.cachePrefab();
		MinimapGui.cachePrefab();
		
		BeliefsInterface.cachePrefab();
		QuestLogInterface.cachePrefab();
		
		GuiMessagePanel.Self.startup();
		
		AmbientSettingsManager.Self.setParametersByTemplate(this.activeLevel.levelConfiguration.ambientSettings, 0f);
		
		TileMap3dManager tilemap = TileMap3dManager.Self;
		if(tilemap.HeightmapIsReady()) {
			this.initGamePostHeightMap();
		}
		else {
			HeightMap.onHeightMapReady += delegate {
				UnityMainThreadDispatcher.Instance().Enqueue(() => {
					this.initGamePostHeightMap();
				});
			};
		}
	}
	
	/// <summary>
	/// Runs the setup steps that need the height map, and only at the end flags the level as
	/// playing and forces a garbage collection.
	/// </summary>
	private void initGamePostHeightMap() {
		//setup level minimap
		if(LevelGeneratorBehaviour.Self != null) {
			LevelGeneratorBehaviour.Self.buildMinimap();
		}
		
		//Tileset static minimap no need for Self.Minimap
		if(Minimap.Self == null) {
			// When no minimap exists, one is created with a single area spanning the tilemap
			// extents: width is right minus left and height is bottom minus top. For example, left
			// 0, right 64, top 0 and bottom 48 give a 64 by 48 area. Fog of war is then loaded
			// into it.
			Minimap.create();
			
			RectOffset levelExtents = TileMap3dManager.Self.extents;
			Minimap.Self.addArea(
				new Tile3dBehaviour.Coord(levelExtents.left, levelExtents.top),
				levelExtents.right - levelExtents.left,
				levelExtents.bottom - levelExtents.top,
				string.Empty
			);
			
			Minimap.Self.LoadFogOfWar();
		}
		GameInterface.precacheAllInterfaces();
		
		// Stops any playing music when the level has no background music configured, so music from
		// the previous state does not carry over.
		if(this.activeLevel.levelConfiguration.backgroundMusic.IsNullOrEmpty()) {
			EvilAudioManager.Self.StopMusic();
		}
		else {
			EvilAudioManager.Self.PlayMusic(this.activeLevel.levelConfiguration.backgroundMusic, true);
		}
		
		_isPlayingLevel = true;
		System.GC.Collect();
	}
	
	public bool isSingleplayer {
		get {
			return getPlayersNumber() == 1;
		}
	}
	
	public int? getLeaderPlayer() {
		return this.leadingPlayer;
	}
	
	/// <summary>
	/// Returns null when there is no leader or the leader key is not among activeGamePlayers.
	/// </summary>
	public PlayerController getLeaderPlayerPC() {
		if(this.leadingPlayer == null) return null;
		if(!GamePlayManager.Self.activeGamePlayers.ContainsKey((int)this.leadingPlayer)) return null;
		return GamePlayManager.Self.activeGamePlayers[(int)this.leadingPlayer].playerController;
	}
	
	/// <summary>
	/// Same checks as getLeaderPlayerPC, but reaches the game unit through the controller's
	/// connector.
	/// </summary>
	public GameUnit getLeaderPlayerGU() {
		if(this.leadingPlayer == null) return null;
		if(!GamePlayManager.Self.activeGamePlayers.ContainsKey((int)this.leadingPlayer)) return null;
		return GamePlayManager.Self.activeGamePlayers[(int)this.leadingPlayer].playerController.connector.gameUnit;
	}
	
	/// <summary>
	/// The base returns null, which makes instantiatePlayerPrefabs build every player fresh;
	/// subclasses backed by a savegame override it.
	/// </summary>
	public virtual GameUnitEditorSavedata getPlayerFromSavegame(string character) {
		return null;
	}
	
	public virtual Dictionary<string, GameUnitEditorSavedata> getAllPlayersSavedataCopy() {
		return new Dictionary<string, GameUnitEditorSavedata>();
	}
	
	/// <summary>
	/// Sets up the shared inventory and stash before creating any player. One of three paths then
	/// creates the players: final dog mode creates only player 0 as Zero1, forced starting
	/// characters take fixed names by player key, and the normal path restores each player from
	/// savegame data when it exists. Each path registers the controller with the camera and GameGui
	/// and calls firstSpawnOnFirstLevel, and the salami console commands are registered at the end.
	/// </summary>
	public override List<PlayerController> instantiatePlayerPrefabs(bool arenaMode = false) {
		List<PlayerController> players = new List<PlayerController>();
		
		setupSharedInventory();
		setupSharedStashInventory();
		
		finalDogModeEnabled = this.activeLevel.levelConfiguration.isDogZeroLevel;
		forceStartingCharactersEnabled = this.activeLevel.levelConfiguration.forceStartingCharacters;
		
		if(finalDogModeEnabled) {
			// Only activeGamePlayers[0] is created in this mode, whatever other players have
			// joined; the original character name is kept so clearGame can restore it.
			GamePlayManager.PlayerEntity player = GamePlayManager.Self.activeGamePlayers[0];
			finalDogModeSavedChar = player.selectedCharacter;
			player.selectedCharacter = "Zero1";
			
			PlayerController pc = PlayerController.create(player.selectedCharacter, player, true);
			player.playerController = pc;
			
			pc.playerNumber = 0;
			pc.playerName = player.selectedCharacter.ToUpper().Trim();
			CameraController.Self.AddTrackingTargetPlayer(pc);
			GameGui.Self.enablePlayer(0, pc, pc.myTransform);
			
			pc.firstSpawnOnFirstLevel();
			
			players.Add(pc);
		}
		else if(forceStartingCharactersEnabled) {
			// Indexed by the player key, so only keys 0 to 3 have a name here.
			string[] startingCharacters = new string[]{ "Coso", "Cosa", "Giancoso", "Annacosa" };
			
			foreach(KeyValuePair<int, GamePlayManager.PlayerEntity> kvp in GamePlayManager.Self.activeGamePlayers) {
				// Players whose input is not in play are skipped and get no controller.
				if(!kvp.Value.playerRewiredInput.isPlaying) continue;
				
				string startingCharacter = startingCharacters[kvp.Key];
				PlayerController pc = PlayerController.create(startingCharacter, kvp.Value);
				kvp.Value.playerController = pc;
				
				pc.playerNumber = kvp.Key;
				pc.playerName = startingCharacter.ToUpper().Trim();
				CameraController.Self.AddTrackingTargetPlayer(pc);
				GameGui.Self.enablePlayer(kvp.Key, pc, pc.myTransform);
				
				pc.firstSpawnOnFirstLevel();
				
				players.Add(pc);
			}
		}
		else {
			foreach(KeyValuePair<int, GamePlayManager.PlayerEntity> kvp in GamePlayManager.Self.activeGamePlayers) {
				if(!kvp.Value.playerRewiredInput.isPlaying) continue;
				
				GameUnitEditorSavedata savedata = this.getPlayerFromSavegame(kvp.Value.selectedCharacter);
				PlayerController pc;
				// Arena mode always builds a fresh character, even when saved data exists.
				if(savedata == null || arenaMode) {
					pc = PlayerController.create(kvp.Value.selectedCharacter, kvp.Value);
					kvp.Value.playerController = pc;
					
					pc.playerNumber = kvp.Key;
					pc.playerName = kvp.Value.selectedCharacter.ToUpper().Trim();
					CameraController.Self.AddTrackingTargetPlayer(pc);
					GameGui.Self.enablePlayer(kvp.Key, pc, pc.myTransform);
				}
				else {
					// createPlayerFromSavedata does the entity, camera and GUI registration
					// itself.
					pc = createPlayerFromSavedata(savedata, kvp.Key);
				}
				
				pc.firstSpawnOnFirstLevel();
				
				players.Add(pc);
			}
		}
		
		// The value is parsed from the second array element with int.Parse, which throws on
		// non-numeric text; with fewer than two elements the command only logs an error.
		EvilConsole.registerCommand("addSalami", (string command, string param, string[] parArray) => {
			if(parArray.Length < 2) {
				EvilConsole.log("[ff0000]Missing parameter: value[-]");
				return;
			}
			
			int value = int.Parse(parArray[1]);
			PlayerController.globalSalami += value;
			EvilConsole.log("[00ff00]Adding Salami[-]");
		}, "add Salami [value]", null);
		
		// Parses the value the same way as addSalami, but overwrites the global amount instead of
		// adding to it.
		EvilConsole.registerCommand("setSalami", (string command, string param, string[] parArray) => {
			if(parArray.Length < 2) {
				EvilConsole.log("[ff0000]Missing parameter: value[-]");
				return;
			}
			
			int value = int.Parse(parArray[1]);
			PlayerController.globalSalami = value;
			EvilConsole.log("[00ff00]Setting Salami[-]");
		}, "set Salami to [value]", null);
		
		return players;
	}
	
	/// <summary>
	/// Instantiates the saved unit, attaches a new PlayerController and forces the object active if
	/// it was saved inactive. The inventory is filled by a one-shot onStartEnd handler that
	/// unsubscribes itself after running; the variable is declared null first so the delegate can
	/// refer to itself. This path also links the entity and the controller in both directions.
	/// </summary>
	private PlayerController createPlayerFromSavedata(GameUnitEditorSavedata savedata, int playerNumber) {
		GameUnit gu = savedata.instantiate(true, new int[]{ 1000 }, null);
		PlayerController ply = gu.gameObject.AddComponent<PlayerController>();
		if(!ply.gameObject.activeSelf) {
			Debug.LogWarning("Player puppet was saved as Not Active, fixing...");
			ply.gameObject.SetActive(true);
		}
		
		CharacterController.OnCharacterInitEvent fillInventoryOnStart = null;
		fillInventoryOnStart = delegate(CharacterController characterController) {
			fillIntentory(gu, savedata.inventory);
			ply.onStartEnd -= fillInventoryOnStart;
		};
		ply.onStartEnd += fillInventoryOnStart;
		
		GamePlayManager.PlayerEntity player = GamePlayManager.Self.activeGamePlayers[playerNumber];
		player.playerController = ply;
		ply.playerEntity = player;
		
		ply.playerNumber = playerNumber;
		ply.playerName = player.selectedCharacter.ToUpper().Trim();
		CameraController.Self.AddTrackingTargetPlayer(ply);
		GameGui.Self.enablePlayer(playerNumber, ply, ply.myTransform);
		
		return ply;
	}
	
	/// <summary>
	/// Loads the shared inventory unit from the profile, or creates an empty one when the profile
	/// has none. Equipping into it hides the item and parents it under the inventory object.
	/// Unequipping reactivates and detaches the item, but only when its connector and object still
	/// exist.
	/// </summary>
	private void setupSharedInventory() {
		GameUnitEditorSavedata savedata = TorletraProfileSavegame.getSharedInventorySavedata();
		if(savedata == null) {
			sharedInventory = SceneManager.Self.addGameUnit("sharedInventory", Vector3.zero, Quaternion.identity, null, true);
		}
		else {
			sharedInventory = savedata.instantiate(true, new int[]{ 1000 }, null);
			fillIntentory(sharedInventory, savedata.inventory);
		}
		
		sharedInventory.rpgUnit.onEquipItem += delegate(InventorySlotContainer cnt, int slotNumber, GameUnit equippedUnit, InventorySlotContainer.EquipConfirmDelegate confirmDelegate, InventorySlotContainer.EquipAnimationEndDelegate animEndDelegate, InventorySlotContainer.OtherSlotEquipAnimationEndDelegate otherSlotEquipAnimEndDelegate) {
			equippedUnit.gameObject.SetActive(false);
			SceneManager.Self.ParentTo(equippedUnit.connector, sharedInventory.gameObject);
		};
		
		sharedInventory.rpgUnit.onUnequipItem += delegate (InventorySlotContainer cnt, int slotNumber, GameUnit equippedUnit, InventorySlotContainer.UnequipConfirmDelegate confirmDelegate, InventorySlotContainer.UnequipAnimationEndDelegate animEndDelegate, InventorySlotContainer.OtherSlotUnequipAnimationEndDelegate otherSlotUnequipAnimEndDelegate) {
			if(equippedUnit.connector != null && equippedUnit.gameObject != null) {
				equippedUnit.gameObject.SetActive(true);
				SceneManager.Self.unparentObject(equippedUnit.connector);
			}
		};
	}
	
	/// <summary>
	/// Does what setupSharedInventory does for each of the five stash slots. The savedata array is
	/// read at the same positions, so it must hold at least that many entries, and a null entry
	/// means an empty stash.
	/// </summary>
	private void setupSharedStashInventory() {
		GameUnitEditorSavedata[] savedata = TorletraProfileSavegame.getSharedStashInventorySavedata();
		
		for(int i = 0; i < sharedStashInventories.Length; i++) {
			if(savedata[i] == null) {
				sharedStashInventories[i] = SceneManager.Self.addGameUnit("sharedStashInventory" + i.ToString(), Vector3.zero, Quaternion.identity, null, true);
			}
			else {
				sharedStashInventories[i] = savedata[i].instantiate(true, new int[]{ 1000 }, null);
				fillIntentory(sharedStashInventories[i], savedata[i].inventory);
			}
		}
		
		for(int i = 0; i < sharedStashInventories.Length; i++) {
			// Copied into a local for each iteration because the for variable i is shared by all
			// iterations; closures that read sharedStashInventories[i] would see its final value.
			GameUnit currentStash = sharedStashInventories[i];
			sharedStashInventories[i].rpgUnit.onEquipItem += delegate(InventorySlotContainer cnt, int slotNumber, GameUnit equippedUnit, InventorySlotContainer.EquipConfirmDelegate confirmDelegate, InventorySlotContainer.EquipAnimationEndDelegate animEndDelegate, InventorySlotContainer.OtherSlotEquipAnimationEndDelegate otherSlotEquipAnimEndDelegate) {
				equippedUnit.gameObject.SetActive(false);
				SceneManager.Self.ParentTo(equippedUnit.connector, currentStash.gameObject);
			};
			
			sharedStashInventories[i].rpgUnit.onUnequipItem += delegate (InventorySlotContainer cnt, int slotNumber, GameUnit equippedUnit, InventorySlotContainer.UnequipConfirmDelegate confirmDelegate, InventorySlotContainer.UnequipAnimationEndDelegate animEndDelegate, InventorySlotContainer.OtherSlotUnequipAnimationEndDelegate otherSlotUnequipAnimEndDelegate) {
				if(equippedUnit.connector != null && equippedUnit.gameObject != null) {
					equippedUnit.gameObject.SetActive(true);
					SceneManager.Self.unparentObject(equippedUnit.connector);
				}
			};
		}
	}
	
	/// <summary>
	/// Empties every slot of every container first and removes the units found there from the
	/// scene, so the fill does not add to existing items. Any exception from fill is caught and
	/// only logged, which can leave the inventory partly or fully empty.
	/// </summary>
	private void fillIntentory(GameUnit character, InventorySavedata inventory) {
		//Make sure all slots are clear
		foreach(KeyValuePair<string, InventorySlotContainer> kvp in character.rpgUnit.inventory.containers) {
			InventorySlotContainer container = kvp.Value;
			int slotsCount = container.slots.Length;
			
			for(int j = 0; j < slotsCount; j++) {
				GameUnit slotGameUnit = container.removeFromSlot(j);
				if(slotGameUnit != null) {
					SceneManager.Self.removeGameUnit(slotGameUnit, false);
				}
			}
		}
		
		//Fill char inventory
		try {
			inventory.fill(character.rpgUnit.inventory, null, false);
		}
		catch {
			Debug.LogError("Missing character inventory to fill");
		}
	}
	
	/// <summary>
	/// Must run before onInitGame: it publishes this instance as Self, clears the control and
	/// dialog locks and records startTime.
	/// </summary>
	public override void onPreInitGame() {
		_self = this;
		
		PlayerController.playerControlsDisabled = false;
		GamePlayManager.dialogPauseActive = false;
		
		this.startTime = EvilTimer.gameplayTimer.time;
		
		// A level id given through the level field moves into the configuration, and the field is
		// cleared so it is applied only once.
		if(this.level != null) {
			this.activeLevel.levelConfiguration.levelId = this.level;
			this.level = null;
		}
		
		// Replacing the configuration with the group entry at levelNumber overwrites levelId, so
		// the id is saved first and written back together with the group size. An unknown id or an
		// out-of-range levelNumber throws.
		if(this.activeLevel.levelConfiguration.levelId != null) {
			string lvlGroupId = this.activeLevel.levelConfiguration.levelId;
			int lvlGroupLength = GameLevelsManager.levelGroups[this.activeLevel.levelConfiguration.levelId].Count;
			this.activeLevel.levelConfiguration = GameLevelsManager.levelGroups[this.activeLevel.levelConfiguration.levelId][this.activeLevel.levelNumber];
			this.activeLevel.levelConfiguration.levelsCount = lvlGroupLength;
			this.activeLevel.levelConfiguration.levelId = lvlGroupId;
		}
		
		// Seeds Unity's random generator from the tick count, so each run draws differently.
		UnityEngine.Random.InitState(System.Environment.TickCount);
		
		int curTier = this.activeLevel.levelConfiguration.levelTier;
		
		// Only affixes that exist at the level tier and have positive rarity enter the pools,
		// weighted by their rarity. Every slot name in allowedSlots must be a key of the matching
		// table, or the indexer throws KeyNotFoundException.
		foreach(KeyValuePair<string, AffixModifier> kvp in GameUnitCategorizer.allAffixModifiers) {
			AffixModifier affix = kvp.Value;
			
			if(!affix.existsAtTier(curTier)) continue;
			
			switch(affix.type) {
				case AffixModifier.AffixTypes.Prefix:
					foreach(string slot in affix.allowedSlots) {
						if(affix.rarity > 0f) {
							BelsalorGameplay.currentPrefixesList[slot].addElement(affix, affix.rarity, false);
						}
					}
					break;
				case AffixModifier.AffixTypes.Suffix:
					foreach(string slot in affix.allowedSlots) {
						if(affix.rarity > 0f) {
							BelsalorGameplay.currentSuffixesList[slot].addElement(affix, affix.rarity, false);
						}
					}
					break;
				case AffixModifier.AffixTypes.Trait:
					foreach(string slot in affix.allowedSlots) {
						if(affix.rarity > 0f) {
							// For item and offhand, a trait tagged SAME or OPPOSITE goes into the
							// tagged pool and also into the general pool; any other tag goes into
							// the general pool only.
							if(slot == "item" || slot == "offhand") {
								switch(affix.allowedActionHitTags) {
									case "SAME":
										BelsalorGameplay.currentTraitsList[slot + "SAME"].addElement(affix, affix.rarity, false);
										break;
									case "OPPOSITE":
										BelsalorGameplay.currentTraitsList[slot + "OPPOSITE"].addElement(affix, affix.rarity, false);
										break;
								}
								BelsalorGameplay.currentTraitsList[slot].addElement(affix, affix.rarity, false);
							}
							else {
								BelsalorGameplay.currentTraitsList[slot].addElement(affix, affix.rarity, false);
							}
						}
					}
					break;
			}
		}
		
		// Registering the starting meteor systems here makes their timers start at pre-init.
		foreach (KeyValuePair<string, MeteorRainSystem> meteorSystem in this.activeLevel.levelConfiguration.startingMeteorSystems) {
			addMeteorSystem(meteorSystem.Key, meteorSystem.Value);
		}
		
		BlackCurtainManager.Self.reset();
		
		SceneManager.Self.addGamePrefabViaResourceManager("StaticObjects/GameCamera", Vector3.zero, Quaternion.identity, true);
	}
	
	/// <summary>
	/// Sets the next level index on the current activeLevel and re-enters the Game state through
	/// onEndGame.
	/// </summary>
	public void gotoDepth(int levelDepth) {
		this.nextState = "Game";
		
		this.activeLevel.levelNumber = levelDepth;
		onEndGame();
	}
	
	/// <summary>
	/// Passes the target level, spawn point and depth to State_Game through its static fields,
	/// which clearGameplay resets.
	/// </summary>
	public void gotoLevel(string level = null, string spawnPoint = "", int levelDepth = 0) {
		this.nextState = "Game";
		
		State_Game.openLevel = level;
		State_Game.openLevelSpawnPoint = spawnPoint;
		
		State_Game.openLevelDepth = levelDepth;
		
		onEndGame();
	}
	
	/// <summary>
	/// Returns controllers to the system player and clears the pending State_WorldMap request
	/// before ending the session.
	/// </summary>
	public void gotoPlayMenu() {
		GamePlayManager.Self.resetAllControllersToSystem();
		
		this.nextState = "PlayMenu";
		
		BlackCurtainManager.Self.reset();
		
		State_WorldMap.openLevel = null;
		State_WorldMap.openLevelSpawnPoint = string.Empty;
		State_WorldMap.openLevelDepth = 0;
		
		onEndGame();
	}
	
	/// <summary>
	/// Goes to the world map only when force is true or the profile's jailTravel flag is set;
	/// otherwise it resets controllers and ends in PlayMenu. The map position is forwarded only
	/// when it is non-empty and a ChallengeGameplay session exists.
	/// </summary>
	public void gotoWorldMap(bool force = false, string setMapPosition = "St_Academy") {
		if(!force && !TorletraProfileSavegame.GetSavedBool("jailTravel")) {
			GamePlayManager.Self.resetAllControllersToSystem();
			this.nextState = "PlayMenu";
		
			BlackCurtainManager.Self.reset();
		}
		else {
			if(!string.IsNullOrEmpty(setMapPosition) && ChallengeGameplay.Self != null) {
				ChallengeGameplay.Self.setMapPosition(setMapPosition);
			}
			
			this.nextState = "WorldMap";
		}
		
		State_WorldMap.openLevel = null;
		State_WorldMap.openLevelSpawnPoint = string.Empty;
		
		State_WorldMap.openLevelDepth = 0;
		
		onEndGame();
	}
	
	/// <summary>
	/// Tears down synchronously through clearGame, so Self is null once this returns. The state
	/// change and the resetting of pause, controls, ambient settings and the camera plane wait
	/// until the next Unity update frame, with the loading-curtain label shown in between.
	/// </summary>
	public override void onEndGame() {
		BlackCurtainManager.Self.setCurtainLabel(true, GameOptions.getRandomBlackLoadingScreenSentence());
		EvilCameraManager.Self.hidePlane();
		
		this.clearGame();
		
		Easing.easeNextFrame("endGame", (es) => {
			PlayerController.playerControlsDisabled = false;
			GamePlayManager.dialogPauseActive = false;
			
			EvilConsole.unregisterCommand("addMoneyToPlayer");
			EvilConsole.unregisterCommand("setContinues");
			
			AmbientSettingsManager.Self.resetAmbient();
			GamePlayManager.gamePaused = false;
			
			if(AmbientSettingsManager.Self != null) {
				AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.Default, 0.0f);
			}
			
			DaldaDexManager.Self.gameStates.changeToState(this.nextState);
			
			if(finalDogModeEnabled) {
				finalDogModeEnabled = false;
				GamePlayManager.Self.activeGamePlayers[0].selectedCharacter = finalDogModeSavedChar;
			}
			
			EvilCameraManager.Self.showPlane();
			
			BlackCurtainManager.Self.setCurtainLabel(false, string.Empty);
		}, RenderTimerType.UnityUpdate);
	}
	
	public virtual void saveGameStatus() {
	}
	
	/// <summary>
	/// The garbage collection is optional and runs before the save is scheduled; this method only
	/// schedules the save and does not write it.
	/// </summary>
	public void saveAndCollect(string saveCallerId, bool collectGarbage = false, bool saveBackup = false) {
		if(collectGarbage) System.GC.Collect();
		
		SavegameUtility.scheduleSave("Save and Collect: " + saveCallerId, saveBackup);
	}
	
	/// <summary>
	/// Adds the minutes since startTime to the profile and moves startTime forward, so the same
	/// span is not counted again later. For example, 300 seconds of gameplay time adds 5 minutes.
	/// Returns the profile's total.
	/// </summary>
	public int addPartialPlayTime() {
		TorletraProfileSavegame.addPlayTime((EvilTimer.gameplayTimer.time - startTime) / 60f);
		startTime = EvilTimer.gameplayTimer.time;
		
		return TorletraProfileSavegame.getPlayTime();
	}
	
	/// <summary>
	/// Restores the dog-mode character, saves fog of war and schedules a backup save outside arena
	/// mode, destroys the minimap, interfaces and GUIs, records play time and empties the meteor
	/// systems. The affix tables are replaced with new empty pools ready for the next
	/// onPreInitGame. Self and isPlayingLevel are cleared last.
	/// </summary>
	private void clearGame() {
		if(finalDogModeEnabled) {
			finalDogModeEnabled = false;
			GamePlayManager.Self.activeGamePlayers[0].selectedCharacter = finalDogModeSavedChar;
		}
		
		if((Self is ArenaGameplay) == false) {
			Minimap.Self.SaveFogOfWar();
			saveAndCollect("ClearGame", false, true);
		}
		
		if(Minimap.Self != null) {
			UnityEngine.Object.Destroy(Minimap.Self.gameObject);
		}
		
		GameInterface.destroyAllInterfaces();
		
		GamePlayManager.resetPauses();
		
		// Counts only the time since startTime, so time already added by addPartialPlayTime is not
		// counted twice.
		TorletraProfileSavegame.addPlayTime((EvilTimer.gameplayTimer.time - startTime) / 60f);
		
		this.meteorSystems.Clear();
		
		FlyingNumbersGui.clearAllFlyingGuis();
		BaloonGui.clearAllBalloonGuis();
		TalkBalloonBehaviour.clearAllTalkBalloonGuis();
		LifeBarGui.clearAllLifeBarGuis();
		GuiMessagePanel.Self.clearAll();
		GameDialog.clearDialogs();
		
		EasingManager.removeEasingGroup("LEBLogics");
		
		if(this.ingameMenuGui != null) {
			UnityEngine.Object.Destroy(this.ingameMenuGui.gameObject);
		}
		
		if(GameGui.Self != null) {
			GameGui.Self.destroy();
		}
		
		SpatialPartitioner.clearGrid();
		
		currentPrefixesList = new Dictionary<string, EvilWRandom<AffixModifier>>() {
			{ "pants", new EvilWRandom<AffixModifier>() },
			{ "hat", new EvilWRandom<AffixModifier>() },
			{ "chest", new EvilWRandom<AffixModifier>() },
			{ "trinket", new EvilWRandom<AffixModifier>() },
			{ "item", new EvilWRandom<AffixModifier>() },
			{ "offhand", new EvilWRandom<AffixModifier>() }
		};
		
		currentSuffixesList = new Dictionary<string, EvilWRandom<AffixModifier>>() {
			{ "pants", new EvilWRandom<AffixModifier>() },
			{ "hat", new EvilWRandom<AffixModifier>() },
			{ "chest", new EvilWRandom<AffixModifier>() },
			{ "trinket", new EvilWRandom<AffixModifier>() },
			{ "item", new EvilWRandom<AffixModifier>() },
			{ "offhand", new EvilWRandom<AffixModifier>() }
		};
		
		currentTraitsList = new Dictionary<string, EvilWRandom<AffixModifier>>() {
			{ "pants", new EvilWRandom<AffixModifier>() },
			{ "hat", new EvilWRandom<AffixModifier>() },
			{ "chest", new EvilWRandom<AffixModifier>() },
			{ "trinket", new EvilWRandom<AffixModifier>() },
			{ "itemSAME", new EvilWRandom<AffixModifier>() },
			{ "itemOPPOSITE", new EvilWRandom<AffixModifier>() },
			{ "item", new EvilWRandom<AffixModifier>() },
			{ "offhandSAME", new EvilWRandom<AffixModifier>() },
			{ "offhandOPPOSITE", new EvilWRandom<AffixModifier>() },
			{ "offhand", new EvilWRandom<AffixModifier>() }
		};
		
		System.GC.Collect();
		_self = null;
		_isPlayingLevel = false;
	}
	
	/// <summary>
	/// The menu button is ignored while the loading curtain or the credits are showing. The first
	/// playing player who presses it pauses the game, provided the game has started, no interface
	/// is open and no menu is held.
	/// </summary>
	public override void update() {
		if(!BlackCurtainManager.isCuratinEnabled && !CreditsScroller.rolling) {
			List<GamePlayManager.PlayerEntity>.Enumerator enumerator = GamePlayManager.Self.playingPlayers.GetEnumerator();
			while(enumerator.MoveNext()) {
				GamePlayManager.PlayerEntity player = enumerator.Current;
				
				if(player.playerRewiredInput.GetButtonDown("Open Menu")) {
					if(this.gameStarted && PlayerController.currentlyOpenInterface == null && this.ingameMenuGui == null) {
						this.pause(player);
						break;
					}
				}
			}
		}
		
		// Every registered meteor system gets a fire check on each update.
		Dictionary<string, MeteorRainSystem>.Enumerator enumerator3 = this.meteorSystems.GetEnumerator();
		while(enumerator3.MoveNext()) {
			MeteorRainSystem meteorSystem = enumerator3.Current.Value;
			meteorSystem.checkFireMeteor();
		}
	}
	
	public void pauseExternalCall() {
		this.pause(null);
	}
	
	/// <summary>
	/// Does nothing when the game is already paused. Otherwise it sets the global pause and opens
	/// the in-game menu with three callbacks: quit to PlayMenu, unpause, and quit to onQuitState.
	/// </summary>
	private void pause(GamePlayManager.PlayerEntity pauseCaller = null) {
		if(GamePlayManager.gamePaused == true) {
			//already paused
			return;
		}
		
		GamePlayManager.gamePaused = true;
		
		// The first callback tears down through clearGame. After a 0.2 second curtain fade it
		// resets ambient settings and controllers, switches to PlayMenu, resets the curtain and
		// clears the pause.
		this.ingameMenuGui = IngameMenuGui.create(() => {
			if(GameGui.Self != null) {
				GameGui.Self.destroy();
			}
			
			this.gameStarted = false;
			
			if(ArenaGameplay.Self != null) {
				BlackCurtainManager.Self.setCurtainLabel(true, GameOptions.getRandomBlackLoadingScreenSentence());
				EvilCameraManager.Self.hidePlane();
				
				this.clearGame();
				
				BlackCurtainManager.Self.toggleCurtain(true, 0.2f, () => {
					AmbientSettingsManager.Self.resetAmbient();
					
					GamePlayManager.Self.resetAllControllersToSystem();
					
					DaldaDexManager.Self.gameStates.changeToState("PlayMenu");
					
					//we do this to reset fadeout curtain, so intro level loads correctly
					BlackCurtainManager.Self.reset();
					
					GamePlayManager.gamePaused = false;
					
					EvilCameraManager.Self.showPlane();
					
					BlackCurtainManager.Self.setCurtainLabel(false, string.Empty);
				});
			}
			else {
				BlackCurtainManager.Self.setCurtainLabel(true, GameOptions.getRandomBlackLoadingScreenSentence());
				EvilCameraManager.Self.hidePlane();
				
				this.clearGame();
				
				BlackCurtainManager.Self.toggleCurtain(true, 0.2f, () => {
					AmbientSettingsManager.Self.resetAmbient();
					
					GamePlayManager.Self.resetAllControllersToSystem();
					
					DaldaDexManager.Self.gameStates.changeToState("PlayMenu");
					
					//we do this to reset fadeout curtain, so intro level loads correctly
					BlackCurtainManager.Self.reset();
					
					GamePlayManager.gamePaused = false;
					
					EvilCameraManager.Self.showPlane();
					
					BlackCurtainManager.Self.setCurtainLabel(false, string.Empty);
				});
			}
		}, () => {
			//unpause
			GamePlayManager.gamePaused = false;
		}, false, pauseCaller, () => {
			// The third callback does the same teardown, but it enters onQuitState and does not
			// reset controllers to the system player.
			BlackCurtainManager.Self.setCurtainLabel(true, GameOptions.getRandomBlackLoadingScreenSentence());
			EvilCameraManager.Self.hidePlane();
			
			if(GameGui.Self != null) {
				GameGui.Self.destroy();
			}
			
			this.gameStarted = false;
			
			this.clearGame();
			
			BlackCurtainManager.Self.toggleCurtain(true, 0.2f, () => {
				AmbientSettingsManager.Self.resetAmbient();
				DaldaDexManager.Self.gameStates.changeToState(this.onQuitState);
				GamePlayManager.gamePaused = false;
				
				EvilCameraManager.Self.showPlane();
				
				BlackCurtainManager.Self.setCurtainLabel(false, string.Empty);
			});
		});
	}
	
	public virtual string getMapPosition() {
		return string.Empty;
	}
	
	/// <summary>
	/// Subclasses that track a map position override this; the base only logs an error.
	/// </summary>
	public virtual void setMapPosition(string position) {
		Debug.LogError("SetMapPosition() not implemented in " + this.GetType());
	}
	
	public override bool isSaveOnPause() {
		return true;
	}
}
