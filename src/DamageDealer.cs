/*
 * Routes damage from throwables, explosions and area effects into DamageReceiver.hit, and turns
 * relative targeting words into concrete team and player tags. Instance calls read stats from the
 * ThrowBehaviour or ExplosionBehaviour cached on the same GameObject; static calls take all stats
 * as arguments. Every damage path refuses stunned targets unless CanDamageStunned is set, then
 * lets the dealing CharacterController see and change the outcome through targetHittingEvent. Area
 * helpers query one shared static collider buffer, map each collider to its root DamageReceiver
 * and filter by tag. The friend-or-foe helpers rewrite tags such as SELF, SAME and OPPOSITE
 * relative to a source unit before they are used as hit filters or applied to another unit.
 */
using UnityEngine;

public class DamageDealer : MonoBehaviour {
    //DAMAGE DEALER GENERIC CONSTANTS
    [System.Flags]
    public enum HitFlags {
        /// <summary>
        /// Each value is a single bit, so callers combine options with | and the code tests one
        /// with a mask, as in (flags &amp; CanDamageStunned) == CanDamageStunned.
        /// </summary>
        None = 0,
        NoHitAnimation = (1 << 0),
        CannotBeDodged = (1 << 1),
        CanDamageStunned = (1 << 2),
        IsScriptedDialog = (1 << 3),
        DontWakeStunned = (1 << 4),
        CannotBeCritical = (1 << 5),
        BypassGracePeriod = (1 << 6),
        IsSharedHealthDamage = (1 << 7),
        AvoidNotifications = (1 << 8)
    }

    //OUTSIDE ENTITIES POINTERS
    public DamageDealerTypes myType;

    //INSIDE ENTITIES POINTERS
    public ThrowBehaviour throwBehaviour;
    public ExplosionBehaviour explosionBehaviour;

    //DAMAGE DEALER DATA POINTERS
    public CharacterController trueDealer;
    /// <summary>
    /// The dealer's GameUnit is passed into every hit next to trueDealer; trueDealer may be null,
    /// in which case no hitting event is raised.
    /// </summary>
    public GameUnit trueDealerGameUnit;

    /// <summary>
    /// Adds a new component, sets its type and caches the sibling behaviours before returning, so a
    /// Throwable or Explosion dealer can deal damage straight away.
    /// </summary>
    public static DamageDealer addDamageDealer(GameObject go, DamageDealerTypes type) {
        DamageDealer ret = go.AddComponent<DamageDealer>();
        ret.myType = type;
        ret.init();
        return ret;
    }

    /// <summary>
    /// Re-running init here also refreshes the cached behaviours, which matters if a ThrowBehaviour
    /// or ExplosionBehaviour was added after the dealer.
    /// </summary>
    public void setDamageDealer(DamageDealerTypes type) {
        myType = type;
        init();
    }

    /// <summary>
    /// Both lookups are one-off GetComponent calls on this GameObject; a behaviour added later
    /// stays null until setDamageDealer runs again, and dealDamage then has no stats for that type.
    /// </summary>
    private void init() {
        throwBehaviour = GetComponent<ThrowBehaviour>();
        explosionBehaviour = GetComponent<ExplosionBehaviour>();
    }
    /*----------------------------------------
     * DAMAGE DEALER CORE METHODS
     * --------------------------------------*/
    public void transferAggro(DamageReceiver target, float aggroAmount) {
        // Any non-player character is cast straight to NPCController, and aggro only lands when
        // that NPC has a TargetingBehaviour; players never gain aggro here.
        if (target.characterController.characterType != CharacterController.CharacterType.Player) {
            TargetingBehaviour targetTargeting = ((NPCController)target.characterController).targetingBehaviour;
            if (targetTargeting != null) {
                transferAggro(targetTargeting, aggroAmount);
            }
        }
    }
    /// <summary>
    /// The aggro is credited to trueDealer, not to this thrown or exploding object, so NPCs turn on
    /// whoever caused the hit.
    /// </summary>
    private void transferAggro(TargetingBehaviour targetTargeting, float aggroAmount) {
        targetTargeting.addAggro(aggroAmount, trueDealer);
    }

    public DamageOutcome dealDamage(DamageReceiver target, Vector3 hitPosition, HitFlags flags = HitFlags.None) {
        DamageOutcome outcome;
        // Setting the flag before the stun test lets explosions always damage stunned targets,
        // whatever the caller passed.
        if (myType == DamageDealerTypes.Explosion) {
            flags |= HitFlags.CanDamageStunned;
        }
        // A stunned target with the flag clear yields Avoided without calling hit, so no perks,
        // stun or effects apply, though trueDealer is still notified below.
        if (target.characterController.isStunned() && ((flags & HitFlags.CanDamageStunned) != HitFlags.CanDamageStunned)) {
            outcome = DamageOutcome.Avoided;
        } else {
            switch (myType) {
                // Throwable stats come from the cached ThrowBehaviour; the element argument is
                // read from its connector rather than from a field.
                case DamageDealerTypes.Throwable:
                    //DEFAULT ON-HIT EFFECTS
                    outcome = target.hit(
                        throwBehaviour.thrownImpactPower,
                        throwBehaviour.stunPower,
                        throwBehaviour.onHitPerks,
                        throwBehaviour.connector[7][119].asInt,
                        trueDealer,
                        trueDealerGameUnit,
                        myType,
                        flags
                    );
                    // Knockback, sound and hit prefab play only when the outcome counts as
                    // inflicted damage. Knock force points from the thrown object to the target,
                    // flattened to XZ and scaled by thrownKnockback, so an object 2 units west of
                    // the target pushes it 2 × thrownKnockback east.
                    if (DamageReceiver.hasInflictedDamage(outcome)) {
                        //CHARACTER KNOCK EFFECT
                        target.characterController.knockForce = (
                            UtilityMethods.projectOnPlaneXZ(
                                target.transform.position - throwBehaviour.transform.position
                            ) * GameOptions.Self.thrownKnockback
                        );
                        //SOUND EFFECT
                        if (!string.IsNullOrEmpty(throwBehaviour.specialHitSound)) {
                            // A special sound on the ThrowBehaviour replaces the object's normal
                            // impact sound rather than adding to it.
                            EvilAudioManager.Self.PlaySFX3D("3DSOUND", throwBehaviour.specialHitSound, this.transform.position, EvilAudioManager.LoopType.NoLoop);
                        } else {
                            throwBehaviour.objectController.playImpactSound();
                        }
                        //VISUAL EFFECT
                        if (throwBehaviour.specialHitPrefab.IsNullOrEmpty()) {
                            // Both prefabs spawn one unit along +Z from the hit point; the generic
                            // one gets a random roll between 0 and 360 degrees so repeated hits
                            // look different.
                            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/GenericHit", hitPosition + new Vector3(0, 0, 1), Quaternion.Euler(0, -180, Random.Range(0, 360)));
                        } else {
                            SceneManager.Self.NewAddGamePrefab("StaticObjects/" + throwBehaviour.specialHitPrefab, hitPosition + new Vector3(0, 0, 1), Quaternion.identity);
                        }
                    }
                    break;
                case DamageDealerTypes.Explosion:
                    // Explosions always add CannotBeDodged and CanDamageStunned to the hit and
                    // spawn no effects here.
                    outcome = target.hit(
                        explosionBehaviour.impactPower,
                        explosionBehaviour.stunPower,
                        explosionBehaviour.onHitPerks,
                        explosionBehaviour.explosionElement,
                        trueDealer,
                        trueDealerGameUnit,
                        myType,
                        flags | HitFlags.CannotBeDodged | HitFlags.CanDamageStunned
                    );
                    break;
                // Any type other than Throwable or Explosion, AreaEffect included, returns Error
                // from this instance path; area damage goes through dealGenericDamage.
                default:
                    outcome = DamageOutcome.Error;
                    break;
            }
        }
        // The outcome is passed by ref, so the dealer can rewrite it, and the caller gets the
        // rewritten value.
        if (trueDealer != null) {
            trueDealer.targetHittingEvent(target.characterController, ref outcome, myType);
        }
        return outcome;
    }

    //USED BY UNIFORM DAMAGE DEALERS LIKE CastbarController
    public static DamageOutcome dealGenericDamage(DamageReceiver target, int impactPower, int stunPower, string perksToApply, int damageElement, CharacterController trueDealer, GameUnit trueDealerGameUnit, DamageDealerTypes damageType, HitFlags flags = HitFlags.None, float stopTimeInflicted = 0f) {
        DamageOutcome outcome;
        // Same stunned-target rule as dealDamage: without CanDamageStunned a stunned target is
        // Avoided and hit is skipped.
        if (target.characterController.isStunned() && ((flags & HitFlags.CanDamageStunned) != HitFlags.CanDamageStunned)) {
            outcome = DamageOutcome.Avoided;
        } else {
            //USE UNIFORM DAMAGE
            outcome = target.hit(impactPower, stunPower, perksToApply, damageElement, trueDealer, trueDealerGameUnit, damageType, flags, stopTimeInflicted);
        }
        if (trueDealer != null) {
            trueDealer.targetHittingEvent(target.characterController, ref outcome, damageType);
        }
        return outcome;
    }

    //This method actively checks For DamageReceivers around it in a sphere.
    public static void dealGenericSphereDamage(CharacterController generator, GameUnit generatorGameUnit, Vector3 origin, float radius, string hitTags, bool includeSelf, int impactPower, int stunPower, string perksToApply, int damageType, HitFlags flags = HitFlags.None) {
        // Tags are made concrete relative to generator.connector.gameUnit, not to
        // generatorGameUnit. A null or empty string yields null, which the overload below treats
        // as hitting every receiver.
        string[] splitHitTags = friendOrFoeTagTranslator(generator.connector.gameUnit, hitTags);
        dealGenericSphereDamage(generator, generatorGameUnit, origin, radius, splitHitTags, includeSelf, impactPower, stunPower, perksToApply, damageType, flags);
    }

    public static void dealGenericSphereDamage(CharacterController generator, GameUnit generatorGameUnit, Vector3 origin, float radius, string[] splitHitTags, bool includeSelf, int impactPower, int stunPower, string perksToApply, int damageType, HitFlags flags = HitFlags.None) {
        // Finds character and pickable colliders, triggers included, writing into the shared
        // GameOptions.detectedColliders buffer; count never exceeds the buffer length, so extra
        // colliders in range are ignored.
        int count = Physics.OverlapSphereNonAlloc(origin, radius, GameOptions.detectedColliders, (1 << GameOptions.characterLayer) | (1 << GameOptions.pickableLayer), QueryTriggerInteraction.Collide);
        System.Collections.Generic.HashSet<DamageReceiver> hitReceivers = new System.Collections.Generic.HashSet<DamageReceiver>();
        for (int i = 0; i < count; i++) {
            DamageReceiver generatorReceiver = generator.GetComponent<DamageReceiver>();
            // Several colliders of one character resolve to the same root receiver, so each
            // receiver is hit at most once per call.
            DamageReceiver targetReceiver = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform).GetComponent<DamageReceiver>();
            // Only receivers with a connected character count, since the hit and the tag check
            // both go through their characterController.
            if (targetReceiver != null && targetReceiver.hasCharConnected) {
                // Self is detected by comparing with the generator's own DamageReceiver, so with
                // includeSelf false the generator is skipped even when its tags match.
                if (targetReceiver == generatorReceiver && !includeSelf) {
                    continue;
                }
                bool shouldHit = false;
                // A target matches if it carries any one of the tags; a null tag list means no
                // filtering.
                if (splitHitTags == null) {
                    shouldHit = true;
                } else {
                    var gameUnit = targetReceiver.characterController.connector.gameUnit;
                    for (int j = 0; j < splitHitTags.Length; j++) {
                        if (gameUnit.isTagged(splitHitTags[j])) {
                            shouldHit = true;
                            break;
                        }
                    }
                }
                // HashSet.Add returns false for a receiver already hit, so the damage call runs
                // once per receiver. The int damageType goes into the element slot of
                // dealGenericDamage, and the dealer type is always AreaEffect.
                if (shouldHit && hitReceivers.Add(targetReceiver)) {
                    dealGenericDamage(targetReceiver, impactPower, stunPower, perksToApply, damageType, generator, generatorGameUnit, DamageDealerTypes.AreaEffect, flags);
                }
            }
        }
    }
    public static void killSphere(CharacterController generator, GameUnit generatorGameUnit, Vector3 origin, float radius, string hitTags, bool includeSelf = true) {
        // Uses a fixed impact power of 10000, no stun and no perks, and can neither be dodged nor
        // stopped by stun; by default the generator is included.
        dealGenericSphereDamage(generator, generatorGameUnit, origin, radius, hitTags, includeSelf: includeSelf, impactPower: 10000, stunPower: 0, perksToApply: string.Empty, damageType: 19, HitFlags.CannotBeDodged | HitFlags.CanDamageStunned);
    }

    private static string[] separator = new string[] { "," };
    /// <summary>
    /// Target tags are worked out relative to selfGu but written onto targetGu, so one unit's
    /// allegiance can be copied or flipped onto another.
    /// </summary>
    public static void friendOrFoeTagSet(GameUnit selfGu, GameUnit targetGu, string tags, System.Collections.Generic.List<string> oldTags = null) {
        string[] splitTags = tags.Split(separator, System.StringSplitOptions.None);
        friendOrFoeTagSet(selfGu, targetGu, splitTags, oldTags);
    }
    /// <summary>
    /// Only these seven tags are cleared before new ones are applied; other tags on the unit are
    /// left alone.
    /// </summary>
    private static readonly string[] fofTags = new string[] { "friend", "foe", "player0", "player1", "player2", "player3", "player4" };
    public static void friendOrFoeTagSet(GameUnit selfGu, GameUnit targetGu, string[] tags, System.Collections.Generic.List<string> oldTags = null) {
        string[] translatedTags = friendOrFoeTagTranslator(selfGu, tags);
        // Clearing happens after translation, so tags like SAME read selfGu unchanged even when
        // selfGu and targetGu are the same unit. Removed tags are appended to oldTags when one is
        // passed.
        clearFriendOrFoeTags(targetGu, oldTags);
        for (int i = 0; i < translatedTags.Length; i++) {
            targetGu.tag(translatedTags[i]);
        }
        // After retagging, a target with a CharacterController has its combat item action
        // initialised again, when one exists.
        var cc = targetGu.gameObject.GetComponent<CharacterController>();
        if (cc != null) {
            var action = cc.getCombatItemActionHandler();
            if (action != null) {
                action.initAction(cc, CharacterController.Action.ActionType.Item);
            }
        }
    }
    private static void clearFriendOrFoeTags(GameUnit targetGu, System.Collections.Generic.List<string> clearedTags = null) {
        for (int i = 0; i < fofTags.Length; i++) {
            if (targetGu.isTagged(fofTags[i])) {
                if (clearedTags != null) {
                    clearedTags.Add(fofTags[i]);
                }
                targetGu.untag(fofTags[i]);
            }
        }
    }
    /// <summary>
    /// Split keeps empty entries, so "foe,,boss" gives an empty-string tag that the default case
    /// passes through unchanged.
    /// </summary>
    public static string[] friendOrFoeTagTranslator(GameUnit selfGu, string csvTags) {
        if (csvTags.IsNullOrEmpty()) {
            return null;
        }
        string[] splitTags = csvTags.Split(separator, System.StringSplitOptions.None);
        return friendOrFoeTagTranslator(selfGu, splitTags);
    }
    /// <summary>
    /// Known keywords expand into concrete tags from selfGu; other entries are copied as they are,
    /// and duplicates are kept. Example in an arena: self tagged friend and player1, two players,
    /// input OPPOSITE,boss gives foe, player0, boss; outside an arena it gives foe, boss.
    /// </summary>
    public static string[] friendOrFoeTagTranslator(GameUnit selfGu, string[] splitTags) {
        if (splitTags == null) {
            return null;
        }
        System.Collections.Generic.List<string> detectedTags = new System.Collections.Generic.List<string>();
        for (int i = 0; i < splitTags.Length; i++) {
            switch (splitTags[i]) {
                // SELF gives the unit's own player tags and foe, but never friend.
                case "SELF":
                    for (int j = 0; j < GameOptions.Self.numberOfPlayers; j++) {
                        if (selfGu.isTagged("player" + j)) {
                            detectedTags.Add("player" + j);
                        }
                    }
                    if (selfGu.isTagged("foe")) {
                        detectedTags.Add("foe");
                    }
                    break;
                // In an arena SAME matches foe and player tags; elsewhere it matches friend and
                // foe instead.
                case "SAME":
                    if (ArenaGameplay.Self != null) {
                        if (selfGu.isTagged("foe")) {
                            detectedTags.Add("foe");
                        }
                        for (int j = 0; j < GameOptions.Self.numberOfPlayers; j++) {
                            if (selfGu.isTagged("player" + j)) {
                                detectedTags.Add("player" + j);
                            }
                        }
                    } else {
                        if (selfGu.isTagged("friend")) {
                            detectedTags.Add("friend");
                        }
                        if (selfGu.isTagged("foe")) {
                            detectedTags.Add("foe");
                        }
                    }
                    break;
                case "OPPOSITE":
                    if (ArenaGameplay.Self != null) {
                        if (selfGu.isTagged("friend")) {
                            detectedTags.Add("foe");
                        }
                        if (selfGu.isTagged("foe")) {
                            detectedTags.Add("friend");
                        }
                        // Each player tag the unit holds adds every other player index up to
                        // numberOfPlayers, so a unit tagged with two players gets overlapping
                        // entries.
                        for (int j = 0; j < GameOptions.Self.numberOfPlayers; j++) {
                            if (selfGu.isTagged("player" + j)) {
                                for (int k = 0; k < GameOptions.Self.numberOfPlayers; k++) {
                                    if (j != k) {
                                        detectedTags.Add("player" + k);
                                    }
                                }
                            }
                        }
                    } else {
                        if (selfGu.isTagged("friend")) {
                            detectedTags.Add("foe");
                        }
                        if (selfGu.isTagged("foe")) {
                            detectedTags.Add("friend");
                        }
                    }
                    break;
                default:
                    detectedTags.Add(splitTags[i]);
                    break;
            }
        }
        return detectedTags.ToArray();
    }
    public delegate void InflictDamageAndEffects(DamageReceiver drTarget);
    /// <summary>
    /// Returns matching receivers and runs the optional callback on each as it is found. There is
    /// no duplicate check, so a receiver with several colliders in range is added and called back
    /// once per collider.
    /// </summary>
    public static System.Collections.Generic.List<DamageReceiver> getDamageReceiversInArea(Vector3 position, float radius, string[] hittableTags, InflictDamageAndEffects damageAndEffects = null) {
        System.Collections.Generic.List<DamageReceiver> ret = new System.Collections.Generic.List<DamageReceiver>();
        int count = Physics.OverlapSphereNonAlloc(position, radius, GameOptions.detectedColliders, (1 << GameOptions.characterLayer) | (1 << GameOptions.pickableLayer), QueryTriggerInteraction.Collide);
        for (int i = 0; i < count; i++) {
            DamageReceiver targetReceiver = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform).GetComponent<DamageReceiver>();
            if (targetReceiver != null && targetReceiver.hasCharConnected) {
                bool shouldHit = false;
                // hittableTags must be non-null here; unlike the sphere damage helpers there is no
                // null meaning match all.
                for (int j = 0; j < hittableTags.Length; j++) {
                    if (targetReceiver.gameUnit.isTagged(hittableTags[j])) {
                        shouldHit = true;
                        break;
                    }
                }
                if (shouldHit) {
                    ret.Add(targetReceiver);
                    if (damageAndEffects != null) {
                        damageAndEffects.Invoke(targetReceiver);
                    }
                }
            }
        }
        return ret;
    }
}
