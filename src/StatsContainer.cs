/*
 * Stores named stat values in a two-level tree. A StatsContainer maps group names to StatGroups,
 * and each StatGroup maps stat names to Stat objects holding a float and a string. Each Stat links
 * to its group and each group to its container, so any value setter can raise the container's
 * onStatChange event; these links are XmlIgnore and are rebuilt by the OnXmlDeserialization
 * callbacks. Lookups by name create missing groups and stats, so reads can add entries. clone
 * copies the tree with fresh links, and translateToTorletraStats turns names into int ids to build
 * the TorletraStatsContainer form.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Custom.Xml.Serialization;

using UnityEngine;
/// <summary>
/// Version of TorletraStat keyed by names; translateToTorletraStats converts it to number ids through
/// RpgStatsMap.statsIntFromString.
/// </summary>
[Serializable]
public class Stat
{
    public string id;
    public string idGroup;
    /// <summary>
    /// Back-link used only to reach the container for change events. It is not written to XML.
    /// </summary>
    [XmlIgnore] public StatGroup group;

    /// <summary>
    /// Backing fields serialized as valueF and valueS. Writing them directly skips the change event
    /// that the as* properties raise.
    /// </summary>
    [XmlElement("valueF")]
    public float _valueF;
    [XmlElement("valueS")]
    public string _valueS;
    public StatType type;
    /// <summary>
    /// Only the parameterless constructor sets this to true; the value constructors leave it false.
    /// </summary>
    public bool overwriteDefault;
    public bool isPooled;
    public string pooledCapStat;

    /// <summary>
    /// The default range is open. clone and translation carry min and max along, and the setters
    /// here do not clamp to them.
    /// </summary>
    public float min = float.NegativeInfinity;
    public float max = float.PositiveInfinity;

    /// <summary>
    /// XmlSerializer needs this parameterless constructor, and clone uses it too.
    /// </summary>
    public Stat ()
    {
        overwriteDefault = true;
    }

    /// <summary>
    /// group is still null here, so setting asFloat raises no event.
    /// </summary>
    public Stat (string _id, float _value)
    {
        id = _id;
        asFloat = _value;
        type = StatType.normal;
    }

    public Stat (string _id, string _value)
    {
        id = _id;
        asString = _value;
        type = StatType.normal;
    }

    public Stat (string _id, float _value, StatType _type)
    {
        id = _id;
        asFloat = _value;
        type = _type;
    }

    /// <summary>
    /// Converts this stat to a numbered stat in _group. A name missing from statsIntFromString
    /// throws KeyNotFoundException; StatGroup.translateToTorletraStats catches it and skips the stat.
    /// </summary>
    public TorletraStat translateToTorletraStats(TorletraStatGroup _group)
    {
        TorletraStat torletraStat = new TorletraStat();
        torletraStat.type = this.type;
        torletraStat.overwriteDefault = this.overwriteDefault;

        torletraStat.min = this.min;
        torletraStat.max = this.max;

        // A value "g.s" gives pooledCapStatGroup from "g" and pooledCapStat from "s". With no '.',
        // indexing parameters[1] throws, and StatGroup.translateToTorletraStats then skips the
        // stat.
        if (!StringExt.IsNullOrEmpty(this.pooledCapStat))
        {
            string[] parameters = this.pooledCapStat.Split(new char[] { '.' });
            torletraStat.pooledCapStatGroup = RpgStatsMap.statsIntFromString[parameters[0]];
            torletraStat.pooledCapStat = RpgStatsMap.statsIntFromString[parameters[1]];
        }

        torletraStat.id = RpgStatsMap.statsIntFromString[this.id];
        torletraStat.idGroup = _group.idGroup;
        // The group link is set before the values are copied, so the asString and asFloat setters
        // below can call sendChangeEvent on _group's container.
        torletraStat.group = _group;

        torletraStat.type = this.type;
        torletraStat.asString = this.asString;
        torletraStat.asFloat = this.asFloat;

        return torletraStat;
    }

    /// <summary>
    /// Makes a copy attached to _group but does not add it to _group.stats; the caller does that.
    /// idGroup comes from _group, not from this stat.
    /// </summary>
    public Stat clone (StatGroup _group)
    {
        Stat clonedStat = new Stat ();
        clonedStat.type = this.type;
        clonedStat.overwriteDefault = this.overwriteDefault;

        clonedStat.min = this.min;
        clonedStat.max = this.max;

        clonedStat.isPooled = this.isPooled;
        clonedStat.pooledCapStat = this.pooledCapStat;

        clonedStat.id = this.id;
        clonedStat.idGroup = _group.idGroup;
        clonedStat.group = _group;

        clonedStat.type = this.type;
        clonedStat.asString = this.asString;
        clonedStat.asFloat = this.asFloat;

        return clonedStat;
    }

    [XmlIgnore]
    public float asFloat
    {
        get { return _valueF; }
        set
        {
            _valueF = value;
            if (this.group != null && this.group.container != null) this.group.container.sendChangeEvent (this);
        }
    }

    [XmlIgnore]
    public int asInt
    {
        // Mathf.RoundToInt rounds a .5 value to the even integer, so 2.5 reads as 2 and 3.5 as 4.
        get { return Mathf.RoundToInt (_valueF); }
        set
        {
            _valueF = value;
            if (this.group != null && this.group.container != null) this.group.container.sendChangeEvent (this);
        }
    }

    [XmlIgnore]
    public bool asBool
    {
        // Any positive value is true: 0.5 reads true, while 0 and -1 read false. The setter stores
        // 1 or 0.
        get { return _valueF > 0 ? true : false; }
        set
        {
            _valueF = value ? 1 : 0;
            if (this.group != null && this.group.container != null) this.group.container.sendChangeEvent (this);
        }
    }

    /// <summary>
    /// asString and the float views use separate fields, so setting one leaves the other as it was.
    /// </summary>
    [XmlIgnore]
    public string asString
    {
        get { return _valueS; }
        set
        {
            _valueS = value;
            if (this.group != null && this.group.container != null) this.group.container.sendChangeEvent (this);
        }
    }

    /// <summary>
    /// Same rule as TorletraStat.readFrom: a value that matches this stat's current text or
    /// culture-formatted number clears overwriteDefault.
    /// </summary>
    public void readFrom (Stat stat)
    {
        // Uses the incoming text, or the incoming float formatted with ToString when there is no
        // text. For example, an incoming 5 with null text gives "5".
        string thisVal = String.Empty;

        if (stat.asString != null) {
            thisVal = stat.asString;
        } else {
            thisVal = stat.asFloat.ToString ();
        }

        // Compares with this stat's old values, before they are overwritten below. If this held
        // "5" as text or 5 as a float, an incoming 5 clears the flag; otherwise the incoming
        // stat's flag is copied.
        if (this.asString == thisVal) this.overwriteDefault = false; else
        if (this.asFloat.ToString () == thisVal) this.overwriteDefault = false;
        else
            this.overwriteDefault = stat.overwriteDefault;

        // Each setter raises its own change event, so one readFrom can notify listeners twice.
        this.asFloat = stat.asFloat;
        this.asString = stat.asString;
        this.type = stat.type;
    }
}

/// <summary>
/// A named set of stats belonging to one container. Stat names are the dictionary keys, and idGroup
/// is the group's own name.
/// </summary>
public class StatGroup : IXmlDeserializationCallback
{
    public string idGroup;
    public XmlSerializableDictionary<string, Stat> stats;
    [XmlIgnore]
    public StatsContainer container;

    public StatGroup ()
    {
        stats = new XmlSerializableDictionary<string, Stat> ();
    }

    public StatGroup (string _idGroup)
    {
        idGroup = _idGroup;
        stats = new XmlSerializableDictionary<string, Stat> ();
    }

    public TorletraStatGroup translateToTorletraStats(TorletraStatsContainer _container)
    {
        // A group name missing from statsIntFromString throws here, before the loop, and
        // StatsContainer.translateToTorletraStats catches it.
        TorletraStatGroup clonedStatGroup = new TorletraStatGroup(RpgStatsMap.statsIntFromString[idGroup]);
        // The container link is set first so stats translated below can reach it.
        clonedStatGroup.container = _container;

        foreach (KeyValuePair<string, Stat> pair in this.stats)
        {
            // A failing stat is logged and skipped, and the rest of the group still translates.
            try
            {
                clonedStatGroup.stats.Add(RpgStatsMap.statsIntFromString[pair.Key], pair.Value.translateToTorletraStats(clonedStatGroup));
            }
            catch
            {
                UnityEngine.Debug.LogWarning("Missing Stat: " + pair.Key);
            }
        }
        return clonedStatGroup;
    }

    public StatGroup clone (StatsContainer _container)
    {
        // The container link is set before the stats are cloned, so value copies in Stat.clone go
        // to _container's event. In StatsContainer.clone that container is new and has no
        // handlers.
        StatGroup clonedStatGroup = new StatGroup (idGroup);
        clonedStatGroup.container = _container;
        foreach (KeyValuePair<string, Stat> pair in this.stats) {
            clonedStatGroup.stats.Add (pair.Key, pair.Value.clone (clonedStatGroup));
        }
        return clonedStatGroup;
    }

    public void OnXmlDeserialization (object sender)
    {
        // Stat.group is XmlIgnore, so after loading each stat is pointed back at this group.
        // Without this, setters would raise no events.
        foreach (string statKey in stats.Keys) {
            stats [statKey].group = this;
        }
    }

    /// <summary>
    /// Replaces any existing stat with this id. The value is set in the constructor before the
    /// group link exists, so creation raises no event, and overwriteDefault stays false.
    /// </summary>
    public Stat createStat (string idStat)
    {
        Stat newStat = new Stat (idStat, 0);
        newStat.idGroup = this.idGroup;
        newStat.group = this;
        stats [idStat] = newStat;
        return newStat;
    }
    public void destroyStat (string id)
    {
        if (stats.ContainsKey (id)) {
            stats.Remove (id);
        }
    }
    /// <summary>
    /// min, max and pooledCapStat apply only when the stat is created here; an existing stat only
    /// gets the new value. For example, a first call with max 10 fixes max at 10, and a later call
    /// with max 20 leaves it at 10.
    /// </summary>
    public void setStat (string id, float value, float min = float.MinValue, float max = float.MaxValue, string pooledCapStat = null)
    {
        if (!stats.ContainsKey (id)) {
            createStat (id);
            stats [id].min = min;

            stats [id].max = max;
            stats [id].idGroup = this.idGroup;
            // A null pooledCapStat leaves isPooled false.
            if (pooledCapStat != null) {
                stats [id].isPooled = true;
                stats [id].pooledCapStat = pooledCapStat;
            }
        }
        // Set after the group link exists, so this raises a change event when the group has a
        // container.
        stats [id].asFloat = value;
    }
    public void setStat (string id, string value)
    {
        if (!stats.ContainsKey (id)) {
            createStat (id);
        }
        stats [id].asString = value;
    }
    public void setStat (string id, float value, StatType type)
    {
        if (!stats.ContainsKey (id)) {
            createStat (id);
        }
        stats [id].asFloat = value;
        // The type is written after the value, so a listener for the change event still sees the
        // old type.
        stats [id].type = type;
    }
    /// <summary>
    /// Reading a missing id adds a zero stat with overwriteDefault true, unlike createStat, whose
    /// new stat has it false.
    /// </summary>
    public Stat getStat (string id)
    {
        if (stats.ContainsKey (id)) {
            return stats [id];
        } else {
            Stat stat = new Stat (id, 0);
            stat.overwriteDefault = true;
            stat.idGroup = this.idGroup;
            stat.group = this;
            stats [id] = stat;
            return stat;
        }
    }
    public bool exists (string id)
    {
        return stats.ContainsKey (id);
    }
    /// <summary>
    /// Works like getStat, so indexing also creates missing stats.
    /// </summary>
    public Stat this [string key] {
        get { return getStat (key); }
    }
}

/// <summary>
/// Named stat groups. Unlike TorletraStatsContainer, it has no filtered save method.
/// </summary>
public class StatsContainer : IXmlDeserializationCallback
{
    public XmlSerializableDictionary<string, StatGroup> statGroups;

    public StatsContainer ()
    {
        statGroups = new XmlSerializableDictionary<string, StatGroup> ();
    }

    /// <summary>
    /// A group whose key or idGroup is missing from statsIntFromString is logged as an error and
    /// left out whole. Missing stat names only drop those stats.
    /// </summary>
    public TorletraStatsContainer translateToTorletraStats()
    {
        TorletraStatsContainer clonedStatsContainer = new TorletraStatsContainer();
        foreach (KeyValuePair<string, StatGroup> pair in this.statGroups)
        {
            try
            {
                clonedStatsContainer.statGroups.Add(RpgStatsMap.statsIntFromString[pair.Key], pair.Value.translateToTorletraStats(clonedStatsContainer));
            }
            catch
            {
                UnityEngine.Debug.LogError("Missing Group: " + pair.Key);
            }
        }
        return clonedStatsContainer;
    }

    public StatsContainer clone ()
    {
        // Groups are copied into a new container, so handlers on this container's onStatChange are
        // not carried over.
        StatsContainer clonedStatsContainer = new StatsContainer ();
        foreach (KeyValuePair<string, StatGroup> pair in this.statGroups) {
            clonedStatsContainer.statGroups.Add (pair.Key, pair.Value.clone (clonedStatsContainer));
        }
        return clonedStatsContainer;
    }

    public delegate void OnStatChange(Stat stat);
    public event OnStatChange onStatChange;

    /// <summary>
    /// Called by every as* setter on a Stat whose group points at this container. It does nothing
    /// when no handler is attached.
    /// </summary>
    public void sendChangeEvent(Stat stat)
    {
        if (onStatChange != null)
        {
            onStatChange(stat);
        }
    }
    

    /// <summary>
    /// Restores each group's container link after loading. The stats' own group links are restored
    /// by StatGroup.OnXmlDeserialization.
    /// </summary>
    public void OnXmlDeserialization (object sender)
    {
        foreach (string groupKey in statGroups.Keys) {
            statGroups [groupKey].container = this;
        }
    }

    /// <summary>
    /// Returns the existing group unchanged when the id is present, so repeated calls never reset
    /// its stats.
    /// </summary>
    public StatGroup createGroup (string id)
    {
        StatGroup group;
        if (statGroups.TryGetValue (id, out group)) {
            return group;
        } else {
            group = new StatGroup (id);
            group.container = this;
            statGroups [id] = group;
            return group;
        }
    }

    /// <summary>
    /// Gives the same result as createGroup: a missing group is created and stored.
    /// </summary>
    public StatGroup getGroup (string id)
    {
        StatGroup group;
        if (statGroups.TryGetValue (id, out group)) {
            return group;
        } else {
            createGroup (id);
            return statGroups [id];
        }
    }

	/// <summary>
	/// The static overloads forward to the instance methods of the same name. The double overloads
	/// cast to float first, which can round the value.
	/// </summary>
	public static void setStat_Reb(StatsContainer container, string groupID, string statID, float value)
	{
		container.setStat_Reb (groupID, statID, value);
	}
	public void setStat_Reb(string groupID, string statID, float value)
	{
		// Each setStat_* wrapper stores the value and tags the stat with one StatType: Reb is
		// rebase, Add is add, Mul is multiply and Rep is replace.
		setStat (groupID, statID, value, StatType.rebase);
	}

	public static void setStat_Add(StatsContainer container, string groupID, string statID, float value)
	{
		container.setStat_Add (groupID, statID, value);
	}

	public static void setStat_Add(StatsContainer container, string groupID, string statID, double value)
	{
		container.setStat_Add (groupID, statID, (float)value);
	}


	public void setStat_Add(string groupID, string statID, float value)
	{
		setStat (groupID, statID, value, StatType.add);
	}

	public static void setStat_Mul(StatsContainer container, string groupID, string statID, float value)
	{
		container.setStat_Mul (groupID, statID, value);
	}
	public void setStat_Mul(string groupID, string statID, float value)
	{
		setStat (groupID, statID, value, StatType.multiply);
	}
	public static void setStat_Rep(StatsContainer container, string groupID, string statID, float value)
	{
		container.setStat_Rep (groupID, statID, value);
	}
	public void setStat_Rep(string groupID, string statID, float value)
	{
		setStat (groupID, statID, value, StatType.replace);
	}
    /// <summary>
    /// Creates the group if needed. A new stat made this way keeps the infinite default range,
    /// unlike setStatVal, which passes float.MinValue and float.MaxValue.
    /// </summary>
    public void setStat (string groupID, string statID, float value, StatType type)
    {
        createGroup (groupID);
        statGroups [groupID].setStat (statID, value, type);
    }
    public static void setStatVal(StatsContainer container, string groupID, string statID, double value)
    {
        container.setStatVal (groupID, statID, (float)value);
    }
    public static void setStatVal(StatsContainer container, string groupID, string statID, float value)
    {
        container.setStatVal (groupID, statID, value);
    }
    public static void setStatValPool(StatsContainer container, string groupID, string statID, float value, float min, float max, string pooledCapStat)
    {
        // Empty text is turned into null so StatGroup.setStat does not mark the stat as pooled.
        if (string.IsNullOrEmpty(pooledCapStat))
        {
            pooledCapStat = null;
        }
        container.setStatVal (groupID, statID, value, min, max, pooledCapStat);
    }
    public static void setStatValMax(StatsContainer container, string groupID, string statID, float value, float min, float max)
    {
        container.setStatVal (groupID, statID, value, min, max);
    }
    public static void setStatValMax(StatsContainer container, string groupID, string statID, float value, double min, double max)
    {
        container.setStatVal (groupID, statID, value, (float)min, (float)max);
    }
    public static void setStatValMin(StatsContainer container, string groupID, string statID, float value, float min)
    {
        container.setStatVal (groupID, statID, value, min);
    }
    public static void setStatValMin(StatsContainer container, string groupID, string statID, double value, double min)
    {
        container.setStatVal (groupID, statID, (float)value, (float)min);
    }
    /// <summary>
    /// min, max and pooledCapStat only take effect if the stat does not yet exist in the group.
    /// </summary>
    public void setStatVal (string groupID, string statID, float value, float min = float.MinValue, float max = float.MaxValue, string pooledCapStat = null)
    {
        createGroup (groupID);
        statGroups [groupID].setStat (statID, value, min, max, pooledCapStat);
    }

    public static void setStat (StatsContainer container, string groupID, string statID, float value)
    {
        container.setStat(groupID, statID, value);
    }
    /// <summary>
    /// Passes the range explicitly, so a new stat gets float.MinValue to float.MaxValue rather than
    /// infinities.
    /// </summary>
    public void setStat (string groupID, string statID, float value)
    {
        createGroup (groupID);
        statGroups [groupID].setStat (statID, value, float.MinValue, float.MaxValue, null);
    }
    public static void setStat (StatsContainer container, string groupID, string statID, string value)
    {
        container.setStat(groupID, statID, value);
    }
    public void setStat (string groupID, string statID, string value)
    {
        createGroup (groupID);
        statGroups [groupID].setStat (statID, value);
    }
    /// <summary>
    /// Reads create the group and the stat when missing, so getStatValue on an unknown name returns
    /// 0 and leaves a new zero stat behind.
    /// </summary>
    public Stat getStat (string groupID, string statID)
    {
        createGroup (groupID);
        return statGroups [groupID].getStat (statID);
    }

    public static string getStatString(StatsContainer container, string groupID, string statID)
    {
        return container.getStatString(groupID, statID);
    }

    public string getStatString (string groupID, string statID)
    {
        // Returns null for a stat that was only ever given a float value.
        return getStat (groupID, statID).asString;
    }

    public static float getStatValue(StatsContainer container, string groupID, string statID)
    {
        return container.getStatValue(groupID, statID);
    }

    public float getStatValue (string groupID, string statID)
    {
        return getStat (groupID, statID).asFloat;
    }

    /// <summary>
    /// Unlike getGroup and the indexer, this test adds nothing.
    /// </summary>
    public bool exists (string groupID)
    {
        return statGroups.ContainsKey (groupID);
    }

    public StatGroup this [string key] {
        get { return getGroup (key); }
    }
}
