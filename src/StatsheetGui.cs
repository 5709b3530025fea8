/*
 * Fills a grid of labels with a unit's stats from a named stat sheet. Awake maps the child
 * hierarchy into labels[group][stat]: direct children named "0", "1", … are groups, and their
 * children, named the same way, are stats. Each stat holds its own label plus an optional child
 * label named "value". fillStatSheet walks the sheet's groups and mappers by position, writing
 * either one combined line or a name/value pair, depending on whether a value label was found.
 * Text is built from the mapper's label, the localized stat name cased by casePolicy, and the stat
 * formatted by its display type.
 */
using UnityEngine;
using System.Linq;

public class StatsheetGui : MonoBehaviour 
{
    public enum CasePolicy
    {
        None,
        FirstUpper,
        AllUpper
    }

    /// <summary>
    /// Indexed [group][stat][0 = name or whole line, 1 = optional value label]; an entry stays null
    /// when its structure is missing.
    /// </summary>
    public UILabel[][][] labels;
    public int[] groupsSizes;

    public bool colorPriority;

    public CasePolicy casePolicy;

    private void Awake()
    {
        // Sized from groupsSizes, so the inspector counts must match the hierarchy; a missing
        // group or stat only logs an error and leaves null entries behind.
        labels = new UILabel[groupsSizes.Length][][];

        UnityEngine.Transform[] groups = UtilityMethods.getOnlyDirectChildren(transform, false);
        for(int g = 0; g < groupsSizes.Length; g++)
        {
            labels[g] = new UILabel[groupsSizes[g]][];

            bool found_group = false;
            foreach(UnityEngine.Transform group in groups)
            {
                if(group.name == g.ToString())
                {
                    UnityEngine.Transform[] stats_transforms = UtilityMethods.getOnlyDirectChildren(group, false);
                    for(int s = 0; s < groupsSizes[g]; s++)
                    {
                        bool found_stat = false;
                        foreach(UnityEngine.Transform stats in stats_transforms)
                        {
                            if(stats.name == s.ToString())
                            {
                                labels[g][s] = new UILabel[2];
                                labels[g][s][0] = stats.GetComponent<UILabel>();

								UnityEngine.Transform[] childs = UtilityMethods.getOnlyDirectChildren(stats, false);
								for(int c = 0; c < childs.Length; c++)
								{
									// The match ignores case, so "Value" also counts; if several
									// children match, the last one wins.
									if(childs[c].name.ToLower() == "value")
									{
										labels[g][s][1] = childs[c].GetComponent<UILabel>();
									}
								}

                                found_stat = true;
                                break;
                            }
                        }

                        if(!found_stat)
                        {
                            UnityEngine.Debug.LogError("Missing stat structure in Stat Sheet Gui");
                        }
                    }

                    found_group = true;
                    break;
                }
            }

            if(!found_group)
            {
                UnityEngine.Debug.LogError("Missing group structure in Stat Sheet Gui");
            }
        }
    }

    public void fillStatSheet(string type, GameUnit gu, bool iconsOnly, bool applyStatNamesToGameObjects = false)
    {
        StatSheet statSheet = StatSheetManager.getStatSheet(type);
        // Groups and mappers are matched to labels by position, so the sheet's group order and
        // per-group mapper counts must line up with groupsSizes.
        StatSheetGroup[] statSheetGroup = statSheet.groups.Values.ToArray();

        for(int g = 0; g < statSheetGroup.Length; g++)
        {
            StatMapper[] statMappers = statSheetGroup[g].mappers.ToArray();
            for(int s = 0; s < statMappers.Length; s++)
            {
                string statName = string.Empty;

                if(labels[g][s][1] == null)
                {

                    labels[g][s][0].text = outputStatLine(statMappers[s], gu, iconsOnly, s, out statName);
                    labels[g][s][0].color = Color.white;

                    // With colorPriority, every row after the first in a group is drawn at 0.9
                    // times white, which also scales alpha to 0.9, leaving the first row
                    // brightest.
                    if(colorPriority && s != 0)
                    {
                        labels[g][s][0].color = Color.white*0.9f;
                    }
                }
                else
                {
                    string value;
                    labels[g][s][0].text = outputStatLineSplitted(statMappers[s], gu, iconsOnly, s, out value, out statName);
                    labels[g][s][0].color = Color.white;

                    labels[g][s][1].text = value;
                    labels[g][s][1].color = Color.white;

                    if(colorPriority && s != 0)
                    {
                        labels[g][s][0].color = Color.white*0.9f;
                        labels[g][s][1].color = Color.white*0.9f;
                    }
                }

                if(applyStatNamesToGameObjects)
                {
                    labels[g][s][0].gameObject.name = statName;
                }

            }
        }
    }

    private string outputStatLine(StatMapper statMapper, GameUnit gu, bool iconsOnly, int place, out string statName)
    {
        string stat = string.Empty;
        statName = statMapper.statName;

        // Separator between label and value: a single space when iconsOnly, otherwise a space, the
        // cased localized name, and another space.
        string lblRightSecond = " ";
        if(!iconsOnly)
        {
            lblRightSecond = lblRightSecond + setCase(CatalogManager.Self[statMapper.statName], place) + " ";
        }

        switch(statMapper.format)
        {
            case StatSheet.StatDisplayType.Int:
                stat = gu[statMapper.statGroup][statMapper.stat].asInt.ToString();
                break;
            case StatSheet.StatDisplayType.Float:
                // One decimal place, so 2.36 shows as "2.4".
                stat = gu[statMapper.statGroup][statMapper.stat].asFloat.ToString("0.0");
                break;
            case StatSheet.StatDisplayType.Bool:
                stat = gu[statMapper.statGroup][statMapper.stat].asBool.ToString();
                break;
            case StatSheet.StatDisplayType.String:
                stat = gu[statMapper.statGroup][statMapper.stat].asString;
                break;
            case StatSheet.StatDisplayType.Percent:
                stat = gu[statMapper.statGroup][statMapper.stat].asInt.ToString() + "%";
                break;
        }

        // Without a mapper label, the line is the bare value and the localized name is dropped.
        // With label "X", name "Armor" and Int 12, the line is "X Armor 12", or "X 12" when
        // iconsOnly.
        if(!StringExt.IsNullOrEmpty(statMapper.label))
        {
            stat = statMapper.label + lblRightSecond + stat;
        }

        return stat;
    }

    /// <summary>
    /// Builds the same pieces as outputStatLine, but returns label plus name as the key and hands
    /// the formatted value back separately. Unlike the single-line form, the key is built even when
    /// the mapper label is empty, giving " Armor " for the name "Armor".
    /// </summary>
    private string outputStatLineSplitted(StatMapper statMapper, GameUnit gu, bool iconsOnly, int place, out string value, out string statName)
    {
        string key = string.Empty;
        value = string.Empty;
        statName = statMapper.statName;

        string lblRightSecond = " ";
        if(!iconsOnly)
        {
            lblRightSecond = lblRightSecond + setCase(CatalogManager.Self[statMapper.statName], place) + " ";
        }

        // Percent shows the whole-number value followed by a percent sign, as in the single-label
        // layout.
        switch(statMapper.format)
        {
            case StatSheet.StatDisplayType.Int:
                {
                    value = gu[statMapper.statGroup][statMapper.stat].asInt.ToString();
                    key = statMapper.label + lblRightSecond;
                }
                break;
            case StatSheet.StatDisplayType.Float:
                {
                    value = gu[statMapper.statGroup][statMapper.stat].asFloat.ToString("0.0");
                    key = statMapper.label + lblRightSecond;
                }
                break;
            case StatSheet.StatDisplayType.Bool:
                {
                    value = gu[statMapper.statGroup][statMapper.stat].asBool.ToString();
                    key = statMapper.label + lblRightSecond;
                }
                break;
            case StatSheet.StatDisplayType.String:
                {
                    value = gu[statMapper.statGroup][statMapper.stat].asString;
                    key = statMapper.label + lblRightSecond;
                }
                break;
            case StatSheet.StatDisplayType.Percent:
                {
                    value = gu[statMapper.statGroup][statMapper.stat].asInt.ToString() + "%";
                    key = statMapper.label + lblRightSecond;
                }
                break;
        }

        return key;
    }

    private string setCase(string input, int place)
    {
        // FirstUpper upper-cases the whole name, not just its first letter, and only for the stat
        // at place 0 of a group. AllUpper does so for every stat, and any other value returns the
        // input unchanged.
        switch(casePolicy)
        {
            case CasePolicy.AllUpper:
                return input.ToUpper();
            case CasePolicy.FirstUpper:
                if(place == 0)
                {
                    return input.ToUpper();
                }
                else
                {
                    return input;
                }
            case CasePolicy.None:
                return input;
        }

        return input;
    }
}
