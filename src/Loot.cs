/*
 * Keeps one process-wide set of named item tables, each holding items with weights. addElement
 * fills the tables and rollLoot draws one item from a table. Looking up an unknown table, or
 * rolling before anything was added, gives an empty string rather than an error. The console
 * helpers print the table names and how often each item came up over a number of test rolls.
 */
using UnityEngine;
using System.Collections.Generic;

public class Loot
{
    /// <summary>
    /// Created lazily by the first addElement, so it stays null until then.
    /// </summary>
    static Dictionary<string, EvilWRandom<string>> lootItems;

	/// <summary>
	/// Adds an item with its weight to the named table, creating the dictionary and the table on
	/// first use.
	/// </summary>
	public static void addElement(string table, float weight, string item)
	{
        if (lootItems == null)
            lootItems = new Dictionary<string, EvilWRandom<string>>();
        if (!lootItems.ContainsKey(table))
            lootItems[table] = new EvilWRandom<string>();
        lootItems[table].addElement(item, weight, false);
	}

    public static string rollLoot(string table)
    {
        // No tables yet and unknown table names both give an empty string, which callers receive
        // as a normal result.
        if (lootItems == null)
            return string.Empty;
        if (!lootItems.ContainsKey(table))
            return string.Empty;

        EvilWRandom<string> loot = lootItems[table];
        return loot.extractElement();
    }

    /// <summary>
    /// Runs the table's test over the given number of rolls and logs each item with the count it
    /// got.
    /// </summary>
    public static void ConsoleCheckLoot(string name, int rolls)
    {
        if (!lootItems.ContainsKey(name))
        {
            EvilConsole.log("No Loot for " + name);
            return;
        }

        EvilConsole.title("Rolls for: " + name);
        Dictionary<string, int> results = lootItems[name].testRandom(rolls);

        foreach (string key in results.Keys)
        {
            int value = results[key];
            EvilConsole.log(key + ": " + value);
        }
    }

    public static void ConsoleListLoot()
    {
        foreach (string key in lootItems.Keys)
        {
            EvilConsole.log(key);
        }
    }
}
