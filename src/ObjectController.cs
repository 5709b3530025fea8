/*
 * Runs a pickable, throwable scene object through a small state machine over ObjectState: idle,
 * picked, flying, dropping, drowning and locked. Callers move it between states with pickMe,
 * throwMe, dropMe, setExternalThrowState, setLockState and stop. The trigger and collision
 * callbacks handle impacts while it is flying or dropping: they damage characters and the object
 * itself, bounce it, land it, or start it sinking in liquid. A per-frame _Update advances the
 * flight, drop, collider-growth and drowning timers, and it is driven by a coroutine that runs
 * only while the object counts as visible. Awake caches components and Start sets
 * alreadyInitialized, which the contact handlers require, while pool activation hooks reset the
 * state for reuse. Static registries keep category lists for challenge map generation and add
 * unlockable items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ObjectController : GenericController
{
    /// <summary>
    /// Pairs a game unit id with its challenge points; registerToCategory builds these and stores
    /// them in the static categories dictionary.
    /// </summary>
    public struct ObjectMetadata
    {
        public string id;
        public int challengePoints;    // used in challenge map generation

        public ObjectMetadata(string _id, int _challengePoints)
        {
            id = _id;
            challengePoints = _challengePoints;
        }
    }

    // shops and map generation
    public struct ShopObject
    {
        public string id;
        public float rarity;

        public ShopObject(string _id, float _rarity)
        {
            id = _id;
            rarity = _rarity;
        }
    }

    /// <summary>
    /// myCarriedImpairment casts an integer stat to this enum, so the stored numbers must match
    /// these explicit values.
    /// </summary>
    public enum CarryImpairment
    {
        None = 0,
        Slowed = 1
    }

    /// <summary>
    /// The members keep their implicit values 0 to 3, and playImpactSound casts the IMPACT_SOUND_ID
    /// stat directly to this enum, so reordering the members changes which sound each stored number
    /// selects.
    /// </summary>
    public enum ImpactSoundTypes
    {
        Generic,
        Slice,
        Glass,
        MetalBlunt
    }

    /// <summary>
    /// Static registry shared by every instance, keyed by category name and filled by
    /// registerToCategory; nothing in this class removes entries from it.
    /// </summary>
    static Dictionary<string, List<ObjectMetadata>> categories = new Dictionary<string, List<ObjectMetadata>>();

    public delegate void OnEvent();
    /// <summary>
    /// Raised from pickMe, _OnDestroy, OnDisable and onObjectDeactivated, so subscribers can
    /// receive it several times over one object's life.
    /// </summary>
    public event OnEvent onRemovedFromZone;
    /// <summary>
    /// Raised only from onObjectDeactivated, when the pool deactivates this object.
    /// </summary>
    public event OnEvent onObjectDeactivatedEvent;

    public bool isForziere;

    /// <summary>
    /// OnVisibleChange enables or disables every entry here to match the object's visibility.
    /// </summary>
    public Behaviour[] scriptsEnabledByVisibility;
    /// <summary>
    /// create subtracts this hook's local position from the spawn position, so the hook point, not
    /// the pivot, lands where the caller asked.
    /// </summary>
    public Transform spawnHook;

    /// <summary>
    /// Scale factor applied to boxColliderOriginalSize, where 1 means full size; _Update grows it
    /// toward 1 while it is below 1.
    /// </summary>
    private float _boxColliderCurrentSize = 1f;

    private CharacterPrefab characterPrefab;
    private bool hasCharacterPrefab;

    public bool disableContacts;

    public bool hasEatableBehaviour;
    public EatableBehaviour eatableBehaviour;

    public BoxCollider boxCollider;
    public Vector3 boxColliderOriginalSize;
    public float boxColliderResizeSpeed;

    /// <summary>
    /// The setter resizes boxCollider immediately, so boxCollider must be set before any
    /// assignment; for example, an original size of (2,1,2) with value 0.5 gives a collider of
    /// (1,0.5,1).
    /// </summary>
    public float boxColliderCurrentSize
    {
        get { return _boxColliderCurrentSize; }
        set { 
            _boxColliderCurrentSize = value;
            boxCollider.size = boxColliderOriginalSize * _boxColliderCurrentSize;
        }
    }

    // Used for Dropping
    public float dropTime;

    // Puff effect
    public Vector3 smokePuffOffset;
    public float smokePuffRandomRot;

    /// <summary>
    /// Current ObjectState; _Update switches on it each frame, and the contact handlers ignore hits
    /// unless it is flying or dropping.
    /// </summary>
    private ObjectState state;

    public Transform shadow;

    [HideInInspector]
    public CharacterController whoThrows;

    [HideInInspector]
    public CharacterController myPicker;

    private CharacterController _characterController;
    private bool _hasCharacterController;
    /// <summary>
    /// Keeps _hasCharacterController in step with the reference, so later code tests a plain bool
    /// instead of doing a Unity null comparison each time.
    /// </summary>
    public CharacterController characterController
    {
        get { return _characterController; }
        set { 
            _characterController = value; 
            if(_characterController!=null) 
            {
                _hasCharacterController = true;
            }
            else
            {
                _hasCharacterController = false;
            }
        }
    }
    public bool hasCharacterController
    {
        get { return _hasCharacterController; }
    }

    public GameUnitConnector _myGameUnitConnector = null;
    /// <summary>
    /// Fetches the component on the first read while the field is null and caches it; assigning
    /// through the setter overrides the lookup.
    /// </summary>
    public GameUnitConnector myGameUnitConnector
    {
        get
        {
            if(_myGameUnitConnector == null)
            {
                _myGameUnitConnector = GetComponent<GameUnitConnector>();
            }

            return _myGameUnitConnector;
        }

        set { _myGameUnitConnector = value; }
    }

    /// <summary>
    /// Precedence: a carried character is always Slowed; an object without a connector is None;
    /// otherwise the CARRY_IMPAIRMENT stat is cast to the enum, and any exception while reading the
    /// stats falls back to None.
    /// </summary>
    public CarryImpairment myCarriedImpairment
    {
        get
        {
            try
            {
                if (hasCharacterController)
                {
                    return CarryImpairment.Slowed;
                }
                else if (!hasConnector)
                {
                    return CarryImpairment.None;
                }
                else
                {
                    return (CarryImpairment)connector[CharacterStatsEnum.OBJECT_PROPERTIES][CharacterStatsEnum.CARRY_IMPAIRMENT].asInt;
                }
            }
            catch
            {
                return CarryImpairment.None;
            }
        }
    }

    [HideInInspector]
    public float elapsedTime;

    /// <summary>
    /// hasThrowBehaviour, hasScaleFixer and hasStealthObject are set in Awake from GetComponent
    /// results, so later code tests them instead of comparing components with null.
    /// </summary>
    public ThrowBehaviour throwBehaviour;
    public bool hasThrowBehaviour;

    public bool hasScaleFixer;
    public bool hasStealthObject;
    private StealthObject stealthObject;

    /// <summary>
    /// create assigns metaDataUsed and myGameUnit only when the spawned object has a spawnHook;
    /// otherwise they keep their previous values.
    /// </summary>
    public GUMetadata metaDataUsed;
    public GameUnit myGameUnit;

    public Transform pickPoint;
    [HideInInspector]
    public Vector3 pickCenter
    {
        // Local position of pickPoint, so it is relative to pickPoint's parent rather than in
        // world space.
        get { return pickPoint.localPosition; }
    }

    public ObjectStandLockSlot lockSlot;

    private Rigidbody rigidbody;
    private PerspectiveScaleFixer perspectiveScaleFixer;

    public DamageDealer damageDealer;

    private bool alreadyInitialized;
    private bool hasBoxCollider;
    private bool hasShadow;

    // Can be used to ignore 'flight'-damage (theoretically the objects 'thrower' is susceptible to this damage atm)
    //   Is reset to 'false' in switchToIdle
    public bool noDmgFlight;

    /// <summary>
    /// Holds the Time.frameCount of the last impact that was handled, so the trigger and collision
    /// handlers process at most one impact for the object per frame.
    /// </summary>
    private int doneForThisFrame;
    /// <summary>
    /// Time of the last wall dust puff, used to allow at most one puff every 0.5 seconds while
    /// bouncing without damage.
    /// </summary>
    private float lastDustPuffTime;
    /// <summary>
    /// Set one frame after enable by CheckVisibility; it drives the 10-second forced visibility and
    /// hides landing puffs during the first 3 seconds.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Handle of the running UpdateCoroutine, or null when none is running; CheckVisibility starts
    /// and stops it.
    /// </summary>
    private Coroutine updateC;

    /// <summary>
    /// Each character hit lowers this by 0.2 with a floor of 0.2 (1, 0.8, 0.6, 0.4, 0.2, 0.2), and
    /// OnTriggerEnter scales the bounce velocity by it.
    /// </summary>
    public float selfWallBounceMultiplier = 1f;

    /// <summary>
    /// Returns the slot only while the state is locked; a slot that is still stored while the
    /// object is in another state is reported as null.
    /// </summary>
    public ObjectStandLockSlot getLockSlot()
	{
		if(state == ObjectState.locked)
			return lockSlot;		
		return null;
	}

    /// <summary>
    /// Setting the rigidbody kinematic keeps physics from moving the object while it sits in the
    /// slot.
    /// </summary>
    public void setLockState(ObjectStandLockSlot slot)
    {
        lockSlot = slot;

        state = ObjectState.locked;
        rigidbody.isKinematic = true;

        // If they are a battleStage-boss we need to set the colliders layer directly
        if (hasCharacterPrefab && characterPrefab.characterCollider != null)
        {
            characterPrefab.characterCollider.gameObject.layer = GameOptions.pickableLayer;
        }
        // If it's a trap we need to set the layer AFTER we know it's been activated
        //  (traps call setLockState when they trigger their triggers attached to this object)
        else if (this.gameObject.layer != GameOptions.groundTrapLayer)
        {
            this.gameObject.layer = GameOptions.pickableLayer;
        }
    }

    /// <summary>
    /// Does nothing when no slot is stored, so calling this on an unlocked object leaves its
    /// current state alone; otherwise it returns to idle with physics enabled.
    /// </summary>
    public void resetLockState()
    {
        if (lockSlot == null)
            return;

        lockSlot = null;

        state = ObjectState.idle;
        rigidbody.isKinematic = false;
    }

    /// <summary>
    /// Creates the category list on first use; nothing checks for duplicates, so registering the
    /// same id twice lists it twice.
    /// </summary>
    public static void registerToCategory(string gameUnit, string category, int challengePoints)
    {
        if (!categories.ContainsKey(category))
        {
            categories.Add(category, new List<ObjectMetadata>());
        }
        categories[category].Add(new ObjectMetadata(gameUnit, challengePoints));
    }

    /// <summary>
    /// Enum.Parse matches member names case-sensitively and throws ArgumentException for an unknown
    /// name, so mode and type must match an enum member exactly; character items also take their
    /// store icon from the head of their preset.
    /// </summary>
    public static void registerUnlockable(string gameUnit, string group, string mode, string type, int unlockCost)
    {
        var newUnlockItem = new UnlockableItemsManager.Item();
        newUnlockItem.id = gameUnit;
        newUnlockItem.mode = (UnlockableItemsManager.Item.Mode)Enum.Parse(typeof(UnlockableItemsManager.Item.Mode), mode);
        newUnlockItem.type = (UnlockableItemsManager.Item.Type)Enum.Parse(typeof(UnlockableItemsManager.Item.Type), type);
        newUnlockItem.cost = unlockCost;

        if (newUnlockItem.type == UnlockableItemsManager.Item.Type.character)
        {
            newUnlockItem.storeIcon = CharacterPresetManager.Self.getPreset(gameUnit).head;
        }

        UnlockableItemsManager.Self.items.Add(newUnlockItem);
    }

    /// <summary>
    /// Returns null rather than an empty list for an unknown category, and returns the live stored
    /// list, so changes a caller makes to it alter the registry.
    /// </summary>
    public static List<ObjectMetadata> getObjectListByCategory(string category)
    {
        if (!categories.ContainsKey(category))
        {
            return null;
        }
        return categories[category];
    }

    /// <summary>
    /// Copies the keys into a new array in the dictionary's enumeration order, so callers may
    /// modify the array freely.
    /// </summary>
    public static string[] getObjectCategories()
    {
        string[] cats = new string[categories.Keys.Count];
        categories.Keys.CopyTo(cats, 0);
        return cats;
    }

    /// <summary>
    /// Spawns the unit with identity rotation and then shifts it by minus the spawnHook offset; for
    /// example, position (5,0,5) with a hook at local (0,0.5,0) ends at (5,-0.5,5). The room
    /// registers the object only when it has an ObjectController.
    /// </summary>
    public static GameUnit create(GUMetadata metadata, Vector3 position, RoomBehaviour room = null)
    {
        GameUnit createdObject = SceneManager.Self.addGameUnit(metadata.id, position, Quaternion.identity, null, true);
        if (createdObject == null) {
            Debug.LogError("GU: " + metadata.id);
        }

        ObjectController objCtrl = createdObject.connector.GetComponent<ObjectController>();

		Vector3 originOffset = Vector3.zero;
        if (objCtrl != null && objCtrl.spawnHook != null)
        {
			originOffset = objCtrl.spawnHook.localPosition;

            objCtrl.myGameUnit = createdObject;
            objCtrl.metaDataUsed = metadata;
        }
        // With no hook the offset stays at zero and the position is unchanged.
        createdObject.connector.gameObject.transform.position -= originOffset;

        if(room != null && objCtrl != null) {
            room.registerObject(createdObject.connector.gameObject);
        }
        return createdObject;
    }

    // Item Drop init
    public void initLootSystem()
    {
        // Reads the DROP_PRESET string stat when a game unit with an rpgUnit is present; a preset
        // id equal to string.Empty skips preparation.
        string dropPresetId = null;

        if(myGameUnit!=null && myGameUnit.rpgUnit!=null)
        {
            dropPresetId = myGameUnit.rpgUnit.objectStats[CharacterStatsEnum.OBJECT_PROPERTIES][CharacterStatsEnum.DROP_PRESET].asString;

        }
        if (dropPresetId != string.Empty)
        {
            DropPreset.prepareDropPreset(dropPresetId);
        }
    }

    /// <summary>
    /// Runs base.Awake first, then caches components and the matching has-flags that the rest of
    /// the class tests.
    /// </summary>
    protected void Awake()
    {
        base.Awake();

        // other cached operations

        rigidbody = GetComponent<Rigidbody>();

        characterPrefab = GetComponent<CharacterPrefab>();
        hasCharacterPrefab = (characterPrefab != null);

        throwBehaviour = GetComponent<ThrowBehaviour>();
        hasThrowBehaviour = (throwBehaviour != null);

        perspectiveScaleFixer = GetComponent<PerspectiveScaleFixer>();
        hasScaleFixer = (perspectiveScaleFixer != null);

        stealthObject = GetComponent<StealthObject>();
        hasStealthObject = (stealthObject != null);

        // The object starts kinematic; the state-specific code enables physics when the object is
        // thrown, dropped or left idle.
        rigidbody.isKinematic = true;
    }

    /// <summary>
    /// Runs after Awake and OnEnable; it expects a PooledObjectControllerBehaviour on the same
    /// object, because the GetComponent result is used without a null check.
    /// </summary>
    void Start()
    {
        var pooledBehaviour = GetComponent<PooledObjectControllerBehaviour>();
        pooledBehaviour.onActivation += onObjectActivated;
        pooledBehaviour.onDeactivation += onObjectDeactivated;

        // Both flags start true here, and CheckVisibility sets wasVisible back to false one frame
        // later, so the first visibility check raises a change that enables the dependent
        // components.
        isVisible = true;
        wasVisible = true;
        initLootSystem();

        // Set before resetInitialization; the contact handlers ignore every hit until this is
        // true, and onObjectActivated re-runs initialization only when it is true.
        alreadyInitialized = true;

        // An explicitly assigned collider wins; otherwise a character uses its characterCollider
        // when that is a BoxCollider, and other objects use their own BoxCollider.
        if(boxCollider == null)
        {
            if(hasCharacterPrefab)
            {
                boxCollider = characterPrefab.characterCollider as BoxCollider;
            }
            else
            {
                boxCollider = GetComponent<BoxCollider>();
            }
        }

        if(boxCollider != null)
        {
            hasBoxCollider = true;
            // The size is captured once, before any scaling, and boxColliderCurrentSize always
            // multiplies this stored value.
            boxColliderOriginalSize = boxCollider.size;
        }

        if(shadow != null)
        {
            hasShadow = true;
        }

        // Registered as a managed rigidbody; _OnDestroy unregisters it.
        GamePlayManager.registerRigidbody(GetComponent<Rigidbody>(), true);

        eatableBehaviour = GetComponent<EatableBehaviour>();

        resetInitialization();
    }

    /// <summary>
    /// Pool reactivation: clears the cached connector so it is looked up again, drops any lock, and
    /// re-runs initialization only for objects whose Start has already run.
    /// </summary>
    void onObjectActivated(PooledObjectControllerBehaviour myself)
    {
        // Do a re-assignation of our GameUnit because it might have been created by an instance of the
        //  object pool manager
        this._connector = null;
        this._hasConnector = false;

        // If we're activating it means we no longer have a lock state
        this.resetLockState();

        if (alreadyInitialized)
        {
            resetInitialization();
        }

        this.rigidbody.isKinematic = true;
        // Deferred one frame: if the object is moving by then, it is put into flight without
        // damage, and the loot preset is prepared again.
        Easing.easeNextFrame("", es =>
        {
            if (this.rigidbody)
            {
                if (this.rigidbody.velocity.sqrMagnitude > 0)
                {
                    this.setNoDmgFlight();
                }
            }

            this.initLootSystem();
        }, RenderTimerType.UnityUpdate);

        if (hasScaleFixer)
        {
            perspectiveScaleFixer.mySpriteTransform.hasChanged = true;
        }
        
        myPicker = null;

        if (hasStealthObject)
        {
            stealthObject.resetStealth();
        }
    }

    // Resets any initialization data, for reusable prefabs
    public void resetInitialization()
    {
        if (!hasCharacterPrefab)
        {
            if(lockSlot == null)
            {
                state = ObjectState.flying;
            }

            noDmgFlight = true;

            if(connector != null)
            {
                // The connector stays disabled until OnVisibleChange(true) enables it again.
                connector.enabled = false;
            }
        }
        else
        {
            state = ObjectState.idle;
        }
    }

    /// <summary>
    /// Returns false only when the object is locked in a slot that refuses to unlock for this
    /// picker; otherwise it always takes the object and returns true.
    /// </summary>
    public bool pickMe(CharacterController picker)
    {
        // If we're a locked object and the lock wasn't real we cannot be picked
        if(state == ObjectState.locked && lockSlot != null && !lockSlot.requestUnlock(picker))
            return false;

        // Notifies listeners before any state changes, whichever holder or slot the object is
        // taken from.
        if(onRemovedFromZone != null)
        {
            onRemovedFromZone();
        }
        
        // Once we are manually picked we don't damage people with
        //   flight anymore
        noDmgFlight = false;

        // Clear any liquid effect we might have had
        clearLiquidContactEffect();
        if (hasScaleFixer)
        {
            perspectiveScaleFixer.mySpriteTransform.hasChanged = true;
        }
        
        // A carried character is marked flying and switched to the carried animation; players also
        // get stun recovery re-enabled.
        if (hasCharacterController)
        {
            characterController.flying = true;

            if (characterController.characterType == CharacterController.CharacterType.Player)
            {
                characterController.stunRecoveryDisabled = false;
            }

            if (characterController.hasAnimFlag(CharacterController.AnimationSubsets.Dead_Carry_Fly_HitIndex_Dodge_Hurt))
            {
                characterController.anim.SetBool("carried", true);
                characterController.anim.SetBool("flying", false);
            }
        }
        else if (hasScaleFixer)
        {
            perspectiveScaleFixer.stopBouncing();
        }

        // Physics stays off while carried, so the carrier positions the object directly.
        rigidbody.isKinematic = true;

        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "liftObject", myTransform, EvilAudioManager.LoopType.NoLoop);

        if (hasShadow)
        {
            shadow.gameObject.SetActive(false);
        }

        // The state becomes picked before the previous holder is released, and the new picker is
        // stored last.
        state = ObjectState.picked;

        // If another character still holds the object, it is released from that holder first.
        if(this.myPicker != null)
        {
            this.myPicker.releaseObject();
        }


        this.myPicker = picker;

        return true;
    }

    /// <summary>
    /// Puts the object in flight with damage suppressed, so its contacts only bounce it or land it.
    /// </summary>
    public void setNoDmgFlight()
    {
        noDmgFlight = true;
        state = ObjectState.flying;
    }

    /// <summary>
    /// Routes through the currentLiquidContactEffect property, so for a character this also clears
    /// the effect stored on its controller.
    /// </summary>
    private void clearLiquidContactEffect()
    {
        if (currentLiquidContactEffect != null)
        {
            currentLiquidContactEffect.GetComponentInChildren<EffectRecycler>().recycleMe();
            currentLiquidContactEffect = null;
        }
    }

    /// <summary>
    /// Like throwMe, but it sets no thrower, direction or rigidbody change and lets throwBehaviour
    /// drive the motion; throwBehaviour must not be null.
    /// </summary>
    public void setExternalThrowState()
    {
        if (hasShadow)
        {
            shadow.gameObject.SetActive(true);
        }

        elapsedTime = 0;
        state = ObjectState.flying;

        myPicker = null;

        if (hasCharacterController)
        {
            characterController.flying = true;

            if (characterController.hasAnimFlag(CharacterController.AnimationSubsets.Dead_Carry_Fly_HitIndex_Dodge_Hurt))
            {
                characterController.anim.SetBool("flying", true);
                characterController.anim.SetBool("carried", false);
            }
        }

        throwBehaviour.setExternalThrowState();
    }

    /// <summary>
    /// Records the thrower for damage credit (a null thrower also clears the credited game unit),
    /// enables physics, and starts the throw only after the state is set to flying.
    /// </summary>
    public void throwMe(Vector3 direction, float throwDistance, CharacterController thrower)
    {
        if (hasShadow)
        {
            shadow.gameObject.SetActive(true);
        }

        elapsedTime = 0;
        state = ObjectState.flying;

        whoThrows = thrower;
        myPicker = null;

        if (hasCharacterController)
        {
            characterController.flying = true;

            if (characterController.hasAnimFlag(CharacterController.AnimationSubsets.Dead_Carry_Fly_HitIndex_Dodge_Hurt))
            {
                characterController.anim.SetBool("flying", true);
                characterController.anim.SetBool("carried", false);
            }
        }

        rigidbody.isKinematic = false;

        // Used for damage dealer
        this.damageDealer.trueDealer = thrower;
        if (thrower == null)
        {
            this.damageDealer.trueDealerGameUnit = null;
        }
        else
        {
            this.damageDealer.trueDealerGameUnit = thrower.connector.gameUnit;
        }

        throwBehaviour.startObjectThrow(direction, throwDistance);
    }

    /// <summary>
    /// _Update counts elapsedTime up to dropTime in dropping state and then switches to idle.
    /// </summary>
    public void dropMe()
    {
        rigidbody.isKinematic = false;

        if (hasShadow)
        {
            shadow.gameObject.SetActive(true);
        }

        elapsedTime = 0;
        state = ObjectState.dropping;
        myPicker = null;
    }

    public void stop()
    {
        // Doesn't call setState because that would reset by-hand sub actions like the grab going up etc.
        switchToIdle();
    }

    /// <summary>
    /// Guard order matters: contacts are ignored while disabled, while drowning, before Start,
    /// while the editor is open, and outside flying or dropping states. The liquid check comes
    /// before the noDmgFlight check, so even a harmless flight can end in a splash.
    /// </summary>
    void OnTriggerEnter(Collider coll)
    {
        if (disableContacts)
            return;

        if (this.killing)
            return;

        if (!alreadyInitialized)
            return;

        // Don't process any collision on editor open
        if (EditorGui.singletonExists)
        {
            return;
        }

        if (state != ObjectState.flying && state != ObjectState.dropping)
        {
            return;
        }

        if (coll.gameObject.layer == GameOptions.liquidLayer)
        {
            // Queries the grid at the liquid collider's position, not at this object's position.
            SpatialPartitioner.GridPoint gp = SpatialPartitioner.queryGrid(coll.transform.position.x, coll.transform.position.z);

            if (SpatialPartitioner.isLiquid(gp.ground))
            {
                RPGUnit rpg = TilesMaterialManager.getMaterialRpgUnit(gp.ground);
                int liquidElement = rpg.computedStats[CharacterStatsEnum.ATTRIBUTES][CharacterStatsEnum.LIQUID_ELEMENT].asInt;

                bool doDrop = false;

                //NOTE: They're kept separated in order to leave things
                //      open to individual specialization

                if (!hasCharacterController)
                {
                    doDrop = true;

                    if (hasThrowBehaviour)
                        throwBehaviour.onLiquidCollision();
                        
                    state = ObjectState.drowning;
                }
                else
                {
                    // It drowns
                    if (!characterController.damageReceiver.isElementWalkable(liquidElement))
                    {
                        doDrop = true;
                    
                        throwBehaviour.onLiquidCollision();
                        switchToIdle();
                    }
                    // It floats
                    else
                    {
                        // A character that can walk on the liquid is handled as a landing: a null
                        // collision makes OnCollisionEnter use this object's own position.
                        OnCollisionEnter(null);
                        return;            
                    }
                }

                if (doDrop)
                {
                    drowningElement = liquidElement;
                    CharacterController.addLiquidSplashEffect(liquidElement, myTransform, myTransform.position + this.smokePuffOffset);
                }
            }

            // Marks the frame so another contact in the same frame is ignored.
            doneForThisFrame = Time.frameCount;

            return;
        }

        if (noDmgFlight)
        {
            return;
        }

        if (doneForThisFrame == Time.frameCount)
        {
            return;
        }

        // The hit is resolved on the root object of the collider, so child colliders count as
        // their owning character.
        CharacterController otherChar = SceneManager.GetRootGameObject(coll.transform).GetComponent<CharacterController>();
        if (otherChar == null)
        {
            return;
        }

        // Don't hit whoever threw us while our collider is still growing
        if(otherChar == whoThrows && boxColliderCurrentSize < 1)
        {
            return;
        }

        // Ignore decorations
        if(otherChar.characterType == CharacterController.CharacterType.Decoration)
        {
            return;
        }

        // Decorations and colliders outside the character layer end the check without any bounce
        // or damage.
        if(coll.gameObject.layer != GameOptions.characterLayer)
        {
            return;
        }

        // Do not move this any lower, specially not after processCollision, so that we don't break walls on contact
        if(throwBehaviour.checkExplosion())
        {
            doneForThisFrame = Time.frameCount;
            return;
        }

        DamageReceiver damageReceiver = otherChar.damageReceiver;

        // hitReceivers keeps one throw from damaging the same receiver twice; a dodge or external
        // denial returns early, so the object keeps flying without bouncing.
        if (damageReceiver != null && damageReceiver.hasCharConnected && !throwBehaviour.hitReceivers.Contains(damageReceiver))
        {
            throwBehaviour.hitReceivers.Add(damageReceiver);

            DamageOutcome out_DamageOutcome = damageDealer.dealDamage(damageReceiver, myTransform.position, DamageDealer.HitFlags.None);

            if(out_DamageOutcome == DamageOutcome.Dodged || out_DamageOutcome == DamageOutcome.ExternalDeny)
            {
                return;
            }
        }

        // processCollision(true) reports whether the object should bounce back this time.
        bool isKeepBounceTime = throwBehaviour.processCollision(true);
        // If the object has its own DamageReceiver it takes slam damage credited to the thrower.
        // The amount is DAMAGE_MULTIPLIER times its maximum health, rounded: for example 0.25 of
        // 100 is 25. The stun value is half of characterBodyStunPower, floored: 7 gives 3.
        DamageReceiver objDamageReceiver = base.GetComponent<DamageReceiver>();
        if (objDamageReceiver != null)
        {
            DamageDealer.dealGenericDamage(objDamageReceiver,

                // Damage based on objects CON/Attack power
                Mathf.RoundToInt(this.connector[CharacterStatsEnum.OBJECT_PROPERTIES][CharacterStatsEnum.DAMAGE_MULTIPLIER].asFloat * objDamageReceiver.characterController.maxHealthPoints),

                // Damage based on Characters Break, and devided by two from what it is in calculations
                Mathf.FloorToInt(GameOptions.Self.characterBodyStunPower / 2f),

                String.Empty,
                19,
                damageDealer.trueDealer,
                damageDealer.trueDealerGameUnit,
                DamageDealerTypes.Slam,
                DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned);

            CameraController.Self.shakeCamera(0.5f, ShakeClass.Buzz);

            // This line reads characterController, so an object with a DamageReceiver must also
            // have a character controller here.
            FlyingNumbersGui.createOnomatopoeia(this.characterController.characterPrefab.flyingNumbers.position,
                CatalogManager.Self["Slam" + UnityEngine.Random.Range(1, 5)],
                GameOptions.Self.criticalAuxColor);
        }

        // Make the object bounce to a new direction
        // This must come last so that we know we did hit the character
        selfWallBounceMultiplier = Mathf.Max(0.2f, selfWallBounceMultiplier - 0.2f);

        // The bounce marks the frame and sets noDmgFlight, so later contacts only bounce or land.
        // The horizontal direction points away from the character collider's centre, normalized on
        // the XZ plane. For example, away (3,0,4) gives (0.6,0.8); with multipliers (2,3,2), a
        // current y velocity of 1 and a factor of 0.8, the velocity is (0.96,3.2,1.28).
        if (isKeepBounceTime)
        {
            doneForThisFrame = Time.frameCount;

            noDmgFlight = true;

            if (rigidbody.isKinematic)
                rigidbody.isKinematic = false;

            Vector3 away = myTransform.position - otherChar.damageReceiver.characterController.characterPrefab.characterCollider.bounds.center;
            Vector2 diff = new Vector2(away.x, away.z).normalized;
            rigidbody.velocity = new Vector3(diff.x * GameOptions.Self.wallBounceMultipliers.x, rigidbody.velocity.y + GameOptions.Self.wallBounceMultipliers.y, diff.y * GameOptions.Self.wallBounceMultipliers.z) * selfWallBounceMultiplier;

            if (hasCharacterController)
            {
                characterController.setLookDirection(-rigidbody.velocity.x);
            }

            // Also restarts the 0.5-second throttle used for wall puffs in OnCollisionEnter.
            lastDustPuffTime = (EvilTimer.gameplayTimer.time);
            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_wall_dustpuff", myTransform.position + Vector3.forward * 0.05f, Quaternion.Euler(0, -180, UnityEngine.Random.Range(-90, 90)));

            playImpactSound();
        }
    }

    /// <summary>
    /// Does nothing without a connector; otherwise the IMPACT_SOUND_ID stat picks one of four sound
    /// names, and a value outside the enum leaves the name as String.Empty.
    /// </summary>
    public void playImpactSound()
    {
        if (this.connector == null)
            return;

        string sound = String.Empty;

        switch ((ImpactSoundTypes)this.connector[CharacterStatsEnum.OBJECT_PROPERTIES][CharacterStatsEnum.IMPACT_SOUND_ID].asInt)
        {
            case ImpactSoundTypes.Slice:
                sound = "impattoSlice";

                break;
            case ImpactSoundTypes.Glass:
                sound = "impattoGlass";
                break;
            case ImpactSoundTypes.MetalBlunt:
                sound = "impattoMetalBlunt";
                break;
            case ImpactSoundTypes.Generic:
                sound = "impattoGeneric";
                break;
        }

        EvilAudioManager.Self.PlaySFX3D("3DSOUND", sound, myTransform.position, EvilAudioManager.LoopType.NoLoop);
    }

    /// <summary>
    /// Also called with a null collision from OnTriggerEnter for floating characters; it uses the
    /// same guards, except the editor check.
    /// </summary>
    void OnCollisionEnter(Collision coll)
    {
        // Prohibit all collision on open editor
        if (disableContacts)
            return;

        if (this.killing)
            return;

        if (!alreadyInitialized)
            return;

        if (state != ObjectState.flying && state != ObjectState.dropping)
        {
            return;
        }

        Vector3 averageCollisionPosition;

        // Averages all contact points; with no collision the object's own position stands in for
        // the impact point.
        if(coll!=null)
        {
            averageCollisionPosition = UtilityMethods.averageCollisionPosition(coll.contacts);
        }
        else
        {
            averageCollisionPosition = myTransform.position;
        }

        // We're not recevinig damage flight, but we might be still flying and bouncing around if we hit for example
        //   a wall
        if (this.noDmgFlight)
        {
            this.selfWallBounceMultiplier = Mathf.Max(0.2f, this.selfWallBounceMultiplier - 0.2f);

            // A contact below 0.25 height during harmless flight counts as landing: there is no
            // puff in the first 3 seconds after enable, so spawned objects settle quietly, and the
            // object then switches to idle.
            if (getControllerHeight(averageCollisionPosition) < 0.25f)
            {
                if (EvilTimer.gameplayTimer.time - startTime > 3)
                {
                    SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_ground_dustpuff", averageCollisionPosition + Vector3.up * 0.1f, Quaternion.Euler(90f,180f,0), null);
                    playImpactSound();
                }

                doneForThisFrame = Time.frameCount;

                if (hasCharacterController && this.characterController.hasAnimFlag(CharacterController.AnimationSubsets.Dead_Carry_Fly_HitIndex_Dodge_Hurt))
                {
                    characterController.anim.SetTrigger("hurt");
                }

                switchToIdle();
            }
            else
            {
                // A higher contact counts as a wall bounce: at most one puff every 0.5 seconds,
                // and only above a squared speed of 0.1, which is a speed of about 0.32.
                if (EvilTimer.gameplayTimer.time - lastDustPuffTime > 0.5f)
                {
                    if (base.GetComponent<Rigidbody>().velocity.sqrMagnitude > 0.1f)
                    {
                        lastDustPuffTime = (EvilTimer.gameplayTimer.time);
                        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_wall_dustpuff", myTransform.position + Vector3.forward * 0.05f, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-90, 90)));

                        playImpactSound();
                    }
                }
                
                if (rigidbody.isKinematic)
                    rigidbody.isKinematic = false;

                if (hasCharacterController)
                {
                    characterController.setLookDirection(-rigidbody.velocity.x);
                }
            }

            return;
        }

        // A frame that has already handled an impact, or an explosion, ends processing here.
        if (doneForThisFrame == Time.frameCount)
        {
            return;
        }

        if (throwBehaviour.checkExplosion())
        {
            doneForThisFrame = Time.frameCount;
            return;
        }

        // A null collision or a contact below 0.1 height counts as a ground landing; a ray cast
        // from one unit above, reaching 2 units down on the map layer, puts the puff on the floor,
        // or at the contact point if nothing is hit.
        if (coll == null || getControllerHeight(averageCollisionPosition) < 0.1f)
        {
            // Raycast downwards to get a y-hieght
            RaycastHit hit;
            Vector3 floorPosition;
            if(Physics.Raycast(averageCollisionPosition + Vector3.up, Vector3.down, out hit, 2f, 1 << GameOptions.mapLayer))
            {
                floorPosition = hit.point;
            }
            else
            {
                floorPosition = averageCollisionPosition;
            }

            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_ground_dustpuff", floorPosition + Vector3.up * 0.1f, Quaternion.Euler(90f,180f,0), null);
            playImpactSound();

            doneForThisFrame = Time.frameCount;

            if (hasCharacterController && characterController.hasAnimFlag(CharacterController.AnimationSubsets.Dead_Carry_Fly_HitIndex_Dodge_Hurt))
            {
                characterController.anim.SetTrigger("hurt");
            }

            switchToIdle();
            return;
        }

        // processCollision(false) handles contacts that are not characters and reports whether to
        // bounce.
        bool isKeepBounceTime = throwBehaviour.processCollision(false);

        DamageReceiver myDamageReceiver = base.GetComponent<DamageReceiver>();
        if (myDamageReceiver != null)
        {
            DamageDealer.dealGenericDamage(myDamageReceiver,

                // Damage based on objects CON/Attack power
                Mathf.RoundToInt(this.connector[CharacterStatsEnum.OBJECT_PROPERTIES][CharacterStatsEnum.DAMAGE_MULTIPLIER].asFloat * myDamageReceiver.characterController.maxHealthPoints),

                // Damage based on Characters Break, and devided by two from what it is in calculations
                Mathf.FloorToInt(GameOptions.Self.characterBodyStunPower / 2f),

                String.Empty,
                19,
                damageDealer.trueDealer,
                damageDealer.trueDealerGameUnit,
                DamageDealerTypes.Slam,
                DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned);

            CameraController.Self.shakeCamera(0.5f, ShakeClass.Buzz);

            FlyingNumbersGui.createOnomatopoeia(this.characterController.characterPrefab.flyingNumbers.position,
                CatalogManager.Self["Slam" + UnityEngine.Random.Range(1, 5)],
                GameOptions.Self.criticalAuxColor);
        }

        // Make the object bounce to a new direction
        if (isKeepBounceTime)
        {
            doneForThisFrame = Time.frameCount;

            noDmgFlight = true;

            if (rigidbody.isKinematic)
                rigidbody.isKinematic = false;

            // coll is known to be non-null here, because a null collision returned above. The
            // first contact normal gives the direction on the XZ plane; when its horizontal part
            // is small (squared length under 0.1), the direction away from the averaged contact
            // point is used instead. Unlike the trigger path, selfWallBounceMultiplier does not
            // scale this velocity.
            Vector2 normalizedBounceDirection = new Vector2(coll.contacts[0].normal.x, coll.contacts[0].normal.z);

            if (normalizedBounceDirection.sqrMagnitude < 0.1f)
            {
                Vector3 away = myTransform.position - averageCollisionPosition;
                normalizedBounceDirection = new Vector2(away.x, away.z).normalized;
            }
            rigidbody.velocity = new Vector3(normalizedBounceDirection.x * GameOptions.Self.wallBounceMultipliers.x,
                rigidbody.velocity.y + GameOptions.Self.wallBounceMultipliers.y,
                normalizedBounceDirection.y * GameOptions.Self.wallBounceMultipliers.z);

            if (hasCharacterController)
            {
                characterController.setLookDirection(-rigidbody.velocity.x);
            }

            lastDustPuffTime = (EvilTimer.gameplayTimer.time);
            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_wall_dustpuff", myTransform.position + Vector3.forward * 0.05f, Quaternion.Euler(0, -180, UnityEngine.Random.Range(-90, 90)));

            playImpactSound();
        }
    }

    /// <summary>
    /// Each enable starts a new visibility loop.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(this.CheckVisibility());
    }

    /// <summary>
    /// Waits one frame and then records startTime. For the first 10 seconds the object is forced
    /// visible. Each pass starts UpdateCoroutine when the object is visible and this component is
    /// enabled, and stops it otherwise, then waits for the interval that Yielders provides.
    /// </summary>
    private IEnumerator CheckVisibility()
    {
        yield return null;
        this.startTime = EvilTimer.gameplayTimer.time;
        this.wasVisible = false;

        while (true)
        {

            this.ManageVisibility(EvilTimer.gameplayTimer.time - this.startTime < 10);

            if (this.isVisible && this.enabled)
            {
                if (this.updateC == null)
                {
                    this.updateC = StartCoroutine(this.UpdateCoroutine());
                }
            }
            else
            {
                if (this.updateC != null)
                {
                    StopCoroutine(this.updateC);
                    this.updateC = null;
                }
            }

            yield return Yielders.GetRandomSmearedSec1000();

        }
    }

    /// <summary>
    /// Calls _Update once per frame at end of frame, skipping frames while gameplay is paused or
    /// loading is delayed.
    /// </summary>
    private IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (!GamePlayManager.gamePaused && !GamePlayManager.loadingDelayed)
            {
                this._Update();
            }
            yield return Yielders.EndOfFrame;
        }
    }

    public bool isVisible;
    /// <summary>
    /// On the world map everything counts as visible. Otherwise a player counts as visible unless
    /// dead, another character counts as hidden when dead, and the rest depend on the extended
    /// camera rectangle. forceVisible overrides the result, and OnVisibleChange runs only when the
    /// value changes.
    /// </summary>
    protected void ManageVisibility(bool forceVisible = false)
    {
        // If we're on the worldmap everything gets force-visible because the entire map is on a (fauxCamera-whole-map) camera frustum
        if(WorldMapGui.singletonExists)
        {
            if(!this.isVisible)
                this.isVisible = true;
        }
        else
        {
            Vector3 position = myTransform.position;

            if(this.hasCharacterController)
            {
                if(this.characterController.characterType == CharacterController.CharacterType.Player)
                {
                    this.isVisible = !this.characterController.isDead();
                }
                else
                {
                    if (this.characterController.isDead())
                    {
                        this.isVisible = false;
                    }
                    else
                    {
                        this.isVisible = CameraController.checkIfObjectIsInsideExtendedCameraRect(position.x, position.z);
                    }
                }
            }
            else
            {
                this.isVisible = CameraController.checkIfObjectIsInsideExtendedCameraRect(position.x, position.z);
            }
        }
        
        if (forceVisible)
        {
            this.isVisible = true;
        }

        if (this.wasVisible != this.isVisible)
        {
            OnVisibleChange(this.isVisible);
        }

    }

    public bool wasVisible = true;
    /// <summary>
    /// Enables or disables the throw, scale-fixer, connector, liquid effect and listed scripts
    /// together, then records the new value in wasVisible so the next check compares against it.
    /// </summary>
    private void OnVisibleChange(bool state)
    {
        if (hasThrowBehaviour)
        {
            throwBehaviour.enabled = state;
        }

        if (hasScaleFixer)
        {
            perspectiveScaleFixer.enabled = state;
        }

        if (hasConnector)
        {
            connector.enabled = state;
        }

        if(this.currentLiquidContactEffect != null)
        {
            this.currentLiquidContactEffect.SetActive(state);
        }

        int scriptsCount = scriptsEnabledByVisibility.Length;
        if(scriptsCount!=0)
        {
            for (int i = 0; i < scriptsCount; i++)
            {
                scriptsEnabledByVisibility[i].enabled = state;
            }
        }

        wasVisible = state;
    }

    /// <summary>
    /// The collider grows by deltaTime times boxColliderResizeSpeed each frame: for example, 0.5 +
    /// 0.1 × 2 = 0.7. On the first frame it reaches 1 or more, it is set to exactly 1, once.
    /// </summary>
    protected void _Update()
    {
        if(hasBoxCollider)
        {
            // box colliders can become tiny-from-scaling, so increment it to be 
            // something at-least manageable by physics
            if(boxColliderCurrentSize < 1)
            {
                colliderIsCorrectlySized = false;
                boxColliderCurrentSize += EvilTimer.gameplayTimer.deltaTime * boxColliderResizeSpeed;
            }
            else if(!colliderIsCorrectlySized)
            {
                colliderIsCorrectlySized = true;
                boxColliderCurrentSize = 1;
            }
        }

        Vector3 position = myTransform.position;

        if (hasShadow)
        {
            // The shadow sits one unit above the object, rotated 90 degrees about X so that it
            // lies flat.
            shadow.transform.SetPositionAndRotation(position + Vector3.up, Quaternion.Euler(new Vector3(90, 0, 0)));
        }
        
        switch (state)
        {
            case ObjectState.picked:
                // Picking up an object during its drowning countdown cancels the countdown. A
                // carried character faces along the picker's last aim, so the picker must be a
                // PlayerController.
                if (killing)
                {
                    killing = false;
                    this.killingStartTime = 100f;
                }

                if (hasCharacterController)
                {
                    characterController.setLookDirection(-(myPicker as PlayerController).lastAimedDir.x);
                    characterController.flying = true;
                }

                break;

            case ObjectState.flying:
                myPicker = null;

                if (rigidbody.isKinematic)
                    rigidbody.isKinematic = false;
                if (hasCharacterController)
                {
                    characterController.flying = true;
                }

                // The first flying frame starts a countdown at flightTimeLimit; when it runs out
                // the object is forced to idle, which caps any flight at about 5 seconds.
                // switchToIdle sets the timer to -1 so the next flight starts it again.
                if (this.currentFlightTime <= 0)
                {
                    this.currentFlightTime = this.flightTimeLimit;
                }
                else
                {
                    this.currentFlightTime -= EvilTimer.gameplayTimer.deltaTime;

                    if (this.currentFlightTime <= 0)
                    {
                        switchToIdle();
                    }
                }

                break;

            case ObjectState.dropping:
                if (rigidbody.isKinematic)
                    rigidbody.isKinematic = false;

                myPicker = null;

                // progress is computed before elapsedTime grows and is clamped at 1; for example,
                // with dropTime 0.5 and elapsedTime 0.4 it is 0.8. The switch to idle therefore
                // comes one frame after elapsedTime reaches dropTime.
                elapsedTime = Mathf.Clamp(elapsedTime, 0, dropTime);

                float progress = elapsedTime / dropTime;

                if (progress > 0.99f)
                {
                    SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_wall_dustpuff", position + Vector3.forward * 0.05f, Quaternion.Euler(0, -180, UnityEngine.Random.Range(-90, 90)));
                }

                // A dropping character stays marked as flying until 96% of the drop.
                if (progress <= 0.96 && hasCharacterController)
                {
                    characterController.flying = true;
                }

                elapsedTime += EvilTimer.gameplayTimer.deltaTime;

                if (progress >= 1f)
                {
                    switchToIdle();
                }

                break;

            case ObjectState.idle:
                myPicker = null;

                // An object that is not a character, resting on deep liquid (not shallow), starts
                // drowning; characters are not checked here.
                if (!hasCharacterController)
                {
                    if (rigidbody.isKinematic)
                        rigidbody.isKinematic = false;

                    SpatialPartitioner.GridPoint gp = getGroundGridPoint();
                    if (SpatialPartitioner.isLiquid(gp.ground) && !gp.isShallow)
                    {
                        RPGUnit rpg = TilesMaterialManager.getMaterialRpgUnit(gp.ground);
                        int liquidElement = rpg.computedStats[CharacterStatsEnum.ATTRIBUTES][CharacterStatsEnum.LIQUID_ELEMENT].asInt;
                        this.state = ObjectState.drowning;
                        drowningElement = liquidElement;

                        CharacterController.addLiquidSplashEffect(liquidElement, myTransform, position + smokePuffOffset);                        
                    }
                }

                break;
            case ObjectState.drowning:
                myPicker = null;

                if (rigidbody.isKinematic)
                    rigidbody.isKinematic = false;

                // The contact effect is created once and then moved each frame to the liquid
                // point, offset 0.1 along Z.
                Vector3 liquidPosition = this.getLiquidPoint();

                if (currentLiquidContactEffect == null)
                {
                    this.currentLiquidContactEffect = CharacterController.addLiquidContactEffect(drowningElement, liquidPosition + new Vector3(0, 0, 0.1f));
                }
                else
                {
                    this.currentLiquidContactEffect.transform.position = liquidPosition + new Vector3(0, 0, 0.1f);
                }

                // killingStartTime holds 100 while no countdown runs; the first drowning frame
                // loads itemsDrowningTime and later frames subtract deltaTime. Once it drops below
                // zero the object splashes, its effect is recycled and its game unit is removed.
                if(this.killingStartTime < 0)
                {
                    CharacterController.addLiquidSplashEffect(drowningElement, myTransform, position + smokePuffOffset);
                    this.killingStartTime = 100f;
                    this.killing = false;

                    if (this.currentLiquidContactEffect != null)
                    {
                        currentLiquidContactEffect.GetComponentInChildren<EffectRecycler>().recycleMe();
                        currentLiquidContactEffect = null;
                    }

                    //recycle 
                    SceneManager.Self.removeGameUnit(connector.gameUnit, false);
                    this._connector = null;
                    this._hasConnector = false;
                    return;
                }
                else
                {
                    if (!killing)
                    {
                        killing = true;
                        this.killingStartTime = GameOptions.Self.itemsDrowningTime;
                    }
                    else
                    {
                        this.killingStartTime -= EvilTimer.gameplayTimer.deltaTime;
                    }

                    // Damps velocity by 0.55 each frame while sinking: for example 10, then 5.5,
                    // then 3.025.
                    rigidbody.velocity *= 0.55f;
                }

                break;
        }
    }

    /// <summary>
    /// Lets _Update set the collider to exactly 1 once after it finishes growing, instead of every
    /// frame.
    /// </summary>
    private bool colliderIsCorrectlySized = true;

    /// <summary>
    /// True while a drowning countdown runs; both contact handlers ignore hits while it is set.
    /// </summary>
    bool killing = false;
    /// <summary>
    /// Reset to 100 whenever no countdown runs; only a value below zero leads to removal.
    /// </summary>
    float killingStartTime = 100f;
    /// <summary>
    /// Liquid element used for the splash and contact effects while drowning.
    /// </summary>
    int drowningElement = -1;
    float currentFlightTime;

    /// <summary>
    /// Maximum flight length, in gameplay-timer seconds, before the object is forced to idle.
    /// </summary>
    float flightTimeLimit = 5;

    GameObject _currentLiquidContactEffect;
    /// <summary>
    /// For characters the effect is stored on the character controller, so both objects see the
    /// same reference.
    /// </summary>
    public GameObject currentLiquidContactEffect
    {
        get
        {
            if(hasCharacterController)
            {
                return characterController.currentLiquidContactEffect;
            }
            else
            {
                return _currentLiquidContactEffect;
            }
        }

        set
        {
            if (hasCharacterController)
            {
                characterController.currentLiquidContactEffect = value;
            }
            else
            {
                _currentLiquidContactEffect = value;
            }
        }
    }

    /// <summary>
    /// Clears the flight timer and resets any throw still in progress. A locked object keeps its
    /// locked state, and the thrower and noDmgFlight are cleared. A character leaves its carried
    /// and flying animations, is unstunned and made kinematic. Other objects bounce, move to the
    /// pickable layer (except ground traps) and get physics back.
    /// </summary>
    public void switchToIdle()
    {
        currentFlightTime = -1f;

        if (hasThrowBehaviour)
        {
            if (throwBehaviour.beingThrown)
            {
                throwBehaviour.reset();
            }
        }
        
        if (lockSlot == null)
        {
            state = ObjectState.idle;
        }

        noDmgFlight = false;
        whoThrows = null;

        if (hasCharacterController)
        {
            if (!characterController.characterPrefab.immovable && characterController.hasAnimFlag(CharacterController.AnimationSubsets.Dead_Carry_Fly_HitIndex_Dodge_Hurt))
            {
                characterController.anim.SetBool("carried", false);
                characterController.anim.SetBool("flying", false);
            }

            characterController.unstun(false);
            characterController.flying = false;

            // Reset this just in case there is a halt
            characterController.rigidbody.isKinematic = true;
        }
        else
        {
            if (hasScaleFixer)
            {
                perspectiveScaleFixer.startBouncing();
            }

            if (this.gameObject.layer != GameOptions.groundTrapLayer)
            {
                this.gameObject.layer = GameOptions.pickableLayer;
            }

            rigidbody.isKinematic = false;
        }
    }

    /// <summary>
    /// Unregisters the rigidbody added in Start and notifies zone listeners.
    /// </summary>
    public override void _OnDestroy()
    {
        GamePlayManager.unregisterRigidbody(GetComponent<Rigidbody>());

        if (onRemovedFromZone != null)
        {
            onRemovedFromZone();
        }
    }

    /// <summary>
    /// Clears updateC so the next CheckVisibility loop starts a fresh update coroutine, and
    /// recycles any liquid effect.
    /// </summary>
    void OnDisable()
    {
        this.updateC = null;

        if (currentLiquidContactEffect != null)
        {
            currentLiquidContactEffect.GetComponentInChildren<EffectRecycler>().recycleMe();
            currentLiquidContactEffect = null;
        }

        if (onRemovedFromZone != null)
        {
            onRemovedFromZone();
        }
    }

    /// <summary>
    /// Setting wasVisible to false means the first visibility check after reactivation registers a
    /// change and re-enables the dependent components.
    /// </summary>
    void onObjectDeactivated(PooledObjectControllerBehaviour myself)
    {
        if (onRemovedFromZone != null)
        {
            onRemovedFromZone();
        }

        if (onObjectDeactivatedEvent != null)
        {
            onObjectDeactivatedEvent();
        }

        this.wasVisible = false;
    }

    /// <summary>
    /// Selecting the object in the editor makes it kinematic, so it can be moved without physics
    /// acting on it.
    /// </summary>
    void OnEditorSelection()
    {
        GetComponent<Rigidbody>().isKinematic = true;
    }

    void OnEditorDeselection() { }
}
