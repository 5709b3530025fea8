/*
 * Drives a non-player character from its logic graph and keeps its per-frame state. A static
 * registry groups NPC unit ids by category and challenge points, and each instance classifies
 * itself in Start from tags and prefab flags, then subscribes damage, healing and life-bar
 * handlers. Many methods marked LogicEngineMethod build an action, wire its outcomes to the
 * graph's message callback through setupNpcActionLogicOutcome, and pass it to startNpcAction,
 * which keeps it as the single current action that _Update advances each frame. The complementary
 * methods act at once and report straight away. Stun, dialog and death reset the graph or the
 * current action and stop bullet and decal dropping, and death finishes over later frames in
 * _Update: it drops loot, runs death effects and removes the game unit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using System.Globalization;
using Random = UnityEngine.Random;

[LogicEngineClass]
public class NPCController : CharacterController{
    /// <summary>
    /// Shared by every NPCController instance and filled only through registerToCategory. Keys are
    /// category names; each list keeps its entries in registration order, and registering the same
    /// unit twice adds a second entry.
    /// </summary>
    protected static Dictionary<string, List<NpcMetadata>> categories = new Dictionary<string, List<NpcMetadata>>();

    /// <summary>
    /// Set by _stun and cleared by _unstun. While it is true, _Update runs only the stun countdown,
    /// bouncing and movement, and startNpcAction aborts any new action.
    /// </summary>
    protected bool stunned;
    /// <summary>
    /// Set only in die and never cleared in this class, so a dead NPC stays dead until it is
    /// removed; startNpcAction, dialogStart, dialogEnd, _stun and _Update all check it.
    /// </summary>
    protected bool dead;
    /// <summary>
    /// Marks that _Update has handled the first frame after death, so pre-death effects and
    /// onCharacterPreDeath run at most once per death.
    /// </summary>
    protected bool preDeath;
    /// <summary>
    /// Gameplay time at which die ran. _Update sets it to -1 after loot and death effects, and the
    /// death block needs it to be at least zero, so that block runs its second stage only once.
    /// </summary>
    protected float deadStartTime;
    /// <summary>
    /// The one action that _Update advances. startNpcAction replaces it without resetting the
    /// previous one, and resetCurrentNpcAction resets and clears it.
    /// </summary>
    protected Action currentNpcAction;
    /// <summary>
    /// Together with bounceStunInterval and canBounce, this paces the bounce shown while stunned. A
    /// bounce starts only when canBounce is true and more than bounceStunInterval seconds have
    /// passed since this time; the bounceOnce callback handed to scaleManager sets canBounce again.
    /// </summary>
    protected float lastBounceTime;
    protected float bounceStunInterval = 1.0f;
    protected bool canBounce = true;
    /// <summary>
    /// The stun duration rolled in _stun. The bounce curve in _Update divides the remaining stun by
    /// it to get the fraction of stun already spent.
    /// </summary>
    protected float fullEstimatedStunTime;
    /// <summary>
    /// World point that startThrow throws toward; throwObject places it ten units in front of the
    /// NPC just before it throws.
    /// </summary>
    public Vector3 aimedSpot;
    /// <summary>
    /// Built in Start around this NPC's transform. The setTarget methods fill it, and the shooting,
    /// charge, meteor, warp and facing code read its direction and point.
    /// </summary>
    public AITarget target;
    public NpcMetadata metaDataUsed;
    /// <summary>
    /// When true, _Update skips updateCharacterController and applyMovement, leaving movement to
    /// whatever set the flag; resetCurrentNpcAction clears it only when an action was running.
    /// </summary>
    public bool overrideMovementController;
    /// <summary>
    /// Assigned in cacheCharacterStats from g_fixed. die adds its integer value to the saved
    /// experience and, when the experience table is being recorded, to that table.
    /// </summary>
    [HideInInspector]
    public TorletraStat s_expGranted;
    [HideInInspector]
    public TorletraStat s_aggroResetTime;
    [HideInInspector]
    public TorletraStat s_aggroHeat;
    /// <summary>
    /// Set when a full hit pauses the logic graph. _Update resumes the graph and clears this flag
    /// once stopTime has run out, and dialogEnd clears it so the graph is not resumed a second time
    /// after a dialog.
    /// </summary>
    bool resumeLogicAsHitEnds;
    /// <summary>
    /// Pairs a game unit id with its challenge points for the category registry;
    /// getNPCListByCategory filters these entries by points.
    /// </summary>
    public struct NpcMetadata {
        public string id;
        public int challengePoints;
        /// <summary>
        /// The constructor.
        /// </summary>
        public NpcMetadata(string _id, int _challengePoints){
            id = _id;
            challengePoints = _challengePoints;
        }
    }

    public override bool isStunned() {
        return stunned;
    }

    /// <summary>
    /// Seconds between death and the loot and death-effect stage in _Update, read each time from
    /// connector[3][43].
    /// </summary>
    protected float deadReplaceDelay {
        get {
            return connector[3][43].asFloat;
        }
    }

    public override bool isDead() {
        return dead;
    }

    /// <summary>
    /// Creates the category list on first use and appends the entry, so a category exists exactly
    /// when at least one unit has been registered to it.
    /// </summary>
    public static void registerToCategory(string gameUnit, string category, int challengePoints) {
        if (!categories.ContainsKey(category)) {
            categories.Add(category, new List<NpcMetadata>());
        }
        categories[category].Add(new NpcMetadata(gameUnit, challengePoints));
    }

    /// <summary>
    /// Returns a new list, so callers can change it without touching the registry. Both bounds are
    /// inclusive: with entries of 2, 5 and 8 points and a range of 2 to 5, the entries with 2 and 5
    /// come back. Null is returned both for an unknown category and when nothing falls in the
    /// range, so callers must check for null rather than for an empty list.
    /// </summary>
    public static List<NpcMetadata> getNPCListByCategory(string category, int minPoints, int maxPoints) {
        if (!categories.ContainsKey(category)) {
            return null;
        }
        List<NpcMetadata> listToReturn = new List<NpcMetadata>();
        foreach (var pair in categories[category]) {
            if (pair.challengePoints >= minPoints && pair.challengePoints <= maxPoints) {
                listToReturn.Add(pair);
            }
        }
        if (listToReturn.Count == 0) {
            return null;
        }

        return listToReturn;
    }

    /// <summary>
    /// Copies the category names into a fresh array in the dictionary's key order; an empty
    /// registry gives an empty array.
    /// </summary>
    public static String[] getNPCCategories() {
        String[] keyReturn = new String[categories.Keys.Count];
        categories.Keys.CopyTo(keyReturn, 0);
        return keyReturn;
    }

    /// <summary>
    /// Set in Start for traps and decorations. With it set, _alwaysUpdate does nothing and _Update
    /// only advances the current action and any picked object.
    /// </summary>
    bool trapDecoOptimizedUpdate;
    /// <summary>
    /// Keyed by bullet name, so each name has at most one active drop schedule; startBulletDropping
    /// replaces an existing one and stopBulletDropping removes it.
    /// </summary>
    public Dictionary<string, BulletToDrop> bulletsBeingDropped = new Dictionary<string, BulletToDrop>();

    /// <summary>
    /// Only a stunned NPC that is not in its recovery phase can be picked up; _stun also moves its
    /// collider to the pickable layer.
    /// </summary>
    public override bool canBePicked() {
        return stunned && !recovering;
    }

    /// <summary>
    /// Adds the game unit at the world origin with no rotation and attaches a new NPCController to
    /// the connector's game object; the caller is responsible for placing it.
    /// </summary>
    public static NPCController create(string gameUnit) {
        GameUnit unit = SceneManager.Self.addGameUnit(gameUnit, Vector3.zero, Quaternion.identity);

        return unit.connector.gameObject.AddComponent<NPCController>();
    }

    protected void Awake() {
        base.Awake();
    }

    /// <summary>
    /// Calls the base first, then reads the three stats from g_fixed by index.
    /// </summary>
    protected override void cacheCharacterStats() {
        base.cacheCharacterStats();
        s_expGranted = g_fixed[57];
        s_aggroResetTime = g_fixed[53];
        s_aggroHeat = g_fixed[52];
    }

    public void onSpawnFinished() {
    }

    /// <summary>
    /// moveTo ignores a call that arrives less than pathfindDelay seconds after the last call it
    /// accepted, which is stored in lastPathfind.
    /// </summary>
    float pathfindDelay = 0.75f;
    float lastPathfind;
    /// <summary>
    /// Counts down in _Update. While it is above zero, even an immovable character gets
    /// applyMovement, so a freshly spawned unit can settle; Start sets it to 5 seconds.
    /// </summary>
    float spawnFallTime;
    /// <summary>
    /// Records the spawn position in Start.
    /// </summary>
    public Vector3 leashPosition;

    /// <summary>
    /// The order matters: target and init come first, nothing else runs without an
    /// objectController, and targeting is set up before the damage handlers because receiveHit is
    /// subscribed from targetingBehaviour.
    /// </summary>
    void Start() {
        spawnFallTime = 5.0f;
        preDeathDenied = false;
        target = new AITarget(myTransform);
        init();

        // Without an objectController the NPC gets no classification, no targeting and no damage
        // handlers.
        if (objectController == null) {
            return;
        }

        if (hasAnimFlag(AnimationSubsets.Mobile)) {
            anim.SetFloat("meleeSpeedMultiplier", GameOptions.Self.npcActionSpeedScaleMultiplier);
        }
        freeMovement = true;
        characterPrefab.resetEffects();
        spawnEffects();
        leashPosition = myTransform.position;

        // Classification happens only when no WorldMapGui exists; otherwise characterType keeps
        // whatever value it already had.
        if (!WorldMapGui.singletonExists) {
            if (connector.gameUnit.isTagged("bossEncounter")) {
                bossEncounterBehaviour = gameObject.AddComponent<BossEncounterBehaviour>();
            }
            else
                bossEncounterBehaviour = null;


            // Branch order decides the type. A killable decoration wins over every tag, then the
            // "boss" tag, then "bully", then the invulnerable, immovable and non-targeting
            // combination for traps, and anything else is a pawn. For example, a non-decoration
            // unit tagged both "boss" and "bully" becomes a Boss with targeting on.
            if (characterPrefab.isKillableDecoration) {
                characterPrefab.usesTargeting = false;
                characterType = CharacterType.Decoration;
                characterPrefab.removeAsNpcChild(connector.gameUnit);
                // A decoration's connector is disabled here, and _alwaysUpdate never turns it back
                // on because it returns early for traps and decorations.
                connector.enabled = false;
            }
            else if (connector.gameUnit.isTagged("boss")) {
                characterPrefab.usesTargeting = true;
                characterType = CharacterType.Boss;
            }
            else if (connector.gameUnit.isTagged("bully")) {
                characterType = CharacterType.Bully;
                if (connector.gameUnit.isTagged("neutral")) {
                    characterPrefab.usesTargeting = false;
                }
                else {
                    characterPrefab.usesTargeting = true;
                }
            }
            else if (characterPrefab.invulnerable && characterPrefab.immovable && !characterPrefab.usesTargeting) {
                characterPrefab.removeAsNpcChild(connector.gameUnit);
                characterType = CharacterType.Trap;
                objectController.isVisible = true;
            }
            else {
                characterType = CharacterType.Pawn;
                if (connector.gameUnit.isTagged("neutral")) {
                    characterPrefab.usesTargeting = false;
                }
                else {
                    characterPrefab.usesTargeting = true;
                }
            }

            // Traps and decorations are made into kinematic triggers and drop the object
            // controller's update, and decorations also disable this component. die sets enabled
            // back to true, so the death sequence in _Update can still run.
            if (characterType == CharacterType.Trap || characterType == CharacterType.Decoration) {
                trapDecoOptimizedUpdate = true;
                objectController.isVisible = true;
                objectController.enabled = false;
                // The collider becomes a trigger only when one exists and is not one already.
                if (characterPrefab.characterCollider != null && !characterPrefab.characterCollider.isTrigger) {
                    characterPrefab.characterCollider.isTrigger = true;
                }
                if (!rigidbody.isKinematic) {
                    rigidbody.isKinematic = true;
                }
                if(characterType == CharacterType.Decoration) {
                    enabled = false;
                }
            }
        }

        // targetingBehaviour is set only here. Every later use is guarded by usesTargeting, or in
        // _unstun by a null check.
        if (characterPrefab.usesTargeting) {
            targetingBehaviour = characterPrefab.targetingBehaviour;
            targetingBehaviour.initialize(this);
        }

        // These subscriptions use the same condition as the unsubscriptions in _OnDestroy. Both
        // must change together, or handlers stay attached to the receiver after this NPC is
        // destroyed.
        if (damageReceiver != null && !characterPrefab.invulnerable) {
            damageReceiver.onDamageBlink += hitFlashCharacterAndRecovery;
            if (characterPrefab.usesTargeting) {
                damageReceiver.onDamageBlink += targetingBehaviour.receiveHit;
            }
            damageReceiver.onHealingBlink += healFlashCharacter;
            damageReceiver.onFullDamageEffect += npcFullHitFlashCharacter;
            // refreshLifeBar is attached to both damage and healing, so either one brings up or
            // refreshes the bar.
            damageReceiver.onDamageBlink += refreshLifeBar;
            damageReceiver.onHealingBlink += refreshLifeBar;
        }
    }

    /// <summary>
    /// Handles the full hit effect. Bosses and knockback-immune characters ignore it. Otherwise the
    /// hit's stop time is applied and the logic graph is paused, and _Update resumes the graph once
    /// stopTime drops to zero or below.
    /// </summary>
    public void npcFullHitFlashCharacter(int damage, DamageReceiver.GameDamageTypes damageType, float stopTimeInflicted, CharacterController trueDealer, bool isCriticalHit, DamageDealer.HitFlags flags) {
        if (immuneToKnockback || characterType == CharacterType.Boss) {
            return;
        }
        stopTime = stopTimeInflicted;
        if(connector.logicGraph != null) {
            resumeLogicAsHitEnds = true;
            connector.logicGraph.pause();
        }
    }

    LifeBarGui guiBar;
    /// <summary>
    /// Does nothing without a GameGui or for decorations. When no bar is shown, or the cached one
    /// is inactive, a new bar is requested with the last argument set to the opposite of the bool
    /// at connector[7][42]; otherwise the existing bar is refreshed.
    /// </summary>
    void refreshLifeBar(int value, CharacterController trueDealer) {
        if (GameGui.Self == null || characterType == CharacterType.Decoration) {
            return;
        }

        if (guiBar == null || !guiBar.isActiveAndEnabled) {
            if (connector[7][42].asBool) {
                guiBar = GameGui.Self.showLifeBar(this, value, false);
            }
            else {
                guiBar = GameGui.Self.showLifeBar(this, value, true);
            }
        }
        else {
            guiBar.refresh(20f);
        }
    }

    /// <summary>
    /// When the pooled object is deactivated, the connector is disabled and _hasConnector cleared.
    /// _alwaysUpdate and the removal step in _Update check that flag before touching the connector.
    /// </summary>
    protected override void onObjectDeactivated(PooledObjectControllerBehaviour myself) {
        base.onObjectDeactivated(myself);
        if (_hasConnector)
            connector.enabled = false;
        _hasConnector = false;
    }


    /// <summary>
    /// Undoes what Start and the action code attached: the pending post-action easing, the pool
    /// deactivation handler, the damage and healing handlers under the same condition used to add
    /// them, and the targeting behaviour.
    /// </summary>
    public override void _OnDestroy() {
        base._OnDestroy();

        if (postActionWaitEasing != null) {
            EasingManager.removeEasingImmediate(postActionWaitEasing);
        }
        postActionWaitEasing = null;

        PooledObjectControllerBehaviour pooledObjectControllerBehaviour = GetComponent<PooledObjectControllerBehaviour>();
        pooledObjectControllerBehaviour.onDeactivation -= onObjectDeactivated;

        if (damageReceiver != null && !characterPrefab.invulnerable) {
            damageReceiver.onDamageBlink -= hitFlashCharacterAndRecovery;
            if (characterPrefab.usesTargeting) {
                damageReceiver.onDamageBlink -= targetingBehaviour.receiveHit;
            }
            damageReceiver.onHealingBlink -= healFlashCharacter;
            damageReceiver.onFullDamageEffect -= npcFullHitFlashCharacter;
            damageReceiver.onDamageBlink -= refreshLifeBar;
            damageReceiver.onHealingBlink -= refreshLifeBar;
        }

        if (characterPrefab.usesTargeting) {
            targetingBehaviour.deinitialize();
        }

        _hasConnector = false;
    }

    [LogicEngineMethod(null, new string[] { "ok", "notFound"})]
    public void setTarget(GameUnit gameUnit, LEBCallMethod.MessageCallback callback) {
        if (gameUnit != null) {
            target.setTarget(gameUnit.connector.transform);
            callback("ok");
        }
        else {
            callback("notFound");
        }
    }

    [LogicEngineMethod(null, new string[] {"ok", "notFound" })]
    public void setTargetNearestPlayer(bool checkObstacles, LEBCallMethod.MessageCallback callback) {
        float distance = float.MaxValue;
        PlayerController targetedPlayer = null;
        foreach (GamePlayManager.PlayerEntity player in GamePlayManager.Self.playingPlayers) {
            // Entries without a live PlayerController are skipped.
            if (player.playerController == null) {
                continue;
            }
            float localDistance = Vector3.Distance(player.playerController.myTransform.position, myTransform.position);
            if (localDistance < distance) {
                RaycastHit hitInfo;
                Vector3 rayCastSource = myTransform.position + Vector3.up * 0.25f;
                Vector3 rayCastTarget = player.playerController.myTransform.position + Vector3.up * 0.25f;
                Vector3 directionAndDistance = rayCastTarget - rayCastSource;
                if (!checkObstacles || !Physics.Raycast(rayCastSource, directionAndDistance.normalized, out hitInfo, directionAndDistance.magnitude, (int)GameOptions.Self.characterMovementMask)) {
                    distance = localDistance;
                    targetedPlayer = player.playerController;
                }
            }
        }

        if (targetedPlayer != null) {
            // Passes the player's position vector, while setTarget(GameUnit) passes a transform.
            target.setTarget(targetedPlayer.myTransform.position, false);
            callback("ok");
        }
        else {
            callback("notFound");
        }
    }

    [LogicEngineMethod(null, new string[] { })]
    public void setTargetRandomAxis(LEBCallMethod.MessageCallback callback) {
        Vector3[] dirs = new Vector3[] { Vector3.left, Vector3.right, Vector3.forward, Vector3.back };
        target.setTargetDirection(dirs[UnityEngine.Random.Range(0, dirs.Length)]);
    }

    [LogicEngineMethod(null, new string[] { })]
    public void setTargetDirectonRotation(float speed, LEBCallMethod.MessageCallback callback) {
        target.setDirectionRotation(speed);
    }

    /// <summary>
    /// Refuses to start while stunned, dead or recovering and fires the action's abort callback
    /// instead. Outcome callbacks therefore have to be wired before this call, as every caller
    /// does, or the refusal goes unreported.
    /// </summary>
    void startNpcAction(Action action) {
		if(stunned || dead || recovering) {
            if(action.onActionAborted != null ) {
                action.onActionAborted();
            }
            return;
        }
        currentNpcAction = action;
        // Only the shared combat item handler runs as an Offhand action; every other action,
        // including the utility item handler, runs as Generic.
        currentNpcAction.initAction(this, action == combatItemActionHandler ? Action.ActionType.Offhand : Action.ActionType.Generic );
        currentNpcAction.startAction();
    }

    /// <summary>
    /// The timer of the post-action wait. While it exists, _Update does not turn the NPC toward its
    /// target, and resetCurrentNpcAction and _OnDestroy remove it.
    /// </summary>
    public Easing postActionWaitEasing = null;

    /// <summary>
    /// Removes any pending post-action wait first, so a reset also cancels an "onComplete" that was
    /// about to be sent. Movement flags are cleared only when an action was actually running.
    /// </summary>
    public void resetCurrentNpcAction() {
        if (postActionWaitEasing != null) {
			EasingManager.removeEasingImmediate(postActionWaitEasing);
        }
        postActionWaitEasing = null;
        if (currentNpcAction != null) {
            currentNpcAction.resetAction();
            currentNpcAction = null;
            overrideMovementController = false;
            freeMovement = false;
        }
    }

    [LogicEngineMethod(null, new string[] { "propagate" })]
    public void resetCurrentNpcAction(LEBCallMethod.MessageCallback callback)
    {
        resetCurrentNpcAction();
        callback("propagate");
    }

    /// <summary>
    /// Parameters of one decal drop run. Damage, element and hit tags are computed when dropping
    /// starts, so later changes to enemyPower do not affect a run already under way.
    /// </summary>
    class DroppedDecal {
        public string name;
        public float dropTimer;
        public float lastDropTime;
        public float size;
        public float duration;
        public bool isCombatPrefab;
        public int damage;
        public int stun;
        public string onHitPerks;
        public int element;
        public string[] hitTags;
        public float tickingTime;
    }

    /// <summary>
    /// Only one decal run can exist at a time; a new startDecalDropping replaces it, and
    /// stopDecalDropping, stopAllDroppings, stun, death and dialogs clear it.
    /// </summary>
    DroppedDecal currentDroppedDecal = null;

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void startDecalDropping(string decalName, float decalSize, float decalDuration, float dropClockDelay, bool isCombatPrefab, float damageFactor, int tickStun, string tickOnHitPerks, string element, string hitTags, float tickingTime, LEBCallMethod.MessageCallback callback) {
        // lastDropTime starts at 0, so the first decal falls on the first update in which gameplay
        // time is past dropClockDelay.
        currentDroppedDecal = new DroppedDecal() {
            name = decalName,
            dropTimer = dropClockDelay,
            lastDropTime = 0,
            size = decalSize,
            duration = decalDuration,
            isCombatPrefab = isCombatPrefab,
            damage = Mathf.RoundToInt(damageFactor * enemyPower),
            stun = tickStun,
            onHitPerks = tickOnHitPerks,
            element = DamageReceiver.damageElementStringToIntFix(element),
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags),
            tickingTime = tickingTime
        };

        callback("onComplete");
    }

    /// <summary>
    /// Drops one decal each time gameplay time passes the last drop plus the delay. For example,
    /// with a delay of 0.5 and the last drop at 10.0, the next one falls on the first frame after
    /// 10.5. A drop is stamped with the current time rather than the scheduled one, so intervals
    /// stretch to whole frames.
    /// </summary>
    void decalDropUpdate() {
        if(currentDroppedDecal != null && EvilTimer.gameplayTimer.time > currentDroppedDecal.lastDropTime + currentDroppedDecal.dropTimer) {
            currentDroppedDecal.lastDropTime = EvilTimer.gameplayTimer.time;
            string directory;
            if (currentDroppedDecal.isCombatPrefab) {
                directory = "CombatPrefabs/";
            } else {
                directory = "Effects/";
            }
            // The prefab path is "StaticObjects/" plus either "CombatPrefabs/" or "Effects/" plus
            // the decal name. The decal is placed one unit above the NPC, turned 90 degrees about
            // X to lie flat, and spun to a random angle about Z.
            GameObject go = SceneManager.Self.NewAddGamePrefab("StaticObjects/" + directory + currentDroppedDecal.name, myTransform.position + new Vector3(0, 1, 0), Quaternion.Euler(90, 0, UnityEngine.Random.Range(0, 360))).gameObject;
            // The recycler keeps the object 2 seconds past the decal's duration, and the fade
            // finishes at duration plus 0.5, so the fade completes before the object is recycled.
            go.GetComponent<EffectRecycler>().setRecycleTime(currentDroppedDecal.duration + 2);
            DecalAutoRemover dar = go.GetComponent<DecalAutoRemover>();
            dar.setRadius(currentDroppedDecal.size);
            dar.setFadeTimes(currentDroppedDecal.duration, currentDroppedDecal.duration + 0.5f);

            // Only the first area trap of the decal gets the NPC as dealer and the run's damage,
            // stun, perks, element and tags; decals without traps are purely visual.
            if (dar.areaTraps != null && dar.areaTraps.Length > 0) {
                AreaTrap atrap = dar.areaTraps[0];
                atrap.setTrapTrueDealer(this);
                atrap.overrideTrapValues(currentDroppedDecal.tickingTime, 0, currentDroppedDecal.damage, currentDroppedDecal.stun, currentDroppedDecal.onHitPerks, currentDroppedDecal.element);
                atrap.hittableTags = currentDroppedDecal.hitTags;
            }
        }
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void stopDecalDropping(LEBCallMethod.MessageCallback callback) {
        currentDroppedDecal = null;

        callback("onComplete");
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void startBulletDropping(string bulletName, float dropClockDelay, float damageFactor, int stunPower, string onHitPerks, string bulletLootTable, LEBCallMethod.MessageCallback callback) {
        // Damage is fixed at this moment as damageFactor times enemyPower, rounded; for example,
        // 1.2 with an enemyPower of 10 gives 12.
        BulletToDrop bullet = new BulletToDrop(dropClockDelay, Mathf.RoundToInt(damageFactor * enemyPower), stunPower, onHitPerks, bulletLootTable);
        // Dictionary.Add throws on a duplicate key, so an existing schedule with this name is
        // removed first, which also resets its timing.
        if (bulletsBeingDropped.ContainsKey(bulletName)) {
            bulletsBeingDropped.Remove(bulletName);
        }
        bulletsBeingDropped.Add(bulletName, bullet);

        callback("onComplete");
    }

    /// <summary>
    /// Each schedule whose interval has passed fires one bullet from every bullet fire point. With
    /// no fire points nothing fires and its timestamp does not advance. Changing fields of the
    /// values while iterating is allowed, because the dictionary's own entries are not changed.
    /// </summary>
    void bulletDropUpdate() {
        if(bulletsBeingDropped.Count != 0) {
            foreach (KeyValuePair<string, BulletToDrop> pair in bulletsBeingDropped) {
                if ( EvilTimer.gameplayTimer.time > pair.Value.bulletDropLastTime + pair.Value.bulletDropTimer) {
                    for (int i = 0; i < characterPrefab.bulletFirePoints.Length; i++)
                    {
                        BulletBehaviour bullet = DroppedBulletBehaviour.create(pair.Key, this, characterPrefab.bulletFirePoints[i].position, pair.Value.bulletDropimpactPower, pair.Value.bulletDropstunPower, pair.Value.bulletDropOnHitPerks, null, 0);

                        // An empty loot table is replaced by the unit's default at
                        // connector[7][180] and written back into the schedule, so the lookup
                        // happens only once.
                        if (pair.Value.bulletOnKillLootTable.IsNullOrEmpty())
                        {
                            pair.Value.bulletOnKillLootTable = connector[7][180].asString;
                        }
                        bullet.onDeathLootTable = pair.Value.bulletOnKillLootTable;

                        pair.Value.bulletDropLastTime = EvilTimer.gameplayTimer.time;
                    }
                }
            }
        }
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void stopBulletDropping(string bulletName, LEBCallMethod.MessageCallback callback) {
        bulletsBeingDropped.Remove(bulletName);

        callback("onComplete");
    }

    /// <summary>
    /// Stops every bullet schedule and the decal run; stun, death, dialogs and vanishing call it.
    /// </summary>
    void stopAllDroppings() {
        bulletsBeingDropped.Clear();
        currentDroppedDecal = null;
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void refillHealth(LEBCallMethod.MessageCallback callback)
    {
        // Refills the pooled stat at index 72 of the game unit, then closes any life bar shown.
        connector.gameUnit.refillPooledStatToMax(72);
        if (guiBar != null) {
            guiBar.closeGui();
        }
        callback("onComplete");
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed" })]
    public void waitCharacterDistance( float triggerDistance, string hitTags, float setAggro, float timeout, float postActionWait, LEBCallMethod.MessageCallback callback) {
        // Uses the plain Action outcome, so only completion, abort and failure are reported;
        // completion waits the scaled postActionWait first.
        NpcActionWaitCharacterDistance action = new NpcActionWaitCharacterDistance() {
            timeout = timeout,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags),
            triggetDistance = triggerDistance,
            setAggro = setAggro
        };

        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.Action, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed" })]
    public void waitCharacterAlignment( float triggerDistance, bool aimForward, string anglesToWait, string hitTags, float setAggro, float timeout, float postActionWait, LEBCallMethod.MessageCallback callback) {
        // Vector3.Angle is unsigned, from 0 to 180, so a forward with negative X is mapped to 360
        // minus the angle, giving a clockwise heading from 0 to 360. For example, a forward of
        // (-1,0,0) gives 90, which becomes 270.
        float extraAngle = 0f;
        if (aimForward) {
            extraAngle = Vector3.Angle(Vector3.forward, myTransform.forward);
            if (myTransform.forward.x < 0) {
                extraAngle = 360 - extraAngle;
            }
        }
        // Aiming forward with no angles given waits along the facing direction alone.
        if (StringExt.IsNullOrEmpty(anglesToWait) && aimForward) {
            anglesToWait = "0";
        }

        // directions stays null when no angles are given and the NPC is not aiming forward.
        Vector3[] directions = null;
        if (!StringExt.IsNullOrEmpty(anglesToWait)) {
            // Each comma-separated entry must parse as a float in the invariant culture; an empty
            // entry such as the middle of "10,,20" throws. Each angle is turned into a direction
            // by rotating world forward about Y.
            string[] angles = anglesToWait.Split(new string[] { "," }, StringSplitOptions.None);
            directions = new Vector3[angles.Length];
            for (int i = 0; i < angles.Length; i++) {
                float offset = float.Parse(angles[i], CultureInfo.InvariantCulture) + extraAngle;
                directions[i] = Quaternion.Euler(0f, offset, 0f) * Vector3.forward;
            }
        }

        NpcActionWaitCharacterAlignment action = new NpcActionWaitCharacterAlignment() {
            timeout = timeout,
            directions = directions,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags),
            triggetDistance = triggerDistance,
            setAggro = setAggro
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.Action, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onPrompted", "onComplete", "onFailed" })]
    public void callSpawnerTrigger(LEBCallMethod.MessageCallback callback) {
        if (characterPrefab.triggerSpawner()) {
            callback("onComplete");
        }
        else {
            callback("onFailed");
        }
        callback("onPrompted");
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void destroyAllChildrenMobs(LEBCallMethod.MessageCallback callback) {
        destroyAllChildrenMobsAndBulletsCore();
        callback("onComplete");
    }

    /// <summary>
    /// Owned bullets go first. Each living child is killed with no dealer, null entries are
    /// skipped, and the child list is emptied at the end, dead children included.
    /// </summary>
    public void destroyAllChildrenMobsAndBulletsCore() {
        destroyAllOwnedBullets();
        foreach (var child in ownedNpcChildren) {
            if (child == null) {
                continue;
            }
            CharacterController cc = child.characterController;
            if (!cc.isDead()) {
                cc.die(null);
            }
        }
        ownedNpcChildren.Clear();
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd"})]
    public void shootBulletSpray(string bulletName, float sequenceInterval, int sequenceWaves, float damageFactor, int stunPower, string onHitPerks, string hitTags, int minRandBullets, int maxRandBullets, float randBulletHalfCone, string anglesToShoot, bool aimAngleAtTarget, bool aimDistanceAtTarget, float minRandomDistanceOverride, float maxRandomDistanceOverride, string bulletLootTable, float warningTime, float postActionWait, string countAsChildrenGroup, LEBCallMethod.MessageCallback callback) {
        // Zero waves is raised to one, so a spray always has at least one wave array.
        if (sequenceWaves == 0) {
            sequenceWaves = 1;
        }

        // An empty bullet name falls back to the unit's default at connector[7][181].
        if (StringExt.IsNullOrEmpty(bulletName)) {
            bulletName = connector[7][181].asString;
        }

        float extraAngle = 0f;
        // Read once, so every wave in this spray uses the same target direction and the same aimed
        // distance.
        Vector3 targetDirection = target.getDirection(0, false);
        if (aimAngleAtTarget) {
            extraAngle = Vector3.Angle(Vector3.forward, targetDirection);
            if (targetDirection.x < 0) {
                extraAngle = 360 - extraAngle;
            }
        }

        string[] splitAngles;
        // With no angles given, aiming at the target fires along the target direction alone, while
        // not aiming fires no bullets in any wave.
        if (StringExt.IsNullOrEmpty(anglesToShoot)) {
            if (aimAngleAtTarget) {
                splitAngles = new string[] { "0" };
            }
            else {
                splitAngles = new string[] { };
            }
        }
        else {
            splitAngles = anglesToShoot.Split(new string[] { "," }, StringSplitOptions.None);
        }

        float[][] waveBulletDistance = new float[sequenceWaves][];
        Vector3[][] waveBulletDirection = new Vector3[sequenceWaves][];

        for (int wave = 0; wave < sequenceWaves; wave++) {
            int totalBullets = 0;
            int[] perDirectionBullets = new int[splitAngles.Length];
            for (int i = 0; i < splitAngles.Length; i++) {
                // Int Range excludes its upper bound, so the +1 makes the count inclusive. For
                // example, a minimum of 2 and a maximum of 4 gives Range(0,3) plus 2, that is 2, 3
                // or 4 bullets for each angle in each wave.
                int random = UnityEngine.Random.Range(0, maxRandBullets - minRandBullets + 1) + minRandBullets;
                totalBullets += random;
                perDirectionBullets[i] = random;
            }
            waveBulletDirection[wave] = new Vector3[totalBullets];
            waveBulletDistance[wave] = new float[totalBullets];

            // bulletIndex runs over all angles in a wave, so each wave's arrays hold the bullets
            // of the first angle, then those of the second, and so on.
            int bulletIndex = 0;
            for (int i = 0; i < splitAngles.Length; i++) {
                float offset = float.Parse(splitAngles[i], System.Globalization.CultureInfo.InvariantCulture) + extraAngle;
                for (int j = 0; j < perDirectionBullets[i]; j++) {
                    // Float Range includes both ends, so each bullet is spread within plus or
                    // minus the half cone around its angle.
                    float randomAngle = UnityEngine.Random.Range(-randBulletHalfCone, randBulletHalfCone);
                    waveBulletDirection[wave][bulletIndex] = Quaternion.Euler(0f, offset + randomAngle, 0f) * Vector3.forward;
                    float distance = -1;
                    // Aiming at the target caps the distance at the target's range or
                    // maxTargetBulletAimedDistance, whichever is smaller. Otherwise a nonzero
                    // override picks a random distance between the two overrides, and -1 is stored
                    // when neither applies.
                    if (aimDistanceAtTarget) {
                        if (distance == -1) {
                            distance = Mathf.Min(targetDirection.magnitude, GameOptions.Self.maxTargetBulletAimedDistance);
                        }
                        waveBulletDistance[wave][bulletIndex] = distance;
                    }
                    else if (minRandomDistanceOverride != 0f || maxRandomDistanceOverride != 0f) {
                        waveBulletDistance[wave][bulletIndex] = UnityEngine.Random.Range(minRandomDistanceOverride, maxRandomDistanceOverride);
                    }
                    else {
                        waveBulletDistance[wave][bulletIndex] = -1;
                    }
                    bulletIndex++;
                }
            }
        }

        NPCActionShootBulletSpray action = new NPCActionShootBulletSpray() {
            sequenceWaves = sequenceWaves,
            sequenceInterval = sequenceInterval,
            bulletName = bulletName,
            impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
            stunPower = stunPower,
            onHitPerks = onHitPerks,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags),
            wavesDirections = waveBulletDirection,
            bulletPathDistances = waveBulletDistance,
            onBulletDeathLootTable = bulletLootTable,
            warningTime = warningTime,
            addChildrenToGroup = countAsChildrenGroup
        };
        // A warned action: "onWarningEnd" is sent when the warning phase gives way to the spray.
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.WarnedAction, postActionWait);
        startNpcAction(action);
    }

    /// <summary>
    /// Wires the action's outcomes to the logic graph's callback. Failure and abort reset the
    /// current action and report at once. Completion resets the action and then starts a linear
    /// easing named "NpcLogics_Pausable" whose end sends "onComplete". The wait is scaled first:
    /// for example, 0.5 seconds with a multiplier of 2 waits 1 second.
    /// </summary>
    void setupNpcActionLogicOutcome(Action action, LEBCallMethod.MessageCallback callback, NpcStandardActionOutcomeTypes type, float postActionWait) {
        postActionWait *= GameOptions.Self.postActionWaitScaleMultiplier;
        switch (type) {
            case NpcStandardActionOutcomeTypes.WarnedAction: {
                    ((CharacterActionWarned)action).onWarnedActionStart = () => {
                        callback("onWarningEnd");
                    };
                    break;
                }
            // Animated actions are cast to both CharacterActionAnimated and CharacterActionWarned,
            // so an action passed with this type must be both, or the cast throws.
            case NpcStandardActionOutcomeTypes.AnimatedAction: {
                    ((CharacterActionAnimated)action).onAnimatedActivation = () => {
                        callback("onAnimatedActivation");
                    };
                    ((CharacterActionWarned)action).onWarnedActionStart = () => {
                        callback("onWarningEnd");
                    };
                    break;
                }
        }
        // These three handlers replace any the action already had, so a reused action object
        // reports only to the latest caller.
        action.onActionFailed = () => {
            resetCurrentNpcAction();
            callback("onFailed");
        };

        action.onActionAborted = () => {
            resetCurrentNpcAction();
            callback("onAborted");
        };

        action.onActionCompleted = () => {
            resetCurrentNpcAction();
            postActionWaitEasing = Easing.easeFloat(0f, 1f, postActionWait, EasingType.Linear, "NpcLogics_Pausable", RenderTimerType.UnityUpdate)
            .setOnEasingComplete((Easing easing) => {
					callback("onComplete");
			});
        };
    }

    /// <summary>
    /// Chooses which extra messages setupNpcActionLogicOutcome wires: none for Action,
    /// "onWarningEnd" for WarnedAction, and "onWarningEnd" plus "onAnimatedActivation" for
    /// AnimatedAction.
    /// </summary>
    enum NpcStandardActionOutcomeTypes {
        Action,
        WarnedAction,
        AnimatedAction
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onProceeding", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void shootBulletsSequence(string bulletName, float sequenceInterval, float damageFactor, int stunPower, string onHitPerks, string hitTags, int numberOfRandomBullets, string anglesToShoot, bool aimAngleAtTarget, bool aimDistanceAtTarget, float bulletdistanceOverride, int bulletSequenceWaves, float warningTime, float postActionWait, string countAsChildrenGroup, LEBCallMethod.MessageCallback callback) {
        if (StringExt.IsNullOrEmpty(bulletName)) {
            bulletName = connector[7][181].asString;
        }

        // One path distance applies to every bullet: the capped target distance when aiming at the
        // target, a nonzero override otherwise, and -1 when neither applies.
        float bulletPathDistance = -1f;

        float extraAngle = 0f;
        Vector3 targetDirection = target.getDirection(0, false);
        if (aimDistanceAtTarget) {
            bulletPathDistance = Mathf.Min(targetDirection.magnitude, GameOptions.Self.maxTargetBulletAimedDistance);
        } 
        else if (bulletdistanceOverride != 0f) {
            bulletPathDistance = bulletdistanceOverride;
        }

        if (aimAngleAtTarget) {
            extraAngle = Vector3.Angle(Vector3.forward, targetDirection);
            if (targetDirection.x < 0) {
                extraAngle = 360 - extraAngle;
            }
        }

        string[] splitAngles;
        if (StringExt.IsNullOrEmpty(anglesToShoot)) {
            if (aimAngleAtTarget) {
                splitAngles = new string[] { "0" };
            }
            else {
                splitAngles = new string[] { };
            }
        }
        else {
            splitAngles = anglesToShoot.Split(new string[] { "," }, StringSplitOptions.None);
        }

        Vector3[][] waveBulletDirection = new Vector3[bulletSequenceWaves][];

        for (int wave = 0; wave < bulletSequenceWaves; wave++) {
            // Each wave holds the fixed-angle directions first and then the random ones, at
            // indices starting after the last fixed angle.
            waveBulletDirection[wave] = new Vector3[splitAngles.Length + numberOfRandomBullets];

            for (int i = 0; i < splitAngles.Length; i++) {
                float offset = float.Parse(splitAngles[i], CultureInfo.InvariantCulture) + extraAngle;
                waveBulletDirection[wave][i] = Quaternion.Euler(0f, offset, 0f) * Vector3.forward;
            }

            for (int i = 0; i < numberOfRandomBullets; i++) {
                // A random point in the square from -1 to 1 on X and Z is normalised, so the
                // direction lies flat, though diagonal headings come up more often than the axes.
                waveBulletDirection[wave][splitAngles.Length + i] = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1.0f, 1.0f)).normalized;
            }
        }

        NPCActionShootBulletSequence action = new NPCActionShootBulletSequence() {
            bulletName = bulletName,
            sequenceInterval = sequenceInterval,
            impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
            stunPower = stunPower,
            numberOfRandomBulletsToFire = numberOfRandomBullets,
            onHitPerks = onHitPerks,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags),
            directions = waveBulletDirection,
            bulletPathDistance = bulletPathDistance,
            sequenceWaves = bulletSequenceWaves,
            warningTime = warningTime,
            addChildrenToGroup = countAsChildrenGroup,
            onActionProceeding = () => {
                callback("onProceeding");
            }
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onProceeding", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void shootBulletsSpawnSequence(string bulletName, float sequenceInterval, float damageFactor, int stunPower, string onHitPerks, string hitTags, int numberOfRandomBullets, string anglesToShoot, bool aimAngleAtTarget, bool aimDistanceAtTarget, float bulletdistanceOverride, string bulletSequenceTable, float warningTime, float postActionWait, string countAsChildrenGroup, LEBCallMethod.MessageCallback callback) {
        if (StringExt.IsNullOrEmpty(bulletName)) {
            bulletName = connector[7][181].asString;
        }

        float bulletPathDistance = -1f;

        float extraAngle = 0f;
        Vector3 targetDirection = target.getDirection(0, false);
        if (aimDistanceAtTarget) {
            bulletPathDistance = Mathf.Min(targetDirection.magnitude, GameOptions.Self.maxTargetBulletAimedDistance);
        } 
        else if (bulletdistanceOverride != 0f) {
            bulletPathDistance = bulletdistanceOverride;
        }

        if (aimAngleAtTarget) {
            extraAngle = Vector3.Angle(Vector3.forward, targetDirection);
            if (targetDirection.x < 0) {
                extraAngle = 360 - extraAngle;
            }
        }

        string[] splitAngles;
        if (StringExt.IsNullOrEmpty(anglesToShoot)) {
            if (aimAngleAtTarget) {
                splitAngles = new string[] { "0" };
            }
            else {
                splitAngles = new string[] { };
            }
        }
        else {
            splitAngles = anglesToShoot.Split(new string[] { "," }, StringSplitOptions.None);
        }

        // An empty table falls back to the unit's default at connector[7][180].
        if (StringExt.IsNullOrEmpty(bulletSequenceTable)) {
            bulletSequenceTable = connector[7][180].asString;
        }

        // The roll uses this NPC's tier. Its result sets the wave count, so an empty roll gives no
        // waves, and the names are passed on in roll order as spawnSequence.
        List<string> spawnSequence = LootSystem.rollLootNames(bulletSequenceTable, string.Empty, tier);
        int bulletSequenceWaves = spawnSequence.Count;

        Vector3[][] waveBulletDirection = new Vector3[bulletSequenceWaves][];

        for (int wave = 0; wave < bulletSequenceWaves; wave++) {
            waveBulletDirection[wave] = new Vector3[splitAngles.Length + numberOfRandomBullets];

            for (int i = 0; i < splitAngles.Length; i++) {
                float offset = float.Parse(splitAngles[i], CultureInfo.InvariantCulture) + extraAngle;
                waveBulletDirection[wave][i] = Quaternion.Euler(0f, offset, 0f) * Vector3.forward;
            }

            for (int i = 0; i < numberOfRandomBullets; i++) {
                waveBulletDirection[wave][splitAngles.Length + i] = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1.0f, 1.0f)).normalized;
            }
        }

        NPCActionShootBulletSpawnSequence action = new NPCActionShootBulletSpawnSequence() {
            bulletName = bulletName,
            sequenceInterval = sequenceInterval,
            impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
            stunPower = stunPower,
            numberOfRandomBulletsToFire = numberOfRandomBullets,
            onHitPerks = onHitPerks,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags),
            directions = waveBulletDirection,
            bulletPathDistance = bulletPathDistance,
            spawnSequence = spawnSequence.ToArray(),
            warningTime = warningTime,
            addChildrenToGroup = countAsChildrenGroup,
            onActionProceeding = () => {
                callback("onProceeding");
            }
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(action);
    }


    [LogicEngineMethod(null, new string[] { "onComplete", "onProceeding", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void shootAngledBulletsSpawnSequence(string bulletName, float sequenceInterval, float damageFactor, int stunPower, string onHitPerks, string hitTags, int numberOfRandomBullets, string anglesToShoot, float randBulletHalfCone, bool aimAngleAtTarget, bool aimDistanceAtTarget, float bulletdistanceOverride, string bulletSequenceTable, float warningTime, float postActionWait, string countAsChildrenGroup, LEBCallMethod.MessageCallback callback) {
        if (StringExt.IsNullOrEmpty(bulletName)) {
            bulletName = connector[7][181].asString;
        }

        float bulletPathDistance = -1f;

        float extraAngle = 0f;
        Vector3 targetDirection = target.getDirection(0, false);
        if (aimDistanceAtTarget) {
            bulletPathDistance = Mathf.Min(targetDirection.magnitude, GameOptions.Self.maxTargetBulletAimedDistance);
        } else if (bulletdistanceOverride != 0f) {
            bulletPathDistance = bulletdistanceOverride;
        }

        if (aimAngleAtTarget) {
            extraAngle = Vector3.Angle(Vector3.forward, targetDirection);
            if (targetDirection.x < 0) {
                extraAngle = 360 - extraAngle;
            }
        }

        string[] splitAngles;
        if (StringExt.IsNullOrEmpty(anglesToShoot)) {
            if (aimAngleAtTarget) {
                splitAngles = new string[] { "0" };
            }
            else {
                splitAngles = new string[] { };
            }
        }
        else {
            splitAngles = anglesToShoot.Split(new string[] { "," }, StringSplitOptions.None);
        }

        if (StringExt.IsNullOrEmpty(bulletSequenceTable)) {
            bulletSequenceTable = connector[7][180].asString;
        }

        List<string> spawnSequence = LootSystem.rollLootNames(bulletSequenceTable, string.Empty, tier);
        int bulletSequenceWaves = spawnSequence.Count;

        Vector3[][] waveBulletDirection = new Vector3[bulletSequenceWaves][];

        for (int wave = 0; wave < bulletSequenceWaves; wave++) {
            waveBulletDirection[wave] = new Vector3[splitAngles.Length + numberOfRandomBullets];

            for (int i = 0; i < splitAngles.Length; i++) {
                // Float Range includes both ends, so the spread stays within plus or minus
                // randBulletHalfCone around the angle.
                float randomAngle = UnityEngine.Random.Range(-randBulletHalfCone, randBulletHalfCone);
                float offset = float.Parse(splitAngles[i], CultureInfo.InvariantCulture) + extraAngle;
                waveBulletDirection[wave][i] = Quaternion.Euler(0f, offset + randomAngle, 0f) * Vector3.forward;
            }

            for (int i = 0; i < numberOfRandomBullets; i++) {
                waveBulletDirection[wave][splitAngles.Length + i] = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1.0f, 1.0f)).normalized;
            }
        }

        NPCActionShootBulletSpawnSequence action = new NPCActionShootBulletSpawnSequence() {
            bulletName = bulletName,
            sequenceInterval = sequenceInterval,
            impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
            stunPower = stunPower,
            numberOfRandomBulletsToFire = numberOfRandomBullets,
            onHitPerks = onHitPerks,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags),
            directions = waveBulletDirection,
            bulletPathDistance = bulletPathDistance,
            spawnSequence = spawnSequence.ToArray(),
            warningTime = warningTime,
            addChildrenToGroup = countAsChildrenGroup,
            onActionProceeding = () => {
                callback("onProceeding");
            }
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void shootComplementaryBullets(string bulletName, float damageFactor, int stunPower, string onHitPerks, string hitTags, int numberOfRandomBullets, string anglesToShoot, [LEStringOptions (new string[]{"AimAbsoluteAngle", "AimAngleAtFront", "AimAngleAtTarget"})]string aimType, bool aimDistanceAtTarget, float bulletdistanceOverride, string bulletLootTable, string countAsChildrenGroup, LEBCallMethod.MessageCallback callback) {
        if (StringExt.IsNullOrEmpty(bulletName)) {
            bulletName = connector[7][181].asString;
        }
        
        float bulletPathDistance = -1f;
        float[] extraAngleArray = new float[characterPrefab.bulletFirePoints.Length];
        for (int i = 0; i < extraAngleArray.Length; i++)
        {
            extraAngleArray[i] = 0f;
        }

        Vector3 targetDirection = target.getDirection(0, false);
        if (aimDistanceAtTarget) {
            bulletPathDistance = Mathf.Min(targetDirection.magnitude, GameOptions.Self.maxTargetBulletAimedDistance);
        } 
        else if (bulletdistanceOverride != 0f) {
            bulletPathDistance = bulletdistanceOverride;
        }

        // "AimAngleAtTarget" gives every fire point the heading of the target direction, and
        // "AimAngleAtFront" gives each fire point the heading of its own forward. Any other value,
        // including "AimAbsoluteAngle", leaves every offset at 0, so angles are measured from
        // world forward.
        switch (aimType)
        {
            case "AimAngleAtTarget":
                for (int i = 0; i < characterPrefab.bulletFirePoints.Length; i++)
                {
                    // The heading comes from the unsigned Vector3.Angle; a negative X is mapped to
                    // 360 minus the angle, so (-1,0,0) gives 270.
                    extraAngleArray[i] = Vector3.Angle(Vector3.forward, targetDirection);
                    if (targetDirection.x < 0)
                    {
                        extraAngleArray[i] = 360 - extraAngleArray[i];
                    }
                }
                break;

            case "AimAngleAtFront":
                for (int i = 0; i < characterPrefab.bulletFirePoints.Length; i++)
                {
                    extraAngleArray[i] = Vector3.Angle(Vector3.forward, characterPrefab.bulletFirePoints[i].forward);
                    if (characterPrefab.bulletFirePoints[i].forward.x < 0)
                    {
                        extraAngleArray[i] = 360 - extraAngleArray[i];
                    }
                }
                break;
        } 

        string[] splitAngles;
        if (StringExt.IsNullOrEmpty(anglesToShoot))
        {
            // With no angles given, absolute aiming fires only the random bullets, while both
            // other modes fire one bullet along their own heading.
            if (aimType == "AimAbsoluteAngle")
            {
                splitAngles = new string[] { };
            }
            else
            {
                splitAngles = new string[] { "0" };
            }
        }
        else
        {
            splitAngles = anglesToShoot.Split(new string[] { "," }, StringSplitOptions.None);
        }

        Vector3[][] Directions = new Vector3[characterPrefab.bulletFirePoints.Length][];

        for (int muzzle = 0; muzzle < characterPrefab.bulletFirePoints.Length; muzzle++)
        {
            Directions[muzzle] = new Vector3[splitAngles.Length + numberOfRandomBullets];

            for (int i = 0; i < splitAngles.Length; i++)
            {
                float offset = float.Parse(splitAngles[i], CultureInfo.InvariantCulture) + extraAngleArray[muzzle];
                Directions[muzzle][i] = Quaternion.Euler(0f, offset, 0f) * Vector3.forward;
            }

            for (int i = 0; i < numberOfRandomBullets; i++)
            {
                Directions[muzzle][splitAngles.Length + i] = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1.0f, 1.0f)).normalized;
            }
                
            // The fallback loot table is filled while building the first fire point and reused for
            // the rest.
            if (bulletLootTable.IsNullOrEmpty())
            {
                bulletLootTable = connector[7][180].asString;
            }
        }

        // Shoot.
        NPCActionShootBullet.shootBullets(Directions, bulletName, this,
            Mathf.RoundToInt(damageFactor * enemyPower), stunPower, onHitPerks,
            DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags), bulletPathDistance,
            bulletLootTable, countAsChildrenGroup);

        callback("onComplete");
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd"})]
    public void shootInstantBullets(string bulletName, float damageFactor, int stunPower, string onHitPerks, string hitTags, int numberOfRandomBullets, string anglesToShoot, bool aimAngleAtTarget, bool aimDistanceAtTarget, float bulletdistanceOverride, string bulletLootTable, float warningTime, float postActionWait, string countAsChildrenGroup, LEBCallMethod.MessageCallback callback) {
        if (StringExt.IsNullOrEmpty(bulletName)) {
            bulletName = connector[7][181].asString;
        }

        float bulletPathDistance = -1f;

        float extraAngle = 0f;
        Vector3 targetDirection = target.getDirection(0, false);
        if (aimDistanceAtTarget) {
            bulletPathDistance = Mathf.Min(targetDirection.magnitude, GameOptions.Self.maxTargetBulletAimedDistance);
        } else if (bulletdistanceOverride != 0f) {
            bulletPathDistance = bulletdistanceOverride;
        }

        if (aimAngleAtTarget) {
            extraAngle = Vector3.Angle(Vector3.forward, targetDirection);
            if (targetDirection.x < 0) {
                extraAngle = 360 - extraAngle;
            }
        }

        string[] splitAngles;
        if (StringExt.IsNullOrEmpty(anglesToShoot)) {
            if (aimAngleAtTarget) {
                splitAngles = new string[] { "0" };
            }
            else {
                splitAngles = new string[] { };
            }
        }
        else {
            splitAngles = anglesToShoot.Split(new string[] { "," }, StringSplitOptions.None);
        }

        Vector3[] directions = new Vector3[splitAngles.Length + numberOfRandomBullets];

        for (int i = 0; i < splitAngles.Length; i++) {
            float offset = float.Parse(splitAngles[i], CultureInfo.InvariantCulture) + extraAngle;
            directions[i] = Quaternion.Euler(0f, offset, 0f) * Vector3.forward;
        }

        for (int i = 0; i < numberOfRandomBullets; i++) {
            directions[splitAngles.Length + i] = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1.0f, 1.0f)).normalized;
        }

        // An empty loot table falls back to connector[7][180], which is attached to the bullets as
        // their on-death loot table.
        if (StringExt.IsNullOrEmpty(bulletLootTable)) {
            bulletLootTable = connector[7][180].asString;
        }

        NPCActionShootInstantBullet action = new NPCActionShootInstantBullet() {
            bulletName = bulletName,
            impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
            stunPower = stunPower,
            numberOfRandomBulletsToFire = numberOfRandomBullets,
            onHitPerks = onHitPerks,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags),
            directions = directions,
            bulletPathDistance = bulletPathDistance,
            onBulletDeathLootTable = bulletLootTable,
            warningTime = warningTime,
            addChildrenToGroup = countAsChildrenGroup
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.WarnedAction, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void shootBullets(string bulletName, float damageFactor, int stunPower, string onHitPerks, string hitTags, int numberOfRandomBullets, string anglesToShoot, bool aimAngleAtTarget, bool aimDistanceAtTarget, float bulletdistanceOverride, string bulletLootTable, float warningTime, float postActionWait, string countAsChildrenGroup, LEBCallMethod.MessageCallback callback) {
        if (StringExt.IsNullOrEmpty(bulletName)) {
            bulletName = connector[7][181].asString;
        }

        float bulletPathDistance = -1f;

        float extraAngle = 0f;
        Vector3 targetDirection = target.getDirection(0, false);
        if (aimDistanceAtTarget) {
            bulletPathDistance = Mathf.Min(targetDirection.magnitude, GameOptions.Self.maxTargetBulletAimedDistance);
        } else if (bulletdistanceOverride != 0f) {
            bulletPathDistance = bulletdistanceOverride;
        }

        if (aimAngleAtTarget) {
            extraAngle = Vector3.Angle(Vector3.forward, targetDirection);
            if (targetDirection.x < 0) {
                extraAngle = 360 - extraAngle;
            }
        }

        string[] splitAngles;
        if (StringExt.IsNullOrEmpty(anglesToShoot)) {
            if (aimAngleAtTarget) {
                splitAngles = new string[] { "0" };
            }
            else {
                splitAngles = new string[] { };
            }
        }
        else {
            splitAngles = anglesToShoot.Split(new string[] { "," }, StringSplitOptions.None);
        }

        Vector3[] directions = new Vector3[splitAngles.Length + numberOfRandomBullets];

        for (int i = 0; i < splitAngles.Length; i++) {
            float offset = float.Parse(splitAngles[i], System.Globalization.CultureInfo.InvariantCulture) + extraAngle;
            directions[i] = Quaternion.Euler(0f, offset, 0f) * Vector3.forward;
        }

        for (int i = 0; i < numberOfRandomBullets; i++) {
            directions[splitAngles.Length + i] = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1.0f, 1.0f)).normalized;
        }

        if (StringExt.IsNullOrEmpty(bulletLootTable)) {
            bulletLootTable = connector[7][180].asString;
        }

        NPCActionShootBullet action = new NPCActionShootBullet() {
            bulletName = bulletName,
            impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
            stunPower = stunPower,
            numberOfRandomBulletsToFire = numberOfRandomBullets,
            onHitPerks = onHitPerks,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags),
            direction = directions,
            bulletPathDistance = bulletPathDistance,
            onBulletDeathLootTable = bulletLootTable,
            warningTime = warningTime,
            addChildrenToGroup = countAsChildrenGroup
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void shootLaser(string bulletName, float time, int raysCount, float angleBetweenRays, float angleOffset, float damageFactor, int stunPower, string onHitPerks, string hitTags, float knockBackForce, float followSpeed, float warningTime, float postActionWait, LEBCallMethod.MessageCallback callback) {
        // Zero or negative ray counts are raised to one, so at least one ray is fired.
        if (raysCount <= 0) {
            raysCount= 1;
        }

        if (StringExt.IsNullOrEmpty(bulletName)) {
            bulletName = connector[7][181].asString;
        }

        NPCActionShootLaser action = new NPCActionShootLaser() {
            time = time,
            raysCount = raysCount,
            angleBetweenRays = angleBetweenRays,
            angleOffset = angleOffset,
            bulletName = bulletName,
            impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
            stunPower = stunPower,
            onHitPerks = onHitPerks,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags),
            warningTime = warningTime,

            knockBackForce = knockBackForce,
            followSpeed = followSpeed,

        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "DontUsePropagate"})]
    public void stopTrapLaser( LEBCallMethod.MessageCallback callback)
    {
        // Only the laser stored by the trap branch of shootFixedLaser can be stopped here; the
        // animated variant is not kept in that field.
        if(npcActionShootFiringPointLaser != null)
        {
            npcActionShootFiringPointLaser.stopLaser();
        }
        // Always answers with the single declared message, "DontUsePropagate".
        callback("DontUsePropagate");
    }

	/// <summary>
	/// Holds the most recent non-animated firing point laser so stopTrapLaser can end it; each new
	/// trap laser replaces it.
	/// </summary>
	NpcActionShootFiringPointLaser npcActionShootFiringPointLaser = null;
    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
	public void shootFixedLaser(string bulletName, float time, float damageFactor, int stunPower, string onHitPerks, string hitTags, float knockBackForce, float followSpeed, float warningTime, float postActionWait, LEBCallMethod.MessageCallback callback) {
        if (StringExt.IsNullOrEmpty(bulletName)) {
            bulletName = connector[7][181].asString;
        }
        // Traps, and any call with a time of 0, use the non-animated laser with the plain Action
        // outcome and also hand it the callback as hijackedCallback. Everything else uses the
        // animated laser with a warning and the animated outcomes.
        if (characterType == CharacterType.Trap || time == 0) {
            npcActionShootFiringPointLaser = new NpcActionShootFiringPointLaser() {
                time = time,
                bulletName = bulletName,
                impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
                stunPower = stunPower,
                onHitPerks = onHitPerks,
                hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags),
                knockBackForce = knockBackForce,
                hijackedCallback = callback
            };
            setupNpcActionLogicOutcome(npcActionShootFiringPointLaser, callback, NpcStandardActionOutcomeTypes.Action, postActionWait);
            startNpcAction(npcActionShootFiringPointLaser);
        }
        else {
            NpcActionAnimatedShootFiringPointLaser action = new NpcActionAnimatedShootFiringPointLaser() {
                time = time,
                bulletName = bulletName,
                impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
                stunPower = stunPower,
                onHitPerks = onHitPerks,
                hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hitTags),
                warningTime = warningTime,
                knockBackForce = knockBackForce,
            };
            setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
            startNpcAction(action);
        }
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAnimatedActivation" })]
    public void playAnimation([LEStringOptions(new string[] { "aggro", "deAggro", "fall", "rise", "towerSlam", "cheer" })] string animation, float postActionWait, LEBCallMethod.MessageCallback callback) {
        // These defaults apply to any name not in the switch, which then plays the "IMMOVABLE"
        // trigger for 1 second.
        float time = 1f;
        float activationFrame = 0f;
        string animTrigger = "IMMOVABLE";
        // Both stay null in every case below, so the activation handler only forwards
        // "onAnimatedActivation" and no warning handler is set.
        CharacterController.Action.OnActionEvent warningCallback = null;
        CharacterController.Action.OnActionEvent animCallback = null;
        switch (animation) {
            case "aggro": {
                    time = 0.7f;
                    activationFrame = 0f;
                    animTrigger = "aggro";
                    EvilAudioManager.Self.PlaySFX3D("3DSOUND", "getAggro", myTransform, EvilAudioManager.LoopType.NoLoop);
                    break;
                }
            case "deAggro": {
                    time = 0.7f;
                    activationFrame = 0f;
                    // "deAggro" plays the same "aggro" trigger as "aggro", without the sound.
                    animTrigger = "aggro";
                    break;
                }
            case "fall": {
                    time = 0.7f;
                    activationFrame = 0f;
                    animTrigger = "fall";
                    // "fall" sets the animator's dead flag and "rise" clears it, without changing
                    // the dead field of this class.
                    anim.SetBool("dead", true);
                    EvilAudioManager.Self.PlaySFX3D("3DSOUND", "impattoGeneric", myTransform.position, EvilAudioManager.LoopType.NoLoop);
                    break;
                }
            case "rise": {
                    time = 0.7f;
                    activationFrame = 0f;
                    animTrigger = "fastRecover";
                    anim.SetBool("dead", false);
                    EvilAudioManager.Self.PlaySFX3D("3DSOUND", "dodge", myTransform.position, EvilAudioManager.LoopType.NoLoop);
                    break;
                }
            case "towerSlam": {
                    time = 0.6f;
                    // "towerSlam" is the only case with a nonzero activation frame, so its
                    // activation message arrives partway into the animation instead of at its
                    // start.
                    activationFrame = 16f;
                    animTrigger = "slam";
                    break;
                }
            case "cheer": {
                    time = 0.5f;
                    activationFrame = 0f;
                    animTrigger = "cheer";
                    break;
                }
        }
        // Wired by hand instead of through setupNpcActionLogicOutcome. An abort is reported as
        // "onComplete", failure is not reported, and the post-action wait is used unscaled.
        CharacterActionAnimated action = new CharacterActionAnimated() {
            warningTime = 0f,
            animTrigger = animTrigger,
            animationTime = time,
            activationFrame = activationFrame,
            onAnimatedActivation = () => {
                if (animCallback != null) {
                    animCallback();
                }
                callback("onAnimatedActivation");
            },
            onWarnedActionStart = warningCallback,
            onActionFailed = null,
            onActionAborted = () => {
                resetCurrentNpcAction();
                callback("onComplete");
            },
            onActionCompleted = () => {
                resetCurrentNpcAction();
                postActionWaitEasing = Easing.easeFloat(0f, 1f, postActionWait, EasingType.Linear, "NpcLogics_Pausable", RenderTimerType.UnityUpdate)
                .setOnEasingComplete((Easing easing) => {
						callback("onComplete");
                });
            }
        };
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onPathfindComplete", "onComplete", "onAborted", "onFailed" })]
    public void moveTo(float distanceFromFinalPosition, float targetOffsetMul, LEBCallMethod.MessageCallback callback) {
        // Throttles pathfinding. For example, with the last accepted call at 10.0 and a delay of
        // 0.75, a call at 10.5 reports "onComplete" at once and moves nothing, while a call at
        // 10.8 starts a new move.
        if(EvilTimer.gameplayTimer.time < lastPathfind + pathfindDelay) {
            callback("onComplete");
            return;
        }
        lastPathfind = EvilTimer.gameplayTimer.time;
        // Outcomes are wired directly, so completion is reported without any post-action wait.
        // "onPathfindComplete" is sent whether or not the pathfind succeeded.
        NpcActionGoto action = new NpcActionGoto() {
            distance = 0.1f,
            targetOffsetMul = 0.1f,
            onPathfindComplete = (bool success) => {
                callback("onPathfindComplete");
            },
            onActionFailed = () => {
                resetCurrentNpcAction();
                callback("onFailed");
            },
            onActionAborted = () => {
                resetCurrentNpcAction();
                callback("onAborted");
            },
            onActionCompleted = () => {
                resetCurrentNpcAction();
                callback("onComplete");
            }
        };
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed" })]
    public void walk(float distance, float time, float targetOffsetMul, LEBCallMethod.MessageCallback callback) {
        // A zero distance or time is passed as null, so the action receives no value for it;
        // completion is reported at once, with no post-action wait.
        NpcActionMovement action = new NpcActionMovement() {
            distance = (distance == 0)? null : (float?)distance,
            time = (time == 0) ? null : (float?)time,
            targetOffsetMul = targetOffsetMul,
            onActionFailed = () => {
                resetCurrentNpcAction();
                callback("onFailed");
            },
            onActionAborted = () => {
                resetCurrentNpcAction();
                callback("onAborted");
            },
            onActionCompleted = () => {
                resetCurrentNpcAction();
                callback("onComplete");
            }
        };
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void wait(float time, LEBCallMethod.MessageCallback callback) {
        // Wired with a zero post-action wait. setupNpcActionLogicOutcome also routes failure and
        // abort to the same callback, including the abort sent when the NPC is stunned, dead or
        // recovering at start.
        NpcActionWait action = new NpcActionWait() {
            timeout = time
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.Action, 0f);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onChargeEnd", "onTargetHit" })]
    public void charge(float acceleration, float damageFactor, bool useCallbackOnHit, float force, string perksToApply, string damageType, float warningTime, float postActionWait, LEBCallMethod.MessageCallback callback) {
        // Free movement is switched off before the action starts.
        freeMovement = false;
        // Read once: the charge keeps this direction and compares against this squared distance,
        // even if the target moves during the charge.
        Vector3 dir = target.getDirection(0, false);
        // The charge always uses the "OPPOSITE" hit tags, and has two extra messages,
        // "onChargeEnd" and "onTargetHit", alongside the standard warned outcomes.
        NpcActionCharge action = new NpcActionCharge() {
            direction = dir.normalized,
            distanceSquared = dir.sqrMagnitude,
            acceleration = acceleration,
            useCallbackEffect = useCallbackOnHit,
            force = force,
            damage = Mathf.RoundToInt(damageFactor * enemyPower),
            perksToApply = perksToApply,
            element = DamageReceiver.damageElementStringToIntFix(damageType),
            warningTime = warningTime,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, "OPPOSITE"),
            onChargeEnded = () => {
                callback("onChargeEnd");
            },
            onChargeHit = ()=> {
                callback("onTargetHit");
            }
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.WarnedAction, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void hitMostWounded(float radius, float damageFactor, int stunPower, string onHitPerks, string tagsToHit, string element, float warningTime, float postActionWait, LEBCallMethod.MessageCallback callback) {
        NpcActionSingleTargetHit action = new NpcActionSingleTargetHit() {
            radius = radius,
            impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
            stunPower = stunPower,
            onHitPerks = onHitPerks,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, tagsToHit),
            element = DamageReceiver.damageElementStringToIntFix(element),
            warningTime = warningTime
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void sphereSlamEffect(float radius, float damageFactor, int stunPower, string onHitPerks, string tagsToHit, string element, float warningTime, float postActionWait, LEBCallMethod.MessageCallback callback) {
        // Timing and trigger come from the "offhandSlam" entry of the shared animation table; a
        // missing entry throws before anything starts.
        CharacterActionSphereExplosion action = new CharacterActionSphereExplosion() {
            radius = radius,
            impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
            stunPower = stunPower,
            onHitPerks = onHitPerks,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, tagsToHit),
            element = DamageReceiver.damageElementStringToIntFix(element),
            warningTime = warningTime,
            animationTime = CharacterActionAnimated.characterActionAnimations["offhandSlam"].animationTime,
            activationFrame = CharacterActionAnimated.characterActionAnimations["offhandSlam"].activationFrame,
            animTrigger = CharacterActionAnimated.characterActionAnimations["offhandSlam"].animTrigger,
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);

        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void sphereOffHandEffect(float radius, float damageFactor, int stunPower, string onHitPerks, string tagsToHit, string element, float warningTime, float postActionWait, LEBCallMethod.MessageCallback callback) {
        // Same as sphereSlamEffect, but with timing and trigger from the "offhandCast" entry.
        CharacterActionSphereExplosion action = new CharacterActionSphereExplosion() {
            radius = radius,
            impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
            stunPower = stunPower,
            onHitPerks = onHitPerks,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, tagsToHit),
            element = DamageReceiver.damageElementStringToIntFix(element),
            warningTime = warningTime,
            animationTime = CharacterActionAnimated.characterActionAnimations["offhandCast"].animationTime,
            activationFrame = CharacterActionAnimated.characterActionAnimations["offhandCast"].activationFrame,
            animTrigger = CharacterActionAnimated.characterActionAnimations["offhandCast"].animTrigger,
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);

        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void complementaryFirepointSphereExplosion(float radius, float damageFactor, int stunPower, float knockbackForce, string onHitPerks, string tagsToHit, string element, LEBCallMethod.MessageCallback callback) {
        // Centred on the first bullet fire point, so the prefab needs at least one fire point. The
        // explosion happens at once and reports "onComplete" without touching the current action.
        sphereExplosion(characterPrefab.bulletFirePoints[0].position, radius, damageFactor, stunPower, knockbackForce, onHitPerks, tagsToHit, element);
        callback("onComplete");
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void complementarySphereExplosion(float radius, float damageFactor, int stunPower, float knockbackForce, string onHitPerks, string tagsToHit, string element, LEBCallMethod.MessageCallback callback) {
        sphereExplosion(myTransform.position, radius, damageFactor, stunPower, knockbackForce, onHitPerks, tagsToHit, element);
        callback("onComplete");
    }

    /// <summary>
    /// Plays the elemental sound and shockwave, then damages tagged characters in the radius and
    /// pushes loose physics objects away. Damage is rounded from damageFactor times enemyPower: 1.5
    /// with an enemyPower of 7 gives 10.5, which Mathf.RoundToInt turns to 10.
    /// </summary>
    void sphereExplosion(Vector3 hitPoint, float radius, float damageFactor, int stunPower, float knockbackForce, string onHitPerks, string tagsToHit, string element) {
        int damage = Mathf.RoundToInt(damageFactor * enemyPower);
        string[] tagsInPriorityOrder = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, tagsToHit);

        int elementInt = DamageReceiver.damageElementStringToIntFix(element);

        string elementString, elementEffect;
        CharacterController.Action.getElementalEffects(elementInt, out elementString, out elementEffect);
        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion" + elementString + "M", hitPoint, EvilAudioManager.LoopType.NoLoop);
        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwave" + elementEffect, hitPoint + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, UnityEngine.Random.Range(0, 360))).GetComponent<ExplosionAreaTween>().setRadius(radius);
        
        List<ObjectController> hitTargets = new List<ObjectController>();
        // Seeding the list with this NPC's own object controller is what keeps the explosion from
        // hitting its caster.
        hitTargets.Add(objectController);
        // Uses the shared GameOptions.detectedColliders buffer on the character and pickable
        // layers, so at most the buffer's length of colliders is processed, and the buffer is
        // overwritten by the next query that uses it.
        int foundColliders = Physics.OverlapSphereNonAlloc(hitPoint, radius, GameOptions.detectedColliders, (1 << GameOptions.characterLayer) | (1 << GameOptions.pickableLayer));
        for (int i = 0; i < foundColliders; i++) {
            ObjectController myObjectController = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform).GetComponent<ObjectController>();
            DamageReceiver damageReceiver = myObjectController.GetComponent<DamageReceiver>();
            if (hitTargets.Contains(myObjectController)) {
                continue;
            }
            if (damageReceiver != null && damageReceiver.hasCharConnected) {
                bool hit = false;
                // No tags means every connected character is hit; otherwise one matching tag is
                // enough.
                if (tagsInPriorityOrder == null || tagsInPriorityOrder.Length == 0) {
                    hit = true;
                }
                else {
                    for (int j = 0; j < tagsInPriorityOrder.Length; j++) {
                        if (damageReceiver.gameUnit.isTagged(tagsInPriorityOrder[j])) {
                            hit = true;
                            break;
                        }
                    }
                }
                if (hit) {
                    // Explosion hits cannot be dodged and can damage stunned targets. Knockback
                    // follows only when damage was actually inflicted, pointing away from the
                    // centre on the XZ plane and scaled by explosionKnockback.
                    DamageOutcome outcome = damageReceiver.hit(damage, stunPower, onHitPerks, elementInt, this, connector.gameUnit, DamageDealerTypes.Self, DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned);
                    if (DamageReceiver.hasInflictedDamage(outcome)) {
                        damageReceiver.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(damageReceiver.transform.position - hitPoint, true) * GameOptions.Self.explosionKnockback;
                    }
                }
            }
            else {
                // Non-character objects are pushed along the offset from the centre raised by one
                // unit, with strength falling off linearly. For example, with a radius of 4 and a
                // raised offset of length 2, the factor is 0.5, times baseExplosionPower, times 5.
                // A raised offset longer than the radius gives a negative factor, which pulls the
                // object toward the centre.
                Vector3 directionAndDistance = GameOptions.detectedColliders[i].transform.position - hitPoint + Vector3.up;
                float dirMultiplier = GameOptions.Self.baseExplosionPower * ((radius - directionAndDistance.magnitude) / radius);
                dirMultiplier *= 5f;
                Rigidbody rigidbody = myObjectController.GetComponent<Rigidbody>();
                rigidbody.AddForce(directionAndDistance.normalized * dirMultiplier, ForceMode.VelocityChange);
                // Adds a random spin about Z of up to one unit in either direction as an instant
                // velocity change.
                rigidbody.AddTorque(new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(-1f, 1f)), ForceMode.VelocityChange);
            }
        }
        hitTargets.Clear();
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void sphereEffect(float radius, float damageFactor, int stunPower, string onHitPerks, string tagsToHit, string element, float warningTime, float postActionWait, LEBCallMethod.MessageCallback callback) {
        // A "SAME" tag string marks the cast as a buff; any other tag string marks it as an
        // attack.
        CharacterActionSphereCast action = new CharacterActionSphereCast() {
            radius = radius,
            impactPower = Mathf.RoundToInt(damageFactor * enemyPower),
            stunPower = stunPower,
            onHitPerks = onHitPerks,
            hitTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, tagsToHit),
            isBuff = (tagsToHit == "SAME"),
            element = DamageReceiver.damageElementStringToIntFix(element),
            warningTime = warningTime
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void fireMeteor(bool centerOnSelf, float targetingRadius, string hittableTags, string meteorBulletName, float meteorDamageFactor, int meteorStun, string meteorPerks, string meteorFilling, string element, float warningTime, float postActionWait, string countAsChildGroup, LEBCallMethod.MessageCallback callback) {
        // The rain centres on this NPC or on the target's current point, read once at the call.
        Vector3 targetPoint;
        if (centerOnSelf) {
            targetPoint = myTransform.position;
        }
        else {
            targetPoint = target.getTarget(0);
        }


        NpcActionCallMeteor action = new NpcActionCallMeteor() {
            rainCenter = targetPoint,
            rainTargetRadius = targetingRadius,
            hittableTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hittableTags),
            meteorBulletName = meteorBulletName,
            meteorDamage = Mathf.RoundToInt(meteorDamageFactor * enemyPower),
            meteorStun = meteorStun,
            meteorPerks = meteorPerks,
            trueDealer = this,
            onMeteorSpawned = (DroppedBulletBehaviour bullet) => {
                bullet.onDeathLootTable = meteorFilling;
                bullet.bulletElement = DamageReceiver.damageElementStringToIntFix(element);
            },
            element = DamageReceiver.damageElementStringToIntFix(element),
            warningTime = warningTime,
            addChildToGroup = countAsChildGroup
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void fireComplementaryMeteor(bool centerOnSelf, float targetingRadius, string hittableTags, string meteorBulletName, float meteorDamageFactor, int meteorStun, string meteorPerks, string meteorFilling, string element, string countAsChildGroup, LEBCallMethod.MessageCallback callback) {
        Vector3 targetPoint;
        if (centerOnSelf) {
            targetPoint = myTransform.position;
        }
        else {
            targetPoint = target.getTarget(0);
        }

        NpcActionComplementaryCallMeteor action = new NpcActionComplementaryCallMeteor() {
            rainCenter = targetPoint,
            rainTargetRadius = targetingRadius,
            hittableTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hittableTags),
            meteorBulletName = meteorBulletName,
            meteorDamage = Mathf.RoundToInt(meteorDamageFactor * enemyPower),
            meteorStun = meteorStun,
            meteorPerks = meteorPerks,
            trueDealer = this,
            onMeteorSpawned = (DroppedBulletBehaviour bullet) => {
                bullet.onDeathLootTable = meteorFilling;
                bullet.bulletElement = DamageReceiver.damageElementStringToIntFix(element);
            },
            element = DamageReceiver.damageElementStringToIntFix(element),
            addChildToGroup = countAsChildGroup
        };
        callback("onComplete");
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd" })]
    public void tacticalJump([LEStringOptions (new string[]{"Front", "Sides", "Back"})]string jumpDirection, float jumpLength, bool explodeOnLanding, string hittableTags, float damageFactor, int stun, string onHitPerks, string element, float warningTime, float postActionWait, LEBCallMethod.MessageCallback callback) {
        CharacterActionJump action = new CharacterActionJump() {
            jumpDirection = jumpDirection,
            jumpLength = jumpLength,
            explodeOnLanding = explodeOnLanding,
            hittableTags = DamageDealer.friendOrFoeTagTranslator(connector.gameUnit, hittableTags),
            jumpDamage = Mathf.RoundToInt(damageFactor * enemyPower),
            jumpStun = stun,
            jumpOnHitPerks = onHitPerks,
            warningTime = warningTime
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.WarnedAction, postActionWait);
        startNpcAction(action);
    }


    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void randomWarp( bool centerOnSelf, float targetingRadiusMin, float targetingRadiusMax, string hittableTags, float damageFactor, int stun, string onHitPerks, string element, float warningTime, float postActionWait, LEBCallMethod.MessageCallback callback) {
        Vector3 targetPoint;
        if (centerOnSelf) {
            targetPoint = myTransform.position;
        }
        else {
            targetPoint = target.getTarget(0);
        }

        CharacterActionRandomWarp action = new CharacterActionRandomWarp() {
            warpCenter = targetPoint,
            warpTargetRadiusMin = targetingRadiusMin,
            warpTargetRadiusMax = targetingRadiusMax,
            warningTime = warningTime,
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void useHandheldItem(float warningTime, float postActionWait, LEBCallMethod.MessageCallback callback) {
        if(combatItemActionHandler == null) {
            resetCurrentNpcAction();
            callback("onAborted");
            return;
        }
        CharacterActionAnimated action = (CharacterActionAnimated)combatItemActionHandler;
        action.warningTime = warningTime;
        setupNpcActionLogicOutcome(combatItemActionHandler, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(combatItemActionHandler);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void useHandheldOffhand(float warningTime, float postActionWait, LEBCallMethod.MessageCallback callback) {
        if (utilityItemActionHandler == null) {
            resetCurrentNpcAction();
            callback("onAborted");
            return;
        }
        CharacterActionAnimated action = (CharacterActionAnimated)utilityItemActionHandler;
        action.warningTime = warningTime;
        setupNpcActionLogicOutcome(utilityItemActionHandler, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(utilityItemActionHandler);
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void showWarning([LEStringOptions(new string[]{ "attack", "eat", "aggro" })] string type, float postActionWait, LEBCallMethod.MessageCallback callback) {
        switch (type) {
            case "attack": {
                    showNewWarning("Red");
                    break;
                }
            case "eat": {
                    showWarning("Red");
                    break;
                }
            case "aggro": {
                    break;
                }
            default: {
                    showWarning("White");
                    break;
                }
        }
        postActionWaitEasing = Easing.easeFloat(0f, 1f, postActionWait, EasingType.Linear, "NpcLogics_Pausable", RenderTimerType.UnityUpdate)
        .setOnEasingComplete((Easing easing) => {
            callback("onComplete");
        });
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void spawnItem(string lootPreset, int spawnCount, float postActionWait, string countAsChildrenGroup, LEBCallMethod.MessageCallback callback) {
        CharacterActionSpawnItems action = new CharacterActionSpawnItems() {
            addChildrenToGroup = countAsChildrenGroup,
            spawnCount = spawnCount,
            lootPreset = lootPreset
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void deployItem(string itemName, int spawnCount, float postActionWait, string countAsChildrenGroup, LEBCallMethod.MessageCallback callback) {
        CharacterActionDeployItem action = new CharacterActionDeployItem() {
            addChildrenToGroup = countAsChildrenGroup,
            spawnCount = spawnCount,
            itemName = itemName
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete", "onAborted", "onFailed", "onWarningEnd", "onAnimatedActivation" })]
    public void spawnNpcPack(string lootPreset, float postActionWait, string countAsChildrenGroup, LEBCallMethod.MessageCallback callback) {
        CharacterActionSpawnNpcPack action = new CharacterActionSpawnNpcPack() {
            addChildrenToGroup = countAsChildrenGroup,
            spawnPreset = lootPreset
        };
        setupNpcActionLogicOutcome(action, callback, NpcStandardActionOutcomeTypes.AnimatedAction, postActionWait);
        startNpcAction(action);
    }

    [LogicEngineMethod(null, new string[] { "onComplete"})]
    public void loadThrowable( string gameunitTags, LEBCallMethod.MessageCallback callback) {
        // The comma-separated tags must all match (AND mode) within this NPC's tier; one random
        // unit from that set is loaded, and "onComplete" is sent when loading finishes.
        GUSet set = GameUnitCategorizer.getSetByTierAndTags(tier, gameunitTags.Split(','), setsExtractMode.AND);
        loadThrowableObject(set.extractRandomElement().id, () => {
            callback("onComplete");
        });
    }

    [LogicEngineMethod(null, new string[] { "onComplete"})]
    public void shootThrowable(LEBCallMethod.MessageCallback callback) {
        // The completion handler is set before throwObject runs, because startThrow fires and
        // clears onThrowStarted during that call.
        onThrowStarted = () => {
            callback("onComplete");
        };
        throwObject();
    }

    /// <summary>
    /// A one-shot hook that startThrow invokes and then clears once an object has left the hand.
    /// </summary>
    private delegate void OnThrowStarted();
    OnThrowStarted onThrowStarted;

    [LogicEngineMethod(null, new string[] { })]
	public void vanishInSmoke(LEBCallMethod.MessageCallback callback) {
        if (objectController.myPicker != null) {
            objectController.myPicker.dropObject();
        }
        if (guiBar != null) {
            GameGui.Self.clearLifeBar(guiBar);
        }
        stopAllDroppings();
        recovering = false;
        if (characterPrefab.StunEffect) {
            characterPrefab.StunEffect.SetActive(false);
        }
        if (hasAnimFlag(AnimationSubsets.Mobile)) {
            anim.SetBool("swim", false);
        }
        _isCharacterSwimming = false;
        dropObject();
        if (guiBar != null) {
            GameGui.Self.clearLifeBar(guiBar);
        }
        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionIceM", myTransform.position, EvilAudioManager.LoopType.NoLoop);
        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveIce", myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, UnityEngine.Random.Range(0, 360))).GetComponent<ExplosionAreaTween>();
        SceneManager.Self.removeGameUnit(connector.gameUnit);
    }

    /// <summary>
    /// Does nothing without a picked object. The object is released before being thrown toward
    /// aimedSpot with a power of 10. lastThrowDistance is recomputed from its previous value and
    /// the throw offset, and only then is the one-shot throw hook fired.
    /// </summary>
    public override void startThrow() {
        if (!hasPickedObject) {
            return;
        }
        ObjectController thrownObjectController = pickedObjectObjectController;
        unsetPickedObject();
        Vector3 distanceAndDirection = aimedSpot - myTransform.position;
        lastThrowDistance = ThrowGizmoBehaviour.getAnisotropicLength(lastThrowDistance, distanceAndDirection);
        thrownObjectController.throwMe(distanceAndDirection, 10, this);

        if (onThrowStarted != null) {
            onThrowStarted.Invoke();
            onThrowStarted = null;
        }
    }

    /// <summary>
    /// Aims ten units straight ahead, so the throw distance comes from a fixed ten-unit aim plus
    /// this character's throw bonus. startThrow is called directly, so the throw completes within
    /// this call rather than waiting for the animation.
    /// </summary>
    public override void throwObject() {
        aimedSpot = myTransform.position + myTransform.forward * 10;
        lastThrowDistance = ThrowBehaviour.getThrowDistance(ThrowBehaviour.getLerpedThrowDistance(Vector3.Distance(myTransform.position, aimedSpot), this.throwDistanceBonus), throwDistanceBonus);
        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "lancio", myTransform, EvilAudioManager.LoopType.NoLoop);
        if (hasAnimFlag(AnimationSubsets.Thrower)) {
            anim.SetTrigger("throw");
        }
        // The character's stop time is set to throwStopTime for the throw.
        stopTime = throwStopTime;

        startThrow();
    }

    /// <summary>
    /// When set, _alwaysUpdate stops switching the connector and the liquid contact effect on and
    /// off with visibility.
    /// </summary>
    public bool disableVisibleCheck;

    /// <summary>
    /// Traps and decorations skip this entirely, including the base update. Otherwise, unless
    /// disableVisibleCheck is set, visibility turns the connector and the liquid contact effect on
    /// or off. _Update returns early when the connector is off, so an unseen NPC stops advancing
    /// its logic.
    /// </summary>
    protected override void _alwaysUpdate() {
        if (trapDecoOptimizedUpdate) {
            return;
        }
        base._alwaysUpdate();
        if (fogOfWar) {
            return;
        }
        if (!_hasConnector) {
            return;
        }
        if (!disableVisibleCheck) {
            if (visible) {
                if ((currentLiquidContactEffect != null) && (!currentLiquidContactEffect.activeSelf)) {
                    currentLiquidContactEffect.SetActive(true);
                }
                if (!connector.enabled) {
                    connector.enabled = true;
                }
            } else {
                if ((currentLiquidContactEffect != null) && (currentLiquidContactEffect.activeSelf)) {
                    currentLiquidContactEffect.SetActive(false);
                }
                if (connector.enabled) {
                    connector.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Set when loot and death effects have run; the next _Update removes the game unit and does
    /// nothing else.
    /// </summary>
    bool flaggedForRemoval;

    /// <summary>
    /// Runs in this order: removal, the two-stage death sequence, the trap and decoration shortcut,
    /// resuming the graph after a hit, the stun handling, and finally normal AI, movement and
    /// dropping. Each early return skips everything after it.
    /// </summary>
    protected override void _Update() {
        if (flaggedForRemoval) {
            flaggedForRemoval = false;
            if (_hasConnector) {
                SceneManager.Self.removeGameUnit(connector.gameUnit);
            }
            return;
        }
        // The first frame after death runs pre-death effects, unless die was told to deny them.
        // Once deadReplaceDelay seconds have passed, colliders move to the debris layer, loot
        // drops and death effects play. For example, a death at 20.0 with a delay of 1.5 drops
        // loot on the first frame at or after 21.5, and the unit is removed on the frame after
        // that.
        if (dead && deadStartTime >= 0f) {
            if (!preDeath) {
                preDeath = true;
                if (!preDeathDenied) {
                    preDeathEffects();
                    if (onCharacterPreDeath != null) {
                        onCharacterPreDeath();
                    }
                }
            }
            if (EvilTimer.gameplayTimer.time - deadStartTime >= deadReplaceDelay && preDeath) {
                deadStartTime = -1f;
                if (characterPrefab.characterCollider != null) {
                    characterPrefab.characterCollider.gameObject.layer = GameOptions.debrisLayer;
                }
                if (characterPrefab.wallModeCollider != null) {
                    characterPrefab.wallModeCollider.gameObject.layer = GameOptions.debrisLayer;
                }
                LootSystem.rollAndDropLoot(connector, this);
                deathEffects();
                flaggedForRemoval = true;
            }
        }

        // Traps and decorations only advance their current action and any picked object; they get
        // no base update, targeting or movement.
        if (trapDecoOptimizedUpdate) {
            if (currentNpcAction != null) {
                currentNpcAction.handleAction();
            }
            if (_hasPickedObject) {
                managePickedObject();
            }
            return;
        }
        base._Update();

        // A disabled connector, from being unseen or deactivated, stops everything below,
        // including stun recovery.
        if (!connector.enabled) {
            return;
        }

        // Resumes the graph paused by npcFullHitFlashCharacter once the hit stop has run out.
        if (resumeLogicAsHitEnds && stopTime <= 0) {
            resumeLogicAsHitEnds = false;
            if (connector.logicGraph != null) {
                connector.logicGraph.resume();
            }
        }

        // Dead or invisible NPCs neither recover from stun nor act.
        if(dead || !visible) {
            return;
        }

        if(stunned) {
            if (!flying) {
                // Remaining stun is counted down in gameplay seconds, and once it drops below zero
                // the NPC unstuns itself with selfRecovered set, which enrages it. While flying,
                // or with stun recovery disabled, the countdown pauses.
                if (!stunRecoveryDisabled) {
                    if (currentStunAmount < 0) {
                        unstun(true);
                        return;
                    }
                    currentStunAmount -= EvilTimer.gameplayTimer.deltaTime;
                }

                manageFloorDamage();
                // Despite its name this holds the remaining stun in seconds. The curve is
                // evaluated at the spent fraction: for example, 0.5 seconds left of an estimated 2
                // gives 1 - 0.25 = 0.75, and the bounce interval is lerped from maxNpcBounceTimer
                // toward minNpcBounceTime by the curve's value there.
                float percentageOfLeftStun = currentStunAmount;
                if (percentageOfLeftStun < GameOptions.Self.npcBounceAtRemainingTime ||
                    GameOptions.Self.npcBounceAtRemainingTime >= 0) {
                    bounceStunInterval = Mathf.Lerp(GameOptions.Self.maxNpcBounceTimer, GameOptions.Self.minNpcBounceTime, GameOptions.Self.npcBounceFunction.Evaluate(1f - percentageOfLeftStun / fullEstimatedStunTime));
                }
                else {
                    bounceStunInterval = GameOptions.Self.maxNpcBounceTimer;
                }
                if (canBounce && EvilTimer.gameplayTimer.time - lastBounceTime > bounceStunInterval) {
                    scaleManager.bounceOnce(bounceOnce, GameOptions.Self.objectsBouncingTime);
                    lastBounceTime = EvilTimer.gameplayTimer.time;
                    canBounce = false;
                }

                if (!overrideMovementController && objectController != null) {
                    applyMovement(false);
                }
            }

            // A stunned NPC never reaches targeting, actions or dropping below.
            return;
        }

        // The cumulative stun amount is forgotten once its time window runs out.
        if (stunCumulativeTimeWindow > 0) {
            stunCumulativeTimeWindow -= EvilTimer.gameplayTimer.deltaTime;
            if (stunCumulativeTimeWindow <= 0)
            {
                stunCumulativeAmount = 0;
            }
        }

        if (characterPrefab.usesTargeting) {
            targetingBehaviour.updateTargeting();
        }

        if (currentNpcAction != null) {
            currentNpcAction.handleAction();
        }
        else if(postActionWaitEasing == null && !GamePlayManager.dialogPauseActive && target.hasTargetTransform()) {
            setDirectionToFaceTarget();
        }
        
        if( !overrideMovementController) {
            updateCharacterController();
        }

        manageSwim(overrideMovementController);

        if(!overrideMovementController && objectController != null) {
            // Immovable characters still get movement while spawnFallTime is above zero, so they
            // can settle after spawning. dirVector is zeroed after each application, so a
            // direction must be set again every frame.
            if (!characterPrefab.immovable || spawnFallTime > 0f) {
                applyMovement(false);
                manageAnimations();
                dirVector = Vector3.zero;
                spawnFallTime -= EvilTimer.gameplayTimer.deltaTime;
                if (spawnFallTime < 0) {
                    spawnFallTime = 0;
                }
            }
        }

        bulletDropUpdate();

        decalDropUpdate();

        if (_hasPickedObject) {
            managePickedObject();
        }

        // Resets the floor damage tick gap on any frame in which no floor damage was handled.
        if (managedFloorDamageThisFrame == false) {
            floorTickTimeGap = 0;
        }
    }

    /// <summary>
    /// Passed to scaleManager.bounceOnce as its callback; it allows the next stun bounce.
    /// </summary>
    void bounceOnce() {
        canBounce = true;
    }

    [LogicEngineMethod(typeof(void), new string[] { "done" })]
    public void immediatelyFaceTarget(LEBCallMethod.MessageCallback callback)
    {
        // Turns toward the target's current point and always answers "done".
        setDirectionToFaceTarget(target.getTarget(0));
        callback("done");
    }

    public void setDirectionToFaceTarget() {
        setDirectionToFaceTarget(target.getTarget(0));
    }

    CharacterController.Action.OnActionEvent dialogInterruptedActionCallback;

    /// <summary>
    /// Dead NPCs and traps refuse dialogs. The graph is paused, and its resume is queued together
    /// with the current action's abort handler, taken before the reset clears currentNpcAction, so
    /// that dialogEnd resumes the graph and then reports the interrupted action as aborted.
    /// </summary>
    public override bool dialogStart() {
        if(dead || characterType == CharacterType.Trap) {
            return false;
        }
        base.dialogStart();
        if (connector.logicGraph != null) {
            connector.logicGraph.pause();
        }
        stopAllDroppings();
        if (connector.logicGraph != null) {
            // Multicast delegates run in the order they were added, so the graph resumes before
            // the abort handler sends its message.
            dialogInterruptedActionCallback += connector.logicGraph.resume;
        }
        if (currentNpcAction != null) {
            dialogInterruptedActionCallback += currentNpcAction.onActionAborted;
        }
        resetCurrentNpcAction();
        dropObject();
        dialogStopped = true;
        return true;
    }

    /// <summary>
    /// Runs the queued resume and abort handlers once and clears them, and clears
    /// resumeLogicAsHitEnds so _Update does not resume the graph again.
    /// </summary>
    public override bool dialogEnd() {
        if (dead || characterType == CharacterType.Trap) {
            return false;
        }
        base.dialogEnd();
        dialogStopped = false;
        if (dialogInterruptedActionCallback != null) {
            dialogInterruptedActionCallback();
            dialogInterruptedActionCallback = null;
        }
        resumeLogicAsHitEnds = false;
        return true;
    }

    /// <summary>
    /// Refuses when dead, already stunned, or when the base refuses. Otherwise it clears targeting,
    /// resets the graph, stops dropping and the current action, and turns the NPC into a
    /// non-trigger, non-kinematic pickable body with frozen rotation. The stun lasts stunTime plus
    /// up to 0.15 seconds either way: for a stunTime of 3 that is between 2.85 and 3.15 seconds.
    /// </summary>
    public override bool _stun(int stunPower) {
        if (dead || stunned) {
            return false;
        }
        if (!base._stun(stunPower)) {
            return false;
        }
        if(characterPrefab.usesTargeting) {
            targetingBehaviour._clearTarget(true);
            targetingBehaviour.onResetLogic();
        }
        recovering = false;
        if (connector.logicGraph != null) {
            connector.logicGraph.reset(false);
        }
        stopAllDroppings();
        resetCurrentNpcAction();
        rigidbody.isKinematic = false;
        characterPrefab.characterCollider.gameObject.layer = GameOptions.pickableLayer;
        characterPrefab.characterCollider.isTrigger = false;
        currentStunAmount = stunTime + UnityEngine.Random.Range(-0.15f, 0.15f);
        // The rolled duration is kept so the bounce curve in _Update can compute the spent
        // fraction.
        fullEstimatedStunTime = currentStunAmount;
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        stunned = true;
        characterPrefab.StunEffect.SetActive(true);
        if (hasAnimFlag(AnimationSubsets.Mobile)) {
            anim.SetBool("swim", false);
        }
        _isCharacterSwimming = false;
        dropObject();
        fall();
        if (hasAnimFlag(AnimationSubsets.Stunnable)) {
            anim.SetBool("stunned", true);
        }
        return true;
    }

    /// <summary>
    /// Does nothing when dead or not stunned. A self-recovered NPC receives the "enraged" perk
    /// through a zero-damage hit that cannot be dodged and shows no hit animation, and plays the
    /// enrage sound. The body returns to a kinematic trigger on the character layer, in its
    /// recovery phase, and the graph restarts at "UnstunState", or at "InitState" when that state
    /// cannot start.
    /// </summary>
    public override void _unstun(bool selfRecovered) {
        if(dead || !stunned) {
            return;
        }
        
        base._unstun(selfRecovered);

        if (selfRecovered)
        {
            DamageDealer.dealGenericDamage(damageReceiver, 0, 0, "enraged", 0, this, connector.gameUnit, DamageDealerTypes.Logic, DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned);
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", "enrage", myTransform.position, EvilAudioManager.LoopType.NoLoop);
        }

        characterPrefab.StunEffect.SetActive(false);
        if (hasAnimFlag(AnimationSubsets.Stunnable)) {
            anim.SetBool("stunned", false);
        }
        // Anything holding the NPC lets go before its rotation and constraints are restored.
        if (objectController.myPicker != null) {
            objectController.myPicker.dropObject();

        }
        myTransform.rotation = Quaternion.identity;
        rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY;
        anim.SetTrigger("recover");
        stunned = false;
        rigidbody.isKinematic = true;
        characterPrefab.characterCollider.isTrigger = true;
        // While recovering, startNpcAction aborts new actions and canBePicked stays false; this
        // class clears the flag only in _stun, die and vanishInSmoke.
        recovering = true;
        characterPrefab.characterCollider.gameObject.layer = GameOptions.characterLayer;
        currentStunAmount = -1f;
        if (targetingBehaviour != null) {
            targetingBehaviour.onResetLogic();
        }
        connector.logicGraph.reset(false);
        if(!connector.startEngine("UnstunState") ) {
            connector.startEngine("InitState");
        }
    }

    /// <summary>
    /// Read by _Update on the first death frame; when true, pre-death effects and
    /// onCharacterPreDeath are skipped.
    /// </summary>
    bool preDeathDenied = false;

    /// <summary>
    /// The deny flag is stored before the dead check, so a repeated call can still change it if
    /// _Update has not yet handled the first death frame. Experience is granted only outside the
    /// arena, and the optional experience table adds up experience and kill counts per unit name.
    /// </summary>
    public override void die(CharacterController trueDealer, bool denyPreDeath = false) {
        preDeathDenied = denyPreDeath;
        if (dead) {
            return;
        }
        // Unlocks the achievement when the killer is the character this NPC last laughed at,
        // within 2 seconds of the laugh and while its talk balloon exists.
        if(myTalkBalloon != null && EvilTimer.gameplayTimer.time - lastLaughTime <= 2f && trueDealer == lastLaughedAtChar) {
            PlayerProfileManager.Self.unlockAchievement("FromGrave");
        }
        if (objectController.myPicker != null) {
            objectController.myPicker.dropObject();
        }
        if (guiBar != null) {
            GameGui.Self.clearLifeBar(guiBar);
        }
        stopAllDroppings();
        recovering = false;
        base.die(trueDealer, denyPreDeath);
        if (ArenaGameplay.Self == null) {
            TorletraProfileSavegame.addExperiencePoints(s_expGranted.asInt);
            if (recordExpTable) {
                // The first recorded kill stamps the table's start time.
                if (expTable.Count == 0) {
                    expTableStart = Time.time;
                }

                bool found = false;
                foreach (ExpTableElement element in expTable) {
                    if (element.name == connector.gameUnit.gameUnitName) {
                        element.occurrences++;
                        element.exp += s_expGranted.asInt;
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    expTable.Add(new ExpTableElement() { name = connector.gameUnit.gameUnitName, exp = s_expGranted.asInt, occurrences = 1 });
                }
            }
            
        }
        if (connector.logicGraph != null) {
            connector.logicGraph.reset(false);
        }
        if (bossEncounterBehaviour != null) {
            bossEncounterBehaviour.onDefeat();
        }

        // Sends "onDefeat" to the callback last registered through defeatEvent.
        if (defeatCallback != null) {
            defeatCallback("onDefeat");
        }

        resetCurrentNpcAction();

        dead = true;
        deadStartTime = EvilTimer.gameplayTimer.time;
        // Re-enables the component, for example a decoration disabled in Start, so _Update can run
        // the death sequence.
        if (!enabled) {
            enabled = true;
        }
        if (characterPrefab.StunEffect) {
            characterPrefab.StunEffect.SetActive(false);
        }
        if (hasAnimFlag(AnimationSubsets.Mobile)) {
            anim.SetBool("swim", false);
        }
        _isCharacterSwimming = false;
        dropObject();
        // A stunned NPC has already fallen in _stun, so it is not made to fall again.
        if (!stunned) {
            fall();
        }
        if (hasAnimFlag(AnimationSubsets.Dead_Carry_Fly_HitIndex_Dodge_Hurt)) {
            anim.SetBool("dead", true);
        }
    }

    /// <summary>
    /// Only one defeat callback is kept; each defeatEvent call replaces it, and die invokes it.
    /// </summary>
    protected LEBCallMethod.MessageCallback defeatCallback;
    [LogicEngineMethod(typeof(void), new string[] { "onDefeat" })]
    public void defeatEvent(LEBCallMethod.MessageCallback _defeatCallback)
    {
        defeatCallback = _defeatCallback;
    }

    /// <summary>
    /// Clears the walk flag only when the animator is initialised, has a controller and the unit
    /// has the Mobile animation subset, so a disabled NPC does not keep walking.
    /// </summary>
    void OnDisable() {
        if (hasAnimator && anim.isInitialized && anim.runtimeAnimatorController != null && hasAnimFlag(AnimationSubsets.Mobile)) {
            anim.SetBool("walk", false);
        }
    }

    /// <summary>
    /// Body contact matters only while an action runs; the contact is handed to that action.
    /// </summary>
    protected override void onBodyContactWithCharacter(CharacterController contact) {
        if(currentNpcAction == null) {
            return;
        }
        currentNpcAction.onCharacterContact(contact);
    }
}
