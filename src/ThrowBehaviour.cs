/*
 * Drives the flight of a thrown object or thrown character body through Unity physics.
 * startObjectThrow, or setExternalThrowState for throws begun elsewhere, puts the unit into a
 * flying state, and startObjectThrow also computes a launch velocity from the throw distance and
 * the throw type read from the connector and moves the unit onto the bullets layer. While flying,
 * FixedUpdate applies the boomerang forces and clears hitReceivers when a boomerang turns back or
 * a parabola starts to fall; once not flying, it applies horizontal drag. processCollision and
 * checkExplosion only raise flags, which LateUpdate turns into an explosion or a destruction.
 * reset ends the throw and restores the layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ThrowBehaviour : MonoBehaviour
{
    public enum DestructionType
    {
        Default,
        Wood,
        Metal,
        Pottery,
        Glass,
        Tech,
        Paper
    }

    public enum ThrowDragTypes
    {
        Medium,
        Light,
        Heavy,
        Inelastic
    }

    public enum ThrowTypes
    {
        Frontal,
        FrontalShuriken,
        Parabolic,
        Boomerang
    }

    public delegate void AppliedBeliefsThrowScripts();

    public delegate void CollidedInFlight(CharacterController thrower);

    /// <summary>
    /// Cached drag type, filled from the connector on the first read of myDragType and flagged by
    /// dragTypeSet.
    /// </summary>
    private ThrowDragTypes _myDragType;

    private bool dragTypeSet;

    [HideInInspector]
    public string specialHitPrefab;

    [HideInInspector]
    public string specialHitSound;

    private bool flying;

    /// <summary>
    /// Unit launch direction after aim spread, kept while the throw lasts; FixedUpdate reads its
    /// Value only during a boomerang flight, and reset sets it back to null.
    /// </summary>
    private Vector3? thrownDirection;

    /// <summary>
    /// Reverse acceleration along the launch direction for boomerang throws, reduced by
    /// boomerangDecelerationX each physics step and never below zero.
    /// </summary>
    private float boomerangHorizontalAcceleration;

    /// <summary>
    /// Multiplier on the boomerang buoyancy force, starting at 1 and reduced each step by
    /// boomerangAccelerationY until it reaches zero.
    /// </summary>
    private float boomerangVerticalEffect;

    private GameUnitConnector _connector;

    private CharacterPrefab characterPrefab;

    [HideInInspector]
    public ObjectController objectController;

    private Rigidbody rigidbody;

    private bool isCharacter;

    /// <summary>
    /// Hits left before the next collision kills the unit, set by resetNumberOfHits and decremented
    /// in processCollision.
    /// </summary>
    private int _numberOfHits;

    /// <summary>
    /// Flips once per throw when a boomerang turns back; hitReceivers is cleared at that moment so
    /// receivers struck on the way out can be struck again on the return.
    /// </summary>
    public bool boomerangSwitch;

    private bool parabolicSwitch;

    /// <summary>
    /// killAsap and explodeAsap defer destruction from collision handling to LateUpdate.
    /// </summary>
    private bool killAsap;

    private bool explodeAsap;

    private bool hasBoomerangEffect;

    private bool _beingThrown;

    /// <summary>
    /// Receivers already struck during the current leg of the throw; startObjectThrow seeds it with
    /// the thrower.
    /// </summary>
    [HideInInspector]
    public List<DamageReceiver> hitReceivers = new List<DamageReceiver>();

    public DestructionType myDestructionType
    {
        get
        {
            // Reads the destruction effect kind as an integer from the connector and casts it to
            // the enum.
            return (DestructionType)connector[7][125].asInt;
        }
    }

    public bool isExplosive
    {
        get
        {
            return myAoE != ExplosionBehaviour.AreaOfEffect.None;
        }
    }

    private ThrowTypes myThrowType
    {
        get
        {
            // Character bodies are always thrown Frontal, whatever the connector holds.
            if (isCharacter)
            {
                return ThrowTypes.Frontal;
            }
            return (ThrowTypes)connector[7][133].asInt;
        }
    }

    private ThrowDragTypes myDragType
    {
        get
        {
            if (isCharacter)
            {
                return ThrowDragTypes.Heavy;
            }
            if (!dragTypeSet)
            {
                _myDragType = (ThrowDragTypes)connector[7][134].asInt;
                dragTypeSet = true;
            }
            return _myDragType;
        }
    }

    /// <summary>
    /// Impact multiplier of the thrower, or 0 when there is no trueDealer, which makes
    /// thrownImpactPower 0.
    /// </summary>
    private float throwerImpactPower
    {
        get
        {
            if (damageDealer.trueDealer == null)
            {
                return 0f;
            }
            return damageDealer.trueDealer.throwImpactMultiplier;
        }
    }

    public int impactPower
    {
        get
        {
            if (isCharacter)
            {
                // Character bodies read impact power from a different connector table than
                // objects.
                return connector[10000][92].asInt;
            }
            return connector[7][126].asInt;
        }
    }

    public int thrownImpactPower
    {
        get
        {
            // Example: impactPower 10 and a multiplier of 1.3 give 13.
            return Mathf.RoundToInt((float)impactPower * throwerImpactPower);
        }
    }

    public int stunPower
    {
        get
        {
            if (isCharacter)
            {
                return GameOptions.Self.characterBodyStunPower;
            }
            return connector[7][127].asInt;
        }
    }

    [HideInInspector]
    public string onHitPerks
    {
        get
        {
            return connector[7][113].asString;
        }
    }

    public ExplosionBehaviour.AreaOfEffect myAoE
    {
        get
        {
            if (isCharacter)
            {
                return ExplosionBehaviour.AreaOfEffect.None;
            }
            return (ExplosionBehaviour.AreaOfEffect)connector[7][128].asInt;
        }
    }

    private ExplosionBehaviour.ExplosionType myExploType
    {
        get
        {
            if (isCharacter)
            {
                return ExplosionBehaviour.ExplosionType.None;
            }
            return (ExplosionBehaviour.ExplosionType)connector[7][129].asInt;
        }
    }

    [HideInInspector]
    public GameUnitConnector connector
    {
        // Fetched lazily with GetComponent; onObjectActivated sets the field to null so a reused
        // pooled object looks the component up again.
        get
        {
            if (_connector != null)
            {
                return _connector;
            }
            _connector = GetComponent<GameUnitConnector>();
            return _connector;
        }
        set
        {
            _connector = value;
        }
    }

    /// <summary>
    /// characterController and damageDealer both go through objectController, which Awake assigns.
    /// </summary>
    private CharacterController characterController
    {
        get
        {
            return objectController.characterController;
        }
    }

    private DamageDealer damageDealer
    {
        get
        {
            return objectController.damageDealer;
        }
    }

    public event AppliedBeliefsThrowScripts appliedBeliefsThrowScriptsEnd;

    public event CollidedInFlight collidedAndKilled;

    public event CollidedInFlight collidedAndContinues;

    public event CollidedInFlight collidedAndStops;

    private void onObjectActivated(PooledObjectControllerBehaviour myself)
    {
        connector = null;
    }

    /// <summary>
    /// A CharacterPrefab on the same GameObject is what marks the unit as a character body for
    /// every branch below.
    /// </summary>
    private void Awake()
    {
        characterPrefab = GetComponent<CharacterPrefab>();
        if (characterPrefab != null)
        {
            isCharacter = true;
        }
        rigidbody = GetComponent<Rigidbody>();
        objectController = GetComponent<ObjectController>();
    }

    private void Start()
    {
        // Assumes a PooledObjectControllerBehaviour is present.
        PooledObjectControllerBehaviour component = GetComponent<PooledObjectControllerBehaviour>();
        component.onActivation += onObjectActivated;
        connector = GetComponent<GameUnitConnector>();
    }

    /// <summary>
    /// Height of the pick point scaled by the thrower's Y scale, e.g. 1.2 × 0.5 gives 0.6; the 0.1
    /// floor keeps the fall time used as a divisor above zero.
    /// </summary>
    private static float getThrowingHeight(CharacterController thrower)
    {
        float num = thrower.characterPrefab.pickedPointLocalPosition.y * thrower.myTransform.localScale.y;
        return Mathf.Max(num, 0.1f);
    }

    private static float getItemLandedDragValue(ThrowDragTypes dragType)
    {
        // An unrecognised drag type falls back to the medium value.
        switch (dragType)
        {
            case ThrowDragTypes.Light:
                return GameOptions.Self.lightLandedItemDrag;
            case ThrowDragTypes.Medium:
                return GameOptions.Self.mediumLandedItemDrag;
            case ThrowDragTypes.Heavy:
                return GameOptions.Self.heavyLandedItemDrag;
            case ThrowDragTypes.Inelastic:
                return GameOptions.Self.inelasticLandedItemDrag;
            default:
                return GameOptions.Self.mediumLandedItemDrag;
        }
    }

    /// <summary>
    /// Character bodies get one hit; objects take the floor of a float from the connector, so 2.7
    /// gives 2.
    /// </summary>
    private void resetNumberOfHits()
    {
        if (isCharacter)
        {
            _numberOfHits = 1;
        }
        else
        {
            _numberOfHits = Mathf.FloorToInt(connector[7][130].asFloat);
        }
    }

    public int numberOfRemainingHits
    {
        get
        {
            return _numberOfHits;
        }
    }

    public void clearBeliefsThrowScriptEnd()
    {
        this.appliedBeliefsThrowScriptsEnd = null;
    }

    /// <summary>
    /// Enters the flying state without applying any force, changing layers or adding the thrower to
    /// hitReceivers; unlike startObjectThrow it also turns off the boomerang effect.
    /// </summary>
    public void setExternalThrowState()
    {
        _beingThrown = true;
        if (isCharacter)
        {
            characterController.stunRecoveryDisabled = true;
        }
        resetNumberOfHits();
        boomerangSwitch = false;
        parabolicSwitch = false;
        hasBoomerangEffect = false;
        hitReceivers.Clear();
        flying = true;
    }

    public void startObjectThrow(Vector3 direction, float throwDistance)
    {
        // Distances below 1 count as a drop: the flight deals no damage, FixedUpdate skips it, and
        // a boomerang throw falls back to a straight push.
        bool flag = throwDistance < 1f;
        if (flag)
        {
            objectController.setNoDmgFlight();
        }
        CharacterController thrower = damageDealer.trueDealer;
        // Shrinks the box collider relative to the thrower's collider, e.g. 1 / 2 × 0.5 = 0.25,
        // clamped to 0..1; the resize speed lets it regrow to full size over
        // pickedColliderResizeTime.
        objectController.boxColliderCurrentSize = Mathf.Clamp01(objectController.boxColliderOriginalSize.x / thrower.realColliderSize.x * 0.5f);
        objectController.boxColliderResizeSpeed = (1f - objectController.boxColliderCurrentSize) / GameOptions.Self.pickedColliderResizeTime;
        float num = thrower.currentAimRadius;
        Vector3 vector = direction.normalized * throwDistance;
        // Aim spread: a random sideways offset within the aim radius becomes a yaw angle through
        // asin(offset / distance) in degrees; with radius 1 and distance 10, an offset of 1 turns
        // the throw by about 5.7 degrees.
        float num2 = UnityEngine.Random.Range(-num, num);
        num2 = Mathf.Asin(num2 / throwDistance) * 57.29578f;
        vector = Quaternion.AngleAxis(num2, Vector3.up) * vector;
        // Linear calibration subtracted from the launch speed of the frontal and short boomerang
        // throws, but not from the parabolic one.
        float num3 = GameOptions.Self.throwPowerCalibTangent * throwDistance + GameOptions.Self.throwPowerCalibIntersect;
        direction = vector.normalized;
        _beingThrown = true;
        thrower.applyBeliefsThrowScripts(this);
        resetNumberOfHits();
        boomerangSwitch = false;
        parabolicSwitch = false;
        hitReceivers.Clear();
        // The thrower is listed first so the throw cannot strike its own thrower until a switch
        // clears the list.
        hitReceivers.Add(thrower.damageReceiver);
        if (isCharacter)
        {
            characterController.stunRecoveryDisabled = true;
            characterPrefab.characterCollider.gameObject.layer = GameOptions.bulletsLayer;
        }
        else
        {
            base.gameObject.layer = GameOptions.bulletsLayer;
        }
        float num4 = 0f;
        flying = true;
        thrownDirection = direction;
        // Spin sign taken from X, or from Z when X is zero, so the torque direction follows the
        // throw side.
        float num6 = ((direction.x != 0f) ? Mathf.Sign(direction.x) : Mathf.Sign(direction.z));
        switch (myThrowType)
        {
            case ThrowTypes.Frontal:
                {
                    float num5;
                    if (isCharacter)
                    {
                        num5 = GameOptions.Self.frontalThrowVerticalAngleForChar;
                    }
                    else
                    {
                        num5 = GameOptions.Self.frontalThrowVerticalAngle;
                    }
                    // Adds a vertical component of tan(angle) to the unit horizontal direction;
                    // the whole vector is scaled by the same speed, so the vertical speed is that
                    // tangent times the horizontal speed.
                    direction = new Vector3(direction.x, Mathf.Tan((float)Math.PI / 180f * num5), direction.z);
                    // Fall time from the throwing height, t = sqrt(2h / g); with h = 1 and g =
                    // 9.81, t is about 0.45 s, so a distance of 9 asks for about 20 m/s before
                    // calibration.
                    num4 = Mathf.Sqrt(2f * getThrowingHeight(thrower) / (0f - Physics.gravity.y));
                    rigidbody.AddForce(direction * (throwDistance / num4 - num3), ForceMode.VelocityChange);
                    break;
                }
            case ThrowTypes.FrontalShuriken:
                {
                    // The shuriken uses a fixed upward angle of 5 degrees.
                    direction = new Vector3(direction.x, Mathf.Tan((float)Math.PI / 36f), direction.z);
                    num4 = Mathf.Sqrt(2f * getThrowingHeight(thrower) / (0f - Physics.gravity.y));
                    rigidbody.AddForce(direction * (throwDistance / num4 - num3), ForceMode.VelocityChange);
                    break;
                }
            case ThrowTypes.Parabolic:
                {
                    direction = new Vector3(direction.x, Mathf.Tan((float)Math.PI / 180f * GameOptions.Self.parabolicAngle), direction.z);
                    // The fall time includes the height gained from the climb slope over the whole
                    // distance, so steeper parabolic angles give longer flights.
                    num4 = Mathf.Sqrt(2f * (getThrowingHeight(thrower) + direction.y * throwDistance) / (0f - Physics.gravity.y));
                    rigidbody.AddTorque(0f, 0f, GameOptions.Self.parabolicTorque * num6, ForceMode.Impulse);
                    rigidbody.AddForce(direction * (throwDistance / num4), ForceMode.VelocityChange);
                    break;
                }
            case ThrowTypes.Boomerang:
                {
                    if (flag)
                    {
                        hasBoomerangEffect = false;
                        // Same straight push as the frontal throw, without raising the direction.
                        num4 = Mathf.Sqrt(2f * getThrowingHeight(thrower) / (0f - Physics.gravity.y));
                        rigidbody.AddForce(direction * (throwDistance / num4 - num3), ForceMode.VelocityChange);
                    }
                    else
                    {
                        hasBoomerangEffect = true;
                        boomerangVerticalEffect = 1f;
                        float num8 = GameOptions.Self.boomerangMidPointLerp;
                        // The return bias moves from its min to its max in proportion to where
                        // throwDistance lies between the min and max throw distances.
                        float num9 = Mathf.Lerp(GameOptions.Self.boomerangReturnMinBias, GameOptions.Self.boomerangReturnMaxBias, Mathf.InverseLerp(GameOptions.Self.minThrowDistance, GameOptions.Self.maxThrowDistance, throwDistance));
                        // The fall time uses gravity reduced by the buoyancy share, since the
                        // buoyancy force offsets part of the fall.
                        num4 = Mathf.Sqrt(2f * getThrowingHeight(thrower) / (0f - (1f - GameOptions.Self.boomerangBuoyancy) * Physics.gravity.y));
                        // Solves for the constant reverse acceleration that lets the boomerang
                        // reach throwDistance at the mid-point fraction of the flight while coming
                        // back by the bias.
                        boomerangHorizontalAcceleration = 2f * (throwDistance - num9 * num8) / (num4 * num8 * (1f - num8));
                        // The launch speed is the bias spread over the flight time plus a share of
                        // the speed that the reverse acceleration removes over that time.
                        float num7 = num9 / num4 + GameOptions.Self.boomerangStartVelocityPercentage * boomerangHorizontalAcceleration * num4;
                        rigidbody.AddTorque(0f, 0f, GameOptions.Self.boomerangTorque * num6, ForceMode.Impulse);
                        rigidbody.AddForce(direction * num7, ForceMode.VelocityChange);
                    }
                    break;
                }
        }
    }

    public static void defaultThrow(ObjectController myself, Vector3 direction, float throwDistance, Vector3 throwStartPosition)
    {
        // Uses the world Y of the start position as the drop height and adds the climb over the
        // distance, then pushes with distance / time.
        float num = Mathf.Sqrt(2f * (throwStartPosition.y + direction.y * throwDistance) / (0f - Physics.gravity.y));
        myself.GetComponent<Rigidbody>().AddForce(direction * (throwDistance / num), ForceMode.VelocityChange);
    }

    public void onLiquidCollision()
    {
        // Entering liquid ends the throw the same way as reset.
        reset();
    }

    public bool checkExplosion()
    {
        // Only raises the flag; the explosion happens in the next LateUpdate.
        if (isExplosive)
        {
            explodeAsap = true;
            return true;
        }
        return false;
    }

    public bool processCollision(bool collisionIsCharacter)
    {
        // With no hits left, or for a chest when chests are destroyed on opening, the unit is
        // queued for destruction and reports that it did not stop.
        if (_numberOfHits == 0 || (objectController.isForziere && GameOptions.Self.chestAreKilledOnOpening))
        {
            if (this.collidedAndKilled != null)
            {
                this.collidedAndKilled(damageDealer.trueDealer);
            }
            killAsap = true;
            return false;
        }
        _numberOfHits--;
        // Example with 2 hits: the first character struck leaves 1, so the unit passes through;
        // the second leaves 0, so it stops; any later collision kills it. A non-character
        // collision always stops the unit while hits remain.
        if (collisionIsCharacter && numberOfRemainingHits > 0)
        {
            if (this.collidedAndContinues != null)
            {
                this.collidedAndContinues(damageDealer.trueDealer);
            }
            return false;
        }
        if (this.collidedAndStops != null)
        {
            this.collidedAndStops(damageDealer.trueDealer);
        }
        if (isCharacter)
        {
            // A stopped unit returns to the pickable layer, while flying stays true until reset.
            characterPrefab.characterCollider.gameObject.layer = GameOptions.pickableLayer;
        }
        else
        {
            base.gameObject.layer = GameOptions.pickableLayer;
        }
        return true;
    }

    private void explode()
    {
        var gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", base.transform.position, Quaternion.identity);
        ExplosionBehaviour component = gameObject.gameObject.GetComponent<ExplosionBehaviour>();
        // The explosion takes the thrown impact power, so its damage scales with the thrower's
        // multiplier.
        component.setupExplosionParameters(thrownImpactPower, stunPower, onHitPerks, myAoE, myExploType, connector[7][119].asInt, damageDealer.trueDealer, damageDealer.trueDealerGameUnit);
        // Dropped loot is added to objectsToAvoid so the explosion does not hit the items the unit
        // just dropped.
        List<GameUnit> list = LootSystem.rollAndDropLoot(connector, damageDealer.trueDealer);
        if (list != null)
        {
            foreach (GameUnit item in list)
            {
                ObjectController component2 = item.gameObject.GetComponent<ObjectController>();
                if (component2 != null)
                {
                    component.objectsToAvoid.Add(component2);
                }
            }
        }
        SceneManager.Self.removeGameUnit(connector.gameUnit, false);
    }

    private void killMeOnHit()
    {
        switch (myDestructionType)
        {
            case DestructionType.Default:
                // Each destruction type spawns its own effect prefab, all with the same rotation.
                SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/default_destruction_type", base.transform.position, Quaternion.Euler(90f, 180f, 0f));
                break;
            case DestructionType.Wood:
                SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/wood_destruction_type", base.transform.position, Quaternion.Euler(90f, 180f, 0f));
                break;
            case DestructionType.Metal:
                SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/metal_destruction_type", base.transform.position, Quaternion.Euler(90f, 180f, 0f));
                break;
            case DestructionType.Pottery:
                SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/pottery_destruction_type", base.transform.position, Quaternion.Euler(90f, 180f, 0f));
                break;
            case DestructionType.Glass:
                SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/glass_destruction_type", base.transform.position, Quaternion.Euler(90f, 180f, 0f));
                break;
            case DestructionType.Tech:
                SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/tech_destruction_type", base.transform.position, Quaternion.Euler(90f, 180f, 0f));
                break;
            case DestructionType.Paper:
                SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/paper_destruction_type", base.transform.position, Quaternion.Euler(90f, 180f, 0f));
                break;
        }
        objectController.playImpactSound();
        LootSystem.rollAndDropLoot(connector, damageDealer.trueDealer);
        SceneManager.Self.removeGameUnit(GetComponent<GameUnitConnector>().gameUnit, false);
    }

    private void OnMarker()
    {
        // Removes only this component; the GameObject stays.
        UnityEngine.Object.Destroy(this);
    }

    private void LateUpdate()
    {
        // Explosion takes precedence over a plain kill in the same frame.
        if (explodeAsap)
        {
            explode();
            explodeAsap = false;
        }
        else if (killAsap)
        {
            killMeOnHit();
            killAsap = false;
        }
    }

    private void FixedUpdate()
    {
        // Character bodies, kinematic bodies and no-damage flights are left to the physics engine
        // alone.
        if (!isCharacter && !rigidbody.isKinematic && !objectController.noDmgFlight)
        {
            if (flying)
            {
                if (myThrowType == ThrowTypes.Boomerang && hasBoomerangEffect)
                {
                    // A boomerang counts as returning once its velocity points more than 90
                    // degrees away from the launch direction.
                    if (!boomerangSwitch && Vector3.Angle(rigidbody.velocity, thrownDirection.Value) > 90f)
                    {
                        boomerangSwitch = true;
                        hitReceivers.Clear();
                    }
                    rigidbody.AddForce(boomerangVerticalEffect * GameOptions.Self.boomerangBuoyancyForce, ForceMode.Acceleration);
                    rigidbody.AddForce(-thrownDirection.Value * boomerangHorizontalAcceleration, ForceMode.Acceleration);
                    boomerangHorizontalAcceleration = Mathf.Max(0f, boomerangHorizontalAcceleration - GameOptions.Self.boomerangDecelerationX);
                    boomerangVerticalEffect = Mathf.Max(0f, boomerangVerticalEffect - GameOptions.Self.boomerangAccelerationY);
                }
                else if (myThrowType == ThrowTypes.Parabolic && !parabolicSwitch && rigidbody.velocity.y < 0f)
                {
                    parabolicSwitch = true;
                    hitReceivers.Clear();
                }
            }
            else if (!rigidbody.IsSleeping())
            {
                Rigidbody obj = rigidbody;
                // Landed drag removes a share of the horizontal velocity each step; with vx 4,
                // drag 2 and dt 0.02, it removes 0.16.
                obj.velocity -= new Vector3(rigidbody.velocity.x, 0f, rigidbody.velocity.z) * getItemLandedDragValue(myDragType) * EvilTimer.gameplayTimer.fixedDeltaTime;
            }
        }
    }

    public bool beingThrown
    {
        get
        {
            return _beingThrown;
        }
    }

    public void reset()
    {
        hitReceivers.Clear();
        // End callbacks registered by the belief scripts run once and are then cleared.
        if (this.appliedBeliefsThrowScriptsEnd != null)
        {
            this.appliedBeliefsThrowScriptsEnd();
            clearBeliefsThrowScriptEnd();
        }
        _beingThrown = false;
        flying = false;
        thrownDirection = null;
        boomerangHorizontalAcceleration = 0f;
        boomerangVerticalEffect = 0f;
        if (isCharacter)
        {
            characterController.stunRecoveryDisabled = false;
            // Character bodies go back to the character layer, while objects go back to the
            // pickable layer.
            characterPrefab.characterCollider.gameObject.layer = GameOptions.characterLayer;
        }
        else
        {
            base.gameObject.layer = GameOptions.pickableLayer;
        }
    }

    public static float getThrowDistance(float aimDistance, float throwDistanceBonus)
    {
        // Clamps the aim distance between the minimum and the bonus-extended maximum.
        return Mathf.Clamp(aimDistance, GameOptions.Self.minThrowDistance, GameOptions.Self.maxThrowDistance + throwDistanceBonus);
    }

    public static float getLerpedThrowDistance(float normalizedAimDistance, float throwDistanceBonus)
    {
        // Example: min 2, max 10, bonus 2 and a normalized aim of 0.5 give 7.
        return Mathf.Lerp(GameOptions.Self.minThrowDistance, GameOptions.Self.maxThrowDistance + throwDistanceBonus, normalizedAimDistance);
    }
}
