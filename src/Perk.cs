using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of stat modifiers plus linked scripts, trait perks and icons that fire when the perk is
/// attached to or removed from a unit.
/// </summary>
public class Perk
{
    /// <summary>Stats (RpgStatsMap codes) that scripts set on a perk, in their tier (GameUnit.BaseEffectValues).</summary>
    public enum Stats
    {
        ManaRegen = RpgStatsMap.manaRegenPerMinute,
        MaxLifePoints = RpgStatsMap.maxHP
    }

    public RPGUnit perkSourceRpgUnit;

    public TorletraStatsContainer perkStats;
    public PerkMode mode = PerkMode.permanent;
    public float perkDuration;
    public float[] perkDynamicParameters;
    public bool perkUnique = false;
    public bool perkNotified = false; //should this perk be included in the perks gained during the previous combat?

    public string perkType;

    public string perkIcons;

    string[] linkedPerkScripts;
    string[] linkedTraitPerks;

    bool hasIcons = false;

    public int perkPhase;

    public string[] tags;

    public Perk(string _perkType)
    {
        // Five buckets indexed by (int)StatType; a StatType value of 5 or more would throw when
        // stats are sorted in setupPerk.
        statsByType = new List<TorletraStat>[5];
        for (int i = 0; i < statsByType.Length; i++)
        {
            statsByType[i] = new List<TorletraStat>();
        }
        perkType = _perkType;
        perkStats = new TorletraStatsContainer();
    }



    /// <summary>
    /// Copies catalogue settings, then indexes every stat by type; calling it twice appends each
    /// stat to statsByType again.
    /// </summary>
    public void setupPerk(PerkInformation perkInfo)
    {
        if (perkInfo != null)
        {
            if (perkInfo.tags != null)
            {
                // Empty entries are dropped, so "a,,b" or a trailing comma gives no blank names.
                tags = perkInfo.tags.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            }

            if (perkInfo.perkScripts != null)
            {
                linkedPerkScripts = perkInfo.perkScripts.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            }
            if (perkInfo.traitPerks != null)
            {
                linkedTraitPerks = perkInfo.traitPerks.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            }

            perkIcons = perkInfo.icons;
            // Only a non-empty icon string sets hasIcons; without it attach and remove never touch
            // the GUI.
            if (!perkIcons.IsNullOrEmpty())
            {
                hasIcons = true;
            }
                

            perkDuration = perkInfo.duration;

            mode = perkInfo.perkMode;
            perkUnique = perkInfo.unique;
            perkNotified= perkInfo.notified;
            perkPhase = perkInfo.phase;
        }

        // Runs even when perkInfo is null, so stats are indexed from whatever perkStats already
        // holds.
        foreach (KeyValuePair<int, TorletraStatGroup> pair in perkStats.statGroups)
        {
            // Group 12 is left out of statsByType, so its stats are never summed or hijacked
            // through the type lists.
            if (pair.Key != 12) //exclude tags! sorry
            {
                foreach (KeyValuePair<int, TorletraStat> stat in pair.Value.stats)
                {
                    statsByType[(int)stat.Value.type].Add(stat.Value);
                }
            }
        }
    }

    /// <summary>
    /// Stats are copied per clone (the tag group 12 and the arrays stay shared), so hijacking a
    /// clone leaves the catalogue perk and other clones untouched.
    /// </summary>
    public Perk clonePerk()
    {
        Perk copy = new Perk(perkType)
        {
            mode = mode,
            perkUnique = perkUnique,
            perkNotified = perkNotified,
            perkIcons = perkIcons,
            perkDuration = perkDuration,
            perkPhase = perkPhase,
            tags = tags,
            linkedPerkScripts = linkedPerkScripts,
            linkedTraitPerks = linkedTraitPerks,
            hasIcons = hasIcons
        };
        foreach (KeyValuePair<int, TorletraStatGroup> pair in perkStats.statGroups)
        {
            //tag group is kept shared
            copy.perkStats.statGroups.Add(pair.Key, pair.Key == 12 ? pair.Value : pair.Value.clone(copy.perkStats));
        }
        copy.setupPerk(null);
        return copy;
    }

    public List<TorletraStat>[] statsByType;


    /// <summary>
    /// Adds perkToAdd's values into this perk by matching stat id within each type; unmatched stats
    /// are created here.
    /// </summary>
    public void hijackWholePerkAndSum(Perk perkToAdd) // add stat by stat, to a char's perk
    {
        for (int typeId = 0; typeId < perkToAdd.statsByType.Length; typeId++)
        {
            for (int statId = 0; statId < perkToAdd.statsByType[typeId].Count; statId++)
            {
                bool statFound = false;
                for (int sumperkStatId = 0; sumperkStatId < statsByType[typeId].Count; sumperkStatId++)
                {
                    // Matching needs both group and id, so only the stat in the same group receives
                    // the value.
                    if (statsByType[typeId][sumperkStatId].id == perkToAdd.statsByType[typeId][statId].id
                        && statsByType[typeId][sumperkStatId].idGroup == perkToAdd.statsByType[typeId][statId].idGroup)
                    {
                        statFound = true;
                        //we're adding value idea
                        statsByType[typeId][sumperkStatId]._valueF += perkToAdd.statsByType[typeId][statId]._valueF;
                    }
                }

                // A new stat is built rather than shared, so later changes to perkToAdd do not
                // reach this one.
                if (!statFound) //add it, however it won't be linked to display at all, so not advisable.
                {
                    if (!perkStats.statGroups.ContainsKey(perkToAdd.statsByType[typeId][statId].idGroup))
                    {
                        perkStats.statGroups.Add(perkToAdd.statsByType[typeId][statId].idGroup, new TorletraStatGroup(perkToAdd.statsByType[typeId][statId].idGroup));
                    }
                    TorletraStatGroup group = perkStats.statGroups[perkToAdd.statsByType[typeId][statId].idGroup];
                    TorletraStat stat = new TorletraStat(perkToAdd.statsByType[typeId][statId].id, perkToAdd.statsByType[typeId][statId]._valueF, (StatType)typeId);
                    stat.idGroup = perkToAdd.statsByType[typeId][statId].idGroup;
                    stat.group = group;
                    // Dictionary.Add throws if the group already holds this id under another type.
                    group.stats.Add(perkToAdd.statsByType[typeId][statId].id, stat);
                    statsByType[typeId].Add(stat);
                }
            }
        }
    }

    /// <summary>
    /// Usage  : For dynamically created perks (mostly temporary and one time use), we should still be able to hijack their parameters/modifiers
    /// Example : Some perks values are randomized at creation for some item vendors
    /// </summary>
    /// <returns>Hijack the existing stat. Doesn't break the perk, not like overriding will</returns>
    public bool hijackStatFloatValue(StatType statType, int group, int stat, float newValue, bool forceStatAddition = false)
    {
        // Unlike summing, matching here needs both group and id.
        var list = statsByType[(int)statType];
        bool preExistingStat = false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].idGroup == group && list[i].id == stat)
            {
                list[i]._valueF = newValue;
                preExistingStat = true;
                break;
            }
        }

        // Without forceStatAddition a missing stat is left alone and false is returned.
        if (!preExistingStat && forceStatAddition)
        {
            //we're gonna add the stat.
            if (!perkStats.statGroups.ContainsKey(group))
            {
                perkStats.statGroups.Add(group, new TorletraStatGroup(group));
            }
            TorletraStatGroup gr = perkStats.statGroups[group];
            TorletraStat statexit = new TorletraStat(stat, newValue, statType);
            statexit.idGroup = group;
            statexit.group = gr;
            // Dictionary.Add throws if this group already has the stat id under another type.
            gr.stats.Add(stat, statexit);
            statsByType[(int)statType].Add(statexit);
            preExistingStat = true;
        }

        // Recalculation runs even on failure, so the owning unit always refreshes after a hijack
        // attempt.
        if(perkSourceRpgUnit != null)
        {
            perkSourceRpgUnit.recalcPerks(false);

            if (!preExistingStat)
            {
                Debug.LogError("Failed to Hijack Stat on rpgUnit "+perkSourceRpgUnit.parentGameUnit.gameObject.name);
            }
        }

        return preExistingStat;
    }

    



    /// <summary>
    /// Order is scripts, then trait perks, then icons; onPerkRemoved undoes them in the same order.
    /// </summary>
    public void onPerkAttached(RPGUnit target, RPGUnit source)
    {
        //apply dynamic parameters from Script
        if (linkedPerkScripts != null)
        {
            for (int i = 0; i < linkedPerkScripts.Length; i++)
            {
                // Script removal gets only the target, so the source matters only while attaching.
                CharacterController.addPerkScript(linkedPerkScripts[i], target, source);
            }
        }

        //trigger extra perks from traits, check the traitPerks Table
        if (linkedTraitPerks != null)
        {
            for (int i = 0; i < linkedTraitPerks.Length; i++)
            {
                CharacterController.applyTraitPerk(linkedTraitPerks[i], target);
            }
        }

        //Apply Icons
        if (hasIcons)
        {
            GameGui.addPerkIcon(target, this);
        }
    }

    public void onPerkRemoved(RPGUnit target, RPGUnit source)
    {
        //apply dynamic parameters from Script
        if (linkedPerkScripts != null)
        {
            for (int i = 0; i < linkedPerkScripts.Length; i++)
            {
                CharacterController.removePerkScript(linkedPerkScripts[i], target);
            }
        }

        //trigger extra perks from traits, check the traitPerks Table
        if (linkedTraitPerks != null)
        {
            for (int i = 0; i < linkedTraitPerks.Length; i++)
            {
                CharacterController.removeTraitPerk(linkedTraitPerks[i], target);
            }
        }

        //Remove Icons
        if (hasIcons)
        {
            GameGui.removePerkIcon(target, this);
        }
    }



}
