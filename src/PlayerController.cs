/*
 * Drives a player character on top of CharacterController: it reads Rewired input, runs a
 * per-frame state machine over SCMPlayerState, and manages aiming, throwing, picking, interacting,
 * item actions, stun, death and respawn. _alwaysUpdate handles achievement checks, controller
 * vibration and the single static game interface (inventory, map, beliefs, quest log), which every
 * player shares through currentlyOpenInterface and lastOpenedInterface. _Update counts down grace
 * timers, switches on state (spawning, playing, action, stunned, dying, respawnwait), calls
 * handleControls while playing, and then updates aim, cooldowns and animations. Actions (eat,
 * super, combat item, utility item) start through startAction and stay in activeItemActionHandlers
 * until they end, and handlePlayerActions then returns the state to playing. A respawn is queued
 * by respawn(), played out by onRespawnWaitUpdate through a camera ghost and a falling meteor, and
 * ends by setting state back to spawning.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Rewired;

public partial class PlayerController : CharacterController {
	/// <summary>
	/// Position recorded at the start of each frame's state handling, before movement is applied;
	/// manageSwimAndRespawn stores it as a safe ground point.
	/// </summary>
	private Vector3 startFramePosition;
        
    public bool infiniteMana = false;

    /// <summary>
    /// Created in Start and started by doEatAction; reset on death, dialog and stun.
    /// </summary>
    public CharacterActionEat eatActionHandler;
	/// <summary>
	/// Default super action, built by reflection in Start; the superActionHandler getter returns it
	/// only while no override is set.
	/// </summary>
	private Action _superActionHandler;
	private Action _overrideSuperActionHandler;
	/// <summary>
	/// Set when the combat action starts and cleared by cooldownIteration once
	/// currentCombatItemActionCooldown drops below zero.
	/// </summary>
	public bool isCombatItemActionInCooldown;
	public bool isUtilityItemActionInCooldown;
	/// <summary>
	/// Remaining cooldown seconds; -1 means no countdown is running.
	/// </summary>
	private float currentCombatItemActionCooldown = -1.0f;
	private float currentUtilityItemActionCooldown = -1.0f;

	public CharacterMotor characterMotor;
	
    /// <summary>
    /// Seconds of uninterrupted running; the movementRunBuildupTime setter turns this into
    /// additiveRunningSpeed and the walk animation speed.
    /// </summary>
    private float _movementRunBuildupTime = 0.0f;
	private int _playerNumber;
	[HideInInspector]
	public string playerName;

    [HideInInspector]
	public bool cameraRespawnGhostActive = false;
	public bool cameraDeathGhostActive = false;
    /// <summary>
    /// The live state; oldState holds the state captured at the start of the previous frame's
    /// switch, so "state != oldState" detects the first frame in a new state.
    /// </summary>
    private SCMPlayerState state = SCMPlayerState.spawning;
	private SCMPlayerState oldState = SCMPlayerState.none;

    /// <summary>
    /// Throw distance shown by the marker; smoothed toward its target for controllers and
    /// recomputed directly for keyboard.
    /// </summary>
    private float currentAimDistance = 0.0f;
	
	public static GameInterface currentlyOpenInterface;
	public static GameInterfaceTypes lastOpenedInterface;
	/// <summary>
	/// Hold-to-open timer for interfaces; it has to reach GameOptions.interfaceOpeningTimeByPlayers
	/// before an interface opens, and being hit or stopping the hold cancels it.
	/// </summary>
	private TimeBuildupEvent interfaceOpening = new TimeBuildupEvent();
	
	public GamePlayManager.PlayerEntity playerEntity;
	
	/// <summary>
	/// Fetched only in create when the controller is shared; handleControls uses it to swap between
	/// the two character modes.
	/// </summary>
	private DogCaneMode dogCaneMode;
	/// <summary>
	/// Vibration strength applied each frame by manageVibration; vibrateController sets it and it
	/// drops to 0 once vibrationTime (0.5 s of interface time) has passed.
	/// </summary>
	public float currentVibration = 0;
	private float vibrationStartTime = 0;
	private float vibrationTime = 0.5f;
    
    /// <summary>
    /// Root of the instantiated marker hierarchy; throwGizmo and playerGizmo are children found by
    /// name in Start.
    /// </summary>
    private GameObject playerGizmos;
	private GameObject throwGizmo;
	private GameObject playerGizmo;
	[HideInInspector]
	public ThrowGizmoBehaviour throwMarkerBehaviour;
	
	[HideInInspector]
	public TorletraStat s_classPower;
	
	public OnCharacterInitEvent onStartEnd;

    private bool validMarkerPosition = false;

    /// <summary>
    /// Ring buffer of the last 5 safe ground positions, sampled at most every walkablePointTick
    /// (0.2 s), so it holds roughly the last second of safe footing; respawn uses it to choose
    /// where a dead player reappears.
    /// </summary>
    private CircularArray<Vector3> walkablePoints = new CircularArray<Vector3>(5);
	private float walkablePointTick = 0.2f;

	/// <summary>
	/// Visible and hidden grace timers in seconds; _Update counts them down and clears the matching
	/// DamageReceiver flag once they reach zero.
	/// </summary>
	private float currentGracePeriod;
	private float hiddenCurrentGracePeriod;
	private float lastWalkablePointCheck;
	public Vector3 lastActiveMovementDirection;
	/// <summary>
	/// Panic can fire again only once panicDelay (2 s) has passed since lastPanicTime.
	/// </summary>
	private float lastPanicTime;
	private float panicDelay = 2f;
	/// <summary>
	/// Seconds Eat has been held while carrying something edible; -1 means idle, and other actions
	/// reset it to -1.
	/// </summary>
	private float eatPressButton = -1f;

	/// <summary>
	/// Object currently highlighted as the pick or interact target; infoTargetChangeTime delays its
	/// info balloon by 0.3 s.
	/// </summary>
	private GameUnitConnector infoTarget;
	private ObjectController infoTargetObjectController;
	private float infoTargetChangeTime;
	public BaloonGui infoBaloon;
	private List<GameObject> objectsToFlash;
	private Color highlightFlashColor;
	private Color highlightBaseColor;

	/// <summary>
	/// Set in handleControls when input is at full deflection; for controllers,
	/// _onCharacterMovingInFrame builds up run speed only while this is true.
	/// </summary>
	private bool movingAtMaxSpeed;
	/// <summary>
	/// True when one input drives the character for all playing players; input is then merged from
	/// every player and vibration goes to every joystick.
	/// </summary>
	private bool isSharedSingleController;
	public OnGenericCharacterEvent onSuperActionExecuted;
	private float lastSuperStartTime;
	private float myCurrentStunTime;

	/// <summary>
	/// Actions currently running; handlePlayerActions ticks them and removes the finished ones.
	/// </summary>
	public List<Action> activeItemActionHandlers = new List<Action>();

	/// <summary>
	/// gatheringRange is the coin pull radius, and collectRangeSqr is a squared distance, so 0.6
	/// collects coins within about 0.77 units.
	/// </summary>
	public float gatheringRange = 3f;
	public float gatheringForce = 1000f;
	public float collectRangeSqr = 0.6f;

	/// <summary>
	/// Shared by all players; when set, movement input and aim handling are skipped and interface
	/// input is ignored.
	/// </summary>
	public static bool playerControlsDisabled;

	private const string getLegendaryString = "GetLegendary";
	private const string getAllPurpleString = "GetAllPurple";
	private const string over9000String = "Over9000";
	private bool waitingInterfaceClosure = false;
	/// <summary>
	/// Minimum seconds between two interactions, checked against the static lastInteractTime.
	/// </summary>
	private const float interactLockTime = 0.5f;
    private const string hitFeedbackFlashCurve = "HitFeedback";
	public const int MaxShowablePlayerNameLength = 13;

    /// <summary>
    /// Static, so the interaction lock is shared by all players: one player's interaction blocks
    /// every player for interactLockTime.
    /// </summary>
    private static float lastInteractTime = 0;
    public PlayerController() {
    }

    public static void ResetLastInteractTime() {
        lastInteractTime = 0;
    }
    
	/// <summary>
	/// Cuts names longer than 13 characters, e.g. a 16-character name keeps its first 13; shorter
	/// names are returned as they are.
	/// </summary>
	public static string getTruncatedPlayerName(string fullName) {
		if (fullName.Length > MaxShowablePlayerNameLength)
		{
			return fullName.Substring(0, MaxShowablePlayerNameLength);
		}
		return fullName;
	}

    /// <summary>
    /// Returns the buffer element at index Count - 1, or Vector3.zero when nothing has been
    /// recorded yet.
    /// </summary>
    private Vector3 lastWalkablePoint {
        get {
			if (walkablePoints.Count > 0) {
				return walkablePoints[(uint)(walkablePoints.Count - 1)];
			} else {
				return Vector3.zero;
			}
        }
    }

    /// <summary>
    /// Teleports every living player that is not already near the target (squared distance under 5,
    /// about 2.24 units) to a random point within ±1.25 units on x and z around it. Smoke puffs are
    /// spawned at both ends, any active aim is cancelled first, and the player marker is moved
    /// along with the player.
    /// </summary>
    public static void warpAllPlayersToTarget(GameUnit targetToWarpTo) {
		foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers) {
			//skip dying players
			if (playerEntity.playerController.isDead()) {
				continue;
			}

			Transform t = playerEntity.playerController.myTransform;

			//skip already arrived players
			if ((t.position - targetToWarpTo.connector.transform.position).sqrMagnitude < 5) {
				continue;
			}

			//we need to stop his aim
			if (playerEntity.playerController.handlingAim) {
				playerEntity.playerController.resetAim();
			}

			//spawn smoke on old position
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_ground_dustpuff", t.position + (Vector3.up * 0.1f), Quaternion.Euler(90, 180, 0));

			//move the player
			t.position = targetToWarpTo.connector.transform.position + new Vector3((UnityEngine.Random.value - 0.5f) * 2.5f, 0, (UnityEngine.Random.value - 0.5f) * 2.5f);
			
			//spawn smoke on new position
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_ground_dustpuff", t.position + (Vector3.up * 0.1f), Quaternion.Euler(90, 180, 0));

			playerEntity.playerController.playerGizmo.transform.position = t.position + new Vector3(0,  playerEntity.playerController.characterPrefab.pickedPointLocalPosition.y + 0.5f, 0);
		}
	}

	public void firstSpawnOnFirstLevel()
	{
	}

	
	public void firstSpawnOnSecondLevel()
	{
	}

	/// <summary>
	/// Optional movement override: when characterMotor is set, handleControls passes the input to
	/// it instead of calling move, a blocked applyMovement calls onCollision, and manageAnimations
	/// is skipped.
	/// </summary>
	public abstract class CharacterMotor {
		protected PlayerController playerController;

		public abstract void handleControls(Vector2 input);
		public abstract void onCollision();
		public abstract void update();
	}

	/// <summary>
	/// Ranking used by getPickTarget: a pickable character beats a throwable item, which beats any
	/// other pickable object.
	/// </summary>
	private enum PickTargetPriority {
		Equipment,
		ThrowableItem,
		ThrowableCharacter
	}

	#region Properties
	/// <summary>
	/// Reads and writes the profile save; the setter also raises GameGui.salamiDirtyFlag.
	/// </summary>
	public static int globalSalami {
		get {
			return TorletraProfileSavegame.getProfileSalami();
		}
		set {
			TorletraProfileSavegame.setProfileSalami(value);
			GameGui.salamiDirtyFlag = true;
		}
	}

	public static int globalDogCoins {
		get {
			return TorletraProfileSavegame.getDogCoins();
		}
		set {
			TorletraProfileSavegame.setDogCoins(value);
		}
	}

	/// <summary>
	/// Reading returns overrideSuperActionHandler when it is set, otherwise the default; writing
	/// changes only the default, so an override masks it without replacing it.
	/// </summary>
	public Action superActionHandler
	{
		get { if (_overrideSuperActionHandler != null) return _overrideSuperActionHandler; else return _superActionHandler; }
		set { _superActionHandler = value; }
	}

	public Action overrideSuperActionHandler
	{
		get { return _overrideSuperActionHandler; }
		set { _overrideSuperActionHandler = value; }
	}

	/// <summary>
	/// Setting this recalculates run speed. Past runToggleTime, the excess is mapped to 0..1 over
	/// runToggleAccelerationTime, drives walkSpeedMultiplier from 1 to 1.5, and is scaled up to
	/// runToggleMaxAccelerationAddition. For example, with toggle time 1, acceleration time 2 and
	/// max addition 3, a value of 2 gives an excess of 1, a fraction of 0.5, a multiplier of 1.25
	/// and additiveRunningSpeed 1.5.
	/// </summary>
	public float movementRunBuildupTime
	{
		get { return _movementRunBuildupTime; }
		set 
		{ 
			_movementRunBuildupTime = value;
            
			float additiveTime = _movementRunBuildupTime - GameOptions.Self.runToggleTime;
            
			if (additiveTime > 0) {
				additiveRunningSpeed = Mathf.InverseLerp (0, GameOptions.Self.runToggleAccelerationTime, additiveTime);
				
				anim.SetFloat("walkSpeedMultiplier", 1.0f + (additiveRunningSpeed * 0.5f));

				additiveRunningSpeed = Mathf.Lerp (0, GameOptions.Self.runToggleMaxAccelerationAddition, additiveRunningSpeed);
			} else {
				anim.SetFloat("walkSpeedMultiplier", 1.0f);
				additiveRunningSpeed = 0;
			}
		}
	}

	public override bool isStunned()
	{
		return currentState == SCMPlayerState.stunned;
	}
	#endregion

	/// <summary>
	/// Amount each button press removes from currentStunAmount in handleStun.
	/// </summary>
	private int stunRecoveryPerClick {get{ return connector[10000][87].asInt; } }

	#region Inputs
	/// <summary>
	/// Any controller type other than Keyboard counts as a controller.
	/// </summary>
	public bool isUsingController {
		get { return (playerEntity.controllerType != ControllerType.Keyboard); }
	}

	public bool isUsingKeyboard {
		get { return (playerEntity.controllerType == ControllerType.Keyboard); }
	}
	#endregion

    [HideInInspector]
	public int playerNumber {
		get{ return _playerNumber; }
		set{ _playerNumber = value; }
	}

	[HideInInspector]
	public string playerSpawnPlaceholder {
		get {
			if (ArenaGameplay.Self != null) {
				return GamePlayManager.Self.playerSpawns[playerNumber];
			}
			else {
				return GamePlayManager.Self.unifiedPlayerSpawn;
			}
		}
	}

	/// <summary>
	/// Looks up the spawn point in this order: this player's placeholder, then "PlayerStart", then
	/// loose lookups of the same two names. With a UnifiedSpawnPointBehaviour the per-player
	/// position at playerNumber is used. Returns false with a null spawnPoint when nothing is
	/// found.
	/// </summary>
	public bool getSpawnPoint(out Transform spawnPoint) {
		GameUnitConnector gPointConnector = SceneManager.Self.getRegisteredGameUnit(playerSpawnPlaceholder, "placeholder");
		
        if (gPointConnector == null) {
			gPointConnector = SceneManager.Self.getRegisteredGameUnit("PlayerStart", "placeholder");
		}

        if (gPointConnector == null) {
			gPointConnector = SceneManager.Self.getLooselyRegisteredGameUnit(playerSpawnPlaceholder, "placeholder");
			if (gPointConnector == null) {
				gPointConnector = SceneManager.Self.getLooselyRegisteredGameUnit("PlayerStart", "placeholder");
			}
		}
		
		if (gPointConnector == null) {
			spawnPoint = null;
			return false;
		}

        UnifiedSpawnPointBehaviour tempUnitfiedSpawnPointBehaviour = gPointConnector.GetComponent<UnifiedSpawnPointBehaviour> ();
		
        if (tempUnitfiedSpawnPointBehaviour != null) {
			spawnPoint = tempUnitfiedSpawnPointBehaviour.positions[playerNumber];
		}
		else {
			spawnPoint = gPointConnector.transform;
		}

		return true;
	}

	#region CharacterController and SCMPlayer Properties
	/// <summary>
	/// Read-only from outside; state is changed only by this class's methods and callbacks.
	/// </summary>
	public SCMPlayerState currentState {
		get {		
			return state;
		}
	}

	public Player inputPlayer	{
		get {			
			return playerEntity.playerRewiredInput;
		}
	}
	#endregion
	
	#region Player Creation

	/// <summary>
	/// Adds a game unit at the origin and attaches a new PlayerController to it; the DogCaneMode is
	/// fetched only in shared-controller mode, since handleControls uses it only there.
	/// </summary>
	public static PlayerController create(string gameUnit, GamePlayManager.PlayerEntity playerEntity, bool isSharedSingleController = false) {
		GameUnit player1 = SceneManager.Self.addGameUnit(gameUnit, Vector3.zero, Quaternion.identity, null, true);
        PlayerController tempPlayer1 = player1.connector.gameObject.AddComponent<PlayerController>();
		
        tempPlayer1.playerEntity = playerEntity;
		tempPlayer1.isSharedSingleController = isSharedSingleController;
		if (isSharedSingleController) {
			tempPlayer1.dogCaneMode = tempPlayer1.GetComponent<DogCaneMode>();
		}

        return tempPlayer1;
	}

	#endregion

	/// <summary>
	/// Starts a vibration pulse unless the player's controller has no motors; manageVibration
	/// applies it and ends it after vibrationTime.
	/// </summary>
	void vibrateController() {
		if (playerEntity.vibrationMotorsCount == 0) {
			return;
		}
		currentVibration = GameOptions.Self.vibrationMultiplier;
		vibrationStartTime = EvilTimer.interfaceTimer.time;
	}
	
	/// <summary>
	/// Sends currentVibration to each motor of the first joystick (of every playing player in
	/// shared mode), then zeroes it once vibrationTime has passed since the pulse started.
	/// </summary>
	void manageVibration() {
		if (isSharedSingleController) {
			foreach (GamePlayManager.PlayerEntity pe in GamePlayManager.Self.playingPlayers) {
				if (pe.playerRewiredInput.controllers.joystickCount != 0) {
					for (int i = 0; i < pe.vibrationMotorsCount; i++) {
						pe.playerRewiredInput.controllers.Joysticks[0].SetVibration(i, currentVibration, false);
					}
				}
			}
		}
		else if (inputPlayer.controllers.joystickCount != 0) {
			for (int i = 0; i < playerEntity.vibrationMotorsCount; i++) {
				inputPlayer.controllers.Joysticks[0].SetVibration(i, currentVibration, false);
			}
		}

		if (EvilTimer.interfaceTimer.time - vibrationStartTime > vibrationTime) {
			currentVibration = 0;
		}
	}
	
	/// <summary>
	/// Other characters can pick this player up while stunned or recovering, which matches _stun
	/// moving the collider onto the pickable layer.
	/// </summary>
	public override bool canBePicked() {	
		return currentState == SCMPlayerState.stunned || recovering;
	}
	
	public Vector3 getGizmoPointedDirection() {
		return playerGizmo.transform.forward;
	}
	
	#region Setup and Initialization
	[HideInInspector]
	protected void Awake() {
		base.Awake ();	
		
		oldState = SCMPlayerState.none;
        state = SCMPlayerState.spawning;
        nextRespawnPoint = null;

        characterPrefab.invulnerable = true;
    }
	
	protected override void cacheCharacterStats() {
		base.cacheCharacterStats();
		s_classPower = g_tier0[60];
    }
	
	/// <summary>
	/// Finishes setup once the unit exists: tags the unit with the player number, builds the eat
	/// and super actions, sets the display name, hooks vibration and hit flashes to damage events,
	/// instantiates the markers, then resets to spawning and fires onStartEnd once.
	/// </summary>
	void Start () {
		characterType = CharacterType.Player;
		
		connector.gameUnit.tag("player" + GamePlayManager.Self.getPlayerNumber(this).ToString());
		
		eatActionHandler = new CharacterActionEat();
		eatActionHandler.initAction(this, Action.ActionType.Generic);
		
		// The super action class is found by name, e.g. a unit named "X" loads
		// "PlayerActionXSuper"; if no such type exists, the call throws and the placeholder super
		// is used instead.
		try {
			superActionHandler = Activator.CreateInstance(Type.GetType("PlayerAction" + connector.gameUnit.gameUnitName + "Super")) as Action;
			superActionHandler.abilityDescription = connector.gameUnit.gameUnitName;
			superActionHandler.abilityName = connector.gameUnit.gameUnitName;
		} catch (System.Exception e) {
			UnityEngine.Debug.LogWarning("No super found for character: " + connector.gameUnit.gameUnitName);
			superActionHandler = Activator.CreateInstance(Type.GetType("PlayerActionPlaceholderSuper")) as Action;
		}

		superActionHandler.initAction(this, Action.ActionType.Generic);

		init ();
		
		//character naming defaults
		try {
			string savedPlayerName = TorletraProfileSavegame.getSavedCharacterName(connector.gameUnit.gameUnitName);
			if (savedPlayerName.IsNullOrEmpty()) {
				connector.gameUnit.rpgUnit.objectStats[1][19].asString = CatalogManager.Self[connector.gameUnit.gameUnitName];
			}
			else {
				connector.gameUnit.rpgUnit.objectStats[1][19].asString = savedPlayerName;
			}
		} catch(Exception e) {
			connector.gameUnit.rpgUnit.objectStats[1][19].asString = CatalogManager.Self[connector.gameUnit.gameUnitName];
		}
		
		connector.gameUnit.rpgUnit.calculateStats();
		
		// Critical hits and kills vibrate the controller unless the hit carries
		// AvoidNotifications.
		onCritical += (CharacterController target, DamageDealer.HitFlags flags) => {
			if ((flags & DamageDealer.HitFlags.AvoidNotifications) != DamageDealer.HitFlags.AvoidNotifications) {
				vibrateController();
			}
		};
		
		onKilledTarget += (CharacterController target, DamageDealer.HitFlags flags) => {
			if ((flags & DamageDealer.HitFlags.AvoidNotifications) != DamageDealer.HitFlags.AvoidNotifications) {
				vibrateController();
			}
		};

		if (damageReceiver != null) {
			damageReceiver.onDamageBlink += playerHitFlashCharacter;
			damageReceiver.onFullDamageEffect += playerFullHitFlashCharacter;
			damageReceiver.onHealingBlink += healFlashCharacter;
		}

		// Enumerating the root Transform visits its direct children; "ThrowMarker" and
		// "PlayerMarker" are bound to this player, and other children are ignored.
		playerGizmos = Instantiate(characterPrefab.playerGizmos);
		foreach (Transform auxTransform in playerGizmos.GetComponentInChildren<Transform>()) {
			
			switch (auxTransform.name) {
				case "ThrowMarker": {
					throwGizmo = auxTransform.gameObject;
					throwMarkerBehaviour = auxTransform.GetComponent<ThrowGizmoBehaviour>();
					throwMarkerBehaviour.setOwner(this);
					throwMarkerBehaviour.hideMarker();
					break;
				}
				case "PlayerMarker": {
					playerGizmo = auxTransform.gameObject;
					playerGizmo.GetComponent<PlayerMarker>().setOwner(this);
					break;
				}
			}
		}
		if (BelsalorGameplay.finalDogModeEnabled)
		{
			playerGizmos.SetActive(false);
		}
 
		if(isUsingKeyboard)
		{
			MouseManager.Self.ShowCursor();
		}

		AmbientSettingsManager.Self.setPlayerLight(characterPrefab.playerLight);

		// Resets to spawning again after init so the first _Update still runs onSpawnStart.
		oldState = SCMPlayerState.none;
		state = SCMPlayerState.spawning;
		nextRespawnPoint = null;
		characterPrefab.resetEffects();

		// One-shot callback: cleared after firing so it cannot run twice.
		if (onStartEnd != null) {
			onStartEnd(this);
			onStartEnd = null;
		}
	}

    /// <summary>
    /// Taking damage stops any run buildup and cancels a pending interface opening before flashing.
    /// </summary>
    public void playerHitFlashCharacter(int damage, CharacterController trueDealer) {
        movementRunBuildupTime = 0.0f;
		characterPrefab.setMotionRunEffect(this, false);
		interfaceOpening.CancelEvent();
		hitFlashCharacter();
	}
	
	public void playerFullHitFlashCharacter(int damage, DamageReceiver.GameDamageTypes damageType, float stopTimeInflicted, CharacterController trueDealer, bool isCriticalHit, DamageDealer.HitFlags flags) {
		if ((flags & DamageDealer.HitFlags.AvoidNotifications) != DamageDealer.HitFlags.AvoidNotifications) {
			vibrateController();
		}	
	}

	/// <summary>
	/// Checks each equipment achievement only while it is known and still locked; Legendary is
	/// skipped in arena games.
	/// </summary>
	public void checkEquipmentRelatedAchievements() {
		bool unlocked;
		if (PlayerProfileManager.Self.getAchievement(getLegendaryString, out unlocked) && !unlocked && ArenaGameplay.Self == null) {
			if (checkForLegendary()) {
				PlayerProfileManager.Self.unlockAchievement(getLegendaryString);
			}
		}
		
		if (PlayerProfileManager.Self.getAchievement(getAllPurpleString, out unlocked) && !unlocked) {
			if (checkForAllPurples()) {
				PlayerProfileManager.Self.unlockAchievement(getAllPurpleString);
			}
		}
		
		if (PlayerProfileManager.Self.getAchievement(over9000String, out unlocked) && !unlocked) {
			if (checkFor9000Power()) {
				PlayerProfileManager.Self.unlockAchievement(over9000String);
			}
		}
	}

	/// <summary>
	/// Reads a slot of the equipment inventory; true when the slot holds an item.
	/// </summary>
	private bool tryGetEquipmentSlot(int slotNumber, out GameUnit itemSlotted) {
		itemSlotted = connector.gameUnit.rpgUnit.inventory[equipmentString].slots[slotNumber];
		return (itemSlotted != null);
	}

	/// <summary>
	/// True when any of slots 0 to 6 holds a Legendary item.
	/// </summary>
	private bool checkForLegendary() {
		GameUnit itemSlotted;

		if (tryGetEquipmentSlot(0, out itemSlotted) && itemSlotted.magicLevel == (int) GameRarity.Legendary) {
			return true;
		}

		if (tryGetEquipmentSlot(1, out itemSlotted) && itemSlotted.magicLevel == (int) GameRarity.Legendary) {
			return true;
		}

		if (tryGetEquipmentSlot(2, out itemSlotted) && itemSlotted.magicLevel == (int) GameRarity.Legendary) {
			return true;
		}

		if (tryGetEquipmentSlot(3, out itemSlotted) && itemSlotted.magicLevel == (int) GameRarity.Legendary) {
			return true;
		}

		if (tryGetEquipmentSlot(4, out itemSlotted) && itemSlotted.magicLevel == (int) GameRarity.Legendary) {
			return true;
		}
		
		if (tryGetEquipmentSlot(5, out itemSlotted) && itemSlotted.magicLevel == (int) GameRarity.Legendary) {
			return true;
		}

		if (tryGetEquipmentSlot(6, out itemSlotted) && itemSlotted.magicLevel == (int) GameRarity.Legendary) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// True only when all seven slots 0 to 6 are filled with items of rarity Pure or higher; any
	/// empty slot makes it false.
	/// </summary>
	private bool checkForAllPurples() {
		GameUnit itemSlotted;

		if (!tryGetEquipmentSlot(0, out itemSlotted) || itemSlotted.magicLevel < (int)GameRarity.Pure) {
			return false;
		}

		if (!tryGetEquipmentSlot(1, out itemSlotted) || itemSlotted.magicLevel < (int)GameRarity.Pure) {
			return false;
		}

		if (!tryGetEquipmentSlot(2, out itemSlotted) || itemSlotted.magicLevel < (int)GameRarity.Pure) {
			return false;
		}

		if (!tryGetEquipmentSlot(3, out itemSlotted) || itemSlotted.magicLevel < (int)GameRarity.Pure) {
			return false;
		}

		if (!tryGetEquipmentSlot(4, out itemSlotted) || itemSlotted.magicLevel < (int)GameRarity.Pure) {
			return false;
		}
		
		if (!tryGetEquipmentSlot(5, out itemSlotted) || itemSlotted.magicLevel < (int)GameRarity.Pure) {
			return false;
		}

		if (!tryGetEquipmentSlot(6, out itemSlotted) || itemSlotted.magicLevel < (int)GameRarity.Pure) {
			return false;
		}

		return true;
	}

	private bool checkFor9000Power() {
		return s_classPower.asInt > 9000;
	}

	/// <summary>
	/// One percent of class power rounded to an integer, e.g. 1234 gives 12.
	/// </summary>
	public int superAbilityManaCostIncrease {
		get {
			return Mathf.RoundToInt(s_classPower.asFloat * 0.01f);
		}
	}

	#endregion

	/// <summary>
	/// Per-frame work outside the gameplay state machine: a pending achievement check, vibration,
	/// and interface opening, closing and switching.
	/// </summary>
	protected override void _alwaysUpdate() {
		base._alwaysUpdate ();
		
		if (equipmentDirtyForAchievement) {
			equipmentDirtyForAchievement = false;
			checkEquipmentRelatedAchievements();
		}
		
		manageVibration();

		// While a dialog is running, any open interface is closed, the opening buildup is
		// cancelled and interactions stay blocked for 0.7 s; nothing else here runs.
		if (dialogStopped) {
			if (currentlyOpenInterface != null) {
				currentlyOpenInterface.closeInterface();
				currentlyOpenInterface = null;
			}
			
			interfaceOpening.CancelEvent();

			interactionStopTime = 0.7f;
			return;
		}

		// True while the player is holding or pressing an open key this frame; decides whether the
		// buildup progress is shown or cancelled.
		bool wasChangingInterface = false;
		
		// Interfaces are unavailable in shared-controller and arena modes and before the game
		// starts.
		if (!playerControlsDisabled && !isSharedSingleController) {
			if (!(GamePlayManager.Self.getGameplay() is ArenaGameplay) &&
			    gameStarted) {
				if (!waitingInterfaceClosure) {
					if (currentlyOpenInterface == null) {
						// Opening needs the playing state, no pause and no interaction lock.
						if (state == SCMPlayerState.playing && !GamePlayManager.gamePaused && interactionStopTime <= 0) {
							//inventory activation and deactivation
							if(isUsingKeyboard) {
								// Keyboard: once the buildup has started, holding any of the four
								// open keys keeps it going; otherwise a fresh press is needed. The
								// key decides which interface opens.
								if (interfaceOpening.getBuildupAmount(GameOptions.Self.interfaceOpeningTimeByPlayers) > 0) {
									wasChangingInterface = true;
									if (inputPlayer.GetButton("Open Inventory")) {
										lastOpenedInterface = GameInterfaceTypes.Inventory;
									}
									else if (inputPlayer.GetButton("Open Map")) {
										lastOpenedInterface = GameInterfaceTypes.Map;
									}
									else if (inputPlayer.GetButton("Open Beliefs")) {
										lastOpenedInterface = GameInterfaceTypes.Beliefs;
									}
									else if (inputPlayer.GetButton("Open QuestLog")) {
										lastOpenedInterface = GameInterfaceTypes.QuestLog;
									}
									else {
										wasChangingInterface = false;
									}
								}
								else {
									wasChangingInterface = true;
									if (inputPlayer.GetButtonDown("Open Inventory")) {
										lastOpenedInterface = GameInterfaceTypes.Inventory;
									}
									else if (inputPlayer.GetButtonDown("Open Map")) {
										lastOpenedInterface = GameInterfaceTypes.Map;
									}
									else if (inputPlayer.GetButtonDown("Open Beliefs")) {
										lastOpenedInterface = GameInterfaceTypes.Beliefs;
									}
									else if (inputPlayer.GetButtonDown("Open QuestLog")) {
										lastOpenedInterface = GameInterfaceTypes.QuestLog;
									}
									else {
										wasChangingInterface = false;
									}	
								}
							}
							else {
								// Controllers use one button and reopen lastOpenedInterface.
								if (interfaceOpening.getBuildupAmount(GameOptions.Self.interfaceOpeningTimeByPlayers) > 0) {
									if (inputPlayer.GetButton("Open Interface")) {
										wasChangingInterface = true;
									}
								}
								else {
									if (inputPlayer.GetButtonDown("Open Interface")) {
										wasChangingInterface = true;
									}
								}
							}
							
							// iterateEvent returns true once the hold reaches the configured time;
							// the HUD is hidden and the game paused before the interface opens.
							if (wasChangingInterface && interfaceOpening.iterateEvent(EvilTimer.gameplayTimer.deltaTime, GameOptions.Self.interfaceOpeningTimeByPlayers)) {
								GameGui.Self.gameObject.SetActive(false);
								GamePlayManager.gamePaused = true;
								EvilAudioManager.Self.PlaySFX("GLOBAL", "toggleInventoryOn", EvilAudioManager.LoopType.NoLoop);
								
								openInterface(playerEntity, SCMInventory.InventoryModes.Normal);
							}
						}
					}
					else if (currentlyOpenInterface.ownerPlayerController == this) {
						
						bool wasToggled = false;
						if(isUsingKeyboard) {
							switch (currentlyOpenInterface.interfaceType) {
							case GameInterfaceTypes.Inventory:
								if (inputPlayer.GetButtonDown("Open Inventory")) {
									wasToggled = true;
								}
								break;
							case GameInterfaceTypes.Map:
								if (inputPlayer.GetButtonDown("Open Map")) {
									wasToggled = true;
								}
								break;
							case GameInterfaceTypes.Beliefs:
								if (inputPlayer.GetButtonDown("Open Beliefs")) {
									wasToggled = true;
								}
								break;
							case GameInterfaceTypes.QuestLog:
								if (inputPlayer.GetButtonDown("Open QuestLog")) {
									wasToggled = true;
								}
								break;
							}
						}
						else {
							if (inputPlayer.GetButtonDown("Open Interface")) {
								wasToggled = true;
							}
						}

						// When closeCalled returns false, the close is pending:
						// waitingInterfaceClosure blocks all interface input until one of the
						// callbacks runs. The first callback finishes the close, restores the HUD
						// and unpauses; the second only clears the flag.
						if (wasToggled || inputPlayer.GetButtonDown("Open Menu")) { //It does it here and not above anyway because of the pause case
							if (!currentlyOpenInterface.closeCalled(false, () => {
								waitingInterfaceClosure = false;
								lastOpenedInterface = currentlyOpenInterface.interfaceType;
								GameGui.Self.gameObject.SetActive(true);
								EvilAudioManager.Self.PlaySFX("GLOBAL", "toggleInventoryOff", EvilAudioManager.LoopType.NoLoop);
								GamePlayManager.gamePaused = false;
								currentlyOpenInterface.closeInterface();
								currentlyOpenInterface = null;
							}, () => {
								waitingInterfaceClosure = false;
							})) {
								//if the close action has been called, call it only once
								waitingInterfaceClosure = true;
								return;
							}
						}
						else if (inputPlayer.GetButtonDown("Cancel")) { //It does it here and not above anyway because of the pause case
							if (!currentlyOpenInterface.closeCalled(true, () => {
								waitingInterfaceClosure = false;
								lastOpenedInterface = currentlyOpenInterface.interfaceType;
								GameGui.Self.gameObject.SetActive(true);
								EvilAudioManager.Self.PlaySFX("GLOBAL", "toggleInventoryOff", EvilAudioManager.LoopType.NoLoop);
								GamePlayManager.gamePaused = false;
								currentlyOpenInterface.closeInterface();
								currentlyOpenInterface = null;
							}, () => {
								waitingInterfaceClosure = false;
							})) {
								//if the close action has been called, call it only once
								waitingInterfaceClosure = true;
								return;
							}
						}

						// Keyboard switching: a different interface key closes the current one and
						// opens the new one in KeepOldMode, while the game stays paused and the
						// HUD hidden.
						if (isUsingKeyboard) {
							GameInterfaceTypes newInterface = GameInterfaceTypes.Null;

							if (inputPlayer.GetButtonDown("Open Inventory")) {
								newInterface = GameInterfaceTypes.Inventory;
							}
							else if (inputPlayer.GetButtonDown("Open Map")) {
								newInterface = GameInterfaceTypes.Map;
							}
							else if (inputPlayer.GetButtonDown("Open Beliefs")) {
								newInterface = GameInterfaceTypes.Beliefs;
							}
							else if (inputPlayer.GetButtonDown("Open QuestLog")) {
								newInterface = GameInterfaceTypes.QuestLog;
							}

							if (newInterface != GameInterfaceTypes.Null && newInterface != lastOpenedInterface) {
								if (!currentlyOpenInterface.closeCalled(false, () => {
									waitingInterfaceClosure = false;
									lastOpenedInterface = newInterface;
									EvilAudioManager.Self.PlaySFX("GLOBAL", "toggleInventoryOn", EvilAudioManager.LoopType.NoLoop);
									openInterface(playerEntity, SCMInventory.InventoryModes.KeepOldMode);
								}, () => {
									waitingInterfaceClosure = false;
								})) {
									//if the close action has been called, call it only once
									waitingInterfaceClosure = true;
									return;
								}
							}
						}
						else if (inputPlayer.GetButtonDown("Menu Interfaces Right") || inputPlayer.GetButtonDown("Menu Interfaces Left")) {
							if (!currentlyOpenInterface.closeCalled(false, () => {
								bool isRight = (inputPlayer.GetButtonDown("Menu Interfaces Right") == true);
								waitingInterfaceClosure = false;
								
								switch (lastOpenedInterface) {
									case GameInterfaceTypes.Inventory:
								if (isRight) {
									lastOpenedInterface = GameInterfaceTypes.Map;
								} else {
									lastOpenedInterface = GameInterfaceTypes.QuestLog;
								}
								break;
							case GameInterfaceTypes.Map:
								if (isRight) {
									lastOpenedInterface = GameInterfaceTypes.Beliefs;
								} else {
									lastOpenedInterface = GameInterfaceTypes.Inventory;
								}
								break;

							case GameInterfaceTypes.Beliefs:
								if (isRight) {
									lastOpenedInterface = GameInterfaceTypes.QuestLog;
								} else {
									lastOpenedInterface = GameInterfaceTypes.Map;
								}
								break;

							case GameInterfaceTypes.QuestLog:
								if (isRight) {
									lastOpenedInterface = GameInterfaceTypes.Inventory;
								} else {
									lastOpenedInterface = GameInterfaceTypes.Beliefs;
								}
								break;

							}
							EvilAudioManager.Self.PlaySFX("GLOBAL", "toggleInventoryOn", EvilAudioManager.LoopType.NoLoop);
							openInterface(playerEntity, SCMInventory.InventoryModes.KeepOldMode);	
							}, () => {
								waitingInterfaceClosure = false;
							})) {
								//if the close action has been called, call it only once
								waitingInterfaceClosure = true;
							}
						}
					}
				}

				// Shows the hold progress while a key is held; otherwise the buildup restarts from
				// zero next time.
				if (wasChangingInterface) {
					GameGui.Self.updateOpeningInterface(this, interfaceOpening.getBuildupAmount(GameOptions.Self.interfaceOpeningTimeByPlayers));
				}
				else {
					interfaceOpening.CancelEvent();
				}
			}
			else {
				// In arena play or before the game starts, any interface is closed and the buildup
				// cancelled.
				interfaceOpening.CancelEvent();
				if (currentlyOpenInterface != null) {
					currentlyOpenInterface.closeInterface();
					currentlyOpenInterface = null;
				}
			}
		}

	}
	
	/**
	 * Function that opens the inventory. One edit from the initial version is that ownerPlayerEntity was added. This is done so that insted of using 'this' it
     * can be used any PlayerController.
	 * 
	 */ 
	public static void openInterface(GamePlayManager.PlayerEntity ownerPlayerEntity, SCMInventory.InventoryModes openMode = SCMInventory.InventoryModes.KeepOldMode, GameUnit otherInterfaceOwner = null) {
		if (currentlyOpenInterface != null) {
			currentlyOpenInterface.closeInterface();
		}
		if (!ownerPlayerEntity.playerController.isUsingKeyboard) {
			MouseManager.Self.HideCursor();
		}
		switch (lastOpenedInterface) {
			case GameInterfaceTypes.Inventory:
					currentlyOpenInterface = SCMInventory.create(ownerPlayerEntity, openMode, otherInterfaceOwner);
					break;
				case GameInterfaceTypes.Map:
					currentlyOpenInterface = MinimapGui.create(ownerPlayerEntity);
					break;
				case GameInterfaceTypes.Beliefs:
					currentlyOpenInterface = BeliefsInterface.create(ownerPlayerEntity);
					break;
				case GameInterfaceTypes.QuestLog:
					currentlyOpenInterface = QuestLogInterface.create(ownerPlayerEntity);
					break;
			}
	}
	
    /// <summary>
    /// -1 selects the default grace time. The longer of the remaining and the requested period is
    /// kept, plus one frame's deltaTime, which offsets the decrement _Update applies; e.g. 0.3 s
    /// left and a request of 1 gives 1 + deltaTime.
    /// </summary>
    public void setGracePeriod(float period = -1) {
		if (period == -1) {
			period = GameOptions.Self.playerGraceTime;
		}
		currentGracePeriod = Mathf.Max(currentGracePeriod, period) + EvilTimer.gameplayTimer.deltaTime;
		damageReceiver.gracePeriodActive = true;
	}

	/// <summary>
	/// Same rules as setGracePeriod, but for the hidden timer and the DamageReceiver's
	/// hiddenGracePeriodActive flag.
	/// </summary>
	public void setHiddenGracePeriod(float period = -1) {
		if (period == -1) {
			period = GameOptions.Self.playerGraceTime;
		}
		hiddenCurrentGracePeriod = Mathf.Max(hiddenCurrentGracePeriod, period) + EvilTimer.gameplayTimer.deltaTime;
		damageReceiver.hiddenGracePeriodActive = true;
	}
	
	public bool isGracePeriodActive {
		get {
			return currentGracePeriod > 0 || hiddenCurrentGracePeriod > 0;
		}
	}

	/// <summary>
	/// Registers the player with every roof overlapping a 0.2-unit sphere at its position; uses the
	/// shared GameOptions.detectedColliders buffer, so the results must be read before the next
	/// overlap query.
	/// </summary>
	private void checkIfInsideBuilding() {
		int foundRoofs = Physics.OverlapSphereNonAlloc(myTransform.position, 0.2f, GameOptions.detectedColliders, 1 << GameOptions.roofLayer);
		
		for ( int sphereI = 0; sphereI < foundRoofs; ++sphereI) {
			RoofHidingManager tempRoofHidingManager = GameOptions.detectedColliders[sphereI].GetComponent<RoofHidingManager>();
			
			if (tempRoofHidingManager != null) {
				tempRoofHidingManager.registerPlayerInside();
			}
		}
	}

	/// <summary>
	/// When not swimming, records the frame's start position as a safe point, but only on solid,
	/// non-shallow, non-variable ground that does not block respawn, while not falling, and at most
	/// once per walkablePointTick.
	/// </summary>
	protected void manageSwimAndRespawn(bool swimDisabled = false) {
		if (!manageSwim(swimDisabled)) {
			SpatialPartitioner.GridPoint gridPoint = getGroundGridPoint();
			if (!falling && !gridPoint.isShallow && gridPoint.ground != Grounds.Variable && !gridPoint.respawnBlocked && (EvilTimer.gameplayTimer.time - lastWalkablePointCheck) >= walkablePointTick) {
				walkablePoints.Add (startFramePosition);
				lastWalkablePointCheck = EvilTimer.gameplayTimer.time;
			}
		}
	}

	/// <summary>
	/// While warping, the markers are hidden and the whole update is skipped.
	/// </summary>
	protected override void _Update() {
		if (warping) {
			if (playerGizmos.activeSelf) {
				playerGizmos.SetActive(false);
			}
			return;
		}
		else if (!playerGizmos.activeSelf) {
			playerGizmos.SetActive(true);
		}

		base._Update();

		//notify that this frame has a valid aim
		bool haveValidAim = false;
		
		// A timer that reaches zero or below clears its DamageReceiver flag on the following
		// frame.
		if (currentGracePeriod > 0) {
			currentGracePeriod -= EvilTimer.gameplayTimer.deltaTime;
		}
		else {
			damageReceiver.gracePeriodActive = false;
		}
		if (hiddenCurrentGracePeriod > 0) {
			hiddenCurrentGracePeriod -= EvilTimer.gameplayTimer.deltaTime;
		}
		else {
			damageReceiver.hiddenGracePeriodActive = false;
		}

		// The character flashes only while the visible grace time is above
		// graceFeedbackFlashPeriod.
		if (currentGracePeriod > GameOptions.Self.graceFeedbackFlashPeriod) 
		{
			graceFlashCharacter();
		}

		//do the interior recognition and collision test
		checkIfInsideBuilding();

		updateCharacterController();

		startFramePosition = myTransform.position;
		
		// Captured before the switch so that a state change made during this frame shows up as
		// "state != oldState" on the next frame, triggering the entry handlers once.
		SCMPlayerState gameObjectsOldControl = state;
		switch (state) {
		// Playing is the only state that reads controls, records safe points, gathers coins and
		// allows aiming.
		case SCMPlayerState.playing:
			if (!playerControlsDisabled) {
				handleControls();
			}
			
			if (!applyMovement(false)) {
				if (characterMotor != null) {
					characterMotor.onCollision ();
				}
			}

			manageSwimAndRespawn (false);

			checkStealth();

			haveValidAim = true;
			
			handlePlayerActions();
			gatherCoins();
			break;

		// In an action, movement is still applied unless an item action locks it; a character
		// motor always gets applyMovement.
		case SCMPlayerState.action:
			manageSwim (false);

			checkStealth();

			handlePlayerActions();
			
			// NOTE: character motors handle directly applyMovement
			if (((combatItemActionHandler == null || !combatItemActionHandler.movementLocked) && (utilityItemActionHandler == null || !utilityItemActionHandler.movementLocked)) || characterMotor != null) {
				applyMovement(false);
			}
			break;

		// onDieStart runs once on entry and ends by switching to respawnwait.
		case SCMPlayerState.dying:
			handlePlayerActions();

			if (state != oldState) {
				onDieStart();
			}
			break;

		// A stunned player loses any grace period, so it can be hit while down.
		case SCMPlayerState.stunned:
			if (state != oldState) {
				onStunStart();
			}
			
			hiddenCurrentGracePeriod = 0;
			currentGracePeriod = 0;

			handleStun();
			applyMovement(false);
			
			manageSwim (false);
			handlePlayerActions();
			break;

		case SCMPlayerState.respawnwait:
			onRespawnWaitUpdate();
			handlePlayerActions();
			break;

		case SCMPlayerState.spawning:
			if (state != oldState) {
				onSpawnStart();
			}

			handlePlayerActions();
			break;
		}
		
		// cumulative stun countdown
		if (stunCumulativeTimeWindow > 0) {
			stunCumulativeTimeWindow -= EvilTimer.gameplayTimer.deltaTime;
			if (stunCumulativeTimeWindow <= 0) {
				stunCumulativeAmount = 0;
			}
		}
		
		oldState = gameObjectsOldControl;

		// In final dog mode the facing follows the last movement direction. Otherwise controllers
		// aim with the aim stick (single-stick controllers use the menu axes), and the keyboard
		// passes zero because handlePlayerGizmo aims with the mouse instead.
		if (BelsalorGameplay.finalDogModeEnabled) {
			lastAimedDir = lastActiveMovementDirection;
		}
		else if (!dialogStopped && !playerControlsDisabled) {
			Vector3 aimDir = Vector3.zero;

			if (!isUsingKeyboard) {
				if (playerEntity.hasSingleStickController) {
					aimDir = new Vector3(-inputPlayer.GetAxis("Menu Horizontal"), 0, -inputPlayer.GetAxis("Menu Vertical"));
				}
				else {
					aimDir = new Vector3(-inputPlayer.GetAxis("Aim Horizontal"), 0, -inputPlayer.GetAxis("Aim Vertical"));
				}
			}
					
			lastAimedDir = handlePlayerGizmo(aimDir);

			// Aiming a throw is handled only if the player was in the playing state this frame.
			if (haveValidAim) {
				handleAim(aimDir);
			}
		}

		cooldownIteration();

		// An aim is dropped as soon as nothing is carried or the player leaves the playing state.
		if (handlingAim && (!hasPickedObject || state != SCMPlayerState.playing))
		{
			resetAim();
		}

		if (characterMotor == null) {
			manageAnimations();
		}

		if (_hasPickedObject) {
			managePickedObject();
		}

		dirVector = Vector3.zero;

		if (!managedFloorDamageThisFrame) {
			floorTickTimeGap = 0f;
		}
	}

	/// <summary>
	/// Ticks every action still busy or active and removes the rest after the loop, since the list
	/// cannot change while it is being enumerated. Once no remaining action reports animStateBusy,
	/// an action state returns to playing, even if some action is still marked active.
	/// </summary>
	private void handlePlayerActions() {
		if (activeItemActionHandlers.Count > 0) {
			List<Action> toDelete = new List<Action>();
			bool allAnimationStatesFinished = false;
			foreach (Action action in activeItemActionHandlers) {
				if (action.animStateBusy || action.actionIsActive) {
					action.handleAction();
					if (action.animStateBusy) {
						allAnimationStatesFinished = true;
					}
				}
				else {
					toDelete.Add(action);
				}
			}
			foreach (Action action in toDelete) {
				activeItemActionHandlers.Remove(action);
			}
			if (!allAnimationStatesFinished && state == SCMPlayerState.action) {
				state = SCMPlayerState.playing;
			}
		}
	}

	/// <summary>
	/// A cooldown is paused while its own action is the one running in the action state. Otherwise
	/// it counts down, and it is cleared on the first frame after it goes below zero; e.g. 0.5 s at
	/// 0.1 s frames takes about seven frames.
	/// </summary>
	private void cooldownIteration() {
		if (isCombatItemActionInCooldown) {
			if (state != SCMPlayerState.action || lastStartedAction != combatItemActionHandler) {

				if (currentCombatItemActionCooldown >= 0) {
					currentCombatItemActionCooldown -= EvilTimer.gameplayTimer.deltaTime;
				}
				else {
					isCombatItemActionInCooldown = false;
					itemActionCooldownReady();
				}
			}
		}
		
		if (isUtilityItemActionInCooldown) {
			if (state != SCMPlayerState.action || lastStartedAction != utilityItemActionHandler) {
				
				if (currentUtilityItemActionCooldown >= 0) {
					currentUtilityItemActionCooldown -= EvilTimer.gameplayTimer.deltaTime;
				}
				else {
					isUtilityItemActionInCooldown = false;
					offhandActionCooldownReady();
				}
			}
		}
	}

	/// <summary>
	/// Coins within gatheringRange of the first fire point are pulled toward it with a force scaled
	/// by deltaTime, and collected once within sqrt(collectRangeSqr). Each coin collider must carry
	/// MoneyBehaviour and a Rigidbody.
	/// </summary>
	private void gatherCoins() {
		int sphereHittedColliders = Physics.OverlapSphereNonAlloc(characterPrefab.bulletFirePoints[0].position, gatheringRange, GameOptions.detectedColliders, 1 << GameOptions.coinsLayer);
		
		for (int sphereI = 0; sphereI < sphereHittedColliders; ++sphereI) {
			Vector3 dirVector = new Vector3(characterPrefab.bulletFirePoints[0].position.x - GameOptions.detectedColliders[sphereI].transform.position.x,
			                                characterPrefab.bulletFirePoints[0].position.y - GameOptions.detectedColliders[sphereI].transform.position.y,
			                                characterPrefab.bulletFirePoints[0].position.z - GameOptions.detectedColliders[sphereI].transform.position.z);
			float distanceSqr = dirVector.sqrMagnitude;

			if (distanceSqr <= collectRangeSqr)
			{
				GameOptions.detectedColliders[sphereI].GetComponent<MoneyBehaviour>().collectCoin(this);
			}
			else
			{
				GameOptions.detectedColliders[sphereI].GetComponent<Rigidbody>().AddForce(dirVector.normalized * gatheringForce * EvilTimer.gameplayTimer.deltaTime, ForceMode.Acceleration);
			}
		}
	}

	/// <summary>
	/// Movement code sets anim_walking during the frame; it is cleared after being sent so that a
	/// frame without movement stops the walk animation.
	/// </summary>
	protected override void manageAnimations() {
		if (!characterPrefab.immovable) {
			anim.SetBool("walk", anim_walking);
		}

		anim_walking = false;
	}

	/// <summary>
	/// Run speed builds up on keyboard, or on a controller held at full deflection; it resets while
	/// swimming or carrying an object that slows the carrier.
	/// </summary>
	protected override void _onCharacterMovingInFrame(float currentSpeed) {
		// run boost for keyboard controls
		if ((isUsingController && !movingAtMaxSpeed) ||
			isCharacterSwimming ||
			(pickedObject != null && pickedObjectObjectController.myCarriedImpairment == ObjectController.CarryImpairment.Slowed))
		{
			movementRunBuildupTime = 0.0f;
			characterPrefab.setMotionRunEffect(this, false);
		}
		else {
			movementRunBuildupTime += EvilTimer.gameplayTimer.deltaTime;
			
			if (additiveRunningSpeed != 0) {
				characterPrefab.setMotionRunEffect(this, true);
			}
		}

		base._onCharacterMovingInFrame (currentSpeed);
		lastActiveMovementDirection = getLastMotionVector();
	}

	/// <summary>
	/// Stopping after running past runToggleTime plays the braking animation and effect, and keeps
	/// 1/8 of the last velocity as knockForce for a short slide.
	/// </summary>
	protected override void _onCharacterNotMovingInFrame() {
		if (movementRunBuildupTime > GameOptions.Self.runToggleTime) {
			Vector3 lastMotionVector = lastActiveMovementDirection * actualWalkSpeed;
			
			knockForce = lastMotionVector * 0.125f;

			anim.SetBool("braking", true);
			
			characterPrefab.fireMotionBrakeEffect(this, lastMotionVector * 1.5f);
		}
		else {
			anim.SetBool("braking", false);
		}

		movementRunBuildupTime = 0;
		characterPrefab.setMotionRunEffect(this, false);

		base._onCharacterNotMovingInFrame();
	}

	private void itemActionCooldownReady() {

	}

	private void offhandActionCooldownReady() {

	}

	/// <summary>
	/// Every stealth object (trigger colliders included) within detectHiddenMeters loses stealth,
	/// and a discovery balloon appears when removeStealth returns true.
	/// </summary>
	private void checkStealth() {
		int sphereHittedColliders = Physics.OverlapSphereNonAlloc(myTransform.position, detectHiddenMeters, GameOptions.detectedColliders, 1 << GameOptions.stealthLayer, QueryTriggerInteraction.Collide);
						
		for ( int sphereI = 0; sphereI < sphereHittedColliders; ++sphereI) {
			if (SceneManager.GetRootGameObject(GameOptions.detectedColliders[sphereI].transform).GetComponent<StealthObject>().removeStealth()) {
				myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["Baloon_Discovery1"], characterPrefab.flyingNumbers, this, 2.0f);
			}
		}
	}

	/// <summary>
	/// The shared interface is destroyed immediately when this player is deactivated, even if
	/// another player opened it.
	/// </summary>
	protected override void onObjectDeactivated(PooledObjectControllerBehaviour myself) {
		if (currentlyOpenInterface != null) {
			DestroyImmediate(currentlyOpenInterface.gameObject);
		}
		
		base.onObjectDeactivated(myself);
	}
				
	/// <summary>
	/// Without a motor the facing follows the aim direction instead of the movement speed.
	/// </summary>
	public override void setLookDirection(float xSpeed)
	{
		if (characterMotor == null) {
			xSpeed = lastAimedDir.x;
		}
		base.setLookDirection (xSpeed);
	}
	
	/// <summary>
	/// Reads movement, applies it, then, unless stopTime or an interaction lock is active, handles
	/// the one button action for this frame. A triggered action returns early; otherwise the pick
	/// or interact target is updated and highlighted.
	/// </summary>
	public void handleControls() {
		movingAtMaxSpeed = false;
		if (!gameStarted || dialogStopped) {
			return;
		}
		
		Vector2 newInputDir = Vector2.zero;
		// Shared mode averages the inputs of all players pushing past 0.1 squared magnitude; e.g.
		// full (1,0) and (0,1) give (0.5,0.5).
		if (isSharedSingleController) {
			Vector2 inputDir = Vector2.zero;
			int playerCount = 0;
			foreach (GamePlayManager.PlayerEntity pe in GamePlayManager.Self.playingPlayers) {
				if (pe.playerRewiredInput.GetButton("ForceStand")) {
					inputDir = Vector2.zero;
				}
				else {
					inputDir = new Vector2(-pe.playerRewiredInput.GetAxis("Move Horizontal"), -pe.playerRewiredInput.GetAxis("Move Vertical"));
				}

				if (pe.controllerType == ControllerType.Keyboard) {
					// Keyboard diagonals are normalized: (1,1) has squared magnitude 2, above 0.9,
					// so it becomes unit length and counts as full speed.
					if (inputDir.sqrMagnitude > 0.9f) {
						inputDir.Normalize();
						movingAtMaxSpeed = true;
					}
				}
				else {
					// Stick magnitude is remapped through lerpProportion and applied to the
					// normalized direction; a scale of 0.7 or more counts as full speed. A zero
					// stick stays zero after normalizing.
					float inputScale = UtilityMethods.lerpProportion(0, 0.6f, 0.2f, 1f, inputDir.magnitude);
					inputDir.Normalize();
					inputDir *= inputScale;
					if (inputScale >= 0.7f) {
						movingAtMaxSpeed = true;
					}
				}

				if (inputDir.sqrMagnitude > 0.1f) {
					playerCount++;
					newInputDir += inputDir;
				}
			}

			if (playerCount > 0) {
				newInputDir /= (float)playerCount;
			}
		}
		else {
			if (inputPlayer.GetButtonDown("Swap Item Right")) {
				changeItem(1);
			}
			else if (inputPlayer.GetButtonDown("Swap Item Left")) {
				changeItem(-1);
			}

			if (inputPlayer.GetButton("ForceStand")) {
				newInputDir = Vector2.zero;
			}
			else {
				newInputDir = new Vector2(-inputPlayer.GetAxis("Move Horizontal"), -inputPlayer.GetAxis("Move Vertical"));
			}

			if (isUsingKeyboard) {
				if (newInputDir.sqrMagnitude > 0.9f) {
					newInputDir.Normalize();
					movingAtMaxSpeed = true;
				}
			}
			else {
				float inputScale = UtilityMethods.lerpProportion(0, 0.6f, 0.2f, 1f, newInputDir.magnitude);
				newInputDir.Normalize();
				newInputDir *= inputScale;
				if (inputScale >= 0.7f) {
					movingAtMaxSpeed = true;
				}
			}
		}

		if (characterMotor == null) {
			move (newInputDir.x, newInputDir.y, false, false);
		}
		else {
			characterMotor.handleControls(newInputDir);
		}

		if (stopTime > 0 || interactionStopTime > 0) {
			return;
		}
		
		// pick and interact systems
		ObjectController pcObj = null;
		GameUnitConnector intTarget = null;
		bool foundPickTarget = false;
		bool foundInteractTarget = false;
		// Swimming blocks picking and interacting. A pick target takes precedence over an interact
		// target, and the shared controller can only interact.
		if (!isCharacterSwimming) {
			if (isSharedSingleController) {
				pcObj = null;
				foundPickTarget = false;
				foundInteractTarget = getInteractTarget(out intTarget);
			}
			else {
				foundPickTarget = getPickTarget(out pcObj);
				if (!foundPickTarget) {
					foundInteractTarget = getInteractTarget(out intTarget);
				}
			}
		}

		// other control systems	
		if (isSharedSingleController) {
			foreach (GamePlayManager.PlayerEntity pe in GamePlayManager.Self.playingPlayers) {
				if (pe.playerRewiredInput.GetButtonDown("Special Ability")) {
					movementRunBuildupTime = 0;
					characterPrefab.setMotionRunEffect(this, false);

					dogCaneMode.swap(this);
					UnityEngine.Debug.Log("Pressed Dog Special Ability");
					return;
				}
			}

			if (!dogCaneMode.isCane) {
				foreach (GamePlayManager.PlayerEntity pe in GamePlayManager.Self.playingPlayers) {
					if (pe.playerRewiredInput.GetAnyButtonDown()) {
						EvilAudioManager.Self.PlaySFX3D("3DSOUND", "Bark", myTransform, EvilAudioManager.LoopType.NoLoop);
						break;
					}
				}
			}

			foreach (GamePlayManager.PlayerEntity pe in GamePlayManager.Self.playingPlayers) {
				if (pe.playerRewiredInput.GetButtonDown("Utility")) {
					UnityEngine.Debug.Log("Pressed Dog Utility");
				}
			}
		}
		else {
			//special ability
			if (inputPlayer.GetButtonDown("Special Ability") && EvilTimer.gameplayTimer.time > (lastSuperStartTime + 1)) {
				eatPressButton = -1;
				doSuperAction();
				return;
			}
			
			if (inputPlayer.GetButtonDown("Panic") && EvilTimer.gameplayTimer.time > (lastPanicTime + panicDelay)) {
				lastPanicTime = EvilTimer.gameplayTimer.time;
				vibrateController();
				CameraController.Self.shakeCamera(1.2f, ShakeClass.Minor);
				anim.SetTrigger("panic");
				EvilAudioManager.Self.PlaySFX3D("3DSOUND", "PanicScream", myTransform, EvilAudioManager.LoopType.NoLoop);
				return;
			}

			//offhand action
			if (!hasPickedObject && inputPlayer.GetButtonDown("Utility")) {
				if (utilityItemActionHandler != null) {
					doUtilityItemAction();
					eatPressButton = -1;
				}
				else {
					FlyingNumbersGui.createOnomatopoeia(characterPrefab.flyingNumbers.position, CatalogManager.Self["MISSING_OFFHAND"], GameOptions.Self.dodgeAuxColor);
					EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);	
				}
				return;
			}

			//combat action
			if (!hasPickedObject && inputPlayer.GetButtonDown("Strike")) {
				if (combatItemActionHandler != null) {
					doCombatItemAction();
					eatPressButton = -1;
				}
				else {
					FlyingNumbersGui.createOnomatopoeia(characterPrefab.flyingNumbers.position, CatalogManager.Self["MISSING_ITEM"], GameOptions.Self.dodgeAuxColor);
					EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);	
				}
				return;
			}

			//throw system	
			if (hasPickedObject) {

				if (isUsingController) {
					if(inputPlayer.GetButtonDown("Throw")) {
						throwObject();
						return;
					}
				}
				else if (isUsingKeyboard && inputPlayer.GetButtonUp("Throw") && handlingAim) {
					throwObject();
					return;
				}
			}
		}
		// While carrying, no target info is shown.
		if (hasPickedObject) {

			infoTarget = null;
			infoTargetObjectController = null;
			objectsToFlash = null;
			if (infoBaloon != null) {
				infoBaloon.closeAndRecycle();
			}
			infoBaloon = null;

			//eat an object
			if (pickedObjectObjectController.eatableBehaviour != null) {
				if (inputPlayer.GetButtonDown("Eat")) {
					eatPressButton = 0.0f;
				}
				if (inputPlayer.GetButton("Eat") && eatPressButton >= 0.0f) {
					eatPressButton += EvilTimer.gameplayTimer.deltaTime;
					if (eatPressButton > 0.0f) {
						eatPressButton = -1;
						resetAim();
						doEatAction();
						return;
					}
				}
			}
			else {
				eatPressButton = -1;
			}
		}
		else {
			GameUnitConnector newInfoTarget = null;
			bool isInteractTarget = false;

			//pick an object or interact
			if (foundPickTarget) {
				newInfoTarget = pcObj.connector;
			}
			else if (foundInteractTarget) {
				newInfoTarget = intTarget;
				isInteractTarget = true;
			}

			// Any player's Pickup triggers an interaction in shared mode.
			if (isSharedSingleController) {
				foreach (GamePlayManager.PlayerEntity pe in GamePlayManager.Self.playingPlayers) {
					if (pe.playerRewiredInput.GetButtonDown("Pickup")) {
						if (foundInteractTarget && interact(intTarget)) {
							eatPressButton = -1;
						}
						break;
					}
				}
			}
			else if (inputPlayer.GetButtonDown("Pickup")) {
				// A successful pick returns at once; a failed pick does not fall back to
				// interacting.
				if (foundPickTarget) {
					if (pickObject(pcObj)) {
						return;
					}
				}
				else if (foundInteractTarget && interact(intTarget)) {
					eatPressButton = -1;
				}
			}

			//Info render for targets in area
			if (newInfoTarget != infoTarget) {
				infoTargetChangeTime = EvilTimer.gameplayTimer.time;
				infoTarget = newInfoTarget;

				if (infoBaloon != null) {
					infoBaloon.closeAndRecycle();
				}
				infoBaloon = null;

				if (infoTarget == null) {
					infoTargetObjectController = null;
					objectsToFlash = null;
					return;
				}

				infoTargetObjectController = infoTarget.GetComponent<ObjectController>();

				InteractionFlasher ifl = infoTarget.gameObject.GetComponent<InteractionFlasher>();
				if (ifl) {
					objectsToFlash = ifl.highlightRenderers;
				}
				else {
					objectsToFlash = new List<GameObject>() { infoTarget.gameObject };
				}

				if (infoTarget.gameUnit.isTagged(equipmentString)) {
					// non standard rarity colors, we'll try to match what happens with BaseRpgItem.GameRarity enum values
					highlightFlashColor = LootSystem.getRarityColor(infoTarget);
				}
				else {
					highlightFlashColor = GameOptions.Self.nonEquipHighlightColor;
				}

				highlightBaseColor = highlightFlashColor;
				highlightBaseColor.a = 0f;
			}

			if (infoTarget == null) {
				return;
			}

			// color flashing
			for (int objIter = 0; objIter < objectsToFlash.Count; objIter++) {
				FlasherUtility.flashToColor(objectsToFlash[objIter], highlightBaseColor, highlightFlashColor, 1.2f, hitFeedbackFlashCurve, FlasherUtility.FlashingElement.Renderer, false, string.Empty);
			}

			// No balloons in arena play or without a game GUI.
			if (ArenaGameplay.Self != null || GameGui.Self == null) {
				return;
			}

			// info rendering
			if (infoBaloon == null && (EvilTimer.gameplayTimer.time - infoTargetChangeTime) > 0.3f) {
				
				// The interact balloon shows the bound Pickup key for the active device, unless a
				// balloon already exists for that transform.
				if (isInteractTarget) {
					if (!hasPickedObject) {
						//interact
						string pickString = string.Empty;

						if(isUsingController) {
							pickString = ControlsMenuGuiRewired.getControllerKeyStringForAction("Pickup", Pole.Positive);
						}
						else {
							pickString = ControlsMenuGuiRewired.getKeyboardKeyStringForAction("Pickup", Pole.Positive);
						}
						if (!BaloonGui.baloonsDictionary.ContainsKey(infoTarget.transform)) {
							infoBaloon = BaloonGui.createEmpty(infoTarget.transform, "      " + pickString + "      ");
						}
					}
				}
				else if (infoTarget.gameUnit.isTagged(equipmentString)) {
					//pick an equipment
					string itemName = LootSystem.getCompositeItemName(infoTarget).ToUpper();
					string itemLevel = string.Empty;

					//level only for weapons, items and tools
					itemLevel = CatalogManager.Self["ITEM_LEVEL_SHORT"] + ". " + infoTarget.gameUnit.tier.ToString();
					
					string itemColor = "[" + ColorUtility.ToHtmlStringRGBA(LootSystem.getRarityTextColor(infoTarget)) + "]";
					itemName = itemColor + itemName + "[-]";
					
					BaloonGui.BalloonOpeningType balloonType;
					
					//description (in shops)
					if (infoTargetObjectController.lockSlot != null && infoTargetObjectController.lockSlot.standType != ObjectStandLockSlot.StandType.NONE) {
						itemName += "\n[FFFFFF]" + itemLevel + "    " + infoTargetObjectController.lockSlot.requestPriceString(connector) + "[-]";
						balloonType = BaloonGui.BalloonOpeningType.Shop;
					}
					else {
						itemName += "\n[FFFFFF]" + itemLevel + "[-]";
						balloonType = BaloonGui.BalloonOpeningType.Ground;
					}

					itemName += "\n[FFFFFF]" + CatalogManager.Self[infoTarget[2][182].asString + "_SLOT"].ToUpper() + "[-]";

					string itemDescription = "\n[hrs]\n";

					if (infoTarget.gameUnit.isTagged("EquipmentItem") || infoTarget.gameUnit.isTagged("EquipmentOffhand")) {
						itemDescription += LootSystem.getUsableItemStats(infoTarget, this); //Can be empty
					}

					string itemStats = LootSystem.getCompositeItemStats(infoTarget, true, true); 
					string itemSetInfo = LootSystem.getItemSetInfo(infoTarget); //Can be empty
					string itemPerks = LootSystem.getCompositeItemPerks(infoTarget, true);
					// Newlines go between non-empty parts only; e.g. stats "A", no set info and
					// perks "P" give "A\nP".
					string setPerksSeparator = (!itemStats.IsNullOrEmpty() && (!itemPerks.IsNullOrEmpty() || !itemSetInfo.IsNullOrEmpty())) ? "\n" : String.Empty;
					string setPerksSeparator2 = (!itemPerks.IsNullOrEmpty() && !itemSetInfo.IsNullOrEmpty()) ? "\n" : String.Empty;

					itemDescription += itemStats + setPerksSeparator + itemSetInfo + setPerksSeparator2 + itemPerks;

					string itemEnhaceLevel = string.Empty;

					infoBaloon = BaloonGui.createShopDouble(characterPrefab.flyingNumbers.transform, itemName, this, balloonType, itemDescription, itemEnhaceLevel);
				}
				else if (infoTargetObjectController.lockSlot != null) { //Aka it is an npc in a shop
					string shopNpcName = infoTarget[2][19].asString;
					if (CatalogManager.containKey(shopNpcName)) {
						shopNpcName = CatalogManager.Self[shopNpcName].ToUpper();
						shopNpcName = "[FFFFFF]" + shopNpcName + "[-]";
						
						if (infoTargetObjectController.lockSlot.standType != ObjectStandLockSlot.StandType.NONE) {
							shopNpcName += "\n"+infoTargetObjectController.lockSlot.requestPriceString(connector);
							infoBaloon = BaloonGui.createShopDouble(characterPrefab.flyingNumbers.transform, shopNpcName, this, BaloonGui.BalloonOpeningType.Shop);
						}
						else {
							infoBaloon = BaloonGui.createShop(characterPrefab.flyingNumbers.transform, shopNpcName);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The eat action enters the action list and the action state only if it starts.
	/// </summary>
	void doEatAction() {
		if (eatActionHandler.startAction()) {
			state = SCMPlayerState.action;
			activeItemActionHandlers.Add(eatActionHandler);
		}
	}

	/// <summary>
	/// onSuperActionExecuted fires and the 1 s gate restarts only when the super actually starts.
	/// </summary>
	void doSuperAction() {
		if (superActionHandler.startAction()) {
			if (onSuperActionExecuted != null) {
				onSuperActionExecuted();
			}
			
			lastSuperStartTime = EvilTimer.gameplayTimer.time;

			state = SCMPlayerState.action;
			activeItemActionHandlers.Add(superActionHandler);
		}
	}

	public void actionPrerequisitesNotMetFeedback() {
		if (bloodSugarEnabled) {
			FlyingNumbersGui.createOnomatopoeia(characterPrefab.flyingNumbers.position, CatalogManager.Self["OUT_OF_HEALTH"], GameOptions.Self.dodgeAuxColor);
		}
		else {
			FlyingNumbersGui.createOnomatopoeia(characterPrefab.flyingNumbers.position, CatalogManager.Self["OUT_OF_MANA"], GameOptions.Self.dodgeAuxColor);
		}
		
		EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
	}

	/// <summary>
	/// Does nothing while on cooldown. An action already in the list is reset and restarted,
	/// otherwise it is added; a failed start plays a failure sound and starts no cooldown. The
	/// cooldown is max(globalCooldown, cooldownMultiplier × base), e.g. max(0.3, 0.8 × 1) = 0.8.
	/// </summary>
	void doCombatItemAction() {
		if (isCombatItemActionInCooldown) {
			return;
		}

		bool alreadyInActiveActions = false;
		if (activeItemActionHandlers.Count > 0 && activeItemActionHandlers.Contains(combatItemActionHandler)) {
			combatItemActionHandler.resetAction();
			if (!combatItemActionHandler.startAction()) {
				alreadyInActiveActions = true;
			}
		}
		else if (!combatItemActionHandler.startAction()) {
			alreadyInActiveActions = true;
		}
		else {
			activeItemActionHandlers.Add(combatItemActionHandler);
		}

		if (alreadyInActiveActions) {
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "actionStartFailed", myTransform, EvilAudioManager.LoopType.NoLoop);
			return;
		}

		state = SCMPlayerState.action;
		lastStartedAction = combatItemActionHandler;

		isCombatItemActionInCooldown = true;
		currentCombatItemActionCooldown = Mathf.Max(GameOptions.Self.globalCooldown, cooldownMultiplier * combatItemActionHandler.itemBaseCooldown);
	}

	/// <summary>
	/// Same flow as the combat action, but the cooldown starts even while stunned, and a stunned
	/// player stays in the stunned state instead of entering action.
	/// </summary>
	void doUtilityItemAction() {
		if (isUtilityItemActionInCooldown) {
			return;
		}
		
		bool alreadyInActiveActions = false;
		if (activeItemActionHandlers.Count > 0 && activeItemActionHandlers.Contains(utilityItemActionHandler)) {
			utilityItemActionHandler.resetAction();
			if (!utilityItemActionHandler.startAction()) {
				alreadyInActiveActions = true;
			}
		}
		else if (!utilityItemActionHandler.startAction()) {
			alreadyInActiveActions = true;
		}
		else {
			activeItemActionHandlers.Add(utilityItemActionHandler);
		}

		if (alreadyInActiveActions) {
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "actionStartFailed", myTransform, EvilAudioManager.LoopType.NoLoop);
			return;
		}

		lastStartedAction = utilityItemActionHandler;

		isUtilityItemActionInCooldown = true;
		currentUtilityItemActionCooldown = Mathf.Max(GameOptions.Self.globalCooldown, cooldownMultiplier * utilityItemActionHandler.itemBaseCooldown);
		
		if (isStunned()) {
			return;
		}
		state = SCMPlayerState.action;
	}

	/// <summary>
	/// Picks the nearest object in range within the highest priority class present. The first
	/// throwable item replaces any plain object whatever the distance, and the first pickable
	/// character replaces both. The player itself and objects already held by someone are skipped.
	/// Distances are squared, starting from 1000.
	/// </summary>
	private bool getPickTarget(out ObjectController _pickedObject) {
		_pickedObject = null;

		bool foundTarget = false;
		PickTargetPriority priorityLevel = PickTargetPriority.Equipment;
		
		float maxDistance = 1000f;
		int sphereHittedColliders = Physics.OverlapSphereNonAlloc(characterPrefab.pickUpPoint.position, GameOptions.Self.interactionPickupRange, GameOptions.detectedColliders, 1 << GameOptions.pickableLayer);
		for (int sphereI = 0; sphereI < sphereHittedColliders; ++sphereI) {
			ObjectController pickableObjectController = SceneManager.GetRootGameObject(GameOptions.detectedColliders[sphereI].transform).GetComponent<ObjectController>();
			if (pickableObjectController == objectController) {
				continue;
			}
			if (pickableObjectController.myPicker != null) {
				continue;
			}

			if (pickableObjectController.characterController != null && pickableObjectController.characterController.canBePicked()) {
				if (priorityLevel != PickTargetPriority.ThrowableCharacter) {
					priorityLevel = PickTargetPriority.ThrowableCharacter;
					_pickedObject = pickableObjectController;
					foundTarget = true;

					maxDistance = (myTransform.position - pickableObjectController.myTransform.position).sqrMagnitude;
				}
				else {
					float distSqr = (myTransform.position - pickableObjectController.myTransform.position).sqrMagnitude;
					if (distSqr < maxDistance) {
						_pickedObject = pickableObjectController;
						maxDistance = distSqr;
					}
				}
			}

			if (priorityLevel == PickTargetPriority.ThrowableCharacter) {
				continue;
			}

			if (pickableObjectController.hasThrowBehaviour) {
				if (priorityLevel != PickTargetPriority.ThrowableItem) {
					priorityLevel = PickTargetPriority.ThrowableItem;
					_pickedObject = pickableObjectController;
					foundTarget = true;
					
					maxDistance = (myTransform.position - pickableObjectController.myTransform.position).sqrMagnitude;
				}
				else {
					float distSqr = (myTransform.position - pickableObjectController.myTransform.position).sqrMagnitude;
					if (distSqr < maxDistance) {
						_pickedObject = pickableObjectController;
						maxDistance = distSqr;
					}
				}
			}

			if (priorityLevel == PickTargetPriority.ThrowableItem) {
				continue;
			}

			if (!foundTarget) {
				_pickedObject = pickableObjectController;
				foundTarget = true;
				
				maxDistance = (myTransform.position - pickableObjectController.myTransform.position).sqrMagnitude;
			}
			else {
				float distSqr = (myTransform.position - pickableObjectController.myTransform.position).sqrMagnitude;
				if (distSqr < maxDistance) {
					_pickedObject = pickableObjectController;
					maxDistance = distSqr;
				}	
			}
		}

		return foundTarget;
	}

	/// <summary>
	/// Throw distances of 0.51 or less drop the object instead of throwing it; the distance is
	/// reset to the minimum afterwards.
	/// </summary>
	public override void startThrow() {
		if (!hasPickedObject) {
			return;
		}
		
		lastThrowDistance = throwMarkerBehaviour.getAnisotropicLength(lastThrowDistance);
		if (lastThrowDistance <= 0.51f) {
			dropObject();
		}
		else {
			pickedObjectObjectController.throwMe(throwGizmo.transform.forward, lastThrowDistance, this);
			unsetPickedObject();
		}

		lastThrowDistance = GameOptions.Self.minThrowDistance;
	}
	
	/// <summary>
	/// Uses the aimed distance only when the marker position was valid this frame; stopTime freezes
	/// the thrower for throwStopTime.
	/// </summary>
	public override void throwObject() {
		if(validMarkerPosition) {
			lastThrowDistance = ThrowBehaviour.getThrowDistance(currentAimDistance, throwDistanceBonus);
		}
		else {
			lastThrowDistance = GameOptions.Self.minThrowDistance;
		}

		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "lancio", myTransform, EvilAudioManager.LoopType.NoLoop);
		anim.SetTrigger("throw");

        stopTime = throwStopTime;
		startThrow();
	}

	/// <summary>
	/// Respawn sequence flags, in the order they become true: mustRespawnASAP (point chosen),
	/// cameraRespawnGhostActive (camera travelling), readyForMeteroRespawn (meteor pending),
	/// respawnMeteorFalling.
	/// </summary>
	private bool mustRespawnASAP;
    private Vector3? nextRespawnPoint = null;
	private bool readyForMeteroRespawn;
	private bool respawnMeteorFalling;
	private CameraGhost myCameraGhost;

	/// <summary>
	/// Queues a respawn and returns true only when dying or waiting, no death camera is running, no
	/// respawn is queued yet, and Respawn was pressed if required. The point is this player's
	/// spawn, or else a recent safe point of the leader (or of this player if the leader is missing
	/// or dead) when it lies inside the extended camera rect, falling back to the leader's last
	/// position.
	/// </summary>
	public bool respawn(bool requirePress, bool atRespawnPoint) {

        if (cameraDeathGhostActive)
        {
            return false;
        }

        if (!requirePress || inputPlayer.GetButtonDown("Respawn"))
        {
            if (state != SCMPlayerState.respawnwait && state != SCMPlayerState.dying) {
                return false;
            }

            if (mustRespawnASAP) {
                return false;
            }

            mustRespawnASAP = true;

            if (atRespawnPoint) {
                Transform gPoint;
                if (!getSpawnPoint(out gPoint)) {
                    UnityEngine.Debug.LogError("Spawn not found: " + playerSpawnPlaceholder);
                    return false;
                }
                nextRespawnPoint = gPoint.position;
            } else {
                PlayerController leaderPC = BelsalorGameplay.Self.getLeaderPlayerPC();
                if (leaderPC == null || leaderPC.isDead()) {
                    if (CameraController.checkIfObjectIsInsideExtendedCameraRect(lastWalkablePoint.x, lastWalkablePoint.z)) {
                        nextRespawnPoint = lastWalkablePoint;
                    }
                    else {
                        nextRespawnPoint = BelsalorGameplay.Self.lastLeaderPosition;
                    }
                }
                else if (CameraController.checkIfObjectIsInsideExtendedCameraRect(leaderPC.lastWalkablePoint.x, leaderPC.lastWalkablePoint.z)) {
                    nextRespawnPoint = leaderPC.lastWalkablePoint;
                } else {
                    nextRespawnPoint = BelsalorGameplay.Self.lastLeaderPosition;
                }
            }
            return true;
        } else {
			return false;
		}
	}
	
	/// <summary>
	/// Runs each frame in respawnwait. A queued respawn first moves a camera ghost to the point
	/// offset by the camera lock; when it arrives, a meteor is dropped on the point. If no meteor
	/// is created, the drop is tried again next frame. When the meteor is destroyed, the player
	/// returns to spawning, invulnerable and with respawn grace.
	/// </summary>
	public void onRespawnWaitUpdate() {
		if (readyForMeteroRespawn) {
            Vector3 groundHitPoint = Vector3.zero;

			respawnMeteorFalling = true;
            DroppedBulletBehaviour dropBullet = MeteorRainScript.fireOneMeteor(nextRespawnPoint.Value, 0.0f, DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, "OPPOSITE"), "PlayerRespawnMeteorBullet", skillPower, 300, String.Empty, this, (meteor) => {
                meteor.onBulletDestroy += () => {
                    // The lambda captures the local variable, so it reads the ground hit point
                    // that fireOneMeteor writes to the out parameter.
                    nextRespawnPoint = groundHitPoint;
                    myCameraGhost.linkStatus = CameraGhost.CameraGhostLink.LinkedToTarget;
                    state = SCMPlayerState.spawning;
					characterPrefab.invulnerable = true;
                    respawnMeteorFalling = false;
                    setGracePeriod(GameOptions.Self.playerRespawnGraceTime);
                };
			}, out groundHitPoint);

            if (dropBullet != null) {
                readyForMeteroRespawn = false;
            }
		}
		else if (mustRespawnASAP) {
			mustRespawnASAP = false;
			cameraRespawnGhostActive = true;
			myCameraGhost = CameraController.Self.playerRespawnCameraGhosting(this, nextRespawnPoint.Value + characterPrefab.cameraLock.localPosition);
			myCameraGhost.onMoveEnd += (CameraGhost _myCameraGhost) => {
                _myCameraGhost.linkStatus = CameraGhost.CameraGhostLink.Unlinked;
                readyForMeteroRespawn = true;
				cameraRespawnGhostActive = false;
			};
		}
	}

	/// <summary>
	/// True during any step of the death or respawn camera and meteor sequence.
	/// </summary>
	public bool isInRespawnWaitRequence() {
		return (cameraDeathGhostActive || mustRespawnASAP || cameraRespawnGhostActive || readyForMeteroRespawn || respawnMeteorFalling);
	}

	/// <summary>
	/// Refills pooled stats 72 and 73 to their maximum.
	/// </summary>
	public void refillHealthAndMana() {
		connector.gameUnit.refillPooledStatToMax(72);
		connector.gameUnit.refillPooledStatToMax(73);
	}

	public void refillHealthAndManaAndSetVulnerable() {
		connector.gameUnit.refillPooledStatToMax(72);
		connector.gameUnit.refillPooledStatToMax(73);

		characterPrefab.invulnerable = false;
	}

	//it's called only once
    public void onSpawnStart() {
		connector.gameUnit.rpgUnit.recalcPerks(false);
		connector.gameUnit.rpgUnit.onStatsRecalculated += refillHealthAndManaAndSetVulnerable;

		if (combatItemActionHandler != null) {
			combatItemActionHandler.resetAction();
		}

		((UnityEngine.Component)characterPrefab.characterCollider).gameObject.layer = GameOptions.characterLayer;
		playerGizmo.SetActive(true);
		
		if (characterPrefab.hasShadow) {
			characterPrefab.shadow.SetActive(true);
		}
		
		if (!nextRespawnPoint.HasValue) {
			Transform gPoint;
			if (getSpawnPoint(out gPoint)) {
				nextRespawnPoint = gPoint.position;
			}
			else {
				UnityEngine.Debug.LogError("spawn not found: " + playerSpawnPlaceholder);
			}
		}

		if (nextRespawnPoint.HasValue) {
			myTransform.SetPositionAndRotation(nextRespawnPoint.Value, Quaternion.identity);
		}
		else {
			myTransform.rotation = Quaternion.identity;
		}

		anim.SetBool("dead", false);
		anim.SetTrigger("spawn");
		
		spawnEffects();
	}

	//It's called by animevents
	public void onSpawnFinished() {
        state = SCMPlayerState.playing;
    }

	//It's called by animevents
    public void onRecoveryFinished() {
		state = SCMPlayerState.playing;
	}

	/// <summary>
	/// Resets the running actions and movement effects; dialogStopped then makes both update
	/// methods skip input.
	/// </summary>
	public override bool dialogStart() {
		base.dialogStart ();
		if (state == SCMPlayerState.action && combatItemActionHandler != null) {
			combatItemActionHandler.resetAction();
		}
		if (eatActionHandler != null) {
			eatActionHandler.resetAction();
		}
		if (superActionHandler != null) {
			superActionHandler.resetAction();
		}
		characterPrefab.resetMovementEffects();
		dialogStopped = true;
		
		return true;
	}
	
	public override bool dialogEnd() {
		base.dialogEnd ();
		dialogStopped = false;

		return true;
	}

	/// <summary>
	/// Only a playing or acting player can be stunned, and only if the base accepts the stun. All
	/// actions are reset, the stun amount and time are loaded, and the collider moves to the
	/// pickable layer so getPickTarget of other players can find it.
	/// </summary>
	public override bool _stun(int stunPower) {
		if (state != SCMPlayerState.playing && state != SCMPlayerState.action) {
			return false;
		}

		if (!base._stun (stunPower)) {
			return false;
		}

		recovering = false;

		if (infoBaloon != null) {
			infoBaloon.closeAndRecycle();
		}
		infoBaloon = null;
		
		if (combatItemActionHandler != null) {
			combatItemActionHandler.resetAction();
		}
		if (utilityItemActionHandler != null) {
			utilityItemActionHandler.resetAction();
		}
		if (eatActionHandler != null) {
			eatActionHandler.resetAction();
		}
		if (superActionHandler != null) {
			superActionHandler.resetAction();
		}
		
		currentStunAmount = GameOptions.Self.defaultPlayerStunAmount;
		myCurrentStunTime = GameOptions.Self.basePlayerStunTime;
		
		characterPrefab.resetMovementEffects();
		
		state = SCMPlayerState.stunned;

		vibrateController();

		((UnityEngine.Component)characterPrefab.characterCollider).gameObject.layer = GameOptions.pickableLayer;

		return true;
	}

	/// <summary>
	/// The layer, timers and stunned animation are restored every time; the base unstun, recovery
	/// and grace period apply only if the player was actually stunned. Arena play uses a 0.35 s
	/// grace instead of the default.
	/// </summary>
	public override void _unstun(bool selfRecovered) {
		if (GameGui.Self != null) {
			GameGui.Self.setPressButtonMode(playerNumber, false);
		}
		((UnityEngine.Component)characterPrefab.characterCollider).gameObject.layer = GameOptions.characterLayer;
		
		myCurrentStunTime = -1;
		currentStunAmount = -1;

		anim.SetBool("stunned", false);

		if (state != SCMPlayerState.stunned) {
			return;
		}

		base._unstun(selfRecovered);

		recovering = true;
		
		if (ArenaGameplay.Self == null) {
			interactionStopTime = 0.35f;
			setGracePeriod();
		} else {
			interactionStopTime = 0.35f;
			setGracePeriod(0.35f);
		}
	}

	/// <summary>
	/// Runs on the first stunned frame; the stun effect appears after 0.5 s only if the player is
	/// still stunned by then.
	/// </summary>
	public void onStunStart() {
		dropObject ();

		characterPrefab.resetMovementEffects();
		
		if (GameGui.Self != null) {
			GameGui.Self.setPressButtonMode(playerNumber, true);
		}
		
		fall();
		
		anim.SetBool("stunned", true);
		Easing.easeFloat(0, 1, 0.5f, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete((Easing es) => {
			if (characterPrefab.StunEffect != null && state == SCMPlayerState.stunned) {
				characterPrefab.StunEffect.SetActive(true);
			}
		});
	}
	
	/// <summary>
	/// Ends the stun when myCurrentStunTime runs out or presses bring currentStunAmount to 0 or
	/// below; e.g. an amount of 10 at 2 per press takes 5 presses. stunRecoveryDisabled freezes
	/// both.
	/// </summary>
	public void handleStun() {
		if (stunRecoveryDisabled) {
			return;
		}

		myCurrentStunTime -= EvilTimer.gameplayTimer.deltaTime;

		if (inputPlayer.GetAnyButtonDown()) {
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "RecoverPush", myTransform.position, EvilAudioManager.LoopType.NoLoop);
			currentStunAmount -= stunRecoveryPerClick;
			if (GameGui.Self != null) {
				GameGui.Self.triggerPressButton(playerNumber);
			}
			
			scaleManager.bounceOnce(null, GameOptions.Self.objectsBouncingTime * 0.5f);
		}

		//shadow
		if (characterPrefab.hasShadow) {
			// The shadow is hidden while another character carries this player.
			if (objectController.myPicker != null) {
				if (characterPrefab.shadow.activeInHierarchy) {
					characterPrefab.shadow.SetActive(false);
				}
			}
			else {
				if (!characterPrefab.shadow.activeInHierarchy) {
					characterPrefab.shadow.SetActive(true);
				}
			}
		}

		if (myCurrentStunTime <= 0 || currentStunAmount <= 0) {
			unstun(true);
			stunFastRecover();
			stopTime = 0.25f;
		}
	}

	/// <summary>
	/// Leaves the stunned state immediately: frees the player from any carrier, switches to playing
	/// and plays the fast-recover animation.
	/// </summary>
	public void stunFastRecover() {
		if (objectController.myPicker != null) {
			objectController.myPicker.dropObject();
		}

		if (GameGui.Self != null) {
			GameGui.Self.setPressButtonMode(playerNumber, false);
		}
		
		myTransform.rotation = Quaternion.identity;
		
		recovering = true;
		anim.SetTrigger("fastRecover");
        state = SCMPlayerState.playing;

		objectController.switchToIdle();

		rigidbody.isKinematic = true;
		characterPrefab.characterCollider.isTrigger = true;
		
		characterPrefab.StunEffect.SetActive(false);
	}

	/// <summary>
	/// Works only in the playing state. Dialog-capable targets give 1 s of hidden grace, and the
	/// INTERACT message is sent at most once per interactLockTime across all players.
	/// </summary>
	public bool interact(GameUnitConnector interactTarget) {
		if (state != SCMPlayerState.playing) {
			return false;
		}
		
		// make stun last longer if we're interacting with a character
		CharacterController interactChar = interactTarget.GetComponent<CharacterController> ();
		if (interactChar != null && interactChar.s_dialogAllowed.asBool) {
			setHiddenGracePeriod (1);	
		}

        if (interactTarget != null && (EvilTimer.gameplayTimer.time - lastInteractTime) >= interactLockTime) {
			lastInteractTime = EvilTimer.gameplayTimer.time;
			MessageDispatcher.Self.sendMessage(connector.gameUnit.getID(), interactTarget.gameUnit.getID(), "INTERACT", string.Empty);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Nearest root object in range, on the default, character or pickable layers, whose unit flag
	/// [14][118] is true; the player itself is excluded.
	/// </summary>
	private bool getInteractTarget(out GameUnitConnector _interactTarget) {
		int sphereHittedColliders = Physics.OverlapSphereNonAlloc(characterPrefab.pickUpPoint.position, GameOptions.Self.interactionPickupRange, GameOptions.detectedColliders, 1 << GameOptions.defaultLayer | 1 << GameOptions.characterLayer | 1 << GameOptions.pickableLayer);

        float maxDistance = 1000f;
		_interactTarget = null;
		bool foundTarget = false;
		
		for ( int sphereI = 0; sphereI < sphereHittedColliders; ++sphereI) {
			GameUnitConnector auxConnector = SceneManager.GetRootGameObject(GameOptions.detectedColliders[sphereI].transform).GetComponent<GameUnitConnector>();
			if (auxConnector == null || auxConnector == connector) {
				continue;
			}

			if (auxConnector[14][118].asBool) {
				if (_interactTarget == null) {
					_interactTarget = auxConnector;
					foundTarget = true;

					maxDistance = (myTransform.position - auxConnector.transform.position).sqrMagnitude;
				}
				else {
					float distSqr = (myTransform.position - auxConnector.transform.position).sqrMagnitude;
					if (distSqr < maxDistance) {
						_interactTarget = auxConnector;
						maxDistance = distSqr;
					}	
				}
			}
		}

        return foundTarget;
    }
	
	/// <summary>
	/// Frees the player from a carrier, notifies the gameplay, clears swim, balloon and stun
	/// visuals, and sets dying so _Update runs onDieStart next frame; challenge games also count
	/// the death.
	/// </summary>
	public override void die(CharacterController trueDealer, bool denyPreDeath = false) {
		if (objectController.myPicker != null) {
			objectController.myPicker.dropObject();
		}

		base.die (trueDealer, denyPreDeath);
		GamePlayManager.Self.getGameplay().playerDead(this, trueDealer);

		recovering = false;
		characterPrefab.StunEffect.SetActive(false);

		if (infoBaloon != null) {
			infoBaloon.closeAndRecycle();
		}
		infoBaloon = null;

		anim.SetBool("swim", false);
		_isCharacterSwimming = false;

		state = SCMPlayerState.dying;
		
		if (ChallengeGameplay.Self != null) {
			PlayerProfileManager.Self.incrementStat("deathCounter", 1);
		}
	}

	/// <summary>
	/// Clears every action and the combat cooldown, drops what is carried, stops the object,
	/// removes RemoveOnDeath perks, plays the death effects and starts the death camera; onDieEnd
	/// then switches to respawnwait at once.
	/// </summary>
	public void onDieStart() {
		if (combatItemActionHandler != null) {
			combatItemActionHandler.resetAction();
		}

		if (activeItemActionHandlers.Count > 0) {
			foreach (var aih in activeItemActionHandlers) {
				aih.resetAction();
			}
			activeItemActionHandlers.Clear();
		}

		eatActionHandler.resetAction();
        superActionHandler.resetAction();

		((UnityEngine.Component)characterPrefab.characterCollider).gameObject.layer = GameOptions.debrisLayer;

		dropObject();
		playerGizmo.SetActive(false);
        base.GetComponent<ObjectController>().stop();

        connector.gameUnit.removeAllPerksWithTag("RemoveOnDeath");

		isCombatItemActionInCooldown = false;
		currentCombatItemActionCooldown = -1;

		if (GameGui.Self != null) {
			GameGui.Self.setPressButtonMode(playerNumber, false);
		}

		fall();

		anim.SetBool("dead", true);

		if (characterPrefab.hasShadow) {
			characterPrefab.shadow.SetActive(false);
		}

		characterPrefab.resetMovementEffects();
		
		deathEffects(true);

        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionMagicL", myTransform.position, EvilAudioManager.LoopType.NoLoop);
        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/DeathExplosion", myTransform.position + new Vector3(0, 0.2f, 0.2f), Quaternion.identity);

        cameraDeathGhostActive = true;
        CameraController.Self.playerDeathCameraGhosting(this).onMoveEnd += (CameraGhost ghost) => {
            cameraDeathGhostActive = false;
        };

        onDieEnd();
	}

	/// <summary>
	/// Moves the body 1000 units up while waiting to respawn; onSpawnStart later places it at the
	/// spawn point.
	/// </summary>
	public void onDieEnd() {
        state = SCMPlayerState.respawnwait;
        myTransform.position += Vector3.up * 1000f;
    }

	private void resetAim() {
		throwMarkerBehaviour.hideMarker();
		validMarkerPosition = false;
		currentAimDistance = 0f;
		handlingAim = false;
	}

	private bool handlingAim = false;
	public Vector3 lastAimedDir = Vector3.zero;
	/// <summary>
	/// Controllers aim while the aim stick is deflected; the keyboard aims while Throw is held
	/// after being pressed. Abort Throw cancels. The keyboard places the marker at once;
	/// controllers smooth its rotation and distance by deltaTime times the follow speeds.
	/// </summary>
	private void handleAim(Vector3 aimDir) {		
		if (stopTime > 0 || dialogStopped) {
			throwMarkerBehaviour.hideMarker();
			validMarkerPosition = false;
			return;
		}

		if (!hasPickedObject) {
			return;
		}
		
		if ((isUsingController && aimDir.sqrMagnitude > 0) || (isUsingKeyboard && inputPlayer.GetButton("Throw") && handlingAim)) {
			if (hasPickedObject) {
				if (inputPlayer.GetButtonDown("Abort Throw")) {
					resetAim();
				}
				else if (!handlingAim) {
					handlingAim = true;
					lastAimedDir = lastLookedDirection;
				}
			}
			else {
				resetAim();
			}
		}
		else {
			resetAim();
		}
		
		if (inputPlayer.GetButtonDown("Throw") && isUsingKeyboard) {
			handlingAim = true;
		}
		validMarkerPosition = false;

		if (handlingAim) {
			if (isUsingKeyboard) {
				throwGizmo.transform.SetPositionAndRotation(myTransform.position + new Vector3(0, characterPrefab.pickedPointLocalPosition.y + throwMarkerBehaviour.heightBias, 0), Quaternion.LookRotation(lastAimedDir));
				currentAimDistance = ThrowBehaviour.getThrowDistance(lastAimedDir.magnitude, throwDistanceBonus);
			}
			else {
				throwGizmo.transform.SetPositionAndRotation(myTransform.position + new Vector3(0, characterPrefab.pickedPointLocalPosition.y + throwMarkerBehaviour.heightBias, 0), Quaternion.Slerp(throwGizmo.transform.rotation, Quaternion.LookRotation(lastAimedDir.normalized), EvilTimer.gameplayTimer.deltaTime * GameOptions.Self.aimFollowAngularSpeed));
				currentAimDistance = Mathf.Lerp(currentAimDistance, ThrowBehaviour.getLerpedThrowDistance(lastAimedDir.magnitude, throwDistanceBonus), EvilTimer.gameplayTimer.deltaTime * GameOptions.Self.aimFollowLinearSpeed);
			}
			
			throwMarkerBehaviour.playerHeight = myTransform.position.y;
			if (anim_walking) {
				throwMarkerBehaviour.setNotPrecise();
			}
			validMarkerPosition = true;
			throwMarkerBehaviour.showMarker();
			throwMarkerBehaviour.setSize(myTransform.localScale, currentAimDistance);
		}
	}
	
	/// <summary>
	/// Keyboard: points from the player toward where the mouse ray hits the horizontal plane at the
	/// player's height; with anisotropic movement z is scaled by the cosine of the camera's x
	/// rotation, e.g. 45° gives about 0.71. Controllers use the stick, or 0.1 times the last
	/// direction when idle. The marker is hidden while carried, flying or dead. The returned vector
	/// becomes lastAimedDir.
	/// </summary>
	private Vector3 handlePlayerGizmo(Vector3 aimDir) {
		Vector3 pointedDirection = Vector3.zero;
		if (isUsingKeyboard) {
			Ray ray = CameraController.Self.camera.ScreenPointToRay(Input.mousePosition);
			Plane plane = new Plane(Vector3.up, myTransform.position);
			float distance;
			if (plane.Raycast(ray, out distance)) {
				pointedDirection = ray.GetPoint(distance) - myTransform.position;
				if (GameOptions.Self.anisotropicMovement) {
					pointedDirection.z *= Mathf.Cos(GameOptions.Self.cameraFixedRotation.x * (Mathf.PI / 180));
				}
				if (pointedDirection != Vector3.zero) {
					playerGizmo.transform.SetPositionAndRotation(myTransform.position + new Vector3(0, characterPrefab.pickedPointLocalPosition.y + 0.5f, 0), Quaternion.LookRotation(pointedDirection));
				}
				else {
					playerGizmo.transform.position = myTransform.position + new Vector3(0, characterPrefab.pickedPointLocalPosition.y + 0.5f, 0);
				}
			}
			
		}
		else {
			float mag = aimDir.magnitude;

			if (mag > 0) {
				pointedDirection = aimDir;
			}
			else {
				pointedDirection = lastAimedDir.normalized * 0.1f;
			}

			if (pointedDirection != Vector3.zero) {
				playerGizmo.transform.SetPositionAndRotation(myTransform.position + new Vector3(0, characterPrefab.pickedPointLocalPosition.y + 0.5f, 0), Quaternion.Slerp(playerGizmo.transform.rotation, Quaternion.LookRotation(pointedDirection.normalized), EvilTimer.gameplayTimer.deltaTime * GameOptions.Self.aimFollowAngularSpeed));
			}
			else {
				playerGizmo.transform.position = myTransform.position + new Vector3(0, characterPrefab.pickedPointLocalPosition.y + 0.5f, 0);
			}
		}
		
		playerGizmo.SetActive(true);
		
		if (objectController.myPicker != null || flying || isDead()) {
			playerGizmo.SetActive(false);
		}

		return pointedDirection;
	}

	private int lastChangeItemI = 0;
	private int changeItemLineOffset = 0;
	/// <summary>
	/// Cycles through the belt slots starting after the last index checked, wrapping round; Right
	/// looks for EquipmentItem and Left for EquipmentOffhand. It stops at the first successful
	/// equip; e.g. with 4 slots and last index 3 it tries 0, 1, 2, 3.
	/// </summary>
	private void changeItem(int direction) {
		InventorySlotContainer inventory = connector.gameUnit.rpgUnit.inventory[beltString];

		int maxItemCount = inventory.slots.Length;
		for (int i = 0; i < maxItemCount; ++i) {
			lastChangeItemI++;
			if (lastChangeItemI >= maxItemCount) {
				lastChangeItemI = 0;
			}

			GameUnit itemSlot = inventory.slots[changeItemLineOffset + lastChangeItemI];
			if (itemSlot == null) 
			{
				continue;
			}

			if (direction > 0)
			{
				if (!itemSlot.isTagged ("EquipmentItem")) 
				{
					continue;
				}
			}
			else if (!itemSlot.isTagged ("EquipmentOffhand")) 
			{
				continue;
			}

			if (equipItem (itemSlot, EquipPolicy.Swap, false, true))
			{
				EvilAudioManager.Self.PlaySFX ("GLOBAL", "equipItemFromGround", EvilAudioManager.LoopType.NoLoop);
				return;
			}
		}
	}

    /// <summary>
    /// Dying and waiting for respawn both count as dead.
    /// </summary>
    public override bool isDead()
	{
		if (state == SCMPlayerState.respawnwait || state == SCMPlayerState.dying) {
            return true;
		}

        return false;
    }

    void OnDisable() {
		if (anim.isInitialized) {
			anim.SetBool ("walk", false);
		}
	}

	void OnEnable () {
		anim.SetFloat("meleeAttackType", savedAnimMeleeType);
	}
	
	/// <summary>
	/// Stops vibration on every motor of the first joystick, ignoring any exception, and destroys
	/// the marker hierarchy.
	/// </summary>
	public override void _OnDestroy () {
		base._OnDestroy();
		if (isUsingController) {
			currentVibration = 0;
			try {
				for (int i = 0; i < playerEntity.vibrationMotorsCount; i++) {
					if (playerEntity.playerRewiredInput != null && playerEntity.playerRewiredInput.controllers.Joysticks.Count > 0) {
						playerEntity.playerRewiredInput.controllers.Joysticks[0].SetVibration(i, 0, false);
					}
				}
			}
			catch {}
		}
		
		Destroy (playerGizmos);
	}
	
	public void enableWrapWarning() {
		characterPrefab.wrapWarning.SetActive(true);
	}
	
	public void disableWrapWarning() {
		characterPrefab.wrapWarning.SetActive(false);
	}

	/// <summary>
	/// Hides the player during a warp and clears any stun; _Update skips everything while warping
	/// is set.
	/// </summary>
	public void enableWarpMode() {
		warping = true;
		gameObject.SetActive(false);

		if (isStunned()) {
			unstun(false);
			stunFastRecover();
		}
	}

	/// <summary>
	/// Places the player at reappearPosition and shows it again.
	/// </summary>
	public void disableWarpMode(Vector3 reappearPosition) {
		RaycastHit hit;
		if (Physics.Raycast(myTransform.position + (Vector3.up * 4), Vector3.down, out hit, 8, GameOptions.Self.characterMovementMask)) {
			Vector3 newPlayerPos = myTransform.position;
			newPlayerPos.y = hit.point.y;
			myTransform.position = newPlayerPos;
		}

		myTransform.position = reappearPosition;

		warping = false;

		gameObject.SetActive(true);
	}

	public bool warping;

	/// <summary>
	/// Passes body contacts to every running action.
	/// </summary>
	protected override void onBodyContactWithCharacter(CharacterController contact) {
		if (activeItemActionHandlers.Count == 0) {
			return;
		}
		
		foreach (var item in activeItemActionHandlers) {
			item.onCharacterContact(contact);
		}
	}
}
