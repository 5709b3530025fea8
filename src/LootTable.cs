/*
 * Keeps named loot tables. Each table is a list of elements that decide a number of drops by
 * percentage checks and resolve every drop through Loot.rollLoot. rollLoot joins the drops of a
 * table's elements in the order they were added and returns null for an unknown table.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootTable
{ 
    /// <summary>
    /// Created lazily by addElement; getLootTables copies its keys into a new array.
    /// </summary>
    static Dictionary<string, List<LootTableElement>> lootTable;

    public static string[] getLootTables()
    {
        string[] result = new string[lootTable.Count];
        lootTable.Keys.CopyTo(result, 0);
        return result;
    }

	public static void addElement(string name, int numRolls, float weight, string loot)
	{
        if (lootTable == null)
        {
            lootTable = new Dictionary<string, List<LootTableElement>>();
        }
        if (!lootTable.ContainsKey(name))
        {
            lootTable[name] = new List<LootTableElement>();
        }
	    lootTable[name].Add(new LootTableElement() {numRolls = numRolls, weight = weight, loot = loot});
	}

    public static List<string> rollLoot(string name, float modifier = 0f)
    {
        if (lootTable == null)
        {
            return null;
        }
        if (!lootTable.ContainsKey(name))
        {
            return null;
        }
        List<string> result = new List<string>();
        foreach (LootTableElement lootTableElement in lootTable[name])
        {
            // modifier is added to each element's weight in percentage points.
            string[] drops = lootTableElement.rollLoot(modifier);
            result.AddRange(drops);
        }

        return result;
    }

    public static bool checkIfTableExists(string name)
    {
        if (lootTable == null)
        {
            return false;
        }
        if (!lootTable.ContainsKey(name))
        {
            return false;
        }

        return true;
    }
}

public class LootTableElement
{
    public int numRolls;
    public float weight;
    public string loot;

    /// <summary>
    /// Makes numRolls separate checks, and each succeeds when a uniform roll from 0 to 100 is at
    /// most weight + modifier. Weight 30 with modifier 5 over 4 rolls gives each drop about a 35%
    /// chance, and a sum of 100 or more always drops.
    /// </summary>
    public string[] rollLoot(float modifier = 0f)
    {
        int numDrops = 0;
        for (int index = 0; index < numRolls; index++)
        {
            float rolled = Random.Range(0f, 100f);
            if (rolled <= weight + modifier)
                numDrops++;
        }

        string[] result = new string[numDrops];
        for (int index = 0; index < numDrops; index++)
        {
            // An unknown Loot table gives an empty string, which still takes a slot in the result.
            result[index] = Loot.rollLoot(loot);
        }

        return result;
    }
}
