/*
 * Holds one game unit's RPG state: its base stats (objectStats), a derived copy (computedStats),
 * its inventory and its attached perks. init loads per-type stats, possibly from a static cache,
 * and picks a timer step. Adding or removing a perk flags a recalculation that lateUpdate runs:
 * base values are copied, tier-0 perks are applied, RuleManager's player or NPC formulas run,
 * tier-1 perks are applied, and all stats are clamped. lateUpdate also adds timed modifiers to
 * pooled stats on its timer step and expires timed perks. init must run before lateUpdate or any
 * perk call, because it creates the collections these use.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class RPGUnit
{
    /// <summary>
    /// Shared by all units. init hands out its current value and resets it to 0 once it reaches
    /// 99999999, so unit IDs run from 0 to 99999998 and then repeat.
    /// </summary>
    private static int rpgUnitIdentifierCounter = 0;

    public RPGUnit()
    {
    }

    public int unitID;

    public RpgUnitType rpgUnitType;

    /// <summary>
    /// In this file only PlayerCharacter, NpcCharacter and SharedInventory change behaviour: they
    /// select inventory setup in getRpgUnitStats, and the first two also select a rule set in
    /// calculateStats.
    /// </summary>
    public enum RpgUnitType
    {
        None = 0,
        PlayerCharacter = 1,
        Throwable = 2,
        Equipment = 3,
        Chest = 4,
        SharedInventory = 5,
        DecorationCharacter = 6,
        NpcCharacter = 7,
    }

    /// <summary>
    /// Gets fired whenever the computed stats have been calculated
    /// </summary>
    public delegate void OnStatsChanged();

    /// <summary>
    /// Gets fired when a perk is added
    /// </summary>
    public delegate void OnPerkEvent(string perkName);

    /// <summary>
    /// Original stats readonly
    /// </summary>
    public TorletraStatsContainer objectStats;

    /// <summary>
    /// Computed stats readonly
    /// </summary>
    public TorletraStatsContainer computedStats;

    public Inventory inventory;

    /// <summary>
    /// Holds permanent perks from addPerk and every perk from addSharedPerk; removePerk(string)
    /// searches here before timedPerks.
    /// </summary>
    public List<Perk> permanentPerks;

    /// <summary>
    /// Optimizations for running tight loop on timer.
    /// </summary>
    private bool hasTimedPerksToUpdate;

    /// <summary>
    /// Maps each timed perk to the gameplay time it started or was last refreshed. lateUpdate drops
    /// it once time passes start + perkDuration; for example, start 10 and duration 5 expire on the
    /// first lateUpdate after time 15.
    /// </summary>
    public Dictionary<Perk, float> timedPerks;

    /// <summary>
    /// One list per phase, indexed by perkPhase, holding every attached perk of any mode. Lookups,
    /// tag searches and applyPerks read from here, so perkPhase must be below PERK_NUM_PHASES or
    /// the array index throws.
    /// </summary>
    public List<Perk>[] perksByPhase;

    /// <summary>
    /// Set by recalcPerks(false) and consumed by lateUpdate, so several requests in one frame
    /// collapse into a single calculateStats call.
    /// </summary>
    private bool recalcPerksAtFrameEnd;

    /// <summary>
    /// These events allow for easy tweaks and changes to the UI
    /// </summary>
    public event OnStatsChanged onStatsRecalculated;

    /// <summary>
    /// Handlers receive the perk's perkType. A repeated add or remove of a permanent unique perk
    /// fires one of the multiplicity events instead of onPerkAdded or onPerkRemoved.
    /// </summary>
    public event OnPerkEvent onPerkAdded;
    public event OnPerkEvent onPerkRemoved;
    public event OnPerkEvent onUniquePerkRisedMultiplicity;
    public event OnPerkEvent onUniquePerkLoweredMultiplicity;


    public GameUnit parentGameUnit;

    [HideInInspector]
    public int tier;

    [HideInInspector]
    public string prefix;

    [HideInInspector]
    public string suffix;

    [HideInInspector]
    public string trait;

    [HideInInspector]
    public int magicLevel;

    [HideInInspector]
    public string objectType;

    #region RECALC TIMER

    /// <summary>
    /// Index into updateTimerSteps, chosen once by calcTimedStats; lateUpdate runs
    /// calcTimedStatsModifiers only on frames where that step is enabled.
    /// </summary>
    private int timedStatsCalcPhase;
    private bool[] updateTimerSteps;
    public event OnTimedStatsRecalc onTimedStatsRecalc;
    public delegate void OnTimedStatsRecalc();

    #endregion

    public const string RECALC_TIER_GROUP_PREFIX = "StatsTier";
    public const string RemoveOnDeathTag = "RemoveOnDeath";
    public const string SavegamePersistentTag = "Savegame";

    // phases : source/movementSpeedPenalties stats & smt. movement, generic processors
    public const int PERK_NUM_PHASES = 2;

    /// <summary>
    /// Multiplier applied to each time-modifier value per timer step in calcTimedStatsModifiers; at
    /// 1, a modifier of 2 adds 2 per step.
    /// </summary>
    public const float timedModifiersTimer = 1f;

    #region UNIQUE SUPPORT

    /// <summary>
    /// Records the single live instance of a unique perk and, for permanent perks, how many times
    /// it has been added.
    /// </summary>
    private class UniqueMultiplePerk
    {
        public Perk perk;
        public int multiplicity;
    }

    /// <summary>
    /// Keyed by the name passed to addPerk, while removePerk looks entries up by perkType.
    /// </summary>
    private Dictionary<string, UniqueMultiplePerk> myUniquePerks = new Dictionary<string, UniqueMultiplePerk>();
    #endregion

    public event EquipDelegate onEquipItem;

    public event UnequipDelegate onUnequipItem;


    /// <summary>
    /// Raises onEquipItem once for every occupied slot in every inventory container, passing null
    /// for all three callbacks, so handlers must accept nulls here.
    /// </summary>
    public void initOnEquipCallback()
    {

        foreach (string s in inventory.containers.Keys)
        {
            InventorySlotContainer item = inventory.containers[s];
            for (int p = 0; p < item.slots.Length; p++)
            {
                if (item.slots[p] != null)
                    onEquipItem(item, p, item.slots[p], null, null, null);
            }
        }
    }
    /// <summary>
    /// Order matters: computedStats and the perk lists must exist before loadStatsFor, because
    /// setClamps and calculateStats write into computedStats and applyPerks walks perksByPhase.
    /// </summary>
    public void init(string _objectType)
    {

        // Post-increment, so the unit gets the counter's old value.
        unitID = rpgUnitIdentifierCounter++;
        if (rpgUnitIdentifierCounter >= 99999999)
            rpgUnitIdentifierCounter = 0;


        objectType = _objectType;

        computedStats = new TorletraStatsContainer();

        permanentPerks = new List<Perk>();
        timedPerks = new Dictionary<Perk, float>();


        perksByPhase = new List<Perk>[PERK_NUM_PHASES];
        for (int i = 0; i < PERK_NUM_PHASES; i++)
            perksByPhase[i] = new List<Perk>();

        // Assigns objectStats and inventory, so the onStatChange subscription below can only come
        // after this call.
        loadStatsFor(objectType);

        // clamp pooled stats whenever they change
        objectStats.onStatChange += (stat) =>
        {
            // Only group 1000 (the pooled stats read by refillPooledStatToMax and
            // calcTimedStatsModifiers) is clamped on change.
            if (stat.idGroup == 1000)
                clampStat(stat);
        };

        // Deferred: this only sets the flag, and the recalculation happens on the next lateUpdate.
        recalcPerks(false);

        calcTimedStats(objectType);
    }

    /// <summary>
    /// True only when both the group and the stat inside it exist. The &amp;&amp; stops the inner
    /// lookup when the group is missing.
    /// </summary>
    public bool checkStat(int groupID, int ID)
    {
        return objectStats.exists(groupID) && objectStats[groupID].exists(ID);
    }

    /// <summary>
    ///     Returns true if the specified group exists in the objectStats.
    /// </summary>
    /// <param name="groupID">The group ID.</param>
    /// <returns></returns>
    public bool checkStatGroup(int groupID)
    {
        return objectStats.exists(groupID);
    }

    #region RECALC
    /// <summary>
    /// Checks what TimerStep this object should be on, and sets up quick references.
    /// This allows the update to only run once per second, rather then once every second-per-rpgObject
    /// </summary>
    /// <param name="_objectType"></param>
    public void calcTimedStats(string _objectType)
    {
        // Stores this unit's step index and the timer's stepEnabled array; lateUpdate reads the
        // array at that index each frame.
        timedStatsCalcPhase = TimerSystem.Self.getProgressiveTimeStepIndex(TimerSystem.StepTimer.TimerTypes.RpgStatsCalcOneSecond);
        updateTimerSteps = TimerSystem.Self.getTimer(TimerSystem.StepTimer.TimerTypes.RpgStatsCalcOneSecond).stepEnabled;
    }

    /// <summary>
    /// Without a cap group, the pooled stat is set to its own max. Otherwise it takes the cap
    /// stat's current computed value, which already includes perks and rules.
    /// </summary>
    public void refillPooledStatToMax(int statName)
    {
        TorletraStat stat = objectStats[1000][statName];
        if (stat.pooledCapStatGroup == -1)
        {
            stat.asFloat = stat.max;
        }
        else
        {
            stat.asFloat = computedStats[stat.pooledCapStatGroup][stat.pooledCapStat].asFloat;
        }
    }

    public void emptyPooledStatToZero(int statName)
    {
        TorletraStat stat = objectStats[1000][statName];
        stat.asFloat = 0;
    }


    /// <summary>
    /// Invoked by RecalcModsTimer ~ 1/second
    /// </summary>
    /// <param name="_objectType"></param>
    public void calcTimedStatsModifiers(string _objectType)
    {
        // Pooled values live in objectStats, not computedStats, so these changes persist across
        // recalculations instead of being overwritten by the copy step.
        TorletraStatGroup computedPooledStats = objectStats[1000];

        // time modifiers
        foreach (KeyValuePair<int, TorletraStat> pair in computedStats[1001].stats)
        {
            TorletraStat timedChange = pair.Value;
            TorletraStat statToAlter = computedPooledStats[timedChange.id];
            // Writes the raw field, then clamps. For example, a pooled value of 50 with a modifier
            // of 2 and a cap of 51 becomes 52 and is clamped to 51.
            statToAlter._valueF += timedChange.asFloat * timedModifiersTimer;
            clampStat(statToAlter);
        }


        if (onTimedStatsRecalc != null)
            onTimedStatsRecalc();
    }

    #endregion


    private static List<KeyValuePair<int, int>> toAdd = new List<KeyValuePair<int, int>>();
    public void initializeTimedEngine()
    {
        toAdd.Clear();

        foreach (KeyValuePair<int, TorletraStat> pair in objectStats[1000].stats)
        {
            toAdd.Add(new KeyValuePair<int, int>(1000, pair.Value.id));
        }

        toAdd.Clear();
    }


    /// <summary>
    /// When false, getRpgUnitStats builds stats and inventory from GameUnitsManager every time and
    /// stores nothing.
    /// </summary>
    public static bool cachingEnabled = false;

    public class InternalCache
    {
        public TorletraStatsContainer statsContainer;
        public Inventory inventory;
    }

    /// <summary>
    /// Keyed by objectType; the stored containers come from clone() calls rather than any unit's
    /// own instances.
    /// </summary>
    public static Dictionary<string, InternalCache> cachedRpgStats = new Dictionary<string, InternalCache>();

    /// <summary>
    /// Fills the unit's objectStats, inventory and, in some cases, rpgUnitType. If the type is
    /// unknown to GameUnitsManager, the unit gets an empty stats container and keeps its current
    /// rpgUnitType.
    /// </summary>
    public static void getRpgUnitStats(string objectType, RPGUnit unit)
    {
        InternalCache val = null;

        if (cachingEnabled && cachedRpgStats.TryGetValue(objectType, out val))
        {
            // Cache hit: no inventory setup runs here; the cached inventory is cloned with this
            // unit as owner.
            unit.objectStats = val.statsContainer.clone();
            unit.inventory = val.inventory.clone(unit);

            GameUnitInformation cachedInfo;
            // rpgUnitType is set only for types without a createGameUnit delegate, matching the
            // miss path below.
            if (GameUnitsManager.tryGetGameUnitInfo(objectType, out cachedInfo) && cachedInfo.createGameUnit == null)
                unit.rpgUnitType = cachedInfo.rpgUnitType;
        }
        else
        {
            unit.inventory = new Inventory(unit);

            GameUnitInformation info;
            if (GameUnitsManager.tryGetGameUnitInfo(objectType, out info))
            {
                // A createGameUnit delegate fills a fresh container itself, and no type-specific
                // inventory setup runs.
                if (info.createGameUnit != null)
                {
                    unit.objectStats = new TorletraStatsContainer();
                    info.createGameUnit(unit.objectStats);
                }
                else
                {
                    unit.rpgUnitType = info.rpgUnitType;

                    switch (info.rpgUnitType)
                    {
                        case RpgUnitType.PlayerCharacter:
                            info.setupCharacterInventory(unit);
                            break;
                        case RpgUnitType.NpcCharacter:
                            info.setupNpcCharacterInventory(unit);
                            break;
                        case RpgUnitType.SharedInventory:
                            info.setupSharedInventory(unit);
                            break;
                    }

                    // The inventory setup above runs before the stats are cloned from the type's
                    // original container.
                    unit.objectStats = info.originalStatsContainer.clone();

                }
            }
            else unit.objectStats = new TorletraStatsContainer();

            // Stored only on a miss, so Add never meets an existing key from this path.
            if (cachingEnabled)
                cachedRpgStats.Add(objectType, new InternalCache()
                {
                    statsContainer = unit.objectStats.clone(),
                    inventory = unit.inventory.clone(null)
                });
        }
    }
    /// <summary>
    /// loads stats for a given rpgUnitType
    /// </summary>
    /// <param name="_objectType"></param>
    public void loadStatsFor(string _objectType)
    {
        getRpgUnitStats(_objectType, this);

        // setClamps must precede calculateStats, since clamping reads the min and max copied into
        // computedStats.
        setClamps();

        initializeTimedEngine();

        calculateStats();
    }


    /// <summary>
    /// Applies every group of the given container in turn; see the group overload for which stats
    /// are actually written.
    /// </summary>
    public void applyStats(TorletraStatsContainer stats, bool forceOverwrite = false)
    {
        foreach (int key in stats.statGroups.Keys)
        {
            applyStats(stats.statGroups[key], forceOverwrite);
        }
    }

    /// <summary>
    /// Used to overwrite a group of stats.
    /// </summary>
    /// <param name="group"></param>
    public void applyStats(TorletraStatGroup group, bool forceOverwrite = false)
    {
        // Writes into objectStats, not computedStats, and triggers no recalculation, so
        // computedStats reflects the change only after the next calculateStats.
        foreach (int key in group.stats.Keys)
        {

            TorletraStat objectStatRef = group.stats[key];

            // Group 0 stat 18 is always marked overwriteDefault, on the incoming stat itself, so
            // it is copied even without forceOverwrite.
            if (group.idGroup == 0 && objectStatRef.id == 18)
                objectStatRef.overwriteDefault = true;

            if (objectStatRef.overwriteDefault || forceOverwrite)
            {

                TorletraStat computedStatRef = objectStats[group.idGroup][key];
                computedStatRef.readFrom(objectStatRef);

            }

        }
    }


    /// <summary>
    /// Copies each base stat's min and max onto the matching computed stat; clampStat then uses
    /// these bounds on computed values.
    /// </summary>
    public void setClamps()
    {
        XmlSerializableDictionary<int, TorletraStatGroup> groups = objectStats.statGroups;



        foreach (KeyValuePair<int, TorletraStatGroup> pair in groups)
        {
            XmlSerializableDictionary<int, TorletraStat> stats = pair.Value.stats;
            foreach (KeyValuePair<int, TorletraStat> stat_pair in stats)
            {
                TorletraStat objectStat = stat_pair.Value;

                TorletraStat computedStat = computedStats[objectStat.idGroup][objectStat.id];
                computedStat.min = objectStat.min;
                computedStat.max = objectStat.max;
            }
        }
    }

    /// <summary>
    /// Skips the unique and mode handling of addPerk: the perk always goes into permanentPerks and
    /// its phase list, and is attached with its own perkSourceRpgUnit.
    /// </summary>
    public void addSharedPerk(Perk perk)
    {
        permanentPerks.Add(perk);
        if (onPerkAdded != null)
            onPerkAdded(perk.perkType);

        perksByPhase[perk.perkPhase].Add(perk);
        perk.onPerkAttached(this, perk.perkSourceRpgUnit);

        recalcPerks();
    }

    /// <summary>
    /// Mirrors addSharedPerk and ignores the unique counts in myUniquePerks.
    /// </summary>
    public void removeSharedPerk(Perk prk)
    {
            permanentPerks.Remove(prk);
            perksByPhase[prk.perkPhase].Remove(prk);
            if (onPerkRemoved != null)
                onPerkRemoved(prk.perkType);

            prk.onPerkRemoved(this, prk.perkSourceRpgUnit);

            recalcPerks();
    }

    /// <summary>
    /// Returns null when PerkFactory gives no perk for the name. For a repeated unique perk it
    /// returns the existing instance and discards the new one.
    /// </summary>
    public Perk addPerk(string perkName, RPGUnit perkOriginRpgUnit = null)
    {
        Perk prk = PerkFactory.Self.getPerk(perkName);

        if (prk == null)
        {
            return null;
        }

        // The source unit is overwritten only when one is given; otherwise the factory's value
        // stays.
        if (perkOriginRpgUnit != null)
            prk.perkSourceRpgUnit = perkOriginRpgUnit;

        // Unique enforce If It's tagged unique, only allow a single instance to be present.
        if (prk.perkUnique)
        {
            UniqueMultiplePerk existingPerk;
            // A repeated unique perk is not attached again, fires no onPerkAdded and requests no
            // recalculation.
            if (myUniquePerks.Count != 0 && myUniquePerks.TryGetValue(perkName, out existingPerk))
            {
                switch (prk.mode)
                {
                    case PerkMode.timed:
                        // Restarts the expiry clock: the perk now lasts perkDuration from this
                        // moment.
                        timedPerks[existingPerk.perk] = EvilTimer.gameplayTimer.time;
                        break;
                    case PerkMode.permanent:
                        // Counts stacked adds so that removePerk needs as many removals before the
                        // perk is detached; for example, three adds leave a multiplicity of 3.
                        existingPerk.multiplicity++;

                        if (onUniquePerkRisedMultiplicity != null)
                            onUniquePerkRisedMultiplicity(perkName);

                        break;
                    default:
                        break;
                }

                // return a reference to the already added perk, a unique perk is always present in the container
                return existingPerk.perk;
            }
            else myUniquePerks.Add(perkName, new UniqueMultiplePerk() { perk = prk, multiplicity = 1 });
        }


        if (onPerkAdded != null)
            onPerkAdded(prk.perkType);

        switch (prk.mode)
        {
            // One-shot perks join no mode list, only perksByPhase, where applyPerks removes them
            // after the final tier.
            case PerkMode.oneshot:
                break;
            case PerkMode.permanent:
                permanentPerks.Add(prk);
                break;
            case PerkMode.timed:
                timedPerks.Add(prk, EvilTimer.gameplayTimer.time);
                hasTimedPerksToUpdate = true;
                break;
            default:
                break;
        }

        perksByPhase[prk.perkPhase].Add(prk);
        prk.onPerkAttached(this, prk.perkSourceRpgUnit);

        // Deferred, so the new perk affects computedStats from the next lateUpdate onward.
        recalcPerks();

        return prk;
    }

    /// <summary>
    /// Removes at most one perk, the first match by perkType, checking permanent perks before timed
    /// ones. One-shot perks are in neither list and cannot be found here.
    /// </summary>
    public void removePerk(string perkType, bool ignoreUniquesMultiplicity = false)
    {
        Perk prk = null;
        foreach (Perk prkToDelete in permanentPerks)
        {
            if (prkToDelete.perkType == perkType)
            {
                prk = prkToDelete;
                break;
            }
        }

        if (prk != null)
        {
            removePerk(prk, ignoreUniquesMultiplicity);
            return;
        }

        foreach (Perk prkToDelete in timedPerks.Keys)
        {
            if (prkToDelete.perkType == perkType)
            {
                prk = prkToDelete;
                break;
            }
        }

        if (prk != null)
        {
            removePerk(prk, ignoreUniquesMultiplicity);
            return;
        }
    }

    /// <summary>
    /// For a permanent unique perk added several times, removal only lowers the count and returns
    /// early; the perk stays attached, onPerkRemoved does not fire and nothing is recalculated.
    /// </summary>
    public void removePerk(Perk prk, bool ignoreUniquesMultiplicity = false)
    {
        switch (prk.mode)
        {
            case PerkMode.oneshot:
                if (prk.perkUnique)
                    myUniquePerks.Remove(prk.perkType);
                break;
            case PerkMode.permanent:
                // Unique enforce
                UniqueMultiplePerk existingPerk;
                if (prk.perkUnique && myUniquePerks.Count != 0 && myUniquePerks.TryGetValue(prk.perkType, out existingPerk))
                {
                    // A multiplicity of 1, or ignoreUniquesMultiplicity, removes the entry
                    // outright; for example, a count of 3 with the flag set is cleared in one
                    // call.
                    if (existingPerk.multiplicity <= 1 || ignoreUniquesMultiplicity)
                    {
                        myUniquePerks.Remove(prk.perkType);
                    }
                    else
                    {
                        existingPerk.multiplicity--;

                        if (onUniquePerkLoweredMultiplicity != null)
                            onUniquePerkLoweredMultiplicity(prk.perkType);

                        return;
                    }
                }

                permanentPerks.Remove(prk);
                break;
            case PerkMode.timed:
                // Unique enforce

                if (prk.perkUnique)
                    myUniquePerks.Remove(prk.perkType);

                timedPerks.Remove(prk);

                // Clearing the flag lets lateUpdate skip the expiry scan when no timed perks
                // remain.
                if (timedPerks.Count == 0)
                {
                    hasTimedPerksToUpdate = false;
                }
                break;
            default:
                break;
        }

        perksByPhase[prk.perkPhase].Remove(prk);
        if (onPerkRemoved != null)
            onPerkRemoved(prk.perkType);

        prk.onPerkRemoved(this, prk.perkSourceRpgUnit);

        // flag calculate new stats
        recalcPerks();
    }

    /// <summary>
    /// Matches are collected first and removed afterwards, because removePerk edits the phase lists
    /// being iterated.
    /// </summary>
    public void removeAllPerksWithTag(string tag)
    {
        List<Perk> toBeRemoved = new List<Perk>();

        foreach (List<Perk> perks in perksByPhase)
        {
            foreach (Perk prk in perks)
            {
                string[] ptags = prk.tags;
                if (ptags == null)
                    continue;

                for (int i = 0; i < prk.tags.Length; i++)
                {
                    if (ptags[i] == tag)
                    {
                        toBeRemoved.Add(prk);
                        break;
                    }
                }
            }
        }

        // Each removal applies the full mode rules, so a stacked permanent unique perk only loses
        // one count.
        foreach (Perk prk in toBeRemoved)
        {
            removePerk(prk);
        }
    }

    /// <summary>
    /// Returns perks in phase order, phase 0 first.
    /// </summary>
    public Perk[] getAllPerks()
    {
        List<Perk> perks = new List<Perk>();

        foreach (List<Perk> pprks in perksByPhase)
        {
            foreach (Perk prk in pprks)
            {
                perks.Add(prk);
            }
        }
        return perks.ToArray();
    }

    /// <summary>
    /// Returns the first match in phase order, or null.
    /// </summary>
    public Perk getPerk(string perkType)
    {
        foreach (List<Perk> pprks in perksByPhase)
        {
            foreach (Perk prk in pprks)
            {
                if (prk.perkType == perkType)
                    return prk;
            }
        }
        return null;
    }

    public bool hasPerk(string perkType)
    {
        foreach (List<Perk> pprks in perksByPhase)
        {
            foreach (Perk prk in pprks)
            {
                if (prk.perkType == perkType)
                    return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Returns true if the given stat group is calculated on the specified tier.
    /// Groups below the first tier group belong to tier 0.
    /// </summary>
    /// <param name="group">the statgroup id</param>
    /// <param name="tier">tier level on which the rules should be run</param>
    /// <returns></returns>
    private bool checkTier(int group, int tier)
    {
        // Tier 0 covers all groups up to 10000 and tier n covers only group 10000 + n. Group 1000
        // passes at tier 0, group 10000 passes at tier 0 through the second test, and group 10001
        // passes only at tier 1.
        if (tier == 0 && (group - 10000 < 0))
        {
            return true;
        }
        return group == 10000 + tier;
    }

    public Perk[] getAllPerksWithTag(string tag)
    {
        List<Perk> perks = new List<Perk>();

        foreach (List<Perk> pprks in perksByPhase)
        {
            foreach (Perk prk in pprks)
            {
                string[] ptags = prk.tags;
                if (ptags == null)
                    continue;

                for (int i = 0; i < prk.tags.Length; i++)
                {
                    if (ptags[i] == tag)
                    {
                        perks.Add(prk);
                        break;
                    }
                }
            }
        }

        return perks.ToArray();
    }

    #region RPG Rules

    /// <summary>
    /// Deferral lets many perk changes in one frame share a single calculateStats call in
    /// lateUpdate.
    /// </summary>
    public void recalcPerks(bool immediate = false)
    {
        if (immediate)
        {
            calculateStats();
        }
        else
        {
            recalcPerksAtFrameEnd = true;
        }
    }

    /// <summary>
    /// Shared by all units; each is cleared before every phase and after the loop, so they hold
    /// nothing between calls.
    /// </summary>
    static List<TorletraStat> rebaseStatMods = new List<TorletraStat>();
    static List<TorletraStat> addStatMods = new List<TorletraStat>();
    static List<TorletraStat> multiplyStatMods = new List<TorletraStat>();
    static List<TorletraStat> replaceStatMods = new List<TorletraStat>();


    /// <summary>
    /// Runs both phases in order, so phase 1 perks see values already changed by phase 0; only
    /// stats whose group belongs to recalcTier are applied.
    /// </summary>
    private void applyPerks(int recalcTier)
    {
        List<Perk> zeroShotPerks = new List<Perk>();

        for (int p = 0; p < PERK_NUM_PHASES; p++)
        {
            rebaseStatMods.Clear();
            addStatMods.Clear();
            multiplyStatMods.Clear();
            replaceStatMods.Clear();

            foreach (Perk perk in perksByPhase[p])
            {
                List<TorletraStat> mods;

                // statsByType slots 1 to 4 are routed to rebase, add, multiply and replace lists
                // respectively.
                mods = perk.statsByType[1];
                foreach (TorletraStat stat in mods)
                    rebaseStatMods.Add(stat);

                mods = perk.statsByType[2];
                foreach (TorletraStat stat in mods)
                    addStatMods.Add(stat);

                mods = perk.statsByType[3];
                foreach (TorletraStat stat in mods)
                    multiplyStatMods.Add(stat);

                mods = perk.statsByType[4];
                foreach (TorletraStat stat in mods)
                    replaceStatMods.Add(stat);

                if (perk.mode == PerkMode.oneshot)
                    zeroShotPerks.Add(perk);
            }

            // Order within a phase: rebase, then add, then multiply, then replace. For example, a
            // base of 10 rebased to 20, plus 5, times 2 gives 50, and a replace of 7 then yields
            // 7.
            foreach (TorletraStat stat in rebaseStatMods)
                if (checkTier(stat.group.idGroup, recalcTier)) applySubstitutive(stat);

            foreach (TorletraStat stat in addStatMods)
                if (checkTier(stat.group.idGroup, recalcTier)) applyAdditive(stat);

            foreach (TorletraStat stat in multiplyStatMods)
                if (checkTier(stat.group.idGroup, recalcTier)) applyMultiplicative(stat);

            foreach (TorletraStat stat in replaceStatMods)
                if (checkTier(stat.group.idGroup, recalcTier)) applySubstitutive(stat);
        }

        rebaseStatMods.Clear();
        addStatMods.Clear();
        multiplyStatMods.Clear();
        replaceStatMods.Clear();

        // One-shot perks are removed only after the last tier, so they count in every tier of this
        // calculation.
        if (recalcTier == RuleManager.ruleTiers)
            foreach (Perk prk in zeroShotPerks)
            {
                removePerk(prk);
            }
    }

    /// <summary>
    /// Rebuilds computedStats from scratch each time, so any earlier perk effect disappears once
    /// its perk is gone.
    /// </summary>
    public void calculateStats()
    {
        XmlSerializableDictionary<int, TorletraStatGroup> groups = objectStats.statGroups;

        foreach (KeyValuePair<int, TorletraStatGroup> pair in groups)
        {
            XmlSerializableDictionary<int, TorletraStat> stats = pair.Value.stats;
            foreach (KeyValuePair<int, TorletraStat> stat_pair in stats)
            {
                TorletraStat objectStat = stat_pair.Value;

                // Each computed value is reset to its base value before any perk or rule applies.
                TorletraStat computedStat = computedStats[objectStat.idGroup][objectStat.id];
                computedStat._valueS = objectStat.asString;
                computedStat._valueF = objectStat.asFloat;
            }
        }

        // Tier-0 perks change groups up to 10000, which the rules below read as inputs.
        applyPerks(0);

        switch (rpgUnitType)
        {
            case RpgUnitType.PlayerCharacter:
                RuleManager.applyPlayerRules(1, computedStats, objectStats, this);
                break;
            case RpgUnitType.NpcCharacter:
                RuleManager.applyNpcRules(1, computedStats, objectStats, this);
                break;
            default:
                break;
        }

        // Tier-1 perks act on rule outputs in group 10001 after the rules have written them.
        applyPerks(1);

        clampAllStats();

        // Cleared after the perk passes, so recalculation requests raised during them, such as
        // one-shot removals, do not schedule another pass.
        recalcPerksAtFrameEnd = false;

        // Handlers are dropped after firing, so each subscription is notified only once and must
        // re-subscribe.
        if (onStatsRecalculated != null)
        {
            onStatsRecalculated();
            onStatsRecalculated = null;
        }
    }

    /// <summary>
    /// Apply a stat
    /// </summary>
    /// <param name="stat">incoming stat</param>
    public void applySubstitutive(TorletraStat stat)
    {
        // Uses the setters for both the string and float values, while the additive and
        // multiplicative forms write _valueF directly.
        TorletraStat computedStat = computedStats[stat.idGroup][stat.id];

        computedStat.asString = stat.asString;
        computedStat.asFloat = stat.asFloat;
    }

    public void applyMultiplicative(TorletraStat stat)
    {
        computedStats[stat.idGroup][stat.id]._valueF *= stat.asFloat;
    }

    public void applyAdditive(TorletraStat stat)
    {
        computedStats[stat.idGroup][stat.id]._valueF += stat.asFloat;
    }


    /// <summary>
    /// For group 1000 it clamps the base pooled stats in objectStats rather than the computed ones;
    /// every other group is clamped in computedStats.
    /// </summary>
    public void clampAllStats()
    {
        XmlSerializableDictionary<int, TorletraStatGroup> groups = computedStats.statGroups;

        foreach (KeyValuePair<int, TorletraStatGroup> pair in groups)
        {
            TorletraStatGroup group = pair.Value;
            if (group.idGroup == 1000)
            {
                XmlSerializableDictionary<int, TorletraStat> stats = objectStats[group.idGroup].stats;
                foreach (KeyValuePair<int, TorletraStat> stat_pair in stats)
                {
                    clampStat(stat_pair.Value);
                }
            }
            else
            {
                XmlSerializableDictionary<int, TorletraStat> stats = group.stats;
                foreach (KeyValuePair<int, TorletraStat> stat_pair in stats)
                {
                    clampStat(stat_pair.Value);
                }
            }
        }
    }

    /// <summary>
    /// A stat with a cap group uses the cap stat's computed value as its upper bound. For example,
    /// a value of 120 with min 0 and a cap computing to 100 becomes 100.
    /// </summary>
    public void clampStat(TorletraStat statToClamp)
    {
        if (statToClamp.pooledCapStatGroup != -1)
        {
            statToClamp._valueF = (float)Mathf.Clamp(statToClamp.asFloat, statToClamp.min,
                getPooledCapValue(statToClamp.id));
        }
        else
        {
            statToClamp._valueF = (float)Mathf.Clamp(statToClamp.asFloat, statToClamp.min, statToClamp.max);
        }
    }

    /// <summary>
    /// Same as the group-1000 branch of clampAllStats, with every other group skipped.
    /// </summary>
    public void clampPooledStats()
    {
        XmlSerializableDictionary<int, TorletraStatGroup> groups = computedStats.statGroups;

        foreach (KeyValuePair<int, TorletraStatGroup> pair in groups)
        {
            TorletraStatGroup computedGroup = pair.Value;
            if (computedGroup.idGroup == 1000)
            {

                XmlSerializableDictionary<int, TorletraStat> stats = objectStats[computedGroup.idGroup].stats;
                foreach (KeyValuePair<int, TorletraStat> stat_pair in stats)
                {
                    clampStat(stat_pair.Value);
                }
            }
            else
                continue;
        }
    }

    /// <summary>
    /// Reads the cap link from the base pooled stat in group 1000, then returns the current
    /// computed value it points to.
    /// </summary>
    public float getPooledCapValue(int statID)
    {
        TorletraStat pooledStat = objectStats[1000][statID];
        float pooledCapValue = computedStats[pooledStat.pooledCapStatGroup][pooledStat.pooledCapStat].asFloat;
        return pooledCapValue;
    }


    // Equipment
    public delegate void EquipDelegate(InventorySlotContainer cnt, int slotNumber, GameUnit equippedUnit, InventorySlotContainer.EquipConfirmDelegate confirmDelegate, InventorySlotContainer.EquipAnimationEndDelegate animEndDelegate, InventorySlotContainer.OtherSlotEquipAnimationEndDelegate otherSlotEquipAnimEndDelegate);
    public delegate void UnequipDelegate(InventorySlotContainer cnt, int slotNumber, GameUnit equippedUnit, InventorySlotContainer.UnequipConfirmDelegate confirmDelegate, InventorySlotContainer.UnequipAnimationEndDelegate animEndDelegate, InventorySlotContainer.OtherSlotUnequipAnimationEndDelegate otherSlotUnequipAnimEndDelegate);

    #endregion

    /// <summary>
    /// Only forwards to onEquipItem subscribers; it does nothing when there are none.
    /// </summary>
    public void equipItem(InventorySlotContainer cnt, int slotNumber, GameUnit equippedUnit, InventorySlotContainer.EquipConfirmDelegate confirmDelegate, InventorySlotContainer.EquipAnimationEndDelegate animEndDelegate, InventorySlotContainer.OtherSlotEquipAnimationEndDelegate otherSlotEquipAnimEndDelegate)
    {
        if (onEquipItem != null)
            onEquipItem(cnt, slotNumber, equippedUnit, confirmDelegate, animEndDelegate, otherSlotEquipAnimEndDelegate);
    }

    public void unequipItem(InventorySlotContainer cnt, int slotNumber, GameUnit unequippedUnit, InventorySlotContainer.UnequipConfirmDelegate confirmDelegate, InventorySlotContainer.UnequipAnimationEndDelegate animEndDelegate, InventorySlotContainer.OtherSlotUnequipAnimationEndDelegate otherSlotUnequipAnimEndDelegate)
    {
        if(onUnequipItem != null)
            onUnequipItem(cnt, slotNumber, unequippedUnit, confirmDelegate, animEndDelegate, otherSlotUnequipAnimEndDelegate);
    }

    #region engine

    /// <summary>
    /// Order: timed modifiers on this unit's step, then any pending recalculation, then expiry of
    /// timed perks. The removals flag a new recalculation, which runs on the next lateUpdate.
    /// </summary>
    public void lateUpdate()
    {
        // update temporary cooldown stats.
        if (updateTimerSteps[timedStatsCalcPhase])
            calcTimedStatsModifiers(objectType);

        if (recalcPerksAtFrameEnd)
            calculateStats();

        if (hasTimedPerksToUpdate)
        {
            Dictionary<Perk, float>.Enumerator em = timedPerks.GetEnumerator();
            float timeNow = EvilTimer.gameplayTimer.time;
            while (em.MoveNext())
            {
                KeyValuePair<Perk, float> pair = em.Current;
                // Strictly greater, so a perk is still active at exactly start + perkDuration.
                if (timeNow > (pair.Value + pair.Key.perkDuration))
                {
                    completedTimedPerks.Add(pair.Key);
                }
            }
            // Expired perks are removed after the scan, because removePerk edits timedPerks.
            if (completedTimedPerks.Count != 0)
            {
                foreach (Perk prk in completedTimedPerks)
                    removePerk(prk);

                completedTimedPerks.Clear();
            }
        }
    }

    /// <summary>
    /// Reused scratch list for lateUpdate, emptied after every use.
    /// </summary>
    private List<Perk> completedTimedPerks = new List<Perk>();
  

    public void pause()
    {
        paused = true;
    }

    public void play()
    {
        paused = false;
    }

    public void togglePause()
    {
        if (paused)
        {
            play();
        }
        else
        {
            pause();
        }
    }

    public void reset()
    {

    }

    public void OnDestroy()
    {
    }

    public bool paused;

    #endregion


    #region rpg inventory support

    /// <summary>
    /// Setups a container within the inventory class. Written for runtime creation of containers.
    /// </summary>
    /// <param name="rpgUnit">the rpgUnit to deal with</param>
    /// <param name="containerName">name of the container</param>
    /// <param name="containerCapacity">capacity in terms of unit charge to size</param>
    public static void addInventoryContainer(RPGUnit rpgUnit, string containerName, int containerCapacity, string allowedTags = "", string deniedTags = "")
    {
        // Forwards to the unit's inventory, so inventory must already be set by init.
        rpgUnit.inventory.addInventoryContainer(containerName, containerCapacity, allowedTags, deniedTags);
    }

    public static void setInventorySlotTags(RPGUnit rpgUnit, string containerName, int _slotPos, string _allowedTags, string _deniedTags = "")
    {
        rpgUnit.inventory.setSlotTags(containerName, _slotPos, _allowedTags, _deniedTags, "false");
    }

    #endregion

    /// <summary>
    /// Builds one string holding each base and computed value to one decimal place plus every perk
    /// type, and logs it in a single Debug.Log call.
    /// </summary>
    public void dumpAllRpgValuesInConsole()
    {
        string log = string.Empty;
        log += "RpgUnit Dump for " + unitID + "\n\nSTATS\n";


        foreach (KeyValuePair<int, TorletraStatGroup> pair in objectStats.statGroups)
        {
            TorletraStatGroup statGroup = pair.Value;

            foreach (KeyValuePair<int, TorletraStat> stat_pair in statGroup.stats)
            {
                TorletraStat stat = stat_pair.Value;

                log += "Group[" + pair.Key + "]"
                    + "Stat[" + stat_pair.Key + "] ";

                log += "ObjVal[" + stat.asFloat.ToString("0.0") + "] "
                     + "CompVal[" + computedStats[pair.Key][stat_pair.Key].asFloat.ToString("0.0") + "] ";

                if (stat.pooledCapStat == -1)
                {
                    log += "ClampStat[" + stat.pooledCapStat + "]" + "\n";
                }
                else
                {
                    log += "Max[" + stat.max.ToString("0.0") + "]"
                         + "Min[" + stat.min.ToString("0.0") + "]" + "\n";
                }
            }
        }


        log += "\nPERKS\n";
        Perk[] perks = getAllPerks();

        foreach (Perk perk in perks)
        {
            log += perk.perkType + "\n";
        }

        Debug.Log(log);
    }
}

/// <summary>
/// Generalized set of rules for calculating RPG stats.
/// </summary>
public class RuleManager
{
    protected static RuleManager _self;

    /// <summary>
    /// applyPerks treats this tier as the last one and removes one-shot perks after it.
    /// </summary>
    public const int ruleTiers = 1;

    /// <summary>
    /// Lazily created shared instance.
    /// </summary>
    public static RuleManager Self
    {
        // Created on first access and reused afterwards.
        get
        {
            if (_self == null)
            {
                _self = new RuleManager();
            }

            return _self;
        }
    }

    /// <summary>
    /// Prints each stat as group.id followed by its base value and its computed value.
    /// </summary>
    public static void debugGameUnit(GameUnit un)
    {
        EvilConsole.title("Stats for GameUnit: " + un.gameUnitName);

        TorletraStatsContainer original = un.rpgUnit.objectStats;
        TorletraStatsContainer computed = un.rpgUnit.computedStats;

        foreach (KeyValuePair<int, TorletraStatGroup> pair in original.statGroups)
        {
            foreach (KeyValuePair<int, TorletraStat> statpair in pair.Value.stats)
            {
                EvilConsole.info
                    ("--"
                    + pair.Key + "."
                    + statpair.Key + " = "

                    + statpair.Value.asFloat
                    + " -- "
                    + computed[pair.Key][statpair.Key].asFloat);
            }
        }
    }

    #region Player Rules

    /// <summary>
    /// Reads and writes only computedStats: inputs come from group 10000 and results go to groups
    /// 1001 and 10001. Group 1001 stat 73 is computed group 10000 stat 97 divided by 60.
    /// </summary>
    public static void applyPlayerRules(
        int ruleCycle,
        TorletraStatsContainer computedStats,
        TorletraStatsContainer objectStats,
        RPGUnit rpgUnit)
    {
        #region computed stats
        // temp movement stat;
        TorletraStatsContainer.setStatVal(computedStats, 1001,
            73,
            TorletraStatsContainer.getStatValue(computedStats, 10000, 97)
            / 60);
        #endregion

        #region precaching (live-data should be applyed ASAP
        // Each stat from 160 to 164 is a + b × c, with multiplication first, set through
        // setStatValMin with 0. For example, stat 66 = 5, stat 61 = 2 and stat 60 = 3 give 5 + 2 ×
        // 3 = 11.
        TorletraStatsContainer.setStatValMin(computedStats, 10001, 160,
            TorletraStatsContainer.getStatValue(computedStats, 10000, 66)
            + TorletraStatsContainer.getStatValue(computedStats, 10000, 61)
            * TorletraStatsContainer.getStatValue(computedStats, 10000, 60)
            , 0);

        TorletraStatsContainer.setStatValMin(computedStats, 10001, 161,
            TorletraStatsContainer.getStatValue(computedStats, 10000, 67)
            + TorletraStatsContainer.getStatValue(computedStats, 10000, 62)
            * TorletraStatsContainer.getStatValue(computedStats, 10000, 60)
            , 0);

        TorletraStatsContainer.setStatValMin(computedStats, 10001, 162,
            TorletraStatsContainer.getStatValue(computedStats, 10000, 68)
            + TorletraStatsContainer.getStatValue(computedStats, 10000, 63)
            * TorletraStatsContainer.getStatValue(computedStats, 10000, 60)
            , 0);

        TorletraStatsContainer.setStatValMin(computedStats, 10001, 163,
            TorletraStatsContainer.getStatValue(computedStats, 10000, 69)
            + TorletraStatsContainer.getStatValue(computedStats, 10000, 64)
            * TorletraStatsContainer.getStatValue(computedStats, 10000, 60),
            0);

        TorletraStatsContainer.setStatValMin(computedStats, 10001, 164,
            TorletraStatsContainer.getStatValue(computedStats, 10000, 70)
            + TorletraStatsContainer.getStatValue(computedStats, 10000, 65)
            * TorletraStatsContainer.getStatValue(computedStats, 10000, 60),
            0);

        #endregion


    }
    #endregion

    #region NPC Rules

    /// <summary>
    /// Sets only stat 160 of group 10001, from group 10000 stat 66, through setStatValMin with 0.
    /// </summary>
    public static void applyNpcRules(int ruleCycle, TorletraStatsContainer computedStats, TorletraStatsContainer objectStats, RPGUnit rpgUnit)
    {
        TorletraStatsContainer.setStatValMin(computedStats, 10001, 160,
    TorletraStatsContainer.getStatValue(computedStats, 10000, 66), 0);

    }

    #endregion


}
