/*
 * Implements the shared behaviour of every game character: stat access, inventory and equipment,
 * movement over a height-sampled tile floor, liquids and swimming, perks, carrying, eating and
 * throwing objects, stun build-up, and spawn and death effects. Awake links the prefab's cached
 * components through setUpConnectors and then caches stat handles. init then wires the pool, equip
 * callbacks, room, perks and starting equipment, in an order that later steps rely on. Each frame,
 * Update runs _Update only while gameplay is not paused and _alwaysUpdate on every frame.
 * Subclasses call move to store a direction in dirVector, and applyMovement later turns dirVector
 * and knockForce into a validated position, using the static escapeDirection and fallDirection as
 * scratch state. The nested Action class ties an equipped item's stats and mana cost to its owning
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelnoTec.Pathfind.NavMesh;
using UnityEngine;

[LogicEngineClass]
public abstract partial class CharacterController : GenericController, IPathfindActor
{
	public TargetingBehaviour targetingBehaviour;

	public Vector3 currentTargetingFramePosition;

	public bool blockHitAnimation;

	/// <summary>
	/// Cached stat handles filled in by cacheCharacterStats, so the property getters below read a
	/// field instead of indexing the connector on every call; they are null until Awake has run.
	/// </summary>
	[HideInInspector]
	public TorletraStat s_aimRadius;

	[HideInInspector]
	public TorletraStat s_critical;

	[HideInInspector]
	public TorletraStat s_combatPower;

	[HideInInspector]
	public TorletraStat s_stunnedDmgMod;

	[HideInInspector]
	public TorletraStat s_knockAddition;

	[HideInInspector]
	public TorletraStat s_skillPower;

	[HideInInspector]
	public TorletraStat s_enemyPower;

	[HideInInspector]
	public TorletraStat s_brutalityMul;

	[HideInInspector]
	public TorletraStat s_dodgeChance;

	[HideInInspector]
	public TorletraStat s_incHeal;

	[HideInInspector]
	public TorletraStat s_aggroMod;

	[HideInInspector]
	public TorletraStat s_moveSpeed;

	[HideInInspector]
	public TorletraStat s_stunRes;

	[HideInInspector]
	public TorletraStat s_trueDmgImm;

	[HideInInspector]
	public TorletraStat s_encumbMult;

	[HideInInspector]
	public TorletraStat s_liquidSpdMod;

	[HideInInspector]
	public TorletraStat s_manaShieldEnable;

	[HideInInspector]
	public TorletraStat s_sugarBloodEnabler;

	[HideInInspector]
	public TorletraStat s_throwRangeBonus;

	[HideInInspector]
	public TorletraStat s_cdRed;

	[HideInInspector]
	public TorletraStat s_detectHidden;

	[HideInInspector]
	public TorletraStat s_maxHp;

	[HideInInspector]
	public TorletraStat s_throwPower;

	[HideInInspector]
	public TorletraStat s_maxMana;

	[HideInInspector]
	public TorletraStat s_currentHP;

	[HideInInspector]
	public TorletraStat s_currentMana;

	[HideInInspector]
	public TorletraStat s_dialogAllowed;

	[HideInInspector]
	public TorletraStat s_aggroRange;

	/// <summary>
	/// Stat groups looked up once in cacheCharacterStats; every s_ handle above is taken from one
	/// of these groups.
	/// </summary>
	[HideInInspector]
	public TorletraStatGroup g_fixed;

	[HideInInspector]
	public TorletraStatGroup g_tier0;

	[HideInInspector]
	public TorletraStatGroup g_tier1;

	[HideInInspector]
	public TorletraStatGroup g_cumulative;

	[HideInInspector]
	public TorletraStatGroup g_walkOn;

	[HideInInspector]
	public TorletraStatGroup g_eating;

	[HideInInspector]
	public TorletraStatGroup g_contact;

	/// <summary>
	/// Offset added to the flyingNumbers anchor when showWarning and showNewWarning place their
	/// prefab.
	/// </summary>
	public static readonly Vector3 warningDisplacement = new Vector3(0f, 0.4f, 0.1f);

	/// <summary>
	/// Starting equipment lists keyed by game unit name, shared by all characters;
	/// registerStartingEquipment keeps the first list registered for a name.
	/// </summary>
	private static Dictionary<string, List<string>> startingEquips = new Dictionary<string, List<string>>();

	/// <summary>
	/// Starting perk lists keyed by game unit name; filled by registerStartingPerks, first
	/// registration wins.
	/// </summary>
	private static Dictionary<string, List<string>> startingPerks = new Dictionary<string, List<string>>();

	/// <summary>
	/// Static scratch value shared by every character; applyMovement clears it at the start of each
	/// call, then checkPosition or computePosCollisions write it, so it only holds meaning within
	/// one applyMovement call.
	/// </summary>
	private static Vector3 escapeDirection = Vector3.zero;

	/// <summary>
	/// Set by checkPosition when a sampled slope is too steep; it points along the failing axis
	/// toward the lower sample, and applyMovement uses it as the fall direction.
	/// </summary>
	private static Vector3 fallDirection = Vector3.zero;

	/// <summary>
	/// Ground rays start this far above a point and are cast 8 units down, so floors up to 2 units
	/// above or 6 below the point are found.
	/// </summary>
	private static readonly Vector3 upward = new Vector3(0f, 2f, 0f);

	private static readonly Vector3 smallUpward = new Vector3(0f, 0.4f, 0f);

	private static readonly Vector3 collSideOffset1 = new Vector3(1f, 0f, 0.5f);

	private static readonly Vector3 collSideOffset2 = new Vector3(-1f, 0f, 0.5f);

	private static readonly Vector3 collSideOffset3 = new Vector3(1f, 0f, -0.5f);

	private static readonly Vector3 collSideOffset4 = new Vector3(-1f, 0f, -0.5f);

	public bool beingCameraTracked;

	/// <summary>
	/// Container keys for the character's inventory; Equipment has slots 0 to 6 and Belt slots 0 to
	/// 2, as isCurrentlyEquipped scans them.
	/// </summary>
	public const string equipmentString = "Equipment";

	public const string defaultString = "Default";

	public const string beltString = "Belt";

	/// <summary>
	/// Cleared at the start of each _Update and set by Action.startAction, so it reports whether an
	/// action was attempted during the current frame.
	/// </summary>
	private bool _usedActionThisFrame;

	[HideInInspector]
	public float savedAnimMeleeType;

	/// <summary>
	/// Backing value that the flyingNumberSide getter flips on each read.
	/// </summary>
	private bool _flyingNumberSide;

	/// <summary>
	/// Time and target of the last generic taunt, recorded by sayGenericTaunt.
	/// </summary>
	protected float lastLaughTime;

	protected CharacterController lastLaughedAtChar;

	public bool unbreakable;

	public CharacterType characterType;

	public int _currentAggroHeat;

	/// <summary>
	/// Lazily computed by collisionSize; zero means the size has not been computed yet.
	/// </summary>
	private float _collisionSize;

	public TalkBalloonBehaviour myTalkBalloon;

	/// <summary>
	/// Collider size combined with the transform scale, computed in init only when a damage
	/// receiver and character collider exist.
	/// </summary>
	public Vector3 realColliderSize;

	public RoomBehaviour spawnRoom;

	protected PerspectiveScaleFixer scaleManager;

	/// <summary>
	/// A set, so registering the same bullet twice keeps one entry; destroyAllOwnedBullets empties
	/// it.
	/// </summary>
	private HashSet<BulletBehaviour> ownedBullets = new HashSet<BulletBehaviour>();

	public List<CharacterPrefab> ownedNpcChildren = new List<CharacterPrefab>();

	/// <summary>
	/// Visibility last handed to manageVisibleStatus; _alwaysUpdate compares it with the object
	/// controller's current visibility to detect changes.
	/// </summary>
	private bool wasVisible = true;

	/// <summary>
	/// Action bound to the Equipment item slot; charEquipItem replaces it whenever a unit tagged
	/// EquipmentItem is equipped.
	/// </summary>
	protected Action combatItemActionHandler;

	/// <summary>
	/// Action bound to the Equipment offhand slot; set or cleared alongside equipping and
	/// unequipping units tagged EquipmentOffhand.
	/// </summary>
	protected Action utilityItemActionHandler;

	protected Action lastStartedAction;

	/// <summary>
	/// Belief perks this character added, kept so removeBeliefsPerks removes exactly those shared
	/// perks and no others.
	/// </summary>
	private List<Perk> currentBeliefPerks = new List<Perk>();

	[SerializeField]
	private bool _flying;

	[HideInInspector]
	public bool recovering;

	public Animator anim;

	/// <summary>
	/// Count of equipped pieces per item set name, maintained by attachSetItem and detachSetItem.
	/// </summary>
	private Dictionary<string, int> equippedSetItems = new Dictionary<string, int>();

	/// <summary>
	/// Held object and its controller; _hasPickedObject lets hot paths test for a held object
	/// without a Unity null comparison.
	/// </summary>
	private Transform _pickedObject;

	protected ObjectController _pickedObjectObjectController;

	protected bool _hasPickedObject;

	public CharacterPrefab characterPrefab;

	public FlyingNumbersQueueManager flyingNumbersQueueManager;

	public bool hasFlyingQueueManager;

	public CharacterPreset characterPreset;

	public ObjectController objectController;

	protected bool hasObjectController;

	public BossEncounterBehaviour bossEncounterBehaviour;

	/// <summary>
	/// Pick centre copied from the held object, subtracted in managePickedObject so non-character
	/// objects are held by that point.
	/// </summary>
	protected Vector3 pickedObjectCenter;

	/// <summary>
	/// Set by move during the frame and pushed to the animator, then reset, by manageAnimations.
	/// </summary>
	protected bool anim_walking;

	/// <summary>
	/// Seconds during which move discards input; updateCharacterController counts it down by
	/// gameplay delta time.
	/// </summary>
	public float stopTime;

	public float interactionStopTime;

	/// <summary>
	/// When set, applyMovement skips the slope checks and accepts any raycast-found position.
	/// </summary>
	public bool freeMovement;

	/// <summary>
	/// X scale captured in init; facing changes write plus or minus this value, and
	/// onObjectDeactivated restores it.
	/// </summary>
	private float originalXScale;

	/// <summary>
	/// Last knockback impulse; knockForce fades it to zero over 0.25 seconds counted from
	/// forceTime.
	/// </summary>
	private Vector3 _force;

	private float forceTime;

	[HideInInspector]
	public bool immuneToKnockback;

	[HideInInspector]
	public Vector3 dirVector;

	[HideInInspector]
	public bool overrideSpeedFlag;

	[HideInInspector]
	public Vector3 lastLookedDirection;

	public int aggroHeat;

	/// <summary>
	/// Passed to the camera bounds check for players on every applyMovement call.
	/// </summary>
	private TimeBuildupEvent warpWarningTimer = new TimeBuildupEvent();

	/// <summary>
	/// Added to walk speed unless the held object slows the character.
	/// </summary>
	protected float additiveRunningSpeed;

	/// <summary>
	/// Lookup table for getDirection, indexed by x sign then y sign, with 0 for none, 1 for
	/// positive and 2 for negative.
	/// </summary>
	private int[,] directions = new int[3, 3]
	{
		{ 0, 1, 5 },
		{ 3, 2, 4 },
		{ 7, 8, 6 }
	};

	public OnGenericCharacterEvent onHealthPointsChanged;

	public OnGenericCharacterEvent onManaPointsChanged;

	protected float lastThrowDistance;

	/// <summary>
	/// Raised whenever an equip succeeds through equipItem.
	/// </summary>
	protected bool equipmentDirtyForAchievement;

	public Rigidbody rigidbody;

	public DamageReceiver damageReceiver;

	private bool hasDamageReceiver;

	protected bool hasAnimator;

	protected bool fogOfWar;

	public List<PerkScript> attachedPerkScripts = new List<PerkScript>();

	/// <summary>
	/// Input speed of the current frame; zeroed in _Update and set by move.
	/// </summary>
	private Vector2 _currentFrameSpeed;

	public bool lookDirectionLocked;

	protected bool falling;

	private const float d = 2f;

	private const float d2 = 8f;

	/// <summary>
	/// Axis locks applied to motion in applyMovement and to rigidbody velocity while flying: lockXp
	/// cancels negative x motion, lockXn positive x, lockZp negative z and lockZn positive z.
	/// </summary>
	public bool lockZp;

	public bool lockZn;

	public bool lockXp;

	public bool lockXn;

	/// <summary>
	/// Set when even the escape retry of applyMovement leaves the character on an invalid spot;
	/// while set, move and the knockForce setter are ignored and the old motion vector is kept,
	/// until a valid position or freeMovement clears it.
	/// </summary>
	private bool walkLockPosition;

	/// <summary>
	/// Motion actually applied this frame, in units per second before delta time.
	/// </summary>
	private Vector3 lastMotionVector;

	/// <summary>
	/// While set, a fall uses fallDirection alone instead of blending it with the motion direction;
	/// cleared once the position is valid again.
	/// </summary>
	private bool endJumpFlag;

	/// <summary>
	/// Whether the colliders exist, fixed in init; the Enabled variants are refreshed each
	/// applyMovement and are also read by compensateBoxColliderScale.
	/// </summary>
	private bool hasCharCollider;

	private bool hasCharColliderEnabled;

	private bool hasWallCollider;

	private bool hasWallColliderEnabled;

	/// <summary>
	/// Keeps the full raycast and collision path running for one extra frame after motion stops.
	/// </summary>
	private bool didMoveLastFrame;

	/// <summary>
	/// Screen rectangle of the editor window drawn by OnEditorGUI.
	/// </summary>
	private Rect windowRect = new Rect(40f, 40f, 400f, 600f);

	private const float fallSpeed = 3f;

	/// <summary>
	/// Last carry weight sent to the animator, so the parameter is set only when it changes.
	/// </summary>
	private float oldCarryWeight;

	protected bool _isCharacterSwimming;

	public GameObject currentLiquidContactEffect;

	public int lastLiquidTileElement;

	/// <summary>
	/// Set when manageFloorDamage ran during the frame; cleared in _Update.
	/// </summary>
	protected bool managedFloorDamageThisFrame;

	/// <summary>
	/// Seconds spent on harmful liquid since the last damage tick.
	/// </summary>
	protected float floorTickTimeGap;

	public OnGenericCharacterEvent onCharacterDeath;

	public OnGenericCharacterEvent onCharacterPreDeath;

	public OnGenericCharacterEvent onCharacterControllerDestroy;

	public static float expTableStart = 0f;

	public static List<ExpTableElement> expTable = new List<ExpTableElement>();

	public static bool recordExpTable = false;

	public float currentStunAmount;

	public bool stunRecoveryDisabled;

	/// <summary>
	/// Reopened by _stun and cleared on die and unstun.
	/// </summary>
	protected float stunCumulativeTimeWindow;

	/// <summary>
	/// Stun power accumulated toward stunResistance; reset to zero when a stun triggers.
	/// </summary>
	protected int stunCumulativeAmount;

	/// <summary>
	/// OnTriggerEnter ignores all contacts unless this is set.
	/// </summary>
	public bool characterTriggerContactEnabled;

	public abstract bool isStunned();

	public abstract bool canBePicked();

	public abstract bool isDead();

	protected abstract void onBodyContactWithCharacter(CharacterController contact);

	/// <summary>
	/// Both ground queries delegate to the object controller, so they need setUpConnectors to have
	/// run.
	/// </summary>
	public Vector3 getLiquidPoint()
	{
		return objectController.getLiquidPoint();
	}

	public SpatialPartitioner.GridPoint getGroundGridPoint()
	{
		return objectController.getGroundGridPoint();
	}

	/// <summary>
	/// Reads the prefab's per-subset animation flags; callers check this before driving animator
	/// parameters so prefabs without that subset never receive them. Unknown subsets report false.
	/// </summary>
	public bool hasAnimFlag(AnimationSubsets flag)
	{
		switch (flag)
		{
		case AnimationSubsets.Suffer:
			return characterPrefab.animSuffer;
		case AnimationSubsets.Mobile:
			return characterPrefab.animMobile;
		case AnimationSubsets.Combat:
			return characterPrefab.animCombat;
		case AnimationSubsets.Thrower:
			return characterPrefab.animThrower;
		case AnimationSubsets.Dasher:
			return characterPrefab.animDasher;
		case AnimationSubsets.Stunnable:
			return characterPrefab.animStunnable;
		case AnimationSubsets.Fall:
			return characterPrefab.animFall;
		case AnimationSubsets.Aggroer:
			return characterPrefab.animAggroer;
		case AnimationSubsets.Dead_Carry_Fly_HitIndex_Dodge_Hurt:
			return characterPrefab.dead_Carry_Fly_HitIndex_Dodge_Hurt;
		default:
			return false;
		}
	}

	/// <summary>
	/// Groups must be fetched before the stats drawn from them. The cumulative group comes from the
	/// RPG unit's objectStats directly, and s_dialogAllowed is read from a group reached only
	/// through the connector. Called from Awake after setUpConnectors; virtual so subclasses can
	/// cache more handles.
	/// </summary>
	protected virtual void cacheCharacterStats()
	{
		g_fixed = connector[7];
		g_tier0 = connector[10000];
		g_tier1 = connector[10001];
		g_cumulative = connector.gameUnit.rpgUnit.objectStats[1000];
		g_walkOn = connector[5];
		g_eating = connector[4];
		g_contact = connector[6];
		s_aimRadius = g_fixed[54];
		s_stunRes = g_fixed[59];
		s_trueDmgImm = g_fixed[41];
		s_aggroRange = g_fixed[51];
		s_critical = g_tier0[89];
		s_stunnedDmgMod = g_tier0[82];
		s_knockAddition = g_tier0[83];
		s_enemyPower = g_tier0[71];
		s_brutalityMul = g_tier0[95];
		s_dodgeChance = g_tier0[86];
		s_incHeal = g_tier0[93];
		s_aggroMod = g_tier0[94];
		s_moveSpeed = g_tier0[75];
		s_encumbMult = g_tier0[76];
		s_liquidSpdMod = g_tier0[77];
		s_manaShieldEnable = g_tier0[84];
		s_sugarBloodEnabler = g_tier0[85];
		s_throwRangeBonus = g_tier0[74];
		s_cdRed = g_tier0[88];
		s_detectHidden = g_tier0[90];
		s_skillPower = g_tier1[163];
		s_combatPower = g_tier1[162];
		s_maxHp = g_tier1[160];
		s_throwPower = g_tier1[164];
		s_maxMana = g_tier1[161];
		s_currentHP = g_cumulative[72];
		s_currentMana = g_cumulative[73];
		s_dialogAllowed = connector[14][165];
	}

	public void registerOwnedBullet(BulletBehaviour bullet)
	{
		ownedBullets.Add(bullet);
	}

	public void unregisterOwnedBullet(BulletBehaviour bullet)
	{
		ownedBullets.Remove(bullet);
	}

	/// <summary>
	/// Defuses every registered bullet, then empties the set in one step after the loop.
	/// </summary>
	protected void destroyAllOwnedBullets()
	{
		foreach (BulletBehaviour ownedBullet in ownedBullets)
		{
			ownedBullet.defuseAndDestroyBullet();
		}
		ownedBullets.Clear();
	}

	/// <summary>
	/// Spawns a splash prefab at the liquid surface and plays the matching 3D sound at
	/// soundTransform's position. Caramel reuses the mud effect, Energon pairs its own effect with
	/// the water sound, and any other element does nothing.
	/// </summary>
	public static void addLiquidSplashEffect(int liquidElementInt, Transform soundTransform, Vector3 liquidSurfacePoint)
	{
		switch ((DamageReceiver.GameElementTypes)liquidElementInt)
		{
		case DamageReceiver.GameElementTypes.Lava:
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/lavaSplash", liquidSurfacePoint, Quaternion.identity);
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "lavaSplash", soundTransform.position);
			break;
		case DamageReceiver.GameElementTypes.Mud:
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/mudSplash", liquidSurfacePoint, Quaternion.identity);
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "mudSplash", soundTransform.position);
			break;
		case DamageReceiver.GameElementTypes.Poison:
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/poisonSplash", liquidSurfacePoint, Quaternion.identity);
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "poisonSplash", soundTransform.position);
			break;
		case DamageReceiver.GameElementTypes.Water:
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/waterSplash", liquidSurfacePoint, Quaternion.identity);
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "waterSplash", soundTransform.position);
			break;
		case DamageReceiver.GameElementTypes.Caramel:
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/mudSplash", liquidSurfacePoint, Quaternion.identity);
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "mudSplash", soundTransform.position);
			break;
		case DamageReceiver.GameElementTypes.Energon:
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/energonSplash", liquidSurfacePoint, Quaternion.identity);
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "waterSplash", soundTransform.position);
			break;
		}
	}

	/// <summary>
	/// Returns the spawned contact effect so the caller can keep moving it and later recycle it;
	/// elements without a case return null.
	/// </summary>
	public static GameObject addLiquidContactEffect(int liquidElementInt, Vector3 liquidSurfacePoint)
	{
		switch ((DamageReceiver.GameElementTypes)liquidElementInt)
		{
		case DamageReceiver.GameElementTypes.Lava:
			return SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/lavaContact", liquidSurfacePoint, Quaternion.identity).gameObject;
		case DamageReceiver.GameElementTypes.Mud:
			return SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/mudContact", liquidSurfacePoint, Quaternion.identity).gameObject;
		case DamageReceiver.GameElementTypes.Poison:
			return SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/poisonContact", liquidSurfacePoint, Quaternion.identity).gameObject;
		case DamageReceiver.GameElementTypes.Water:
			return SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/waterContact", liquidSurfacePoint, Quaternion.identity).gameObject;
		case DamageReceiver.GameElementTypes.Caramel:
			return SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/mudContact", liquidSurfacePoint, Quaternion.identity).gameObject;
		case DamageReceiver.GameElementTypes.Energon:
			return SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/energonContact", liquidSurfacePoint, Quaternion.identity).gameObject;
		default:
			return null;
		}
	}

	/// <summary>
	/// _Update runs only while gameplay is not paused, but _alwaysUpdate runs every frame, so walk
	/// effects are silenced and visibility changes are tracked even during a pause.
	/// </summary>
	protected void Update()
	{
		if (!GamePlayManager.gamePaused)
		{
			_Update();
		}
		_alwaysUpdate();
	}

	public bool usedActionThisFrame
	{
		get
		{
			return _usedActionThisFrame;
		}
	}

	/// <summary>
	/// Reading this flips the stored side first, so successive reads alternate true and false; two
	/// reads in one frame give different answers.
	/// </summary>
	public bool flyingNumberSide
	{
		get
		{
			_flyingNumberSide = !_flyingNumberSide;
			return _flyingNumberSide;
		}
	}

	/// <summary>
	/// Returns true only when an effect was showing; callers use this to play a splash just when
	/// contact with liquid ends.
	/// </summary>
	public bool clearLiquidContactEffect()
	{
		if (currentLiquidContactEffect != null)
		{
			currentLiquidContactEffect.GetComponentInChildren<EffectRecycler>().recycleMe();
			currentLiquidContactEffect = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so index is 1 or 2 and the catalog key is
	/// Baloon_Sorry1 or Baloon_Sorry2.
	/// </summary>
	public void sayGenericSorry()
	{
		int index = UnityEngine.Random.Range(1, 3);
		myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["Baloon_Sorry" + index], characterPrefab.flyingNumbers, this, 2f);
	}

	/// <summary>
	/// Traps never taunt. Index runs from 1 to 7; the taunted character and time are recorded
	/// before the balloon opens.
	/// </summary>
	public void sayGenericTaunt(CharacterController killedChar)
	{
		if (characterType == CharacterType.Trap)
		{
			return;
		}
		int index = UnityEngine.Random.Range(1, 8);
		lastLaughTime = EvilTimer.gameplayTimer.time;
		lastLaughedAtChar = killedChar;
		myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["Baloon_Laugh" + index], characterPrefab.flyingNumbers, this, 2f);
	}

	/// <summary>
	/// The catalog key is built from the GameObject name, so each character needs its own Laugh1 to
	/// Laugh3 entries.
	/// </summary>
	public void sayPrivateTaunt()
	{
		int index = UnityEngine.Random.Range(1, 4);
		myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["Baloon_" + base.gameObject.name + "_Laugh" + index], characterPrefab.flyingNumbers, this, 2f);
	}

	/// <summary>
	/// Traps stay silent; otherwise one of two eating balloons is shown.
	/// </summary>
	public void sayOmNom()
	{
		if (characterType == CharacterType.Trap)
		{
			return;
		}
		int index = UnityEngine.Random.Range(1, 3);
		myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["Baloon_EatingChocolate" + index], characterPrefab.flyingNumbers, this, 2f);
	}

	public event OnHittingTarget onHittingTarget;

	/// <summary>
	/// Ticking and explosion damage never reach onHittingTarget, so listeners only see direct hits;
	/// outcome is passed by ref so a listener can change the result.
	/// </summary>
	public void targetHittingEvent(CharacterController target, ref DamageOutcome outcome, DamageDealerTypes damageType)
	{
		if (damageType == DamageDealerTypes.TickingOverTime || damageType == DamageDealerTypes.Explosion)
		{
			return;
		}
		if (this.onHittingTarget != null)
		{
			this.onHittingTarget(target, ref outcome, damageType);
		}
	}

	public event OnSpecificDamageEvent onKilledTarget;

	public event OnSpecificDamageEvent onSlammedDeath;

	public event OnSpecificDamageEvent onCritical;

	public event OnSpecificDamageEvent onDodge;

	public event OnGenericCharacterEvent onSalamiPickup;

	public event OnGenericCharacterEvent onDogCoinsPickup;

	public event OnDamagePreProcessing onDamagePreProcessing;

	/// <summary>
	/// Every value is passed by ref so listeners can rewrite power, perks, element, critical state
	/// and flags before the hit is resolved; with no listeners the values pass through unchanged.
	/// </summary>
	public void onPreProcessingDamageEvent(ref int impactPower, ref string perksToApply, ref DamageReceiver.GameDamageTypes damagingElement, ref bool isCriticalHit, ref DamageDealer.HitFlags flags, CharacterController target)
	{
		if (this.onDamagePreProcessing != null)
		{
			this.onDamagePreProcessing(ref impactPower, ref perksToApply, ref damagingElement, ref isCriticalHit, ref flags, target);
		}
	}

	/// <summary>
	/// The event raisers below all check for subscribers first, so raising with no listeners is a
	/// no-op.
	/// </summary>
	public void pickedSalami()
	{
		if (this.onSalamiPickup != null)
		{
			this.onSalamiPickup();
		}
	}

	public void pickedDogCoins()
	{
		if (this.onDogCoinsPickup != null)
		{
			this.onDogCoinsPickup();
		}
	}

	public void onCriticalEvent(CharacterController target, DamageDealer.HitFlags flags)
	{
		if (this.onCritical != null)
		{
			this.onCritical(target, flags);
		}
	}

	public void onDodgeEvent(CharacterController target, DamageDealer.HitFlags flags)
	{
		if (this.onDodge != null)
		{
			this.onDodge(target, flags);
		}
	}

	public void onKilledTargetEvent(CharacterController target, DamageDealer.HitFlags flags)
	{
		if (this.onKilledTarget != null)
		{
			this.onKilledTarget(target, flags);
		}
	}

	public void onSlammedDeathEvent(CharacterController target, DamageDealer.HitFlags flags)
	{
		if (this.onSlammedDeath != null)
		{
			this.onSlammedDeath(target, flags);
		}
	}

	/// <summary>
	/// Plain wrapper over the public field _currentAggroHeat; no clamping is applied.
	/// </summary>
	public int currentAggroHeat
	{
		get
		{
			return _currentAggroHeat;
		}
		set
		{
			_currentAggroHeat = value;
		}
	}

	public event OnPickedItem onPickedItem;

	/// <summary>
	/// Logic-engine variant. The interactive flag is written before anything else. If the allowance
	/// is unchanged, perks are still recalculated and the callback fires. Disallowing adds the
	/// character to the dialog stop list, and the cast assumes every non-player character is an
	/// NPCController.
	/// </summary>
	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void toggleDialogAllowance(bool dialogAllowed, bool interactive, LEBCallMethod.MessageCallback callback)
	{
		TorletraStat torletraStat = connector.gameUnit.rpgUnit.objectStats[14][165];
		connector.gameUnit.rpgUnit.objectStats[14][118].asBool = interactive;
		if (torletraStat.asBool == dialogAllowed)
		{
			callback("propagate", null);
			connector.gameUnit.rpgUnit.recalcPerks(false);
			return;
		}
		torletraStat.asBool = dialogAllowed;
		if (dialogAllowed)
		{
			GamePlayManager.charsToStopInDialogs.Remove(this);
		}
		else
		{
			GamePlayManager.charsToStopInDialogs.Add(this);
			if (characterType != CharacterType.Player)
			{
				((NPCController)this).targetingBehaviour.wakeUpNpc();
			}
		}
		connector.gameUnit.rpgUnit.recalcPerks(false);
		callback("propagate", null);
	}

	/// <summary>
	/// Same steps as the logic-engine variant without the callback: interactive is always written,
	/// and perks are recalculated on both paths.
	/// </summary>
	public void toggleDialogAllowance(bool dialogAllowed, bool interactive)
	{
		TorletraStat torletraStat = connector.gameUnit.rpgUnit.objectStats[14][165];
		connector.gameUnit.rpgUnit.objectStats[14][118].asBool = interactive;
		if (torletraStat.asBool == dialogAllowed)
		{
			connector.gameUnit.rpgUnit.recalcPerks(false);
			return;
		}
		torletraStat.asBool = dialogAllowed;
		if (dialogAllowed)
		{
			GamePlayManager.charsToStopInDialogs.Remove(this);
		}
		else
		{
			GamePlayManager.charsToStopInDialogs.Add(this);
			if (characterType != CharacterType.Player)
			{
				((NPCController)this).targetingBehaviour.wakeUpNpc();
			}
		}
		connector.gameUnit.rpgUnit.recalcPerks(false);
	}

	/// <summary>
	/// Reads the element of the ground material; an element of 0 counts as none. Returns 0 when
	/// contact with that element harms this character, otherwise 1.
	/// </summary>
	public float getMaterialWeightMul(Grounds material)
	{
		RPGUnit materialRpgUnit = TilesMaterialManager.getMaterialRpgUnit(material);
		int element = materialRpgUnit.computedStats[15][119].asInt;
		if (element != 0 && damageReceiver.isElementContactHarmful(element))
		{
			return 0f;
		}
		return 1f;
	}

	/// <summary>
	/// True when the x scale is negative; setLookDirection writes sign times originalXScale, so
	/// which movement direction that matches depends on the sign the prefab starts with.
	/// </summary>
	public bool isFacingRight()
	{
		return myTransform.localScale.x < 0f;
	}

	/// <summary>
	/// scaleX is the absolute value of the prefab's x scale (x times its sign), so a scale of -1.5
	/// gives 1.5. It is then made positive or negative so the warning mirrors the character's
	/// facing.
	/// </summary>
	protected void showWarning(string color)
	{
		GameObject warning = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Warning" + color, characterPrefab.flyingNumbers.position + warningDisplacement, GameOptions.quaternionFlipped).gameObject;
		float scaleX = warning.transform.localScale.x * Mathf.Sign(warning.transform.localScale.x);
		if (isFacingRight())
		{
			warning.transform.localScale = new Vector3(scaleX, warning.transform.localScale.y, warning.transform.localScale.z);
		}
		else
		{
			warning.transform.localScale = new Vector3(0f - scaleX, warning.transform.localScale.y, warning.transform.localScale.z);
		}
	}

	/// <summary>
	/// Same placement and mirroring as showWarning, using the particle warning prefab.
	/// </summary>
	protected void showNewWarning(string color)
	{
		GameObject warning = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/particle_red_warning", characterPrefab.flyingNumbers.position + warningDisplacement, GameOptions.quaternionFlipped).gameObject;
		float scaleX = warning.transform.localScale.x * Mathf.Sign(warning.transform.localScale.x);
		if (isFacingRight())
		{
			warning.transform.localScale = new Vector3(scaleX, warning.transform.localScale.y, warning.transform.localScale.z);
		}
		else
		{
			warning.transform.localScale = new Vector3(0f - scaleX, warning.transform.localScale.y, warning.transform.localScale.z);
		}
	}

	/// <summary>
	/// Computed on first use as collider width times sizeMultiplier times 0.4; for example width 1
	/// and multiplier 1.5 give 0.6. The cast requires the character collider to be a BoxCollider,
	/// and a computed zero is recomputed on every read.
	/// </summary>
	public float collisionSize
	{
		get
		{
			if (_collisionSize == 0f)
			{
				_collisionSize = ((BoxCollider)characterPrefab.characterCollider).size.x * characterPrefab.sizeMultiplier * 0.4f;
			}
			return _collisionSize;
		}
	}

	/// <summary>
	/// Clears the per-frame flags before subclass logic runs and updates particle effects only
	/// while visible.
	/// </summary>
	protected virtual void _Update()
	{
		_usedActionThisFrame = false;
		_currentFrameSpeed = Vector3.zero;
		managedFloorDamageThisFrame = false;
		if (visible)
		{
			characterPrefab.updateParticleEffects();
		}
	}

	/// <summary>
	/// Silences the walk effect while paused and forwards visibility changes, on paused frames as
	/// well.
	/// </summary>
	protected virtual void _alwaysUpdate()
	{
		if (GamePlayManager.gamePaused)
		{
			characterPrefab.setWalkEffect(0f);
		}
		if (wasVisible != objectController.isVisible)
		{
			manageVisibleStatus(objectController.isVisible);
		}
	}

	/// <summary>
	/// The flying numbers queue only runs while the character is visible.
	/// </summary>
	private void manageVisibleStatus(bool state)
	{
		if (hasFlyingQueueManager)
		{
			flyingNumbersQueueManager.enabled = state;
		}
		wasVisible = state;
	}

	public bool visible
	{
		get
		{
			return objectController.isVisible;
		}
	}

	public Action getCombatItemActionHandler()
	{
		return combatItemActionHandler;
	}

	public Action getUtilityItemActionHandler()
	{
		return utilityItemActionHandler;
	}

	/// <summary>
	/// Both setters store the action and immediately initialise it for the owner; initAction binds
	/// the item in Equipment slot 1 for Item and slot 3 for Offhand when the action has no item
	/// yet.
	/// </summary>
	public void setCombatItemActionHandler(Action action, CharacterController ownerController)
	{
		combatItemActionHandler = action;
		combatItemActionHandler.initAction(ownerController, Action.ActionType.Item);
	}

	public void setUtilityItemActionHandler(Action action, CharacterController ownerController)
	{
		utilityItemActionHandler = action;
		utilityItemActionHandler.initAction(ownerController, Action.ActionType.Offhand);
	}

	/// <summary>
	/// Turning flying on resets the wall bounce multiplier to 1; turning it off leaves the
	/// multiplier as it is.
	/// </summary>
	[HideInInspector]
	public bool flying
	{
		get
		{
			return _flying;
		}
		set
		{
			if (value)
			{
				objectController.selfWallBounceMultiplier = 1f;
			}
			_flying = value;
		}
	}

	/// <summary>
	/// Caches the held object's transform, controller and pick centre together; unsetPickedObject
	/// clears all but the centre, which the next pick overwrites.
	/// </summary>
	protected void setPickedObject(Transform pickedObject, ObjectController pickedObjectOC)
	{
		_pickedObject = pickedObject;
		_hasPickedObject = true;
		_pickedObjectObjectController = pickedObjectOC;
		pickedObjectCenter = pickedObjectOC.pickCenter;
	}

	protected void unsetPickedObject()
	{
		_pickedObject = null;
		_hasPickedObject = false;
		_pickedObjectObjectController = null;
	}

	public Transform pickedObject
	{
		get
		{
			return _pickedObject;
		}
	}

	public ObjectController pickedObjectObjectController
	{
		get
		{
			return _pickedObjectObjectController;
		}
	}

	public bool hasPickedObject
	{
		get
		{
			return _hasPickedObject;
		}
	}

	/// <summary>
	/// The getter returns zero for immune, rooted or immovable characters; otherwise it fades
	/// linearly. For example, a force of (4,0,0) read 0.1 seconds after being set gives Lerp factor
	/// 0.4, so (2.4,0,0); after 0.25 seconds the clamped Lerp gives zero. The setter is ignored
	/// while walk-locked, stores zero for immune characters and restarts the fade timer.
	/// </summary>
	[HideInInspector]
	public Vector3 knockForce
	{
		get
		{
			if (immuneToKnockback || isCharacterRooted || characterPrefab.immovable)
			{
				return Vector3.zero;
			}
			return Vector3.Lerp(_force, Vector3.zero, (EvilTimer.gameplayTimer.time - forceTime) / 0.25f);
		}
		set
		{
			if (!walkLockPosition)
			{
				if (immuneToKnockback)
				{
					_force = Vector3.zero;
				}
				else
				{
					_force = value;
				}
				forceTime = EvilTimer.gameplayTimer.time;
			}
		}
	}

	/// <summary>
	/// Players take their tier from the active level configuration; all other types use their own
	/// game unit tier.
	/// </summary>
	public int tier
	{
		get
		{
			switch (characterType)
			{
			case CharacterType.Player:
				return BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier;
			default:
				return connector.gameUnit.tier;
			}
		}
	}

	/// <summary>
	/// Players read the live throw marker radius, so the cast assumes the Player type is always a
	/// PlayerController; others read the aim radius stat.
	/// </summary>
	public float currentAimRadius
	{
		get
		{
			switch (characterType)
			{
			case CharacterType.Player:
				return (this as PlayerController).throwMarkerBehaviour.getCurrentHitRadius();
			default:
				return s_aimRadius.asFloat;
			}
		}
	}

	/// <summary>
	/// Returns 0 without a connector, and also returns 0, after logging, if reading the stat
	/// throws.
	/// </summary>
	public int criticalChance
	{
		get
		{
			try
			{
				if (!hasConnector)
				{
					return 0;
				}
				return s_critical.asInt;
			}
			catch
			{
				Debug.LogError("Catched error");
				return 0;
			}
		}
	}

	public int combatPower
	{
		get
		{
			return s_combatPower.asInt;
		}
	}

	public float stunnedDamageModifier
	{
		get
		{
			return s_stunnedDmgMod.asFloat;
		}
	}

	public float knockbackAddition
	{
		get
		{
			return s_knockAddition.asFloat;
		}
	}

	/// <summary>
	/// Players use the skill power stat; every other type uses enemy power.
	/// </summary>
	public int skillPower
	{
		get
		{
			switch (characterType)
			{
			case CharacterType.Player:
				return s_skillPower.asInt;
			default:
				return s_enemyPower.asInt;
			}
		}
	}

	protected int enemyPower
	{
		get
		{
			return s_enemyPower.asInt;
		}
	}

	/// <summary>
	/// Converts a percentage bonus into a multiplier: a stat of 25 gives 1.25.
	/// </summary>
	public float brutalityMultiplier
	{
		get
		{
			return 1f + s_brutalityMul.asFloat * 0.01f;
		}
	}

	/// <summary>
	/// Fixed at 2 for all characters.
	/// </summary>
	public int crosshairPrecisionMultiplier
	{
		get
		{
			return 2;
		}
	}

	public int dodgeChance
	{
		get
		{
			return s_dodgeChance.asInt;
		}
	}

	/// <summary>
	/// Percentage to fraction with no base of 1 added: a stat of 100 gives 1.0 and a stat of 50
	/// gives 0.5.
	/// </summary>
	public float incomingHealingMultiplier
	{
		get
		{
			return s_incHeal.asFloat * 0.01f;
		}
	}

	/// <summary>
	/// Negative values clamp to 0, and a failed stat read also yields 0.
	/// </summary>
	public float aggroModifier
	{
		get
		{
			try
			{
				return Mathf.Max(0f, s_aggroMod.asFloat * 0.01f);
			}
			catch
			{
				return 0f;
			}
		}
	}

	/// <summary>
	/// The stat is a percentage, so 120 gives 1.2; isCharacterRooted treats results under 0.1, a
	/// stat under 10, as rooted.
	/// </summary>
	public float movementSpeed
	{
		get
		{
			return s_moveSpeed.asFloat * 0.01f;
		}
	}

	/// <summary>
	/// Carrying an object whose impairment is Slowed multiplies speed by the encumbrance stat and
	/// drops additiveRunningSpeed; for example 1.2 times 0.5 gives 0.6. Any other case adds
	/// additiveRunningSpeed.
	/// </summary>
	public float actualWalkSpeed
	{
		get
		{
			if (hasPickedObject && pickedObjectObjectController.myCarriedImpairment == ObjectController.CarryImpairment.Slowed)
			{
				return movementSpeed * s_encumbMult.asFloat;
			}
			return movementSpeed + additiveRunningSpeed;
		}
	}

	/// <summary>
	/// The liquid speed modifier is used as a raw multiplier, not as a percentage.
	/// </summary>
	public float actualSwimSpeed
	{
		get
		{
			return movementSpeed * s_liquidSpdMod.asFloat;
		}
	}

	/// <summary>
	/// Used by applyMovement for the motion vector: immovable characters get 0, swimmers get swim
	/// speed, all others walk speed.
	/// </summary>
	public float currentSpeed
	{
		get
		{
			if (characterPrefab.immovable)
			{
				return 0f;
			}
			if (isCharacterSwimming)
			{
				return actualSwimSpeed;
			}
			return actualWalkSpeed;
		}
	}

	/// <summary>
	/// Only players have money, read from the static globalSalami shared by all players. The setter
	/// records a decrease against globalSalami in the profile's spent stat before assigning: going
	/// from 100 to 70 records 30, and increases record nothing.
	/// </summary>
	public int money
	{
		get
		{
			if (characterType == CharacterType.Player)
			{
				return PlayerController.globalSalami;
			}
			return 0;
		}
		set
		{
			int spent = PlayerController.globalSalami - value;
			if (spent > 0)
			{
				PlayerProfileManager.Self.incrementStat("salamiSpent", spent);
			}
			if (characterType == CharacterType.Player)
			{
				PlayerController.globalSalami = value;
			}
		}
	}

	/// <summary>
	/// False when no gameplay object exists yet.
	/// </summary>
	public bool gameStarted
	{
		get
		{
			if (GamePlayManager.Self.getGameplay() != null)
			{
				return GamePlayManager.Self.getGameplay().gameStarted;
			}
			return false;
		}
	}

	public bool manaShieldEnabled
	{
		get
		{
			return s_manaShieldEnable.asBool;
		}
	}

	/// <summary>
	/// When set, useMana and checkManaAvailability spend and check health instead of mana.
	/// </summary>
	public bool bloodSugarEnabled
	{
		get
		{
			return s_sugarBloodEnabler.asBool;
		}
	}

	/// <summary>
	/// With blood sugar the cost comes out of health and the character dies at zero or below;
	/// otherwise mana is reduced with no lower bound checked here.
	/// </summary>
	public void useMana(int amount)
	{
		if (bloodSugarEnabled)
		{
			healthPoints -= amount;
			if (healthPoints <= 0)
			{
				die();
			}
		}
		else
		{
			manaPoints -= amount;
		}
	}

	/// <summary>
	/// With blood sugar, health must exceed the cost by at least 1, so cost 10 needs 11 health and
	/// a checked spend leaves the character alive.
	/// </summary>
	public bool checkManaAvailability(int amount)
	{
		if (bloodSugarEnabled)
		{
			return healthPoints >= amount + 1;
		}
		return manaPoints >= amount;
	}

	/// <summary>
	/// Returns 0 before a connector exists. The setter writes the stat and raises
	/// onHealthPointsChanged on every assignment, even when the value does not change.
	/// </summary>
	public int healthPoints
	{
		get
		{
			if (!hasConnector)
			{
				return 0;
			}
			return s_currentHP.asInt;
		}
		set
		{
			s_currentHP.asInt = value;
			if (this.onHealthPointsChanged != null)
			{
				this.onHealthPointsChanged();
			}
		}
	}

	/// <summary>
	/// Floating-point division, so a max of zero yields infinity or NaN rather than an exception;
	/// manaPercentage behaves the same.
	/// </summary>
	public float healthPercentage
	{
		get
		{
			return (float)healthPoints / (float)maxHealthPoints;
		}
	}

	/// <summary>
	/// Returns 0 without a connector, before any stat is read.
	/// </summary>
	public int missingHealthPoints
	{
		get
		{
			if (!hasConnector)
			{
				return 0;
			}
			return maxHealthPoints - healthPoints;
		}
	}

	public int maxHealthPoints
	{
		get
		{
			return s_maxHp.asInt;
		}
	}

	/// <summary>
	/// Same pattern as healthPoints: 0 without a connector, and each assignment raises
	/// onManaPointsChanged.
	/// </summary>
	public int manaPoints
	{
		get
		{
			if (!hasConnector)
			{
				return 0;
			}
			return s_currentMana.asInt;
		}
		set
		{
			s_currentMana.asInt = value;
			if (this.onManaPointsChanged != null)
			{
				this.onManaPointsChanged();
			}
		}
	}

	public float manaPercentage
	{
		get
		{
			return (float)manaPoints / (float)maxManaPoints;
		}
	}

	public int maxManaPoints
	{
		get
		{
			return s_maxMana.asInt;
		}
	}

	public int stunResistance
	{
		get
		{
			return s_stunRes.asInt;
		}
	}

	public bool trueDamageImmune
	{
		get
		{
			return s_trueDmgImm.asBool;
		}
	}

	/// <summary>
	/// The seven effect names below are read from one stat group on every access; spawnEffects,
	/// deathEffects and preDeathEffects use them as prefab names under StaticObjects/Effects or as
	/// sound names, and an empty value selects a default or skips the effect.
	/// </summary>
	public string spawnGfx
	{
		get
		{
			return connector[3][44].asString;
		}
	}

	public string spawnSfx
	{
		get
		{
			return connector[3][45].asString;
		}
	}

	public string deathGfx
	{
		get
		{
			return connector[3][48].asString;
		}
	}

	public string deathSfx
	{
		get
		{
			return connector[3][49].asString;
		}
	}

	public string preDeathGfx
	{
		get
		{
			return connector[3][46].asString;
		}
	}

	public string preDeathSfx
	{
		get
		{
			return connector[3][47].asString;
		}
	}

	public string deathReplaceDebris
	{
		get
		{
			return connector[3][50].asString;
		}
	}

	/// <summary>
	/// Both stop times are global options and do not vary per character.
	/// </summary>
	protected float pickupStopTime
	{
		get
		{
			return GameOptions.Self.basePickupStopTime;
		}
	}

	protected float throwStopTime
	{
		get
		{
			return GameOptions.Self.baseThrowStopTime;
		}
	}

	/// <summary>
	/// Percentage bonus, so 30 gives 0.3.
	/// </summary>
	protected float throwDistanceBonus
	{
		get
		{
			return s_throwRangeBonus.asFloat * 0.01f;
		}
	}

	/// <summary>
	/// Players scale by throw power, all others by enemy power, both given as percentages: 150
	/// gives 1.5.
	/// </summary>
	public float throwImpactMultiplier
	{
		get
		{
			switch (characterType)
			{
			case CharacterType.Player:
				return s_throwPower.asFloat * 0.01f;
			default:
				return s_enemyPower.asFloat * 0.01f;
			}
		}
	}

	/// <summary>
	/// Each stat point removes 0.2 percent of the cooldown: 100 gives 0.8, 500 or more gives 0, and
	/// negative stats clamp to 1.
	/// </summary>
	public float cooldownMultiplier
	{
		get
		{
			return Mathf.Clamp01(1f - s_cdRed.asFloat * 0.002f);
		}
	}

	/// <summary>
	/// The stat is in hundredths of a metre, so 250 gives 2.5.
	/// </summary>
	public float detectHiddenMeters
	{
		get
		{
			return s_detectHidden.asFloat * 0.01f;
		}
	}

	/// <summary>
	/// Throw hooks left empty here for subclasses to override.
	/// </summary>
	public virtual void startThrow()
	{
	}

	public virtual void throwObject()
	{
	}

	/// <summary>
	/// Clears the thrown object's end-of-throw belief script list.
	/// </summary>
	public void applyBeliefsThrowScripts(ThrowBehaviour thrownObject)
	{
		thrownObject.clearBeliefsThrowScriptEnd();
		thrownObject.appliedBeliefsThrowScriptsEnd += null;
	}

	/// <summary>
	/// Records the room as spawn room and registers with it when the room is not null; a null room
	/// still overwrites spawnRoom.
	/// </summary>
	private void joinRoom(RoomBehaviour rpb)
	{
		spawnRoom = rpb;
		if (rpb != null)
		{
			rpb.registerCharacter(this);
		}
	}

	public void applyBeliefsOutStunnedScripts()
	{
	}

	/// <summary>
	/// Pool deactivation hook subscribed in init: it detaches the character from dialog stopping,
	/// effects, perk scripts and equipment, restores the original x scale, and then destroys only
	/// this component, leaving the GameObject with the pool.
	/// </summary>
	protected virtual void onObjectDeactivated(PooledObjectControllerBehaviour myself)
	{
		GamePlayManager.charsToStopInDialogs.Remove(this);
		characterPrefab.resetMovementEffects();
		clearPerkScripts();
		characterPrefab.clearParticleEffects();
		removeEquipmentItems();
		Vector3 localScale = myTransform.localScale;
		localScale.x = originalXScale;
		myTransform.localScale = localScale;
		UnityEngine.Object.Destroy(this);
	}

	/// <summary>
	/// A null target means the shared Default inventory. A null return from addToSlot counts as
	/// success. Players add only to the target container; other types ignore the target and try
	/// each of their own containers in dictionary order until one accepts.
	/// </summary>
	public bool addToInventory(GameUnit gu, InventorySlotContainer targetInventory = null)
	{
		if (targetInventory == null)
		{
			targetInventory = BelsalorGameplay.sharedInventory.rpgUnit.inventory["Default"];
		}
		if (characterType == CharacterType.Player)
		{
			if (targetInventory.addToSlot(gu) == null)
			{
				return true;
			}
			return false;
		}
		foreach (string key in connector.gameUnit.rpgUnit.inventory.containers.Keys)
		{
			if (connector.gameUnit.rpgUnit.inventory[key].addToSlot(gu) == null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Players look in the shared Default container first; if the unit is not found there, or for
	/// other types, every own container is searched. Nothing happens when the unit is in no
	/// container. Otherwise the unit is taken out of its slot, its sell price is added to
	/// globalSalami and it is removed from the scene.
	/// </summary>
	public void sellInventoryItem(GameUnit gu)
	{
		InventorySlotContainer inventorySlotContainer = null;
		int slot = 0;
		if (characterType == CharacterType.Player)
		{
			for (int i = 0; i < BelsalorGameplay.sharedInventory.rpgUnit.inventory["Default"].slots.Length; i++)
			{
				if (BelsalorGameplay.sharedInventory.rpgUnit.inventory["Default"].slots[i] == gu)
				{
					inventorySlotContainer = BelsalorGameplay.sharedInventory.rpgUnit.inventory["Default"];
					slot = i;
					break;
				}
			}
		}
		if (inventorySlotContainer == null)
		{
			foreach (string key in connector.gameUnit.rpgUnit.inventory.containers.Keys)
			{
				for (int j = 0; j < connector.gameUnit.rpgUnit.inventory[key].slots.Length; j++)
				{
					if (connector.gameUnit.rpgUnit.inventory[key].slots[j] == gu)
					{
						inventorySlotContainer = connector.gameUnit.rpgUnit.inventory[key];
						slot = j;
						break;
					}
				}
				if (inventorySlotContainer != null)
				{
					break;
				}
			}
		}
		if (inventorySlotContainer == null)
		{
			return;
		}
		EvilAudioManager.Self.PlaySFX("GLOBAL", "cashSound");
		inventorySlotContainer.removeFromSlot(slot);
		PlayerController.globalSalami += LootSystem.itemSellPrice(gu.connector);
		SceneManager.Self.removeGameUnit(gu);
	}

	/// <summary>
	/// With the interface open, a player's shared Default container is searched, and in stash mode
	/// a match in the open stash replaces it. Other cases fall back to the character's own
	/// containers, and a unit found nowhere is left alone.
	/// </summary>
	public void dropInventoryItem(GameUnit gu)
	{
		InventorySlotContainer inventorySlotContainer = null;
		int slot = 0;
		if (characterType == CharacterType.Player && GameInterface.isInterfaceOpen)
		{
			InventorySlotContainer sharedContainer = BelsalorGameplay.sharedInventory.rpgUnit.inventory["Default"];
			for (int i = 0; i < sharedContainer.slots.Length; i++)
			{
				if (sharedContainer.slots[i] == gu)
				{
					inventorySlotContainer = sharedContainer;
					slot = i;
					break;
				}
			}
			if (SCMInventory.inventoryOpenMode == SCMInventory.InventoryModes.Stash)
			{
				InventorySlotContainer stashContainer = SCMInventory.currentlyOpenedStash.rpgUnit.inventory["Default"];
				for (int j = 0; j < stashContainer.slots.Length; j++)
				{
					if (stashContainer.slots[j] == gu)
					{
						inventorySlotContainer = stashContainer;
						slot = j;
						break;
					}
				}
			}
		}
		if (inventorySlotContainer == null)
		{
			foreach (string key in connector.gameUnit.rpgUnit.inventory.containers.Keys)
			{
				for (int k = 0; k < connector.gameUnit.rpgUnit.inventory[key].slots.Length; k++)
				{
					if (connector.gameUnit.rpgUnit.inventory[key].slots[k] == gu)
					{
						inventorySlotContainer = connector.gameUnit.rpgUnit.inventory[key];
						slot = k;
						break;
					}
				}
				if (inventorySlotContainer != null)
				{
					break;
				}
			}
		}
		if (inventorySlotContainer == null)
		{
			return;
		}
		EvilAudioManager.Self.PlaySFX("GLOBAL", "dropItemDrag");
		inventorySlotContainer.removeFromSlot(slot);
		// The dropped unit appears one unit above the character and becomes physical with an
		// impulse: a random horizontal push inside a circle of radius 1 and an upward push between
		// 1.6 and 2.4.
		gu.gameObject.transform.position = myTransform.position + Vector3.up;
		Vector2 scatter = UnityEngine.Random.insideUnitCircle * 1f;
		float lift = 2f * UnityEngine.Random.Range(0.8f, 1.2f);
		Rigidbody component = gu.gameObject.GetComponent<Rigidbody>();
		component.isKinematic = false;
		component.AddForce(scatter.x, lift, scatter.y, ForceMode.Impulse);
		gu.rpgUnit.recalcPerks(false);
	}

	/// <summary>
	/// Both units are checked against the other side's slot before anything moves, so a failed
	/// check leaves both containers untouched. An empty side clears the opposite slot instead of
	/// receiving a unit.
	/// </summary>
	public bool swapInventoryItems(string srcContainer, int srcSlot, string destContainer, int destSlot)
	{
		GameUnit gameUnit = connector.gameUnit.rpgUnit.inventory[srcContainer].slots[srcSlot];
		GameUnit gameUnit2 = connector.gameUnit.rpgUnit.inventory[destContainer].slots[destSlot];
		if ((gameUnit != null && !connector.gameUnit.rpgUnit.inventory[destContainer].checkType(gameUnit, destSlot)) || (gameUnit2 != null && !connector.gameUnit.rpgUnit.inventory[srcContainer].checkType(gameUnit2, srcSlot)))
		{
			return false;
		}
		if (gameUnit != null)
		{
			connector.gameUnit.rpgUnit.inventory[srcContainer].removeFromSlot(srcSlot);
			connector.gameUnit.rpgUnit.inventory[destContainer].addToSlot(gameUnit, destSlot);
		}
		else
		{
			connector.gameUnit.rpgUnit.inventory[destContainer].removeFromSlot(destSlot);
		}
		if (gameUnit2 != null)
		{
			connector.gameUnit.rpgUnit.inventory[srcContainer].addToSlot(gameUnit2, srcSlot);
		}
		else
		{
			connector.gameUnit.rpgUnit.inventory[srcContainer].removeFromSlot(srcSlot);
		}
		return true;
	}

	/// <summary>
	/// Returns a slot index in containerName, or -1 when the unit cannot go anywhere; the first
	/// matching tag in the order Hat, Item, Chest, Offhand, Trinket, Pants decides. Under Deny an
	/// occupied target gives -1. Items and offhands take their Equipment slot when it is empty or
	/// when swapping is allowed and the inventory screen is closed. Otherwise, if the belt has
	/// room, they go to the first empty belt slot or to slot 2. For example, under Deny, with the
	/// item slot taken and belt slot 0 full but slot 1 empty, the result is Belt slot 1.
	/// </summary>
	public int getEquipmentSlot(GameUnit gu, out string containerName)
	{
		EquipPolicy equipPolicy = getEquipPolicy();
		bool denySwap = equipPolicy == EquipPolicy.Deny;
		InventorySlotContainer equipment = connector.gameUnit.rpgUnit.inventory["Equipment"];
		InventorySlotContainer belt = connector.gameUnit.rpgUnit.inventory["Belt"];
		containerName = "Equipment";
		if (gu.isTagged("EquipmentHat"))
		{
			return (denySwap && equipment.isFull(0)) ? (-1) : 0;
		}
		if (gu.isTagged("EquipmentItem"))
		{
			if (equipment.isEmpty(1) || ((equipPolicy == EquipPolicy.Swap || equipPolicy == EquipPolicy.SwapAndDrop) && (SCMInventory.self == null || !SCMInventory.self.isActiveAndEnabled)))
			{
				return 1;
			}
			if (belt.isFull())
			{
				return (denySwap && belt.isFull(1)) ? (-1) : 1;
			}
			containerName = "Belt";
			if (belt.isEmpty(0))
			{
				return 0;
			}
			if (belt.isEmpty(1))
			{
				return 1;
			}
			return (denySwap && belt.isFull(2)) ? (-1) : 2;
		}
		if (gu.isTagged("EquipmentChest"))
		{
			return (denySwap && equipment.isFull(2)) ? (-1) : 2;
		}
		if (gu.isTagged("EquipmentOffhand"))
		{
			if (equipment.isEmpty(3) || ((equipPolicy == EquipPolicy.Swap || equipPolicy == EquipPolicy.SwapAndDrop) && (SCMInventory.self == null || !SCMInventory.self.isActiveAndEnabled)))
			{
				return 3;
			}
			if (belt.isFull())
			{
				return (denySwap && belt.isFull(1)) ? (-1) : 3;
			}
			containerName = "Belt";
			if (belt.isEmpty(0))
			{
				return 0;
			}
			if (belt.isEmpty(1))
			{
				return 1;
			}
			return (denySwap && belt.isFull(2)) ? (-1) : 2;
		}
		// Trinkets fill slot 4 first and otherwise go to slot 6.
		if (gu.isTagged("EquipmentTrinket"))
		{
			if (equipment.isEmpty(4))
			{
				return 4;
			}
			return (denySwap && equipment.isFull(6)) ? (-1) : 6;
		}
		if (gu.isTagged("EquipmentPants"))
		{
			return (denySwap && equipment.isFull(5)) ? (-1) : 5;
		}
		return -1;
	}

	/// <summary>
	/// Same routing as the unit overload, except that Swap and SwapAndDrop always pick the
	/// Equipment slot whatever the inventory screen state; the editor window uses this overload.
	/// </summary>
	public int getEquipmentSlot(string tag, out string containerName)
	{
		EquipPolicy equipPolicy = getEquipPolicy();
		bool denySwap = equipPolicy == EquipPolicy.Deny;
		InventorySlotContainer equipment = connector.gameUnit.rpgUnit.inventory["Equipment"];
		InventorySlotContainer belt = connector.gameUnit.rpgUnit.inventory["Belt"];
		containerName = "Equipment";
		switch (tag)
		{
		case "EquipmentHat":
			return (denySwap && equipment.isFull(0)) ? (-1) : 0;
		case "EquipmentItem":
			if (equipment.isEmpty(1) || equipPolicy == EquipPolicy.Swap || equipPolicy == EquipPolicy.SwapAndDrop)
			{
				return 1;
			}
			if (belt.isFull())
			{
				return (denySwap && belt.isFull(1)) ? (-1) : 1;
			}
			containerName = "Belt";
			if (belt.isEmpty(0))
			{
				return 0;
			}
			if (belt.isEmpty(1))
			{
				return 1;
			}
			return (denySwap && belt.isFull(2)) ? (-1) : 2;
		case "EquipmentChest":
			return (denySwap && equipment.isFull(2)) ? (-1) : 2;
		case "EquipmentOffhand":
			if (equipment.isEmpty(3) || equipPolicy == EquipPolicy.Swap || equipPolicy == EquipPolicy.SwapAndDrop)
			{
				return 3;
			}
			if (belt.isFull())
			{
				return (denySwap && belt.isFull(1)) ? (-1) : 3;
			}
			containerName = "Belt";
			if (belt.isEmpty(0))
			{
				return 0;
			}
			if (belt.isEmpty(1))
			{
				return 1;
			}
			return (denySwap && belt.isFull(2)) ? (-1) : 2;
		case "EquipmentTrinket":
			if (equipment.isEmpty(4))
			{
				return 4;
			}
			return (denySwap && equipment.isFull(6)) ? (-1) : 6;
		case "EquipmentPants":
			return (denySwap && equipment.isFull(5)) ? (-1) : 5;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Scans the fixed slot counts of Equipment (7) and Belt (3); when the unit is not found, slot
	/// is -1 and container is null.
	/// </summary>
	public bool isCurrentlyEquipped(GameUnit gu, out InventorySlotContainer container, out int slot)
	{
		InventorySlotContainer equipment = connector.gameUnit.rpgUnit.inventory["Equipment"];
		for (int i = 0; i < 7; i++)
		{
			if (equipment.slots[i] == gu)
			{
				slot = i;
				container = equipment;
				return true;
			}
		}
		InventorySlotContainer belt = connector.gameUnit.rpgUnit.inventory["Belt"];
		for (int j = 0; j < 3; j++)
		{
			if (belt.slots[j] == gu)
			{
				slot = j;
				container = belt;
				return true;
			}
		}
		slot = -1;
		container = null;
		return false;
	}

	public GameUnit getEquipmentPiece(int slot)
	{
		return connector.gameUnit.rpgUnit.inventory["Equipment"].slots[slot];
	}

	/// <summary>
	/// Names map to Equipment slots 0 to 6; any unknown name returns the offhand slot 3.
	/// </summary>
	public GameUnit getEquipmentPiece(string slot)
	{
		switch (slot)
		{
		case "Hat":
			return connector.gameUnit.rpgUnit.inventory["Equipment"].slots[0];
		case "Item":
			return connector.gameUnit.rpgUnit.inventory["Equipment"].slots[1];
		case "Chest":
			return connector.gameUnit.rpgUnit.inventory["Equipment"].slots[2];
		case "Offhand":
			return connector.gameUnit.rpgUnit.inventory["Equipment"].slots[3];
		case "Trinket":
			return connector.gameUnit.rpgUnit.inventory["Equipment"].slots[4];
		case "Pants":
			return connector.gameUnit.rpgUnit.inventory["Equipment"].slots[5];
		case "Trinket2":
			return connector.gameUnit.rpgUnit.inventory["Equipment"].slots[6];
		default:
			return connector.gameUnit.rpgUnit.inventory["Equipment"].slots[3];
		}
	}

	/// <summary>
	/// Returns false only for an empty slot. When the shared Default inventory is full, the denied
	/// sound plays, the unit stays equipped and true is still returned.
	/// </summary>
	public bool unequipItem(InventorySlotContainer inventoryContainer, int slot)
	{
		GameUnit gameUnit = inventoryContainer.slots[slot];
		if (gameUnit == null)
		{
			return false;
		}
		if (BelsalorGameplay.sharedInventory.rpgUnit.inventory["Default"].isFull())
		{
			EvilAudioManager.Self.PlaySFX("GLOBAL", "unequipItemDenied");
		}
		else
		{
			inventoryContainer.removeFromSlot(slot);
			addToInventory(gameUnit);
			EvilAudioManager.Self.PlaySFX("GLOBAL", "unequipItem");
		}
		return true;
	}

	/// <summary>
	/// An empty source or a full destination is rejected before the unit leaves its slot. Players
	/// add to the destination; other types offer the unit to each of their own containers in turn.
	/// </summary>
	public bool equipItemToContainer(InventorySlotContainer sourceContainer, int sourceSlot, InventorySlotContainer destinationContainer)
	{
		GameUnit gameUnit = sourceContainer.slots[sourceSlot];
		if (gameUnit == null)
		{
			return false;
		}
		if (destinationContainer.isFull())
		{
			return false;
		}
		sourceContainer.removeFromSlot(sourceSlot);
		if (characterType == CharacterType.Player)
		{
			if (destinationContainer.addToSlot(gameUnit) == null)
			{
				return true;
			}
			return false;
		}
		foreach (string key in connector.gameUnit.rpgUnit.inventory.containers.Keys)
		{
			if (connector.gameUnit.rpgUnit.inventory[key].addToSlot(gameUnit) == null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A unit handed back from the target slot is put back into the vacated source slot: if it is
	/// the unit itself the equip was refused and false is returned, otherwise it is the previous
	/// occupant. For example, equipping hat A from bag slot 5 while wearing hat B leaves B in bag
	/// slot 5.
	/// </summary>
	public bool equipItem(InventorySlotContainer sourceContainer, int sourceSlot)
	{
		GameUnit gameUnit = sourceContainer.slots[sourceSlot];
		if (gameUnit == null)
		{
			return false;
		}
		string containerName;
		int equipmentSlot = getEquipmentSlot(gameUnit, out containerName);
		if (equipmentSlot < 0)
		{
			return false;
		}
		sourceContainer.removeFromSlot(sourceSlot);
		GameUnit gameUnit2 = connector.gameUnit.rpgUnit.inventory.addToSlot(containerName, gameUnit, equipmentSlot);
		if (gameUnit2 == gameUnit)
		{
			sourceContainer.addToSlot(gameUnit2, sourceSlot);
			return false;
		}
		EvilAudioManager.Self.PlaySFX("GLOBAL", "equipItem");
		if (gameUnit2 != gameUnit && gameUnit2 != null)
		{
			sourceContainer.addToSlot(gameUnit2, sourceSlot);
		}
		equipmentDirtyForAchievement = true;
		return true;
	}

	/// <summary>
	/// From the belt, only item and offhand tags are routed, to Equipment slots 1 and 3, and the
	/// offhand test runs last so it wins when both tags are present. A player's source slot is
	/// found in the belt or in the shared Default container so the unit can be taken out of it. The
	/// equipped unit is hidden and parented under the character. A displaced unit is destroyed
	/// under Delete, dropped at the character under SwapAndDrop, or otherwise put into the source
	/// container, or the shared Default one when none was found.
	/// </summary>
	public bool equipItem(GameUnit gu, EquipPolicy equipPolicy, bool silent = false, bool sourceIsBelt = false)
	{
		if (gu == null)
		{
			return false;
		}
		string containerName = null;
		int equipmentSlot = -1;
		if (sourceIsBelt)
		{
			if (gu.isTagged("EquipmentItem"))
			{
				equipmentSlot = 1;
				containerName = "Equipment";
			}
			if (gu.isTagged("EquipmentOffhand"))
			{
				equipmentSlot = 3;
				containerName = "Equipment";
			}
		}
		else
		{
			equipmentSlot = getEquipmentSlot(gu, out containerName);
		}
		if (equipmentSlot < 0)
		{
			return false;
		}
		InventorySlotContainer inventorySlotContainer = null;
		int slot = -1;
		if (characterType == CharacterType.Player)
		{
			if (sourceIsBelt)
			{
				inventorySlotContainer = connector.gameUnit.rpgUnit.inventory["Belt"];
				for (int i = 0; i < connector.gameUnit.rpgUnit.inventory["Belt"].slots.Length; i++)
				{
					if (connector.gameUnit.rpgUnit.inventory["Belt"].slots[i] == gu)
					{
						slot = i;
						break;
					}
				}
			}
			else
			{
				InventorySlotContainer sharedContainer = BelsalorGameplay.sharedInventory.rpgUnit.inventory["Default"];
				for (int j = 0; j < sharedContainer.slots.Length; j++)
				{
					if (sharedContainer.slots[j] == gu)
					{
						inventorySlotContainer = sharedContainer;
						slot = j;
						break;
					}
				}
			}
		}
		equipmentDirtyForAchievement = true;
		GameUnit gameUnit = connector.gameUnit.rpgUnit.inventory.addToSlot(containerName, gu, equipmentSlot);
		if (gameUnit == gu)
		{
			return true;
		}
		if (inventorySlotContainer != null && equipPolicy != EquipPolicy.SwapAndDrop)
		{
			inventorySlotContainer.removeFromSlot(slot);
		}
		gu.gameObject.SetActive(false);
		SceneManager.Self.ParentTo(gu.connector, base.gameObject);
		if (gameUnit != null)
		{
			switch (equipPolicy)
			{
			case EquipPolicy.Delete:
				SceneManager.Self.removeGameUnit(gameUnit);
				break;
			case EquipPolicy.SwapAndDrop:
				dropInventoryItem(gameUnit);
				break;
			default:
				addToInventory(gameUnit, inventorySlotContainer);
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// Splits on commas keeping empty entries, so "a,,b" yields three names with an empty one in
	/// the middle. Null or empty lists are ignored, and a name that is already registered keeps its
	/// first list.
	/// </summary>
	public static void registerStartingEquipment(string gameUnitName, string equips)
	{
		if (StringExt.IsNullOrEmpty(equips))
		{
			return;
		}
		if (startingEquips.ContainsKey(gameUnitName))
		{
			return;
		}
		List<string> value = equips.Split(new string[1] { "," }, StringSplitOptions.None).ToList();
		startingEquips.Add(gameUnitName, value);
	}

	/// <summary>
	/// Returns null for names never registered.
	/// </summary>
	public static List<string> getGuStartingEquip(string gameUnitName)
	{
		List<string> value = null;
		startingEquips.TryGetValue(gameUnitName, out value);
		return value;
	}

	/// <summary>
	/// The piece is spawned at the origin, excluded from saving and equipped with Delete, so
	/// whatever held the slot is destroyed.
	/// </summary>
	public void forceEquipmentPiece(string equipPiece)
	{
		GameUnit gameUnit = SceneManager.Self.addGameUnit(equipPiece, Vector3.zero, Quaternion.identity);
		gameUnit.save = false;
		equipItem(gameUnit, EquipPolicy.Delete, true);
	}

	/// <summary>
	/// Also skipped when the unit came from save data and its prefab overrides the default
	/// inventory. A prefab override list is used once, since its flag is cleared here, and later
	/// calls fall back to the registry. Current equipment is removed before the list is equipped,
	/// and an exception is logged without rethrowing, so items after a failing one are not
	/// equipped.
	/// </summary>
	private void SetupStartingEquipment()
	{
		// A network client gets the equipment with the server's units.
		if (NetworkGame.mode == NetworkGame.Mode.client || (connector.gameUnit.loadedFromSavedata && characterPrefab.overrideDefaultInventory))
		{
			return;
		}
		List<string> list = null;
		if (characterPrefab.startingEquipOverridden)
		{
			list = characterPrefab.overriddenStartingEquip;
			characterPrefab.startingEquipOverridden = false;
		}
		else
		{
			list = getGuStartingEquip(connector.gameUnit.gameUnitName);
		}
		try
		{
			if (list == null)
			{
				return;
			}
			removeEquipmentItems();
			foreach (string item2 in list)
			{
				GameUnit gameUnit = SceneManager.Self.addGameUnit(item2, Vector3.zero, Quaternion.identity);
				gameUnit.save = false;
				equipItem(gameUnit, EquipPolicy.Delete, true);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.ToString());
			Debug.LogError("Failed adding start equip to " + connector.gameUnit.gameUnitName);
		}
	}

	/// <summary>
	/// Same parsing and first-registration rule as registerStartingEquipment.
	/// </summary>
	public static void registerStartingPerks(string gameUnitName, string perks)
	{
		if (StringExt.IsNullOrEmpty(perks))
		{
			return;
		}
		if (startingPerks.ContainsKey(gameUnitName))
		{
			return;
		}
		List<string> value = perks.Split(new string[1] { "," }, StringSplitOptions.None).ToList();
		startingPerks.Add(gameUnitName, value);
	}

	public static List<string> getGuStartingPerks(string gameUnitName)
	{
		List<string> value = null;
		startingPerks.TryGetValue(gameUnitName, out value);
		return value;
	}

	/// <summary>
	/// Skipped entirely while the world map GUI exists, and when no perks are registered for this
	/// unit name.
	/// </summary>
	private void applyStartingPerks()
	{
		if (WorldMapGui.singletonExists)
		{
			return;
		}
		List<string> guStartingPerks = getGuStartingPerks(connector.gameUnit.gameUnitName);
		if (guStartingPerks == null)
		{
			return;
		}
		foreach (string item in guStartingPerks)
		{
			connector.gameUnit.addPerk(item);
		}
	}

	/// <summary>
	/// Adds one shared perk and records it so removeBeliefsPerks can take it off; skipped while the
	/// world map GUI exists.
	/// </summary>
	public void applyBeliefsPerk(Perk perk)
	{
		if (!WorldMapGui.singletonExists)
		{
			connector.gameUnit.addSharedPerk(perk);
			currentBeliefPerks.Add(perk);
		}
	}

	/// <summary>
	/// Skipped on the world map and in arena gameplay; each saved belief perk is added as a shared
	/// perk and recorded.
	/// </summary>
	public void applyBeliefsPerks()
	{
		if (WorldMapGui.singletonExists || ArenaGameplay.Self != null)
		{
			return;
		}
		List<Perk> savedBeliefPerks = BeliefTreeManager.getSavedBeliefPerks();
		if (savedBeliefPerks == null)
		{
			return;
		}
		foreach (Perk item in savedBeliefPerks)
		{
			connector.gameUnit.addSharedPerk(item);
			currentBeliefPerks.Add(item);
		}
	}

	/// <summary>
	/// Removes exactly the recorded belief perks and forgets them; under the same world map and
	/// arena conditions it does nothing.
	/// </summary>
	public void removeBeliefsPerks()
	{
		if (WorldMapGui.singletonExists || ArenaGameplay.Self != null)
		{
			return;
		}
		foreach (Perk currentBeliefPerk in currentBeliefPerks)
		{
			connector.gameUnit.removeSharedPerk(currentBeliefPerk);
		}
		currentBeliefPerks.Clear();
	}

	/// <summary>
	/// Connectors must exist before stats are cached, and the cached dialog stat is read right
	/// after, so these steps cannot be reordered.
	/// </summary>
	protected void Awake()
	{
		base.Awake();
		setUpConnectors();
		cacheCharacterStats();
		if (!s_dialogAllowed.asBool)
		{
			GamePlayManager.charsToStopInDialogs.Add(this);
		}
	}

	/// <summary>
	/// Callback on the RPG unit's equip event. For the Equipment container it updates the visual
	/// preset, attaches the item's perks, counts set pieces and binds the combat or utility action
	/// by tag. In every container, Belt included, the unit is then hidden and parented under the
	/// character.
	/// </summary>
	private void charEquipItem(InventorySlotContainer cnt, int slotNumber, GameUnit equippedUnit, InventorySlotContainer.EquipConfirmDelegate confirmDelegate, InventorySlotContainer.EquipAnimationEndDelegate animEndDelegate, InventorySlotContainer.OtherSlotEquipAnimationEndDelegate otherSlotEquipAnimEndDelegate)
	{
		if (cnt.containerName == "Equipment")
		{
			EquipmentBehaviour component = equippedUnit.gameObject.GetComponent<EquipmentBehaviour>();
			if (component != null)
			{
				characterPreset.AddEquipmentPreset(equippedUnit.gameUnitName, component.preset);
				component.attachPerks(this);
				attachSetItem(component);
			}
			else
			{
				characterPreset.Refresh();
			}
			if (equippedUnit.isTagged("EquipmentItem"))
			{
				combatItemActionHandler = equippedUnit.gameObject.GetComponent<EquipmentBehaviour>().getAction();
				if (combatItemActionHandler != null)
				{
					combatItemActionHandler.initAction(this, Action.ActionType.Item);
				}
			}
			if (equippedUnit.isTagged("EquipmentOffhand"))
			{
				utilityItemActionHandler = equippedUnit.gameObject.GetComponent<EquipmentBehaviour>().getAction();
				if (utilityItemActionHandler != null)
				{
					utilityItemActionHandler.initAction(this, Action.ActionType.Offhand);
				}
			}
		}
		equippedUnit.gameObject.SetActive(false);
		SceneManager.Self.ParentTo(equippedUnit.connector, base.gameObject);
	}

	/// <summary>
	/// Returns early when the unit's connector, or for Equipment its GameObject, no longer exists;
	/// otherwise it undoes charEquipItem's preset, perks, set count and action binding, then
	/// reactivates and unparents the unit.
	/// </summary>
	private void charUnequipItem(InventorySlotContainer cnt, int slotNumber, GameUnit equippedUnit, InventorySlotContainer.UnequipConfirmDelegate confirmDelegate, InventorySlotContainer.UnequipAnimationEndDelegate animEndDelegate, InventorySlotContainer.OtherSlotUnequipAnimationEndDelegate otherSlotUnequipAnimEndDelegate)
	{
		if (equippedUnit.connector == null)
		{
			return;
		}
		if (cnt.containerName == "Equipment")
		{
			if (equippedUnit.gameObject == null)
			{
				return;
			}
			characterPreset.RemoveEquipmentPreset(equippedUnit.gameUnitName);
			EquipmentBehaviour component = equippedUnit.gameObject.GetComponent<EquipmentBehaviour>();
			if (component != null)
			{
				component.detachPerks(this);
				detachSetItem(component);
			}
			if (equippedUnit.isTagged("EquipmentItem"))
			{
				combatItemActionHandler = null;
			}
			if (equippedUnit.isTagged("EquipmentOffhand"))
			{
				utilityItemActionHandler = null;
			}
		}
		if (equippedUnit.gameObject != null)
		{
			equippedUnit.gameObject.SetActive(true);
			SceneManager.Self.unparentObject(equippedUnit.connector);
		}
	}

	/// <summary>
	/// Order matters here. Connectors come first; originalXScale is captured before anything flips
	/// the character; the equip and unequip callbacks are registered before initOnEquipCallback and
	/// SetupStartingEquipment so starting gear runs through charEquipItem. Perks are applied and
	/// recalculated before refilling pooled stat 72, the same id s_currentHP reads from the
	/// cumulative group.
	/// </summary>
	protected void init()
	{
		PooledObjectControllerBehaviour component = GetComponent<PooledObjectControllerBehaviour>();
		setUpConnectors();
		if (!s_dialogAllowed.asBool && !GamePlayManager.charsToStopInDialogs.Contains(this))
		{
			GamePlayManager.charsToStopInDialogs.Add(this);
		}
		component.onDeactivation += onObjectDeactivated;
		hasCharCollider = characterPrefab.characterCollider != null;
		hasWallCollider = characterPrefab.wallModeCollider != null;
		damageReceiver = characterPrefab.damageReceiver;
		if (damageReceiver != null)
		{
			hasDamageReceiver = true;
			damageReceiver.init();
			if (characterPrefab.characterCollider != null)
			{
				realColliderSize = UtilityMethods.EinsteinSum((characterPrefab.characterCollider as BoxCollider).size, myTransform.localScale, true);
			}
		}
		originalXScale = myTransform.localScale.x;
		scaleManager = characterPrefab.cachedScaleFixer;
		connector.gameUnit.rpgUnit.onEquipItem += charEquipItem;
		connector.gameUnit.rpgUnit.initOnEquipCallback();
		connector.gameUnit.rpgUnit.onUnequipItem += charUnequipItem;
		if (SceneManager.Self != null)
		{
			// Only non-players in a generated level look up the room inside their root scene
			// prefab and register with it.
			if (characterType != CharacterType.Player && LevelGeneratorBehaviour.singletonExits)
			{
				ScenePrefab rootScenePrefab = SceneManager.Self.GetRootScenePrefab(myTransform);
				if (rootScenePrefab != null)
				{
					RoomBehaviour componentInChildren = rootScenePrefab.GetComponentInChildren<RoomBehaviour>();
					if (componentInChildren != null)
					{
						spawnRoom = componentInChildren;
						componentInChildren.registerCharacter(this);
					}
				}
			}
			applyStartingPerks();
			if (characterType == CharacterType.Player)
			{
				applyBeliefsPerks();
			}
			connector.gameUnit.rpgUnit.recalcPerks(true);
			connector.gameUnit.refillPooledStatToMax(72);
		}
		SetupStartingEquipment();
	}

	/// <summary>
	/// itemSet is read as a name and a required count separated by "#"; for example "Knight#3"
	/// applies the perk set_Knight once the third piece is attached, and each later attach at or
	/// above 3 calls applyPerk again.
	/// </summary>
	public void attachSetItem(EquipmentBehaviour item)
	{
		if (StringExt.IsNullOrEmpty(item.itemSet))
		{
			return;
		}
		string[] setInfo = item.itemSet.Split(new string[1] { "#" }, StringSplitOptions.None);
		int requiredCount = int.Parse(setInfo[1]);
		if (!equippedSetItems.ContainsKey(setInfo[0]))
		{
			equippedSetItems.Add(setInfo[0], 0);
		}
		equippedSetItems[setInfo[0]]++;
		if (equippedSetItems[setInfo[0]] >= requiredCount)
		{
			applyPerk("set_" + setInfo[0], this);
		}
	}

	/// <summary>
	/// Decrements the set count; every detach that leaves the count below the requirement calls
	/// removePerk.
	/// </summary>
	public void detachSetItem(EquipmentBehaviour item)
	{
		if (StringExt.IsNullOrEmpty(item.itemSet))
		{
			return;
		}
		string[] setInfo = item.itemSet.Split(new string[1] { "#" }, StringSplitOptions.None);
		int requiredCount = int.Parse(setInfo[1]);
		equippedSetItems[setInfo[0]]--;
		if (equippedSetItems[setInfo[0]] < requiredCount)
		{
			removePerk("set_" + setInfo[0], this);
		}
	}

	/// <summary>
	/// Guarded by characterPrefab being null, so repeated calls do nothing; it copies the prefab's
	/// cached components and links both the prefab and the object controller back to this
	/// controller.
	/// </summary>
	public void setUpConnectors()
	{
		if (characterPrefab == null)
		{
			characterPrefab = GetComponent<CharacterPrefab>();
			characterPrefab.characterController = this;
			rigidbody = characterPrefab.cachedRigidbody;
			flyingNumbersQueueManager = characterPrefab.cachedFlyingNumbersQueueManager;
			hasFlyingQueueManager = flyingNumbersQueueManager != null;
			characterPreset = characterPrefab.cachedCharacterPreset;
			anim = characterPrefab.puppetAnimator;
			if (anim != null)
			{
				hasAnimator = true;
			}
			objectController = characterPrefab.cachedObjectController;
			hasObjectController = true;
			objectController.characterController = this;
			bossEncounterBehaviour = GetComponent<BossEncounterBehaviour>();
		}
	}

	/// <summary>
	/// Fog of war switches off the connector and object controller components; setUpConnectors runs
	/// first so objectController is available.
	/// </summary>
	public void enableFogOfWar()
	{
		fogOfWar = true;
		setUpConnectors();
		connector.enabled = false;
		objectController.enabled = false;
	}

	/// <summary>
	/// With no connector, hasConnector is set false and the components stay disabled, so the stat
	/// getters that check hasConnector return 0.
	/// </summary>
	public void disableFogOfWar()
	{
		fogOfWar = false;
		setUpConnectors();
		if (_connector == null)
		{
			_hasConnector = false;
			return;
		}
		connector.enabled = true;
		objectController.enabled = true;
	}

	public Vector2 currentFrameSpeed
	{
		get
		{
			return _currentFrameSpeed;
		}
	}

	/// <summary>
	/// Input is ignored for immovable or walk-locked characters, and zeroed while stopTime runs.
	/// Inputs above 0.01 on either axis set the walking animation, with walkDirection the sign of x
	/// speed times the x scale. The direction is stored for applyMovement, and lastLookedDirection
	/// only changes when dirVector's squared length exceeds 0.2, a length of about 0.45, so small
	/// inputs keep the previous facing.
	/// </summary>
	public void move(float xSpeed, float ySpeed, bool eightDirections = false, bool overrideSpeed = false)
	{
		if (characterPrefab.immovable || walkLockPosition)
		{
			return;
		}
		if (stopTime > 0f)
		{
			xSpeed = (ySpeed = 0f);
		}
		if (Mathf.Abs(xSpeed) > 0.01f || Mathf.Abs(ySpeed) > 0.01f)
		{
			if (hasAnimFlag(AnimationSubsets.Mobile))
			{
				anim.SetFloat("walkDirection", Mathf.Sign(xSpeed * myTransform.localScale.x));
			}
			anim_walking = true;
		}
		if (!lookDirectionLocked)
		{
			setLookDirection(xSpeed);
		}
		_currentFrameSpeed = new Vector2(xSpeed, ySpeed);
		setNextDirection(new Vector3(xSpeed, 0f, ySpeed), overrideSpeed);
		if (dirVector.sqrMagnitude > 0.2f)
		{
			lastLookedDirection = dirVector.normalized;
		}
		// onMoved listeners run after the new direction is set, and only for a real input.
		if (Mathf.Abs(xSpeed) > 0.01f || Mathf.Abs(ySpeed) > 0.01f)
		{
			onMovedEvent();
		}
	}

	/// <summary>
	/// applyMovement reads both values; with the override flag, dirVector is used as the velocity
	/// instead of being multiplied by currentSpeed.
	/// </summary>
	private void setNextDirection(Vector3 nextDirection, bool overrideSpeed)
	{
		dirVector = nextDirection;
		overrideSpeedFlag = overrideSpeed;
	}

	private void clearDirection()
	{
		dirVector = Vector3.zero;
		overrideSpeedFlag = false;
	}

	/// <summary>
	/// Zero speed keeps the current facing; collider scales are adjusted before the character's own
	/// x scale is flipped.
	/// </summary>
	public virtual void setLookDirection(float xSpeed)
	{
		if (xSpeed != 0f)
		{
			float sign = Mathf.Sign(xSpeed);
			compensateBoxColliderScale(sign);
			myTransform.localScale = new Vector3(sign * originalXScale, myTransform.localScale.y, myTransform.localScale.z);
		}
	}

	/// <summary>
	/// Mathf.Sign returns 1 for zero, so a target at the same x counts as being on the positive
	/// side.
	/// </summary>
	public void setDirectionToFaceTarget(Vector3 targetPosition)
	{
		if (!characterPrefab.immovable)
		{
			float deltaX = targetPosition.x - myTransform.position.x;
			float sign = Mathf.Sign(deltaX);
			compensateBoxColliderScale(sign);
			myTransform.localScale = new Vector3(sign * originalXScale, myTransform.localScale.y, myTransform.localScale.z);
		}
	}

	/// <summary>
	/// Gives each enabled collider child an x scale with the same sign as the character's new
	/// scale, so the product of parent and child scales stays positive and the collider box never
	/// gets a negative world size. The enabled flags are the ones cached by the last applyMovement.
	/// </summary>
	private void compensateBoxColliderScale(float newCharScaleSign)
	{
		if (newCharScaleSign > 0f)
		{
			if (hasCharColliderEnabled)
			{
				Transform charColliderTransform = characterPrefab.characterCollider.transform;
				if (charColliderTransform.localScale.x < 0f)
				{
					charColliderTransform.localScale = new Vector3(0f - charColliderTransform.localScale.x, charColliderTransform.localScale.y, charColliderTransform.localScale.z);
				}
			}
			if (hasWallColliderEnabled)
			{
				Transform wallColliderTransform = characterPrefab.wallModeCollider.transform;
				if (wallColliderTransform.localScale.x < 0f)
				{
					wallColliderTransform.localScale = new Vector3(0f - wallColliderTransform.localScale.x, wallColliderTransform.localScale.y, wallColliderTransform.localScale.z);
				}
			}
			return;
		}
		if (hasCharColliderEnabled)
		{
			Transform charColliderTransform = characterPrefab.characterCollider.transform;
			if (charColliderTransform.localScale.x > 0f)
			{
				charColliderTransform.localScale = new Vector3(0f - charColliderTransform.localScale.x, charColliderTransform.localScale.y, charColliderTransform.localScale.z);
			}
		}
		if (hasWallColliderEnabled)
		{
			Transform wallColliderTransform = characterPrefab.wallModeCollider.transform;
			if (wallColliderTransform.localScale.x > 0f)
			{
				wallColliderTransform.localScale = new Vector3(0f - wallColliderTransform.localScale.x, wallColliderTransform.localScale.y, wallColliderTransform.localScale.z);
			}
		}
	}

	/// <summary>
	/// Each axis maps to 0 for zero, 1 for positive and 2 for negative before the table lookup; for
	/// example x 1 and y -1 read directions[1,2], which is 4, and no input reads 0.
	/// </summary>
	public int getDirection(float xSpeed, float ySpeed)
	{
		int xIndex = 0;
		int yIndex = 0;
		if (xSpeed > 0f)
		{
			xIndex = 1;
		}
		if (xSpeed < 0f)
		{
			xIndex = 2;
		}
		if (ySpeed > 0f)
		{
			yIndex = 1;
		}
		if (ySpeed < 0f)
		{
			yIndex = 2;
		}
		return directions[xIndex, yIndex];
	}

	/// <summary>
	/// Flattens both vectors, reverses the direction and expresses it in the face normal's frame; a
	/// sideways component past 0.01 returns the normal turned 85 degrees toward the opposite side,
	/// and a nearly head-on direction returns zero.
	/// </summary>
	private static Vector3 computeEscapeDirection(Vector3 direction, Vector3 faceNormal)
	{
		direction.y = 0f;
		direction = -direction;
		faceNormal.y = 0f;
		Quaternion rotation = Quaternion.LookRotation(faceNormal);
		direction = Quaternion.Inverse(rotation) * direction;
		if (direction.x < -0.01f)
		{
			return Quaternion.Euler(0f, 85f, 0f) * faceNormal;
		}
		if (direction.x > 0.01f)
		{
			return Quaternion.Euler(0f, -85f, 0f) * faceNormal;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Samples a 3 by 3 grid over the footprint, from x minus size to x plus size and from z minus
	/// half size to z plus half size. The first pass compares neighbours along z in each column,
	/// the second along x in each row, converting height difference over step to degrees. Any angle
	/// above maxWalkAngle minus 20 fails and points fallDirection toward the lower sample. Example:
	/// size 0.6 gives z steps of 0.3, and with maxWalkAngle 45 the limit is 25 degrees, so a height
	/// step above about 0.14 fails.
	/// </summary>
	public static bool checkPosition(Vector3 origin, float collisionSize, bool allowFalling = true)
	{
		int steps = 2;
		float stepX = collisionSize * 2f / (float)steps;
		float stepZ = collisionSize / (float)steps;
		Vector2 samplePoint = new Vector2(origin.x - collisionSize, origin.z - collisionSize / 2f);
		for (int i = 0; i <= steps; i++)
		{
			samplePoint.y = origin.z - collisionSize / 2f;
			float? previousHeight = null;
			for (int j = 0; j <= steps; j++)
			{
				float height = TileMap3dManager.Self.GetHeight(samplePoint.x, samplePoint.y);
				if (previousHeight.HasValue)
				{
					float heightDelta = Mathf.Abs(height - previousHeight.Value);
					float slopeAngle = Mathf.Atan(heightDelta / stepZ) * 57.29578f;
					if (!allowFalling)
					{
						slopeAngle = Mathf.Abs(slopeAngle);
					}
					if (slopeAngle > GameOptions.Self.maxWalkAngle - 20f)
					{
						if (height < previousHeight.Value)
						{
							fallDirection = Vector3.forward;
						}
						else
						{
							fallDirection = Vector3.back;
						}
						escapeDirection = Vector3.zero;
						return false;
					}
				}
				previousHeight = height;
				samplePoint.y += stepZ;
			}
			samplePoint.x += stepX;
		}
		samplePoint = new Vector2(origin.x - collisionSize, origin.z - collisionSize / 2f);
		for (int k = 0; k <= steps; k++)
		{
			samplePoint.x = origin.x - collisionSize;
			float? previousHeight = null;
			for (int l = 0; l <= steps; l++)
			{
				float height = TileMap3dManager.Self.GetHeight(samplePoint.x, samplePoint.y);
				if (previousHeight.HasValue)
				{
					float heightDelta = Mathf.Abs(height - previousHeight.Value);
					float slopeAngle = Mathf.Atan(heightDelta / stepX) * 57.29578f;
					if (!allowFalling)
					{
						slopeAngle = Mathf.Abs(slopeAngle);
					}
					if (slopeAngle > GameOptions.Self.maxWalkAngle - 20f)
					{
						if (height < previousHeight.Value)
						{
							fallDirection = Vector3.right;
						}
						else
						{
							fallDirection = Vector3.left;
						}
						escapeDirection = Vector3.zero;
						return false;
					}
				}
				previousHeight = height;
				samplePoint.x += stepX;
			}
			samplePoint.y += stepZ;
		}
		return true;
	}

	/// <summary>
	/// On success the escape direction is zero; on failure it is found by GetEscapeDirection using
	/// the attempted step's direction and length. applyMovement passes the static escapeDirection
	/// field as the out argument.
	/// </summary>
	public static bool computePosCollisions(Vector3 pos, Vector3 original, float collisionSize, out Vector3 escapeDirection)
	{
		if (checkPosCollisions(pos, original, collisionSize))
		{
			escapeDirection = Vector3.zero;
			return true;
		}
		Vector3 dir = pos - original;
		float distance = dir.magnitude;
		dir.Normalize();
		escapeDirection = GetEscapeDirection(original.x, original.z, dir, collisionSize, distance);
		return false;
	}

	/// <summary>
	/// Compares each grid sample at the original footprint with the same sample at the new one
	/// using a signed slope, so downhill moves pass unless allowFalling is false. Above
	/// maxWalkAngle the move fails outright, except for a zero-length move. Any slope above 10
	/// degrees defers to checkPosition on the destination alone. Example: with maxWalkAngle 45, a
	/// 0.1 step rising 0.05 is about 26.6 degrees, so the destination gets the stricter footprint
	/// check.
	/// </summary>
	public static bool checkPosCollisions(Vector3 pos, Vector3 original, float collisionSize, bool allowFalling = true, bool readHeightFromPosition = false)
	{
		int steps = 2;
		float stepX = collisionSize * 2f / (float)steps;
		float stepZ = collisionSize / (float)steps;
		Vector2 originPoint = new Vector2(original.x - collisionSize, original.z - collisionSize / 2f);
		Vector2 targetPoint = new Vector2(pos.x - collisionSize, pos.z - collisionSize / 2f);
		bool result = true;
		for (int i = 0; i <= steps; i++)
		{
			originPoint.y = original.z - collisionSize / 2f;
			targetPoint.y = pos.z - collisionSize / 2f;
			for (int j = 0; j <= steps; j++)
			{
				float originHeight;
				// readHeightFromPosition uses original.y as the starting height for every sample
				// instead of sampling the map.
				if (!readHeightFromPosition)
				{
					originHeight = TileMap3dManager.Self.GetHeight(originPoint.x, originPoint.y);
				}
				else
				{
					originHeight = original.y;
				}
				float targetHeight = TileMap3dManager.Self.GetHeight(targetPoint.x, targetPoint.y);
				float heightDelta = targetHeight - originHeight;
				float distance = Vector2.Distance(originPoint, targetPoint);
				float slopeAngle = Mathf.Atan(heightDelta / distance) * 57.29578f;
				if (!allowFalling)
				{
					slopeAngle = Mathf.Abs(slopeAngle);
				}
				if (slopeAngle > GameOptions.Self.maxWalkAngle && distance > 0f)
				{
					return false;
				}
				if (slopeAngle > 10f)
				{
					result = false;
				}
				originPoint.y += stepZ;
				targetPoint.y += stepZ;
			}
			originPoint.x += stepX;
			targetPoint.x += stepX;
		}
		if (result)
		{
			return true;
		}
		return checkPosition(pos, collisionSize);
	}

	/// <summary>
	/// Tries eight angle rings in 11.25 degree steps, first turned one way and then the other, each
	/// rotating the full attempted step, and stops at the first passable one. The returned vector
	/// uses the next ring's angle and is scaled by 1 minus i over 8: a pass at ring 0 returns the
	/// direction turned 11.25 degrees at 0.875 length. It returns zero when nothing passes.
	/// </summary>
	public static Vector3 GetEscapeDirection(float x, float z, Vector3 dir, float collisionSize, float distance)
	{
		Vector3 origin = new Vector3(x, 0f, z);
		for (int i = 0; i < 8f; i++)
		{
			float angle = 11.25f * (float)i;
			for (int j = 0; j < 2; j++)
			{
				float side = 1f;
				if (j % 2 == 1)
				{
					side = -1f;
				}
				Vector3 pos = origin + Quaternion.Euler(0f, angle * side, 0f) * (dir * distance);
				if (checkPosCollisions(pos, origin, collisionSize))
				{
					i++;
					angle = 11.25f * (float)i;
					return Quaternion.Euler(0f, angle * side, 0f) * dir * (1f - (float)i / 8f);
				}
			}
		}
		return Vector3.zero;
	}

	public Vector3 getLastMotionVector()
	{
		return lastMotionVector;
	}

	/// <summary>
	/// Makes the next fall follow fallDirection alone instead of blending it with the current
	/// motion.
	/// </summary>
	public void setEndJumpFlag()
	{
		endJumpFlag = true;
	}

	/// <summary>
	/// Runs at most twice per frame: a first pass with second false and, when it fails to move, a
	/// retry along escapeDirection. Returns true only when the transform was moved, so a successful
	/// retry still reports false to the caller.
	/// </summary>
	public bool applyMovement(bool second = false)
	{
		// Only the first pass resets falling, so a fall detected there survives the retry.
		if (!second)
		{
			falling = false;
		}
		escapeDirection = Vector3.zero;
		fallDirection = Vector3.zero;
		// Decorations and traps never move, and neither do characters without an enabled character
		// collider.
		if (characterType == CharacterType.Decoration || characterType == CharacterType.Trap)
		{
			return false;
		}
		hasCharColliderEnabled = hasCharCollider && characterPrefab.characterCollider.enabled;
		if (!hasCharColliderEnabled)
		{
			return false;
		}
		hasWallColliderEnabled = hasWallCollider && characterPrefab.wallModeCollider.enabled;
		// A walk-locked character keeps last frame's motion vector instead of taking new input.
		if (!walkLockPosition)
		{
			lastMotionVector = dirVector * currentSpeed;
		}
		if (!walkLockPosition)
		{
			// Active knockback is added scaled by the global factor, except that stunned
			// characters and bosses lose all motion for that frame.
			float sqrMagnitude = knockForce.sqrMagnitude;
			if (sqrMagnitude > 0f)
			{
				if (isStunned() || characterType == CharacterType.Boss)
				{
					lastMotionVector = Vector3.zero;
				}
				else
				{
					lastMotionVector += knockForce * GameOptions.Self.generalKnockBackScaleFacator;
				}
			}
		}
		// Override replaces the computed motion, knockback included, with the raw direction
		// vector.
		if (overrideSpeedFlag)
		{
			lastMotionVector = dirVector;
		}
		// The wall collider is switched off for the rest of this pass and switched back on before
		// the move result is handled.
		if (hasWallColliderEnabled)
		{
			characterPrefab.wallModeCollider.enabled = false;
		}
		Vector3 position = myTransform.position;
		if (!freeMovement)
		{
			bool positionValid = checkPosition(position, collisionSize);
			if (!positionValid)
			{
				// On the first pass an invalid spot makes the character fall: fallDirection is
				// blended halfway with the motion direction unless a jump just ended, then lerped
				// toward three times itself by five times delta time and multiplied by 4. With
				// delta time 0.02 that is 1.2 times, then 4.8 times fallDirection. The retry will
				// aim the same way through escapeDirection.
				if (!second)
				{
					if (!endJumpFlag)
					{
						fallDirection = Vector3.Slerp(lastMotionVector.normalized, fallDirection, 0.5f);
					}
					lastMotionVector = Vector3.Lerp(fallDirection, fallDirection * 3f, EvilTimer.gameplayTimer.deltaTime * 5f);
					escapeDirection = fallDirection;
					lastMotionVector *= 4f;
					falling = true;
				}
				else
				{
					// Still invalid on the retry, so the character is locked in place until a
					// later pass finds a valid position.
					walkLockPosition = true;
				}
			}
			else
			{
				walkLockPosition = false;
				endJumpFlag = false;
			}
		}
		else
		{
			walkLockPosition = false;
		}
		if (CameraController.singletonExists && characterType == CharacterType.Player)
		{
			CameraController.Self.checkPlayersCameraBounds(this as PlayerController, warpWarningTimer);
		}
		// Axis locks zero a component only in the locked direction; the other direction on the
		// same axis is still free.
		bool isMoving = lastMotionVector.sqrMagnitude > 0f;
		if (isMoving)
		{
			if ((lastMotionVector.x < 0f && lockXp) || (lastMotionVector.x > 0f && lockXn))
			{
				lastMotionVector = new Vector3(0f, lastMotionVector.y, lastMotionVector.z);
			}
			if ((lastMotionVector.z < 0f && lockZp) || (lastMotionVector.z > 0f && lockZn))
			{
				lastMotionVector = new Vector3(lastMotionVector.x, lastMotionVector.y, 0f);
			}
		}
		bool moved = false;
		// The target point; the full raycast and collision path runs when moving now or on the
		// previous frame.
		Vector3 pos = position + lastMotionVector * EvilTimer.gameplayTimer.deltaTime;
		if (isMoving || didMoveLastFrame)
		{
			Vector3 unadjustedPos = pos;
			RaycastHit hitInfo;
			if (Physics.Raycast(pos + upward, Vector3.down, out hitInfo, 8f, (int)GameOptions.Self.characterMovementMask | (1 << GameOptions.liquidLayer)))
			{
				// The step is re-aimed at the ground hit point with the same length, so on slopes
				// it follows the surface direction.
				pos = position + (hitInfo.point - position).normalized * lastMotionVector.magnitude * EvilTimer.gameplayTimer.deltaTime;
				float groundHeight = hitInfo.point.y;
				// A hit on a liquid tile whose element is not walkable for this character is
				// replaced by a second ray that ignores liquid, finding the bed below.
				if (hitInfo.collider.gameObject.layer == GameOptions.liquidLayer && TileMap3dManager.GetTileInfoFromCollider(hitInfo.collider, out var _) && !damageReceiver.isElementWalkable(lastLiquidTileElement) && Physics.Raycast(unadjustedPos + upward, Vector3.down, out hitInfo, 8f, (int)GameOptions.Self.characterMovementMask))
				{
					pos = position + (hitInfo.point - position).normalized * (lastMotionVector.magnitude * EvilTimer.gameplayTimer.deltaTime);
					groundHeight = hitInfo.point.y;
				}
				// The move is accepted when locked, in free movement, or when the collision check
				// passes; height eases toward the ground at 3 units per second.
				if ((walkLockPosition || freeMovement || computePosCollisions(pos, position, collisionSize, out escapeDirection)) && !moved)
				{
					Vector3 newPosition = pos;
					newPosition.y = Mathf.MoveTowards(newPosition.y, groundHeight, EvilTimer.gameplayTimer.deltaTime * 3f);
					myTransform.position = newPosition;
					moved = true;
				}
			}
		}
		else if (!flying)
		{
			// Standing still and not flying: the character is snapped toward the floor, and liquid
			// counts as floor only when its element is walkable, so other liquids leave the
			// character on the bed.
			LayerMask layerMask = ((!hasDamageReceiver || !damageReceiver.isElementWalkable(lastLiquidTileElement)) ? GameOptions.Self.characterMovementMask : ((LayerMask)((int)GameOptions.Self.characterMovementMask | (1 << GameOptions.liquidLayer))));
			if (Physics.Raycast(pos + upward, Vector3.down, out var hitInfo2, 8f, layerMask))
			{
				Vector3 snappedPosition = position + (hitInfo2.point - position).normalized * lastMotionVector.magnitude * EvilTimer.gameplayTimer.deltaTime;
				snappedPosition.y = Mathf.MoveTowards(snappedPosition.y, hitInfo2.point.y, EvilTimer.gameplayTimer.deltaTime * 3f);
				myTransform.position = snappedPosition;
				moved = true;
			}
		}
		didMoveLastFrame = isMoving;
		if (hasWallColliderEnabled)
		{
			characterPrefab.wallModeCollider.enabled = true;
		}
		// A failed first pass retries with escapeDirection as the new direction and reports false.
		// A failed retry clears the direction and motion unless walk-locked.
		if (!moved)
		{
			if (!second)
			{
				setNextDirection(escapeDirection, false);
				applyMovement(true);
				return false;
			}
			if (!walkLockPosition)
			{
				clearDirection();
				lastMotionVector = Vector3.zero;
			}
			return false;
		}
		// Walk effects follow movement on this or the previous frame.
		if (isMoving || didMoveLastFrame)
		{
			_onCharacterMovingInFrame(currentSpeed);
		}
		else
		{
			_onCharacterNotMovingInFrame();
		}
		return true;
	}

	/// <summary>
	/// Places the character exactly on the first floor hit within the ray, without easing.
	/// </summary>
	protected void SnapToFloor()
	{
		if (Physics.Raycast(myTransform.position + upward, Vector3.down, out var hitInfo, 8f, (int)GameOptions.Self.characterMovementMask))
		{
			myTransform.position = hitInfo.point;
		}
	}

	/// <summary>
	/// No walk effect while swimming; otherwise its intensity follows the current speed.
	/// </summary>
	protected virtual void _onCharacterMovingInFrame(float currentSpeed)
	{
		if (isCharacterSwimming)
		{
			characterPrefab.setWalkEffect(0f);
		}
		else
		{
			characterPrefab.setWalkEffect(currentSpeed);
		}
	}

	protected virtual void _onCharacterNotMovingInFrame()
	{
		characterPrefab.setWalkEffect(0f);
	}

	/// <summary>
	/// Only prefabs with the fall subset receive the trigger.
	/// </summary>
	protected void fall()
	{
		if (hasAnimFlag(AnimationSubsets.Fall))
		{
			anim.SetTrigger("fall");
		}
	}

	/// <summary>
	/// Counts down both stop timers by gameplay delta time, which can leave them slightly negative.
	/// </summary>
	protected void updateCharacterController()
	{
		float deltaTime = EvilTimer.gameplayTimer.deltaTime;
		if (stopTime > 0f)
		{
			stopTime -= deltaTime;
		}
		if (interactionStopTime > 0f)
		{
			interactionStopTime -= deltaTime;
		}
		if (hasAnimator)
		{
			// Carry weight is 0 with nothing held, 1 for an object without impairment and 2 when
			// slowed; any other impairment leaves 0. The animator only receives it when it
			// changes.
			float carryWeight = 0f;
			if (hasPickedObject)
			{
				switch (pickedObjectObjectController.myCarriedImpairment)
				{
				case ObjectController.CarryImpairment.None:
					carryWeight = 1f;
					break;
				case ObjectController.CarryImpairment.Slowed:
					carryWeight = 2f;
					break;
				}
			}
			if (oldCarryWeight != carryWeight)
			{
				anim.SetFloat("carryWeight", carryWeight);
				oldCarryWeight = carryWeight;
			}
		}
		// Flying characters use a solid collider and a physics-driven rigidbody: the axis locks
		// clip its velocity and its spin is cancelled, and the method returns before the kinematic
		// settings below.
		if (flying)
		{
			if (characterPrefab.characterCollider.isTrigger)
			{
				characterPrefab.characterCollider.isTrigger = false;
			}
			if (CameraController.singletonExists && GetComponent<PlayerController>() != null)
			{
				CameraController.Self.checkPlayersCameraBounds(GetComponent<PlayerController>(), null);
			}
			if ((rigidbody.velocity.x < 0f && lockXp) || (rigidbody.velocity.x > 0f && lockXn))
			{
				rigidbody.velocity = new Vector3(0f, rigidbody.velocity.y, rigidbody.velocity.z);
			}
			if ((rigidbody.velocity.z < 0f && lockZp) || (rigidbody.velocity.z > 0f && lockZn))
			{
				rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, 0f);
			}
			rigidbody.angularVelocity = Vector3.zero;
			return;
		}
		// Walking characters are moved by applyMovement writing the transform, so the collider is
		// kept as a trigger and the rigidbody stays kinematic.
		if (characterPrefab.characterCollider != null && !characterPrefab.characterCollider.isTrigger)
		{
			characterPrefab.characterCollider.isTrigger = true;
		}
		if (!rigidbody.isKinematic)
		{
			rigidbody.isKinematic = true;
		}
	}

	public bool isCharacterSwimming
	{
		get
		{
			return _isCharacterSwimming;
		}
	}

	/// <summary>
	/// Rooted means the movement speed stat is below 10, so movementSpeed is under 0.1; knockForce
	/// then returns zero.
	/// </summary>
	public bool isCharacterRooted
	{
		get
		{
			return movementSpeed < 0.1f;
		}
	}

	public event OnLiquidInteractionUpdate onLiquidInteractionUpdate;

	/// <summary>
	/// Returns true while standing in walkable liquid or swimming, and false for shallow liquid,
	/// dry ground, immovable characters and disabled swimming. Flying characters and those held by
	/// a picker are treated as on dry ground.
	/// </summary>
	protected bool manageSwim(bool swimDisabled = false)
	{
		if (characterPrefab.immovable)
		{
			return false;
		}
		// With swimming disabled, the contact effect is removed and a splash plays only if one was
		// showing.
		if (swimDisabled)
		{
			if (clearLiquidContactEffect())
			{
				Vector3 liquidPoint = getLiquidPoint();
				addLiquidSplashEffect(lastLiquidTileElement, myTransform, liquidPoint);
			}
			return false;
		}
		SpatialPartitioner.GridPoint groundGridPoint = getGroundGridPoint();
		if (SpatialPartitioner.isLiquid(groundGridPoint.ground) && !flying && objectController.myPicker == null)
		{
			Vector3 liquidPoint = getLiquidPoint();
			RPGUnit materialRpgUnit = TilesMaterialManager.getMaterialRpgUnit(groundGridPoint.ground);
			// The tile's element is stored for later ground raycasts and splashes, and listeners
			// receive the full liquid state.
			lastLiquidTileElement = materialRpgUnit.computedStats[15][119].asInt;
			bool walkable = damageReceiver.isElementWalkable(lastLiquidTileElement);
			if (this.onLiquidInteractionUpdate != null)
			{
				this.onLiquidInteractionUpdate(EvilTimer.gameplayTimer.deltaTime, lastLiquidTileElement, groundGridPoint.isShallow, walkable);
			}
			// Shallow liquid never counts as swimming: any contact effect ends with a splash and
			// the shadow returns unless a picker holds the character.
			if (groundGridPoint.isShallow)
			{
				if (clearLiquidContactEffect())
				{
					addLiquidSplashEffect(lastLiquidTileElement, myTransform, liquidPoint);
				}
				if (hasAnimFlag(AnimationSubsets.Mobile))
				{
					anim.SetBool("swim", false);
				}
				_isCharacterSwimming = false;
				if (characterPrefab.hasShadow && !characterPrefab.shadow.activeInHierarchy && objectController.myPicker == null)
				{
					characterPrefab.shadow.SetActive(true);
				}
				return false;
			}
			// Walkable liquid keeps the character on the surface; the contact effect is created on
			// entry together with a splash and afterwards follows the surface point.
			if (walkable)
			{
				if (currentLiquidContactEffect == null)
				{
					addLiquidSplashEffect(lastLiquidTileElement, myTransform, liquidPoint);
					currentLiquidContactEffect = addLiquidContactEffect(lastLiquidTileElement, liquidPoint + new Vector3(0f, 0.02f, 0.1f));
				}
				else
				{
					currentLiquidContactEffect.transform.position = liquidPoint + new Vector3(0f, 0.02f, 0.1f);
				}
				if (hasAnimFlag(AnimationSubsets.Mobile))
				{
					anim.SetBool("swim", false);
				}
				_isCharacterSwimming = false;
				if (characterPrefab.hasShadow && !characterPrefab.shadow.activeInHierarchy && objectController.myPicker == null)
				{
					characterPrefab.shadow.SetActive(true);
				}
				return true;
			}
			// Deep, non-walkable liquid: the entering frame plays a splash and the swim animation,
			// which bosses never get, and the contact effect appears from the next frame on.
			// Swimmers drop held objects, lose their shadow and take floor damage.
			if (!isCharacterSwimming)
			{
				addLiquidSplashEffect(lastLiquidTileElement, myTransform, liquidPoint);
				if (characterType != CharacterType.Boss && hasAnimFlag(AnimationSubsets.Mobile))
				{
					anim.SetBool("swim", true);
				}
				_isCharacterSwimming = true;
			}
			else if (currentLiquidContactEffect == null)
			{
				currentLiquidContactEffect = addLiquidContactEffect(lastLiquidTileElement, liquidPoint + new Vector3(0f, 0.02f, 0.1f));
			}
			else
			{
				currentLiquidContactEffect.transform.position = liquidPoint + new Vector3(0f, 0.02f, 0.1f);
			}
			if (hasPickedObject)
			{
				dropObject();
			}
			if (characterPrefab.hasShadow && characterPrefab.shadow.activeInHierarchy)
			{
				characterPrefab.shadow.SetActive(false);
			}
			manageFloorDamage();
			return true;
		}
		// Dry ground raises the liquid event with only delta time, so the delegate defaults of
		// element -1, not shallow and not walkable apply.
		if (this.onLiquidInteractionUpdate != null)
		{
			this.onLiquidInteractionUpdate(EvilTimer.gameplayTimer.deltaTime);
		}
		if (hasAnimFlag(AnimationSubsets.Mobile))
		{
			anim.SetBool("swim", false);
		}
		_isCharacterSwimming = false;
		if (characterPrefab.hasShadow && !characterPrefab.shadow.activeInHierarchy && objectController.myPicker == null)
		{
			characterPrefab.shadow.SetActive(true);
		}
		clearLiquidContactEffect();
		return false;
	}

	/// <summary>
	/// Returns null outside the spatial grid.
	/// </summary>
	public RPGUnit getHarmfulTileRpgUnit(Vector3 position, bool considerArmorAsDamage = false)
	{
		SpatialPartitioner.GridPoint gp = SpatialPartitioner.queryGrid(position.x, position.z);
		if (gp == null)
		{
			return null;
		}
		return getHarmfulTileRpgUnit(gp, considerArmorAsDamage);
	}

	/// <summary>
	/// Only liquid grounds can harm; a Variable ground without a material, an element of 0, or an
	/// element this character tolerates all return null.
	/// </summary>
	public RPGUnit getHarmfulTileRpgUnit(SpatialPartitioner.GridPoint gp, bool considerArmorAsDamage = false)
	{
		if (SpatialPartitioner.isLiquid(gp.ground))
		{
			RPGUnit materialRpgUnit = TilesMaterialManager.getMaterialRpgUnit(gp.ground);
			if (gp.ground == Grounds.Variable && materialRpgUnit == null)
			{
				return null;
			}
			int element = materialRpgUnit.computedStats[15][119].asInt;
			if (element != 0 && damageReceiver.isElementContactHarmful(element, considerArmorAsDamage))
			{
				return materialRpgUnit;
			}
		}
		return null;
	}

	/// <summary>
	/// Time on harmful liquid accumulates until the configured tick interval, then resets to zero,
	/// discarding the excess. Each tick deals interval times the liquid's damage stat times the
	/// level tier, rounded: 0.5 times 4 times tier 3 gives 6. Leaving the liquid resets the timer.
	/// </summary>
	protected void manageFloorDamage()
	{
		RPGUnit harmfulTileRpgUnit = getHarmfulTileRpgUnit(getGroundGridPoint(), true);
		if (harmfulTileRpgUnit != null)
		{
			floorTickTimeGap += EvilTimer.gameplayTimer.deltaTime;
			if (floorTickTimeGap >= GameOptions.Self.floorDamageTickInSeconds)
			{
				floorTickTimeGap = 0f;
				string tickSound = harmfulTileRpgUnit.computedStats[15][122].asString;
				if (!StringExt.IsNullOrEmpty(tickSound))
				{
					EvilAudioManager.Self.PlaySFX3D("3DSOUND", tickSound, myTransform.position);
				}
				DamageDealer.dealGenericDamage(damageReceiver, Mathf.RoundToInt(GameOptions.Self.floorDamageTickInSeconds * harmfulTileRpgUnit.objectStats[15][120].asFloat * (float)BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier), 0, harmfulTileRpgUnit.objectStats[15][121].asString, harmfulTileRpgUnit.objectStats[15][119].asInt, null, null, DamageDealerTypes.FloorLiquid, DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned);
			}
		}
		else
		{
			floorTickTimeGap = 0f;
		}
		managedFloorDamageThisFrame = true;
	}

	/// <summary>
	/// Converts the dealing character to its game unit before delegating to the game unit overload.
	/// </summary>
	public virtual List<Perk> applyPerks(string perks, CharacterController trueDealer, bool returnNewPerksOnly = true)
	{
		GameUnit dealerUnit = null;
		if (trueDealer != null)
		{
			dealerUnit = trueDealer.connector.gameUnit;
		}
		return applyPerks(perks, dealerUnit, returnNewPerksOnly);
	}

	/// <summary>
	/// Returns null for empty input, otherwise a list. Names are split on commas with empty entries
	/// dropped. A perk is listed when added, unless it is unique, was already present, and only new
	/// perks were requested.
	/// </summary>
	public virtual List<Perk> applyPerks(string perks, GameUnit trueDealer, bool returnNewPerksOnly = true)
	{
		if (string.IsNullOrEmpty(perks))
		{
			return null;
		}
		List<Perk> list = new List<Perk>();
		string[] perkNames = perks.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
		GameUnit dealerUnit = null;
		if (trueDealer != null)
		{
			dealerUnit = trueDealer;
		}
		foreach (string perkName in perkNames)
		{
			bool hasPerk = connector.gameUnit.hasPerk(perkName);
			Perk addedPerk = connector.gameUnit.addPerk(perkName, dealerUnit);
			if (addedPerk != null && (!addedPerk.perkUnique || !hasPerk || !returnNewPerksOnly))
			{
				list.Add(addedPerk);
			}
		}
		return list;
	}

	/// <summary>
	/// Both trait helpers find the controller on the unit's connector and use the character itself
	/// as dealer.
	/// </summary>
	public static void applyTraitPerk(string perk, RPGUnit charRpgUnit)
	{
		CharacterController component = charRpgUnit.parentGameUnit.connector.GetComponent<CharacterController>();
		component.applyPerk(perk, component);
	}

	public static void removeTraitPerk(string perk, RPGUnit charRpgUnit)
	{
		CharacterController component = charRpgUnit.parentGameUnit.connector.GetComponent<CharacterController>();
		component.removePerk(perk, component);
	}

	/// <summary>
	/// Same inclusion rule as applyPerks for a single name: a unique perk already present returns
	/// null when only new perks are wanted.
	/// </summary>
	public virtual Perk applyPerk(string perk, CharacterController trueDealer, bool returnNewPerkOnly = true)
	{
		if (string.IsNullOrEmpty(perk))
		{
			return null;
		}
		GameUnit dealerUnit = null;
		if (trueDealer != null)
		{
			dealerUnit = trueDealer.connector.gameUnit;
		}
		bool hasPerk = connector.gameUnit.hasPerk(perk);
		Perk addedPerk = connector.gameUnit.addPerk(perk, dealerUnit);
		if (addedPerk != null && (!addedPerk.perkUnique || !hasPerk || !returnNewPerkOnly))
		{
			return addedPerk;
		}
		return null;
	}

	/// <summary>
	/// Empty names are ignored; the uniques flag is passed straight to the game unit.
	/// </summary>
	public virtual void removePerk(string perk, CharacterController trueDealer, bool ignoreUniquesMultiplicity = false)
	{
		if (!StringExt.IsNullOrEmpty(perk))
		{
			connector.gameUnit.removePerk(perk, ignoreUniquesMultiplicity);
		}
	}

	/// <summary>
	/// Base death: clears the stun window, raises onCharacterDeath, then sends a DEATH message from
	/// sender -1 for this unit.
	/// </summary>
	public virtual void die(CharacterController trueDealer = null, bool denyPreDeath = false)
	{
		stunCumulativeTimeWindow = 0f;
		if (this.onCharacterDeath != null)
		{
			this.onCharacterDeath();
		}
		MessageDispatcher.Self.sendMessage(-1, connector.gameUnit.getID(), "DEATH", string.Empty);
	}

	/// <summary>
	/// A splash plays only if the character was in liquid contact. Debris is optional, and missing
	/// death effect or sound names fall back to the default explosion effect and sound.
	/// </summary>
	public void deathEffects(bool leaveDebris = true)
	{
		if (clearLiquidContactEffect())
		{
			Vector3 liquidPoint = getLiquidPoint();
			addLiquidSplashEffect(lastLiquidTileElement, myTransform, liquidPoint);
		}
		if (leaveDebris && !StringExt.IsNullOrEmpty(deathReplaceDebris))
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + deathReplaceDebris, myTransform.position, Quaternion.identity);
		}
		if (!StringExt.IsNullOrEmpty(deathGfx))
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + deathGfx, myTransform.position + new Vector3(0f, 0.2f, 0.2f), Quaternion.identity);
		}
		else
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/DeathExplosion", myTransform.position + new Vector3(0f, 0.2f, 0.2f), Quaternion.identity);
		}
		if (!StringExt.IsNullOrEmpty(deathSfx))
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", deathSfx, myTransform.position);
		}
		else
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionAirM", myTransform.position);
		}
	}

	/// <summary>
	/// Sends the PREDEATH message before spawning effects; unlike death and spawn, empty names here
	/// mean no effect at all.
	/// </summary>
	public void preDeathEffects()
	{
		MessageDispatcher.Self.sendMessage(-1, connector.gameUnit.getID(), "PREDEATH", string.Empty);
		if (!StringExt.IsNullOrEmpty(preDeathGfx))
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + preDeathGfx, myTransform.position + new Vector3(0f, 0.2f, 0.2f), Quaternion.identity);
		}
		if (!StringExt.IsNullOrEmpty(preDeathSfx))
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", preDeathSfx, myTransform.position);
		}
	}

	/// <summary>
	/// Skipped entirely, message included, while loading is delayed; missing names fall back to the
	/// default dust puff and spawn sound.
	/// </summary>
	public void spawnEffects()
	{
		if (GamePlayManager.loadingDelayed)
		{
			return;
		}
		MessageDispatcher.Self.sendMessage(-1, connector.gameUnit.getID(), "SPAWN", string.Empty);
		if (!StringExt.IsNullOrEmpty(spawnGfx))
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + spawnGfx, myTransform.position + new Vector3(0f, 0.2f, 0.2f), Quaternion.identity);
		}
		else
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_ground_dustpuff", myTransform.position + new Vector3(0f, 0.2f, 0.2f), Quaternion.identity);
		}
		if (!StringExt.IsNullOrEmpty(spawnSfx))
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", spawnSfx, myTransform.position);
		}
		else
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "spawnGeneric", myTransform.position);
		}
	}

	/// <summary>
	/// Zero while stopped by a dialog, otherwise the fixed-group stat.
	/// </summary>
	public float stunTime
	{
		get
		{
			if (dialogStopped)
			{
				return 0f;
			}
			return connector[7][55].asFloat;
		}
	}

	public event OnGenericCharacterEvent onStunned;

	public void onStunnedEvent()
	{
		if (this.onStunned != null)
		{
			this.onStunned();
		}
	}

	public event OnGenericCharacterEvent onUnstunned;

	/// <summary>
	/// _stun is evaluated before the force flag, so stun power still accumulates on forced stuns;
	/// any stun closes an open talk balloon.
	/// </summary>
	public bool stun(int stunPower, bool forceImmediateStun = false)
	{
		bool stunned = _stun(stunPower) || forceImmediateStun;
		if (stunned && myTalkBalloon != null)
		{
			myTalkBalloon.close();
		}
		return stunned;
	}

	/// <summary>
	/// Listeners hear the unstun only when the character is really stunned, judged by the player's
	/// state or the NPC's isStunned, and the casts assume players are PlayerController and others
	/// NPCController. The window is cleared before the subclass hook runs.
	/// </summary>
	public void unstun(bool selfRecovered)
	{
		if (this.onUnstunned != null)
		{
			if (characterType == CharacterType.Player)
			{
				if (((PlayerController)this).currentState == SCMPlayerState.stunned)
				{
					this.onUnstunned();
				}
			}
			else if (((NPCController)this).isStunned())
			{
				this.onUnstunned();
			}
		}
		stunCumulativeTimeWindow = 0f;
		_unstun(selfRecovered);
	}

	public void onRecoveryFinished()
	{
		recovering = false;
	}

	/// <summary>
	/// Each hit reopens the time window and adds its power. With resistance 100, hits of 40 and 40
	/// total 80 and return false; a third hit of 30 reaches 110, returns true and resets the total
	/// to 0.
	/// </summary>
	public virtual bool _stun(int stunPower)
	{
		stunCumulativeTimeWindow = GameOptions.Self.cumulativeStunTimeWindow;
		stunCumulativeAmount += stunPower;
		if (stunCumulativeAmount >= stunResistance)
		{
			stunCumulativeAmount = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Base unstun only lifts the movement stop.
	/// </summary>
	public virtual void _unstun(bool selfRecovered)
	{
		stopTime = 0f;
	}

	public bool dialogStopped { get; protected set; }

	/// <summary>
	/// During dialogs the damage receiver denies external damage; the base hooks return false.
	/// </summary>
	public virtual bool dialogStart()
	{
		if (damageReceiver != null)
		{
			damageReceiver.externalDeny = true;
		}
		return false;
	}

	public virtual bool dialogEnd()
	{
		if (damageReceiver != null)
		{
			damageReceiver.externalDeny = false;
		}
		return false;
	}

	/// <summary>
	/// The walk flag is pushed to the animator and reset each call, so move must set it again every
	/// frame; running this before move would lose that frame's walking.
	/// </summary>
	protected virtual void manageAnimations()
	{
		if (!characterPrefab.immovable && hasAnimFlag(AnimationSubsets.Mobile))
		{
			anim.SetBool("walk", anim_walking);
		}
		anim_walking = false;
	}

	/// <summary>
	/// Objects without offset are snapped to the pick point. Others are placed at the pick point
	/// minus their pick centre, with characters using no centre, and 0.1 further toward negative z;
	/// rotation eases toward the point's rotation at 15 times delta time.
	/// </summary>
	protected void managePickedObject()
	{
		if (characterPrefab.noOffsetpickupPoint)
		{
			pickedObject.transform.position = characterPrefab.pickedPoint.position;
			return;
		}
		Vector3 offset = Vector3.zero;
		if (pickedObject.GetComponent<CharacterController>() == null)
		{
			offset = pickedObjectCenter;
		}
		pickedObject.transform.SetPositionAndRotation(characterPrefab.pickedPoint.position - offset - Vector3.forward * 0.1f, Quaternion.Lerp(pickedObject.transform.rotation, characterPrefab.pickedPoint.rotation, EvilTimer.gameplayTimer.deltaTime * 15f));
	}

	/// <summary>
	/// The unit is spawned 1000 units above the character and picked on the next frame. Success
	/// sets the held object, the pick-up animation, the pickup stop time and the callback. A failed
	/// pick, or a unit without an ObjectController, removes the unit and logs an error.
	/// </summary>
	protected void loadThrowableObject(string gameUnitName, OnGenericCharacterEvent onLoadThrowableComplete = null)
	{
		GameUnit gu = SceneManager.Self.addGameUnit(gameUnitName, myTransform.position + Vector3.up * 1000f, Quaternion.identity);
		if (gu == null)
		{
			return;
		}
		ObjectController oc = gu.gameObject.GetComponent<ObjectController>();
		if (oc != null)
		{
			Easing.easeNextFrame("needed", delegate
			{
				if (oc.pickMe(this))
				{
					setPickedObject(oc.myTransform, oc);
					if (hasAnimFlag(AnimationSubsets.Thrower))
					{
						anim.SetTrigger("pickUp");
					}
					stopTime = pickupStopTime;
					if (onLoadThrowableComplete != null)
					{
						onLoadThrowableComplete();
					}
				}
				else
				{
					SceneManager.Self.removeGameUnit(gu, true);
					Debug.LogError("Item " + gu.rpgUnitName + " cannot be loaded because pickup failed");
				}
			}, RenderTimerType.UnityUpdate);
		}
		else
		{
			SceneManager.Self.removeGameUnit(gu, true);
			Debug.LogError("Item " + gu.rpgUnitName + " cannot be loaded because it's missing the ObjectController component");
		}
	}

	/// <summary>
	/// When the object's flag stat equals 1 it is collected instead of held: a locked stand must
	/// allow unlocking, then equipItem is tried before addToInventory. If neither accepts, the item
	/// bounces away with a random impulse of radius 1.8 and lift 1.6 to 2.4 and the call returns
	/// false. Other objects are held physically, raising onPickedItem before the object is stored.
	/// </summary>
	protected bool pickObject(ObjectController oc)
	{
		GameUnitConnector component = oc.connector;
		if (component != null && component.gameUnit[14][116].asFloat == 1f)
		{
			if (component.gameUnit.isTagged("Equipment") && component.gameUnit.isTagged("backer") && BackerItemChecker.unlockBackerItem(component[2][19].asString))
			{
				SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/MagicHappening", component.gameObject.transform.position, Quaternion.identity);
				EvilAudioManager.Self.PlaySFX("GLOBAL", "museumItemUnlock");
			}
			ObjectStandLockSlot objectStandLockSlot = null;
			objectStandLockSlot = oc.getLockSlot();
			if (objectStandLockSlot == null || objectStandLockSlot.canUnlock(this))
			{
				if (objectStandLockSlot != null)
				{
					objectStandLockSlot.requestUnlock(this);
				}
				if (characterType == CharacterType.Player)
				{
					PlayerController playerController = (PlayerController)this;
					if (playerController.infoBaloon != null)
					{
						playerController.infoBaloon.closeAndRecycle();
						playerController.infoBaloon = null;
					}
				}
				if (equipItem(component.gameUnit, getEquipPolicy()) || addToInventory(component.gameUnit))
				{
					oc = null;
					stopTime = pickupStopTime;
					if (component.gameUnit.isTagged("Equipment"))
					{
						SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ItemPickup" + LootSystem.getRarityColorName(component), component.gameObject.transform.position + new Vector3(0f, 0.35f, 0f), GameOptions.quaternionFlipped);
					}
					EvilAudioManager.Self.PlaySFX("GLOBAL", "equipItemFromGround");
					return true;
				}
				Vector2 scatter = UnityEngine.Random.insideUnitCircle * 1.8f;
				float lift = 2f * UnityEngine.Random.Range(0.8f, 1.2f);
				component.gameObject.GetComponent<Rigidbody>().AddForce(scatter.x, lift, scatter.y, ForceMode.Impulse);
				SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/small_ground_dustpuff", component.gameObject.transform.position + new Vector3(0f, -0.1f, 0.1f), Quaternion.Euler(0f, 0f, 0f));
				EvilAudioManager.Self.PlaySFX3D("3DSOUND", "inventoryFull", myTransform);
				return false;
			}
		}
		if (oc != null && oc.pickMe(this))
		{
			if (this.onPickedItem != null)
			{
				this.onPickedItem(oc);
			}
			setPickedObject(oc.myTransform, oc);
			anim.SetTrigger("pickUp");
			stopTime = pickupStopTime;
			return true;
		}
		return false;
	}

	/// <summary>
	/// dropObject tells the object to drop before forgetting it; releaseObject below only forgets
	/// it, for objects that handle their own state.
	/// </summary>
	public void dropObject()
	{
		if (hasPickedObject)
		{
			pickedObjectObjectController.dropMe();
			unsetPickedObject();
		}
	}

	public void releaseObject()
	{
		if (hasPickedObject)
		{
			unsetPickedObject();
		}
	}

	public event OnEating onEating;

	/// <summary>
	/// Needs a held object. Outcome starts as MustBeManaged; onEating listeners may settle it,
	/// otherwise the damage receiver applies the food's healing. An explosive with a non-zero
	/// outcome explodes with this character as dealer; otherwise an eaten character kills itself
	/// and any other object is removed. The reference is released last.
	/// </summary>
	public void eatObject()
	{
		EatableBehaviour eatableBehaviour = pickedObjectObjectController.eatableBehaviour;
		DamageOutcome outcome = DamageOutcome.MustBeManaged;
		if (eatableBehaviour.connector.gameUnit.isTagged("backer") && BackerItemChecker.unlockBackerItem(eatableBehaviour.connector[2][19].asString))
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/MagicHappening", base.transform.position, Quaternion.identity);
			EvilAudioManager.Self.PlaySFX("GLOBAL", "museumItemUnlock");
		}
		if (eatableBehaviour != null)
		{
			if (this.onEating != null)
			{
				this.onEating(eatableBehaviour, damageReceiver, ref outcome);
			}
			if (outcome == DamageOutcome.MustBeManaged)
			{
				outcome = damageReceiver.eatHealing(eatableBehaviour.feedingPoints, eatableBehaviour.element, eatableBehaviour.perks);
			}
		}
		if (pickedObjectObjectController.throwBehaviour.isExplosive && outcome != 0)
		{
			pickedObjectObjectController.damageDealer.trueDealer = this;
			pickedObjectObjectController.damageDealer.trueDealerGameUnit = connector.gameUnit;
			pickedObjectObjectController.throwBehaviour.checkExplosion();
		}
		else
		{
			CharacterController eatenCharacter = pickedObject.GetComponent<CharacterController>();
			if (eatenCharacter != null)
			{
				eatenCharacter.suicideCharacter();
			}
			else
			{
				SceneManager.Self.removeGameUnit(pickedObject.GetComponent<GameUnitConnector>().gameUnit);
			}
		}
		releaseObject();
	}

	/// <summary>
	/// Tears down in reverse of init: animator registration, pool subscription, dialog list, object
	/// controller link and child list. It raises onCharacterControllerDestroy and drops camera
	/// tracking.
	/// </summary>
	public override void _OnDestroy()
	{
		base._OnDestroy();
		damageReceiver.deinit();
		if (hasAnimator)
		{
			GamePlayManager.unregisterAnimator(anim);
		}
		PooledObjectControllerBehaviour component = GetComponent<PooledObjectControllerBehaviour>();
		component.onDeactivation -= onObjectDeactivated;
		GamePlayManager.charsToStopInDialogs.Remove(this);
		objectController.characterController = null;
		ownedNpcChildren.Clear();
		if (this.onCharacterControllerDestroy != null)
		{
			this.onCharacterControllerDestroy();
		}
		if (beingCameraTracked)
		{
			beingCameraTracked = false;
			CameraController.Self.RemoveTrackingTarget(this, false);
		}
	}

	/// <summary>
	/// Editor window with fixed id 675, redrawn through LEGUIHelper each GUI pass.
	/// </summary>
	public void OnEditorGUI()
	{
		windowRect = GUI.Window(675, windowRect, window, "Character");
		LEGUIHelper.updateGUI();
	}

	/// <summary>
	/// One row per equipment tag, with its slot resolved by the tag overload of getEquipmentSlot.
	/// Choosing or clearing an item marks the prefab as overriding the default inventory. The slot
	/// number is passed to onSelectEquipment through the selector's parameter.
	/// </summary>
	private void window(int winId)
	{
		GUI.DragWindow(new Rect(0f, 0f, 10000f, 20f));
		GUILayout.BeginVertical();
		string[] equipmentTags = new string[6] { "EquipmentChest", "EquipmentHat", "EquipmentPants", "EquipmentItem", "EquipmentOffhand", "EquipmentTrinket" };
		InventorySlotContainer inventorySlotContainer = connector.gameUnit.rpgUnit.inventory["Equipment"];
		characterPrefab.overrideDefaultInventory = GUILayout.Toggle(characterPrefab.overrideDefaultInventory, "Override default inventory");
		GUILayout.Label("Equipment");
		int slot = 0;
		foreach (string tag in equipmentTags)
		{
			string containerName;
			slot = getEquipmentSlot(tag, out containerName);
			string label = string.Empty;
			GUILayout.BeginHorizontal();
			GUILayout.Label("    - " + tag);
			GUILayout.FlexibleSpace();
			if (GUILayout.Button((label != string.Empty) ? label : "...") && !LEGUIHelper.nameSelectorOpened)
			{
				characterPrefab.overrideDefaultInventory = true;
				LEGUIHelper.openNameSelector("Select equipment", onSelectEquipment, GameUnitFactory.getBlueprintsList(), slot);
			}
			if (GUILayout.Button("x"))
			{
				characterPrefab.overrideDefaultInventory = true;
				onSelectEquipment(string.Empty, slot);
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.Space(10f);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Inventory items");
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("add") && !LEGUIHelper.nameSelectorOpened)
		{
			LEGUIHelper.openNameSelector("Select item", onSelectInventoryItem, GameUnitFactory.getBlueprintsList(), null);
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
	}

	/// <summary>
	/// Takes every unit out of every Equipment slot and removes it from the scene; without an
	/// Equipment container nothing happens.
	/// </summary>
	public void removeEquipmentItems()
	{
		if (connector.gameUnit.rpgUnit.inventory.containers.TryGetValue("Equipment", out InventorySlotContainer equipment))
		{
			int capacity = equipment.capacity;
			for (int i = 0; i < capacity; i++)
			{
				GameUnit gameUnit = equipment.removeFromSlot(i);
				if (gameUnit != null)
				{
					SceneManager.Self.removeGameUnit(gameUnit);
				}
			}
		}
	}

	/// <summary>
	/// Clears every slot of the Default container through removeInventoryItem, which removes each
	/// unit from the scene.
	/// </summary>
	public void removeInventorytItems()
	{
		if (!connector.gameUnit.rpgUnit.inventory.containers.ContainsKey("Default"))
		{
			return;
		}
		for (int i = 0; i < connector.gameUnit.rpgUnit.inventory["Default"].capacity; i++)
		{
			removeInventoryItem(i);
		}
	}

	private void removeInventoryItem(int slot)
	{
		if (connector.gameUnit.rpgUnit.inventory.containers.ContainsKey("Default"))
		{
			GameUnit gameUnit = connector.gameUnit.rpgUnit.inventory["Default"].removeFromSlot(slot);
			if (gameUnit != null)
			{
				SceneManager.Self.removeGameUnit(gameUnit);
			}
		}
	}

	/// <summary>
	/// The slot is emptied first, and an empty name stops there. A new unit is kept only when its
	/// routed slot index matches the chosen one and equipItem with Delete accepts it; otherwise it
	/// is removed again.
	/// </summary>
	private void onSelectEquipment(string name, object param)
	{
		int slot = (int)param;
		GameUnit gameUnit = connector.gameUnit.rpgUnit.inventory["Equipment"].slots[slot];
		if (gameUnit != null)
		{
			connector.gameUnit.rpgUnit.inventory["Equipment"].removeFromSlot(slot);
			SceneManager.Self.removeGameUnit(gameUnit);
		}
		if (!(name != string.Empty))
		{
			return;
		}
		gameUnit = SceneManager.Self.addGameUnit(name, Vector3.zero, Quaternion.identity);
		if (gameUnit == null)
		{
			Debug.LogError("Cant find equipment: " + name);
			return;
		}
		string containerName;
		if (getEquipmentSlot(gameUnit, out containerName) != slot)
		{
			SceneManager.Self.removeGameUnit(gameUnit);
		}
		else if (!equipItem(gameUnit, EquipPolicy.Delete))
		{
			SceneManager.Self.removeGameUnit(gameUnit);
		}
	}

	/// <summary>
	/// Arena gameplay always uses SwapAndDrop; the auto-swap option or an open inventory screen
	/// gives Swap; everything else is Deny.
	/// </summary>
	protected EquipPolicy getEquipPolicy()
	{
		if (GamePlayManager.Self.getGameplay() is ArenaGameplay)
		{
			return EquipPolicy.SwapAndDrop;
		}
		if (GameOptions.Self.autoSwapInventory || (SCMInventory.self != null && SCMInventory.self.isActiveAndEnabled))
		{
			return EquipPolicy.Swap;
		}
		return EquipPolicy.Deny;
	}

	/// <summary>
	/// An empty name does nothing; a unit that no inventory accepts is removed again.
	/// </summary>
	private void onSelectInventoryItem(string name, object param)
	{
		if (name != string.Empty)
		{
			GameUnit gameUnit = SceneManager.Self.addGameUnit(name, Vector3.zero, Quaternion.identity);
			if (gameUnit == null)
			{
				Debug.LogError("Cant find item: " + name);
			}
			else if (!addToInventory(gameUnit))
			{
				SceneManager.Self.removeGameUnit(gameUnit);
			}
		}
	}

	/// <summary>
	/// Grace flashes use their own curve and do not override a running flash; hit and heal flashes
	/// do.
	/// </summary>
	public void graceFlashCharacter()
	{
		flashCharacter(GameOptions.Self.graceFeedbackFlashPeriod, GameOptions.Self.graceFeedbackFlashColor, "GraceFlashing", false);
	}

	public void hitFlashCharacter()
	{
		flashCharacter(GameOptions.Self.hitFeedbackFlashPeriod, GameOptions.Self.hitFeedbackFlashColor, "HitFeedback", true);
	}

	public void healFlashCharacter(int damage, CharacterController trueDealer)
	{
		flashCharacter(GameOptions.Self.hitFeedbackFlashPeriod, GameOptions.Self.goodHitFeedbackFlashColor, "HitFeedback", true);
	}

	/// <summary>
	/// Also clears recovering, so a hit cuts a recovery short.
	/// </summary>
	public void hitFlashCharacterAndRecovery(int damage, CharacterController trueDealer)
	{
		hitFlashCharacter();
		recovering = false;
	}

	/// <summary>
	/// Flashes from transparent black to the given colour. A non-empty custom part list is flashed
	/// part by part and the last part's easing is returned, so the preset is then never reached.
	/// Otherwise preset parts are used; without a preset the animator object, then the custom mesh,
	/// then the whole object. An empty preset part list returns null.
	/// </summary>
	public Easing flashCharacter(float period, Color flashColor, string curve, bool forceOverride)
	{
		List<GameObject> customPartsToFlash = characterPrefab.customPartsToFlash;
		if (customPartsToFlash != null)
		{
			for (int i = 0; i < customPartsToFlash.Count; i++)
			{
				if (i == customPartsToFlash.Count - 1)
				{
					return FlasherUtility.flashToColor(customPartsToFlash[i], new Color(0f, 0f, 0f, 0f), flashColor, period, curve, FlasherUtility.FlashingElement.Renderer, forceOverride);
				}
				FlasherUtility.flashToColor(customPartsToFlash[i], new Color(0f, 0f, 0f, 0f), flashColor, period, curve, FlasherUtility.FlashingElement.Renderer, forceOverride);
			}
		}
		if (characterPreset != null)
		{
			List<GameObject> characterParts = characterPreset.GetCharacterParts();
			for (int j = 0; j < characterParts.Count; j++)
			{
				if (j == characterParts.Count - 1)
				{
					return FlasherUtility.flashToColor(characterParts[j], new Color(0f, 0f, 0f, 0f), flashColor, period, curve, FlasherUtility.FlashingElement.Renderer, forceOverride);
				}
				FlasherUtility.flashToColor(characterParts[j], new Color(0f, 0f, 0f, 0f), flashColor, period, curve, FlasherUtility.FlashingElement.Renderer, forceOverride);
			}
		}
		else
		{
			if (characterPrefab.puppetAnimator != null)
			{
				return FlasherUtility.flashToColor(characterPrefab.puppetAnimator.gameObject, new Color(0f, 0f, 0f, 0f), flashColor, period, curve, FlasherUtility.FlashingElement.Renderer, forceOverride);
			}
			if (characterPrefab.customFlashingMesh != null)
			{
				return FlasherUtility.flashToColor(characterPrefab.customFlashingMesh, new Color(0f, 0f, 0f, 0f), flashColor, period, curve, FlasherUtility.FlashingElement.Renderer, forceOverride);
			}
			return FlasherUtility.flashToColor(base.gameObject, new Color(0f, 0f, 0f, 0f), flashColor, period, curve, FlasherUtility.FlashingElement.Renderer, forceOverride);
		}
		return null;
	}

	/// <summary>
	/// The component type is resolved from the name plus the suffix Script; the script is
	/// registered in attachedPerkScripts before its dealer is set.
	/// </summary>
	public PerkScript addPerkScript(string scriptName, CharacterController trueDealer, GameUnit trueDealerGameUnit)
	{
		PerkScript perkScript = base.gameObject.AddComponent(Type.GetType(scriptName + "Script")) as PerkScript;
		GetComponent<CharacterController>().attachedPerkScripts.Add(perkScript);
		perkScript.SetTrueDealer(trueDealer, trueDealerGameUnit);
		return perkScript;
	}

	/// <summary>
	/// Unregisters the script and destroys it at the end of the frame.
	/// </summary>
	public void removePerkScript(PerkScript objectToRemove)
	{
		attachedPerkScripts.Remove(objectToRemove);
		UnityEngine.Object.Destroy(objectToRemove);
	}

	/// <summary>
	/// Static variant driven by RPG units; a null source leaves the script with no dealer.
	/// </summary>
	public static void addPerkScript(string scriptName, RPGUnit targetRpgUnit, RPGUnit sourceRpgUnit)
	{
		GameObject gameObject = targetRpgUnit.parentGameUnit.gameObject;
		PerkScript perkScript = gameObject.AddComponent(Type.GetType(scriptName + "Script")) as PerkScript;
		gameObject.GetComponent<CharacterController>().attachedPerkScripts.Add(perkScript);
		if (sourceRpgUnit == null)
		{
			perkScript.SetTrueDealer(null, null);
		}
		else
		{
			perkScript.SetTrueDealer(sourceRpgUnit.parentGameUnit.gameObject.GetComponent<CharacterController>(), sourceRpgUnit.parentGameUnit);
		}
	}

	/// <summary>
	/// Finds the script component by its type name string and unregisters and destroys it.
	/// </summary>
	public static void removePerkScript(string scriptName, RPGUnit targetRpgUnit)
	{
		GameObject gameObject = targetRpgUnit.parentGameUnit.gameObject;
		PerkScript perkScript = gameObject.GetComponent(scriptName + "Script") as PerkScript;
		gameObject.GetComponent<CharacterController>().attachedPerkScripts.Remove(perkScript);
		UnityEngine.Object.Destroy(perkScript);
	}

	/// <summary>
	/// Destroys every attached script immediately, inside the deactivation hook.
	/// </summary>
	private void clearPerkScripts()
	{
		foreach (PerkScript attachedPerkScript in attachedPerkScripts)
		{
			UnityEngine.Object.DestroyImmediate(attachedPerkScript);
		}
	}

	/// <summary>
	/// Kamikaze clears one string stat in both the object and computed stats, then dies with
	/// pre-death denied; otherwise the character takes lethal damage through suicideCharacter.
	/// </summary>
	[LogicEngineMethod(null, new string[] { })]
	public void suicide(bool kamikaze, LEBCallMethod.MessageCallback callback)
	{
		if (kamikaze)
		{
			if (!isDead())
			{
				connector.gameUnit.rpgUnit.objectStats[7][56].asString = null;
				connector.gameUnit.rpgUnit.computedStats[7][56].asString = null;
				die(null, true);
			}
		}
		else
		{
			suicideCharacter();
		}
	}

	/// <summary>
	/// Dead characters and those without a damage receiver are skipped. Invulnerable ones die
	/// directly, with immediate passed as denyPreDeath; others take hidden damage of max health
	/// plus 1, which exceeds any health up to the maximum.
	/// </summary>
	public void suicideCharacter(bool immediate = false)
	{
		if (!isDead() && damageReceiver != null)
		{
			if (damageReceiver.invulnerable)
			{
				die(null, immediate);
			}
			else
			{
				damageReceiver.applyHiddenDamage(maxHealthPoints + 1, this);
			}
		}
	}

	/// <summary>
	/// A character with no spawn room always counts as inside. The room's x and z position is the
	/// rectangle's minimum corner, sized by the room metadata.
	/// </summary>
	public bool isInSpawnRoom()
	{
		if (spawnRoom == null)
		{
			return true;
		}
		Vector3 p = spawnRoom.transform.position;
		Rect rect = new Rect(new Vector2(p.x, p.z), new Vector2(spawnRoom.metadata.width, spawnRoom.metadata.height));
		p = myTransform.position;
		return rect.Contains(new Vector2(p.x, p.z));
	}

	/// <summary>
	/// Resolves the root object of the contact and forwards it only when that root carries a
	/// CharacterController.
	/// </summary>
	private void OnTriggerEnter(Collider coll)
	{
		if (!characterTriggerContactEnabled)
		{
			return;
		}
		CharacterController characterController = SceneManager.GetRootGameObject(coll.transform).GetComponent<CharacterController>();
		if (characterController != null)
		{
			onBodyContactWithCharacter(characterController);
		}
	}

	/// <summary>
	/// Base for character abilities, used in the order initAction, startAction, handleAction each
	/// frame, finishAction and resetAction. Item and offhand actions read their damage, cooldown
	/// and effects from the equipped item's fixed stat group.
	/// </summary>
	public abstract class Action
	{
		public enum ActionType
		{
			Generic = 0,
			Item = 1,
			Offhand = 2
		}

		public delegate void OnActionEvent();

		public enum ReplaceableActionType
		{
			NonReplaceable = 0,
			FlascioSuper = 1,
			EvilinoSuper = 2
		}

		public ReplaceableActionType replaceableActionType;

		/// <summary>
		/// Catalog keys built by the abilityName and abilityDescription setters.
		/// </summary>
		private string _nameId;

		private string _descriptionId;

		public OnActionEvent onActionAborted;

		public OnActionEvent onActionCompleted;

		public OnActionEvent onActionFailed;

		public GameUnitConnector itemConnector;

		public bool hasItemConnector;

		public CharacterController controller;

		public TorletraStatGroup itemControllerFixedGroup;

		public bool movementLocked;

		public bool animStateBusy;

		public bool actionIsActive;

		private bool actionInitialized;

		protected LocalizedArea usageLocalizedArea;

		protected bool hasActionBeenPayed;

		/// <summary>
		/// Maps an element to effect and sound suffixes; Energy and Magic share both, and unknown
		/// elements fall back to Air.
		/// </summary>
		public static void getElementalEffects(int element, out string sfxElement, out string gfxElement)
		{
			switch ((DamageReceiver.GameElementTypes)element)
			{
			case DamageReceiver.GameElementTypes.Fire:
				gfxElement = "Fire";
				sfxElement = "Fire";
				break;
			case DamageReceiver.GameElementTypes.Poison:
				gfxElement = "Poison";
				sfxElement = "Slime";
				break;
			case DamageReceiver.GameElementTypes.Physical:
				gfxElement = "Air";
				sfxElement = "Air";
				break;
			case DamageReceiver.GameElementTypes.Ice:
				gfxElement = "Ice";
				sfxElement = "Ice";
				break;
			case DamageReceiver.GameElementTypes.Energy:
				gfxElement = "Energy";
				sfxElement = "Magic";
				break;
			case DamageReceiver.GameElementTypes.Magic:
				gfxElement = "Energy";
				sfxElement = "Magic";
				break;
			case DamageReceiver.GameElementTypes.Slime:
				gfxElement = "Slime";
				sfxElement = "Slime";
				break;
			default:
				gfxElement = "Air";
				sfxElement = "Air";
				break;
			}
		}

		/// <summary>
		/// Makes up to 20 attempts. Each picks a random point in the ring, stretches its z offset
		/// by 1 over the cosine of the camera's fixed x rotation (about 1.155 at 30 degrees), drops
		/// it onto the map layer, and accepts it when grounded and on camera. After 20 failures the
		/// centre itself is returned.
		/// </summary>
		public Vector3 getValidPositionAroundTarget(Vector3 center, float minRadius, float maxRadius)
		{
			int attempt = 1;
			RaycastHit hitInfo;
			bool grounded;
			Vector3 candidate;
			do
			{
				grounded = false;
				if (attempt > 20)
				{
					candidate = center;
					break;
				}
				Vector2 offset = UtilityMethods.getPointInsideThorus2D(minRadius, maxRadius);
				candidate = center + new Vector3(offset.x, 0f, offset.y * (1f / Mathf.Cos(GameOptions.Self.cameraFixedRotation.x * Mathf.Deg2Rad)));
				if (Physics.Raycast(candidate + upward, Vector3.down, out hitInfo, 8f, 1 << GameOptions.mapLayer))
				{
					candidate = hitInfo.point;
					grounded = true;
				}
				attempt++;
			}
			while (!grounded || !CameraController.isTargetOnCamera(candidate, 1f));
			return candidate;
		}

		/// <summary>
		/// The setter stores a catalog key with the _Super_Name suffix, and the getter returns the
		/// localized text for it, so the value read back differs from the value assigned.
		/// </summary>
		public string abilityName
		{
			get
			{
				return CatalogManager.Self[_nameId];
			}
			set
			{
				_nameId = value + "_Super_Name";
			}
		}

		public string abilityDescription
		{
			get
			{
				return CatalogManager.Self[_descriptionId];
			}
			set
			{
				_descriptionId = value + "_Super_Desc";
			}
		}

		/// <summary>
		/// Replaces line break tags with newlines and the mana placeholder with the current mana
		/// cost, rounded to a whole number.
		/// </summary>
		public virtual string getComputedDescription()
		{
			string description = abilityDescription;
			description = description.Replace("<br>", "\n");
			description = description.Replace("[mana]", "[0072BC]" + manaCost.ToString("0") + "[-]");
			return description;
		}

		/// <summary>
		/// Each returns null when the controller is of the other kind.
		/// </summary>
		public PlayerController playerController
		{
			get
			{
				return controller as PlayerController;
			}
		}

		public NPCController npcController
		{
			get
			{
				return controller as NPCController;
			}
		}

		/// <summary>
		/// The item getters read the bound item's fixed stat group; those without a
		/// hasItemConnector check need an item bound.
		/// </summary>
		public string itemActionSfx
		{
			get
			{
				if (!hasItemConnector)
				{
					return null;
				}
				return itemControllerFixedGroup[167].asString;
			}
		}

		public string itemActionGfx
		{
			get
			{
				if (!hasItemConnector)
				{
					return null;
				}
				return itemControllerFixedGroup[168].asString;
			}
		}

		/// <summary>
		/// The item's comma-separated hit tags are translated relative to the owner's unit.
		/// </summary>
		public string[] itemHitTags
		{
			get
			{
				return DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit, itemControllerFixedGroup[175].asString.Split(new string[1] { "," }, StringSplitOptions.None));
			}
		}

		public float itemBaseCooldown
		{
			get
			{
				return itemControllerFixedGroup[169].asFloat;
			}
		}

		/// <summary>
		/// Players scale by combat power, others by enemy power, as percentages: 150 gives 1.5.
		/// </summary>
		public float itemStatMultiplier
		{
			get
			{
				if (controller.characterType == CharacterType.Player)
				{
					return 0.01f * controller.combatPower;
				}
				return 0.01f * controller.enemyPower;
			}
		}

		public int itemTier
		{
			get
			{
				return itemConnector.gameUnit.tier;
			}
		}

		/// <summary>
		/// Base damage times the stat multiplier, rounded: 20 times 1.5 gives 30.
		/// </summary>
		public int itemBaseDamage
		{
			get
			{
				return Mathf.RoundToInt(itemControllerFixedGroup[170].asFloat * itemStatMultiplier);
			}
		}

		public int itemBaseStun
		{
			get
			{
				if (!hasItemConnector)
				{
					return 0;
				}
				return itemControllerFixedGroup[171].asInt;
			}
		}

		public float itemStopTimeInflicted
		{
			get
			{
				if (!hasItemConnector)
				{
					return 0f;
				}
				return itemControllerFixedGroup[172].asFloat;
			}
		}

		public float itemKnockback
		{
			get
			{
				if (!hasItemConnector)
				{
					return 0f;
				}
				return itemControllerFixedGroup[173].asFloat;
			}
		}

		/// <summary>
		/// The item's cost times the owner's discount stat, rounded: 10 times 0.8 gives 8.
		/// </summary>
		protected int discountedItemManaCost
		{
			get
			{
				return Mathf.RoundToInt(itemControllerFixedGroup[149].asInt * controller.connector[10000][79].asFloat);
			}
		}

		/// <summary>
		/// Item-bound actions use the discounted item cost; other actions use the discounted action
		/// cost.
		/// </summary>
		public int manaCost
		{
			get
			{
				if (hasItemConnector)
				{
					return discountedItemManaCost;
				}
				return discountedActionManaCost;
			}
		}

		public float itemBaseAreaOfEffect
		{
			get
			{
				return itemControllerFixedGroup[174].asFloat;
			}
		}

		public int itemBaseElement
		{
			get
			{
				return itemControllerFixedGroup[119].asInt;
			}
		}

		public string itemOnHitPerks
		{
			get
			{
				return itemControllerFixedGroup[113].asString;
			}
		}

		public string itemSpawnBullet
		{
			get
			{
				return itemControllerFixedGroup[176].asString;
			}
		}

		/// <summary>
		/// The controller is only taken on the first init. An item is bound once, from Equipment
		/// slot 1 for Item and slot 3 for Offhand, while Generic drops any binding. The subclass
		/// hook runs before the action is marked initialized.
		/// </summary>
		public void initAction(CharacterController _controller, ActionType actionType = ActionType.Generic)
		{
			if (controller == null)
			{
				controller = _controller;
			}
			if (actionType != ActionType.Generic)
			{
				if (itemConnector == null)
				{
					int slot = 3;
					if (actionType == ActionType.Item)
					{
						slot = 1;
					}
					GameUnit item = controller.getEquipmentPiece(slot);
					if (item != null)
					{
						itemConnector = item.connector;
						hasItemConnector = true;
						itemControllerFixedGroup = itemConnector[7];
					}
				}
			}
			else
			{
				itemConnector = null;
				hasItemConnector = false;
				itemControllerFixedGroup = null;
			}
			_initAction();
			actionInitialized = true;
		}

		protected virtual void _initAction()
		{
		}

		/// <summary>
		/// Marks the controller as having used an action this frame even when the start is refused.
		/// Failed prerequisites give player feedback; non-players always pass the check, so that
		/// feedback only reaches players. A refused start raises onActionAborted, while an allowed
		/// one marks the action busy and active before the subclass start.
		/// </summary>
		public bool startAction()
		{
			hasActionBeenPayed = false;
			if (!actionInitialized)
			{
				Debug.LogError("Action " + GetType().ToString() + " has not been initialized. Aborted");
				return false;
			}
			controller._usedActionThisFrame = true;
			bool allowed = _allowStartAction();
			if (!checkActionActivationPrerequisites())
			{
				playerController.actionPrerequisitesNotMetFeedback();
				allowed = false;
			}
			if (!allowed)
			{
				if (onActionAborted != null)
				{
					onActionAborted();
				}
			}
			else
			{
				animStateBusy = true;
				actionIsActive = true;
				_startAction();
			}
			return allowed;
		}

		protected virtual bool _allowStartAction()
		{
			return true;
		}

		protected virtual void _startAction()
		{
		}

		public void handleAction()
		{
			_handleAction();
		}

		protected virtual void _handleAction()
		{
		}

		/// <summary>
		/// The price is paid before either callback runs, and paying happens at most once per
		/// start.
		/// </summary>
		public void finishAction(bool actionFulfilled = true)
		{
			payActionActivationPrice();
			if (actionFulfilled)
			{
				if (onActionCompleted != null)
				{
					onActionCompleted();
				}
			}
			else if (onActionFailed != null)
			{
				onActionFailed();
			}
		}

		/// <summary>
		/// Callbacks are cleared, so they must be subscribed again for each run; the hit-animation
		/// block on the controller is lifted.
		/// </summary>
		public void resetAction()
		{
			movementLocked = false;
			animStateBusy = false;
			actionIsActive = false;
			onActionAborted = null;
			onActionCompleted = null;
			onActionFailed = null;
			controller.blockHitAnimation = false;
			_resetAction();
		}

		protected virtual void _resetAction()
		{
		}

		public virtual void onCharacterContact(CharacterController player)
		{
		}

		public virtual bool isTargetAllowed(CharacterController target)
		{
			return true;
		}

		public LocalizedArea getUsageLocalizedArea()
		{
			return usageLocalizedArea;
		}

		/// <summary>
		/// Non-item actions are free unless a subclass overrides this.
		/// </summary>
		protected virtual int actionManaCost
		{
			get
			{
				Debug.LogWarning("Non-Item action has zero cost, did you forget to override the Mana Cost ?");
				return 0;
			}
		}

		/// <summary>
		/// Action cost times a discount stat separate from the item one, rounded.
		/// </summary>
		private int discountedActionManaCost
		{
			get
			{
				return Mathf.RoundToInt(actionManaCost * controller.connector[10000][80].asFloat);
			}
		}

		/// <summary>
		/// Paid once per startAction; non-players never pay. A positive cost is spent through
		/// useMana, from health under blood sugar, and shows the mana effect.
		/// </summary>
		public virtual void payActionActivationPrice()
		{
			if (hasActionBeenPayed)
			{
				return;
			}
			hasActionBeenPayed = true;
			if (controller.characterType != CharacterType.Player)
			{
				return;
			}
			if (manaCost > 0)
			{
				controller.useMana(manaCost);
				SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Mana_Spent", controller.myTransform.position, Quaternion.identity);
			}
		}

		/// <summary>
		/// Non-players and players with infinite mana always pass; otherwise mana, or health under
		/// blood sugar, must cover the cost.
		/// </summary>
		public virtual bool checkActionActivationPrerequisites()
		{
			if (controller.characterType != CharacterType.Player || playerController.infiniteMana)
			{
				return true;
			}
			return controller.checkManaAvailability(manaCost);
		}
	}

	/// <summary>
	/// One row of the static experience table, with values and their percentage shares.
	/// </summary>
	public class ExpTableElement
	{
		public string name;

		public float exp;

		public float expPercentage;

		public float occurrences;

		public float occurPercentage;

		public float expFactor;
	}

	/// <summary>
	/// Each value selects one prefab flag in hasAnimFlag.
	/// </summary>
	public enum AnimationSubsets
	{
		Suffer = 0,
		Mobile = 1,
		Combat = 2,
		Thrower = 3,
		Dasher = 4,
		Stunnable = 5,
		Fall = 6,
		Aggroer = 7,
		Dead_Carry_Fly_HitIndex_Dodge_Hurt = 8
	}

	public enum CharacterColor
	{
		Rainbow = 0,
		OtherColor = 1
	}

	public enum CharacterSex
	{
		Unisex = 0,
		Male = 1,
		Female = 2
	}

	public enum CharacterType
	{
		Pawn = 0,
		Bully = 1,
		Boss = 2,
		Player = 3,
		Trap = 4,
		Decoration = 5
	}

	/// <summary>
	/// For a displaced unit: Swap returns it to inventory, SwapAndDrop drops it at the character,
	/// Deny refuses occupied slots and Delete destroys the old piece.
	/// </summary>
	public enum EquipPolicy
	{
		Swap = 0,
		SwapAndDrop = 1,
		Deny = 2,
		Delete = 3
	}

	public delegate void OnCharacterInitEvent(CharacterController self);

	/// <summary>
	/// Every argument is by ref so subscribers can rewrite the hit before it applies.
	/// </summary>
	public delegate void OnDamagePreProcessing(ref int impactPower, ref string perksToApply, ref DamageReceiver.GameDamageTypes damagingElement, ref bool isCriticalHit, ref DamageDealer.HitFlags flags, CharacterController target);

	public delegate void OnEating(EatableBehaviour eb, DamageReceiver dr, ref DamageOutcome outcome);

	public delegate void OnGenericCharacterEvent();

	public delegate void OnHittingTarget(CharacterController target, ref DamageOutcome outcome, DamageDealerTypes damageType);

	/// <summary>
	/// The defaults are what listeners receive when the character is not in liquid.
	/// </summary>
	public delegate void OnLiquidInteractionUpdate(float deltaTime, int liquidElementInt = -1, bool isLiquidShallow = false, bool isLiquidWalkable = false);

	public delegate void OnPickedItem(ObjectController item);

	public delegate void OnSpecificDamageEvent(CharacterController targetOfEvent, DamageDealer.HitFlags damageFlags);
}
