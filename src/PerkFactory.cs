/*
 * Keeps a process-wide catalogue of named perks and hands out copies of them. addPerk stores a
 * blank Perk under a name, replacing any earlier entry, and returns it for filling in; getPerk
 * returns a clone, so changes to a handed-out perk leave the catalogue entry alone. The info
 * getters read catalogue values directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class PerkFactory
{

    //singleton stuff
    protected static PerkFactory _self;

    public static PerkFactory Self
    {
        get
        {
            if (_self == null)
            {
                _self = new PerkFactory();
            }
            return _self;
        }
    }

    /// <summary>
    /// the repository for all our perks in the game, when one is added with database, must be added here
    /// </summary>
    public static Dictionary<string, Perk> perksRepository = new Dictionary<string, Perk>();

    public PerkFactory() { }

    public static Perk addPerk(string perkName)
    {
        perksRepository[perkName] = new Perk(perkName);
        return perksRepository[perkName];
    }

    public Perk getPerk(string perkName)
    {
        Perk repositoryPerk = null;
        if (perksRepository.TryGetValue(perkName, out repositoryPerk))
        {
            return repositoryPerk.clonePerk();
        }
        else
        {
            Debug.LogError("Perk not found in repository: " + perkName);
            // Callers must handle null for an unknown name.
            return null;
        }
    }

    public static string getPerkInfoString(string perkName, int group, int stat)
    {
        // Unlike getPerkInfoFloat, nothing is caught here: an unknown perk name throws
        // KeyNotFoundException.
        return perksRepository[perkName].perkStats[group][stat].asString;
    }

    public static float getPerkInfoFloat(string perkName, int group, int stat)
    {
        try
        {
            // Any exception is logged and yields 0, so a broken entry reads as zero.
            return perksRepository[perkName].perkStats[group][stat].asFloat;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
            Debug.LogError("Broken perk : " + perkName + " gr:" + group + " st:" + stat);
            return 0;
        }

    }

}
