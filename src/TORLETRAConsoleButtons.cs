/*
 * Registers developer console entries at Start. These are a loot command that lists loot or
 * test-rolls a named loot a given number of times, and shortcut buttons that send preset command
 * strings.
 */
using UnityEngine;

public class TORLETRAConsoleButtons : MonoBehaviour
{
    void Start()
    {
        EvilConsole.registerCommand("loot", delegate (string command, string param, string[] parArray)
                {
                    // parArray[1] holds the subcommand, so fewer than two entries prints the usage
                    // text. list and roll are checked separately, and any other word does nothing.
                    if (parArray.Length < 2)
                    {
                        EvilConsole.log("usage: loot <list|roll name numrolls>");
                    }
                    else
                    {
                        if (parArray[1] == "list")
                        {
                            Loot.ConsoleListLoot();
                        }

                        if (parArray[1] == "roll")
                        {
                            if (parArray.Length < 4)
                            {
                                EvilConsole.log("usage: loot <list|roll name numrolls>");
                            }
                            else
                            {
                                // int.Parse throws FormatException when the roll count is not a
                                // whole number, as in loot roll chest ten.
                                Loot.ConsoleCheckLoot(parArray[2], int.Parse(parArray[3]));
                            }
                        }
                    }
                },
                "usage: loot <list|roll name numrolls>"
            );

        EvilConsole.registerButton("Help", "help");
        EvilConsole.registerButton("Levelinfo", "levelinfo courses list");
        // One button string can hold several comma-separated commands, like the five joined here.
        EvilConsole.registerButton("fullCheat", "openDoors,dogmode,godmode,killfield,super");
        EvilConsole.registerButton("10 Lives", "addLives 10");
        EvilConsole.registerButton("SpawnCharEquip", "spawnEquip 0 5,spawnEquip 1 9,spawnEquip 2 7,spawnEquip 3 5,spawnEquip 4 2");
    }
}
