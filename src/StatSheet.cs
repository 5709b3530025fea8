/*
 * Describes how stats are shown. A StatSheet holds a title, a description and int-keyed groups,
 * and each StatSheetGroup lists StatMapper entries that name a stat and its display format.
 * setGroup must run for a key before setStat can add mappers under it.
 */
using System;
using System.Collections.Generic;

public class StatMapper
{
    /// <summary>
    /// Group and stat ids copied from setStat's groupId and statID. They are separate from the
    /// sheet key the mapper is filed under.
    /// </summary>
    public int statGroup;
    public int stat;
    public string statName;
    public string label;
    public StatSheet.StatDisplayType format;
}

public class StatSheetGroup
{
    public string title;
    public string description;
    public List<StatMapper> mappers;
    public StatSheetGroup (string _title, string _description)
    {
        mappers = new List<StatMapper> ();
        title = _title;
        description = _description;
    }
}
public class StatSheet
{
    public enum StatDisplayType
    {
        Int,
        Float,
        Bool,
        String,
        Percent
    }

    public string title;
    public string description;
    public Dictionary<int, StatSheetGroup> groups;

    public StatSheet ()
    {
        groups = new Dictionary<int, StatSheetGroup> ();
    }

    public static void setInfo (StatSheet s, string _title, string _description)
    {
        s.setInfo (_title, _description);
    }
    public void setInfo (string _title, string _description)
    {
        title = _title;
        description = _description;
    }

    public static void setGroup (StatSheet s, int statSheetGroup, string groupTitle, string groupDescription)
    {
        s.setGroup (statSheetGroup, groupTitle, groupDescription);
    }
    public void setGroup (int statSheetGroup, string groupTitle, string groupDescription)
    {
        // The first registration wins: a second call with the same key keeps the original title
        // and description.
        if (groups.ContainsKey (statSheetGroup))
            return;
        groups [statSheetGroup] = new StatSheetGroup (groupTitle, groupDescription);
    }
    public static void setStat (StatSheet s, int statSheetGroup, int groupID, int statID, string statName, string statLabel, StatSheet.StatDisplayType statDisplayType)
    {
        s.setStat (statSheetGroup, groupID, statID, statName, statLabel, statDisplayType);
    }
    public void setStat (int statSheetGroup, int groupId, int statID, string statName, string statLabel, StatSheet.StatDisplayType statDisplayType)
    {
        // A stat for an undeclared group is dropped silently, so call setGroup first.
        if (!groups.ContainsKey (statSheetGroup))
            return;
        var group = groups [statSheetGroup];
        var mapper = new StatMapper ();
        mapper.statGroup = groupId;
        mapper.stat = statID;
        mapper.statName = statName;
        mapper.label = statLabel;
        mapper.format = statDisplayType;
        // Mappers are appended in call order and duplicates are not checked.
        group.mappers.Add (mapper);
    }
}
