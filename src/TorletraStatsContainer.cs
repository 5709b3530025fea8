/*
 * Holds stat values keyed by int ids in a two-level tree. A TorletraStatsContainer maps group ids
 * to TorletraStatGroups, and each group maps stat ids to TorletraStat values holding a float and a
 * string. Back-links from stat to group and from group to container let each value setter raise
 * the container's onStatChange event; they are XmlIgnore and rebuilt by the OnXmlDeserialization
 * callbacks. Lookups create missing entries, so reads can grow the tree. generateStatsGroupsToSave
 * builds a separate dictionary of clones of only the stats flagged with overwriteDefault.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Custom.Xml.Serialization;

using UnityEngine;

/// <summary>
/// The int-id form of Stat, produced by Stat.translateToTorletraStats or built by the group
/// setters.
/// </summary>
[Serializable]
public class TorletraStat
{
    public int id;
    public int idGroup;
    /// <summary>
    /// Not serialized. It is restored by TorletraStatGroup.OnXmlDeserialization and is needed for
    /// change events.
    /// </summary>
    [XmlIgnore] public TorletraStatGroup group;

    /// <summary>
    /// Writing these fields directly, as the constructors do, raises no change event.
    /// </summary>
    [XmlElement("valueF")]
    public float _valueF;
    [XmlElement("valueS")]
    public string _valueS;
    public StatType type;
	/// <summary>
	/// Decides whether generateStatsGroupsToSave keeps this stat. The parameterless constructor
	/// sets it true, and the others leave it false.
	/// </summary>
	public bool overwriteDefault;

    public float min = float.NegativeInfinity;
    public float max = float.PositiveInfinity;

    /// <summary>
    /// -1 means no pool cap. TorletraStatGroup.setStat only sets these when pooledCapStatGroup is
    /// not -1.
    /// </summary>
    public int pooledCapStatGroup = -1;
    public int pooledCapStat = -1;

    public TorletraStat ()
	{
        overwriteDefault = true;
	}

    public TorletraStat (int _id, float _valueFloat, string _valueString)
    {
        id = _id;
        _valueF = _valueFloat;
        _valueS = _valueString;
        type = StatType.normal;
    }

    public TorletraStat (int _id, string _valueString)
    {
        id = _id;
        _valueS = _valueString;
        type = StatType.normal;
    }

    public TorletraStat (int _id, float _valueFloat, StatType _type)
    {
        id = _id;
        _valueF = _valueFloat;
        type = _type;
    }

    /// <summary>
    /// Makes a copy attached to _group but does not add it to _group's stats, and idGroup is taken
    /// from _group. The group link is set before the values, so the setters call sendChangeEvent
    /// when _group has a container.
    /// </summary>
    public TorletraStat clone (TorletraStatGroup _group)
    {
        TorletraStat clonedStat = new TorletraStat ();
        clonedStat.type = this.type;
        clonedStat.overwriteDefault = this.overwriteDefault;

        clonedStat.min = min;
        clonedStat.max = max;

        clonedStat.pooledCapStat = pooledCapStat;
        clonedStat.pooledCapStatGroup = pooledCapStatGroup;

		clonedStat.id = id;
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
        // Rounds through Mathf.RoundToInt, so 1.4 reads as 1 and 1.6 as 2. The setter stores the
        // int as a float.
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
        // Positive means true, so -1 and 0 both read false.
        get { return _valueF > 0 ? true : false; }
        set
        {
            _valueF = value ? 1 : 0;
            if (this.group != null && this.group.container != null) this.group.container.sendChangeEvent (this);
        }
    }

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
    /// Compares the incoming value, as text or formatted float, with this stat's old text and
    /// float. A match clears overwriteDefault, which keeps the stat out of
    /// generateStatsGroupsToSave; otherwise the incoming flag is copied. For example, if this holds
    /// 3 and the incoming stat has null text and 3, then "3" matches and the flag becomes false.
    /// </summary>
    public void readFrom (TorletraStat stat)
    {
        string thisVal = String.Empty;

        if (stat.asString != null) {
            thisVal = stat.asString;
        } else {
            thisVal = stat.asFloat.ToString ();
        }

        if (this.asString == thisVal) this.overwriteDefault = false; else
        if (this.asFloat.ToString() == thisVal) this.overwriteDefault = false;
        else
            this.overwriteDefault = stat.overwriteDefault;

        this.asFloat = stat.asFloat;
        this.asString = stat.asString;
        this.type = stat.type;
    }
}

public class TorletraStatGroup : IXmlDeserializationCallback
{
    public int idGroup;
    public XmlSerializableDictionary<int, TorletraStat> stats;
    [XmlIgnore]
    public TorletraStatsContainer container;

    public TorletraStatGroup()
    {
        stats = new XmlSerializableDictionary<int, TorletraStat> ();
    }

    public TorletraStatGroup (int _idGroup)
    {
        idGroup = _idGroup;
        stats = new XmlSerializableDictionary<int, TorletraStat> ();
    }

    public TorletraStatGroup clone (TorletraStatsContainer _container)
    {
        // The container link is set before the stats are cloned, so copying their values calls the
        // new container's sendChangeEvent.
        TorletraStatGroup clonedStatGroup = new TorletraStatGroup (idGroup);
        clonedStatGroup.container = _container;
        foreach (KeyValuePair<int, TorletraStat> pair in this.stats) {
            clonedStatGroup.stats.Add (pair.Key, pair.Value.clone (clonedStatGroup));
        }
        return clonedStatGroup;
    }

    public void OnXmlDeserialization (object sender)
    {
        // Stat.group is not serialized, so each loaded stat is pointed back here.
        foreach (int statKey in stats.Keys) {
            stats [statKey].group = this;
        }
    }

    public TorletraStat createStat (int idStat)
    {
        // Starts with empty text rather than null and with overwriteDefault false, so a stat made
        // this way is left out of generateStatsGroupsToSave until its flag is set. An existing
        // stat with the same id is replaced.
        TorletraStat newStat = new TorletraStat (idStat, 0, string.Empty);
        newStat.idGroup = this.idGroup;
        newStat.group = this;
        stats [idStat] = newStat;
        return newStat;
    }
    public void destroyStat (int id)
    {
        stats.Remove (id);
    }
    /// <summary>
    /// The range and pool cap only apply when the stat is created here; an existing stat only gets
    /// the new value. pooledCapStat is ignored unless pooledCapStatGroup is also given.
    /// </summary>
    public void setStat (int id, float value, float min = float.MinValue, float max = float.MaxValue, int pooledCapStatGroup = -1, int pooledCapStat = -1)
    {
        if (!stats.ContainsKey (id)) {
            createStat (id);
            stats [id].min = min;
            stats [id].max = max;
            stats [id].idGroup = this.idGroup;
            if (pooledCapStatGroup != -1) {
                stats [id].pooledCapStatGroup = pooledCapStatGroup;
                stats [id].pooledCapStat = pooledCapStat;
            }
        }
        // Raises a change event when the group has a container, since the group link exists by
        // now.
        stats [id].asFloat = value;
    }
    public void setStat (int id, string value)
    {
        if (!stats.ContainsKey (id)) {
            createStat (id);
        }
        stats [id].asString = value;
    }
    public void setStat (int id, float value, StatType type)
    {
        if (!stats.ContainsKey (id)) {
            createStat (id);
        }
        stats [id].asFloat = value;
        // The type is set after the value, so a change handler still sees the previous type.
        stats [id].type = type;
    }
    public TorletraStat getStat (int id)
    {
        TorletraStat stat;
        if (stats.TryGetValue (id, out stat)) {
            return stat;
        } else {
            // Like createStat, this sets the group link, so the new stat raises change events
            // once the group has a container.
            stat = new TorletraStat (id, 0, string.Empty);
            // Unlike createStat, a stat created by a read is marked for saving.
            stat.overwriteDefault = true;
            stat.idGroup = this.idGroup;
            stat.group = this;
            stats [id] = stat;
            return stat;
        }
    }
    public bool exists (int id)
    {
        return stats.ContainsKey (id);
    }
    public TorletraStat this [int key] {
        get { return getStat (key); }
    }
}

/// <summary>
/// Root of the tree. It owns the onStatChange event that stats raise through their group's
/// container link.
/// </summary>
public class TorletraStatsContainer : IXmlDeserializationCallback
{
    public XmlSerializableDictionary<int, TorletraStatGroup> statGroups;

    public TorletraStatsContainer ()
    {
        statGroups = new XmlSerializableDictionary<int, TorletraStatGroup> ();
    }

    /// <summary>
    /// Walks every group and stat and clones those whose overwriteDefault is true into new groups,
    /// which are created only when a group has at least one such stat. The new groups have no
    /// container, so cloning raises no events and the result is not linked to this container.
    /// </summary>
    public XmlSerializableDictionary<int, TorletraStatGroup> generateStatsGroupsToSave ()
    {
        XmlSerializableDictionary<int, TorletraStatGroup> statGroupsToSave = new XmlSerializableDictionary<int, TorletraStatGroup> ();
        foreach (KeyValuePair<int, TorletraStatGroup> pair in this.statGroups) {
            foreach (KeyValuePair<int, TorletraStat> statPair in pair.Value.stats) {
                int statKey = statPair.Key;
                int groupKey = pair.Key;
                TorletraStat stat = statPair.Value;
                // Group 0, stat 18 is always saved. Its flag is set to true here, which changes
                // the live stat in this container as well as the saved copy.
                if(groupKey == 0 && statKey == 18)
                {
                    stat.overwriteDefault = true;
                }

                if (stat.overwriteDefault) {
                    if (!statGroupsToSave.ContainsKey (groupKey)) {
                        statGroupsToSave.Add (groupKey, new TorletraStatGroup (groupKey));
                    }
                    statGroupsToSave [groupKey].stats.Add (statKey, stat.clone (statGroupsToSave [groupKey]));
                }
            }
        }

        return statGroupsToSave;
    }

    public TorletraStatsContainer clone ()
    {
        // The clone has its own empty onStatChange, so handlers are not copied.
        TorletraStatsContainer clonedStatsContainer = new TorletraStatsContainer ();
        foreach (KeyValuePair<int, TorletraStatGroup> pair in this.statGroups) {
            clonedStatsContainer.statGroups.Add (pair.Key, pair.Value.clone (clonedStatsContainer));
        }
        return clonedStatsContainer;
    }

    public delegate void OnStatChange(TorletraStat stat);
    public event OnStatChange onStatChange;

    /// <summary>
    /// Raised by every as* setter of a stat whose group points here. Nothing happens when no
    /// handler is attached.
    /// </summary>
    public void sendChangeEvent(TorletraStat stat)
    {
        if (onStatChange != null)
        {
            onStatChange(stat);
        }
    }
    

    public void OnXmlDeserialization (object sender)
    {
        // Restores group links to this container after loading. Stat links are restored by each
        // group's own callback.
        foreach (int groupKey in statGroups.Keys) {
            statGroups [groupKey].container = this;
        }
    }

    /// <summary>
    /// An existing group is returned as it is, so calling this before every write is harmless.
    /// </summary>
    public TorletraStatGroup createGroup (int id)
    {
        TorletraStatGroup group;
        if (statGroups.TryGetValue (id, out group)) {
            return group;
        } else {
            group = new TorletraStatGroup (id);
            group.container = this;
            statGroups [id] = group;
            return group;
        }
    }

    public TorletraStatGroup getGroup (int id)
    {
        TorletraStatGroup group;
        if (statGroups.TryGetValue (id, out group)) {
            return group;
        } else {
            createGroup (id);
            return statGroups [id];
        }
    }

	/// <summary>
	/// The static forms forward to the instance methods, and the double overloads are cast to
	/// float.
	/// </summary>
	public static void setStat_Reb(TorletraStatsContainer container, int groupID, int statID, float value)
	{
		container.setStat_Reb (groupID, statID, value);
	}
	public void setStat_Reb(int groupID, int statID, float value)
	{
		// Each setStat_* wrapper writes the value and tags the stat with one StatType: rebase,
		// add, multiply or replace.
		setStat (groupID, statID, value, StatType.rebase);
	}

	public static void setStat_Add(TorletraStatsContainer container, int groupID, int statID, float value)
	{
		container.setStat_Add (groupID, statID, value);
	}

	public static void setStat_Add(TorletraStatsContainer container, int groupID, int statID, double value)
	{
		container.setStat_Add (groupID, statID, (float)value);
	}


	public void setStat_Add(int groupID, int statID, float value)
	{
		setStat (groupID, statID, value, StatType.add);
	}

	public static void setStat_Mul(TorletraStatsContainer container, int groupID, int statID, float value)
	{
		container.setStat_Mul (groupID, statID, value);
	}
	public void setStat_Mul(int groupID, int statID, float value)
	{
		setStat (groupID, statID, value, StatType.multiply);
	}
	public static void setStat_Rep(TorletraStatsContainer container, int groupID, int statID, float value)
	{
		container.setStat_Rep (groupID, statID, value);
	}
	public void setStat_Rep(int groupID, int statID, float value)
	{
		setStat (groupID, statID, value, StatType.replace);
	}
    /// <summary>
    /// A stat created through here keeps the infinite default min and max, unlike setStatVal and
    /// the float setStat, which pass float.MinValue and float.MaxValue.
    /// </summary>
    public void setStat (int groupID, int statID, float value, StatType type)
    {
        createGroup (groupID);
        statGroups [groupID].setStat (statID, value, type);
    }
    public static void setStatVal(TorletraStatsContainer container, int groupID, int statID, double value)
    {
        container.setStatVal(groupID, statID, (float)value);
    }
    public static void setStatVal(TorletraStatsContainer container, int groupID, int statID, float value)
    {
        container.setStatVal(groupID, statID, value);
    }
    public static void setStatValPool(TorletraStatsContainer container, int groupID, int statID, float value, float min, float max, int pooledCapStatGroup, int pooledCapStat)
	{
		container.setStatVal (groupID, statID, value, min, max, pooledCapStatGroup, pooledCapStat);
	}
	public static void setStatValMax(TorletraStatsContainer container, int groupID, int statID, float value, float min, float max)
	{
		container.setStatVal (groupID, statID, value, min, max);
	}
	public static void setStatValMax(TorletraStatsContainer container, int groupID, int statID, float value, double min, double max)
	{
		container.setStatVal (groupID, statID, value, (float)min, (float)max);
	}
	public static void setStatValMin(TorletraStatsContainer container, int groupID, int statID, float value, float min)
	{
		container.setStatVal (groupID, statID, value, min);
	}
	public static void setStatValMin(TorletraStatsContainer container, int groupID, int statID, double value, double min)
	{
		container.setStatVal (groupID, statID, (float)value, (float)min);
	}
    /// <summary>
    /// min, max and the pool cap only take effect when the stat is new. -1 means no cap.
    /// </summary>
    public void setStatVal (int groupID, int statID, float value, float min = float.MinValue, float max = float.MaxValue, int pooledCapStatGroup = -1, int pooledCapStat = -1)
    {
        createGroup (groupID);
        statGroups [groupID].setStat (statID, value, min, max, pooledCapStatGroup, pooledCapStat);
    }

    public static void setStat (TorletraStatsContainer container, int groupID, int statID, float value)
    {
        container.setStat(groupID, statID, value);
    }
    public void setStat (int groupID, int statID, float value)
    {
        createGroup (groupID);
        statGroups [groupID].setStat (statID, value, float.MinValue, float.MaxValue, -1, -1);
    }
    public static void setStat (TorletraStatsContainer container, int groupID, int statID, string value)
    {
        container.setStat(groupID, statID, value);
    }
    public void setStat (int groupID, int statID, string value)
    {
        createGroup (groupID);
        statGroups [groupID].setStat (statID, value);
    }
    /// <summary>
    /// Creates the group and stat when missing, so a read of unknown ids returns a zero stat with
    /// empty text and leaves it in the tree, marked for saving.
    /// </summary>
    public TorletraStat getStat (int groupID, int statID)
    {
        createGroup (groupID);
        return statGroups [groupID].getStat (statID);
    }

    public static string getStatString(TorletraStatsContainer container, int groupID, int statID)
    {
        return container.getStatString(groupID, statID);
    }

    public string getStatString (int groupID, int statID)
    {
        // A stat first made by a read or by createStat returns empty text here, not null.
        return getStat (groupID, statID).asString;
    }

    public static float getStatValue(TorletraStatsContainer container, int groupID, int statID)
    {
        return container.getStatValue(groupID, statID);
    }

	public float getStatValue (int groupID, int statID)
	{
		return getStat (groupID, statID).asFloat;
	}

	/// <summary>
	/// Only tests for the group and creates nothing, unlike getGroup and the indexer.
	/// </summary>
	public bool exists (int groupID)
	{
		return statGroups.ContainsKey (groupID);
	}

    public TorletraStatGroup this [int key] {
        get { return getGroup (key); }
    }
}
