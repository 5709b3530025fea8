using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using Xunit;

#pragma warning disable SYSLIB0011, SYSLIB0050   // the profile file is a BinaryFormatter stream

// Inventory and equipment, shared inventory and stashes, loot, shops, experience, belief trees, quests and
// dialogs. Their level is St_LavaBakeryDungeonShop (StreamingAssets/Scenes): the player who
// joins with a pad spawns beside an apron, three top hats and the shared stash (or at the stash alone, from the
// door "Stash", or at a paid item stand, from the door "Shop"); the pad marks inventory slots as the game's own
// interfaces do. The level's merchant, its respec shrine, its bell (on the player's interaction) and its naming
// trigger (its scene logic, when a player walks in) start their jobs with the game's own logic blocks. The runs reach
// the level through the world map, whose console command openLevel opens it at a door (the console enabled by the
// scene's cheat code, typed on the play menu).
public class RpgTests {
    const string Shop = "St_LavaBakeryDungeonShop";
    static readonly string[] ToMainMenu = { "wait 60", "Confirm", "wait 600" };
    // The cheat code that enables the console (with Scenes.AllowCheatCodesArgument).
    static readonly string[] Cheat = { "key C", "key H", "key E", "key A", "key T" };
    // Main menu -> Play -> slot 1, created on Normal -> the play menu, where the cheat code is typed.
    static readonly string[] NewSlot1 = new[] { "Confirm", "wait 3", "Confirm", "wait 3",
        "key DownArrow", "wait 2", "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm", "wait 5" }.Concat(Cheat).ToArray();
    // Main menu -> Play -> the saved slot 1 -> the play menu, where the cheat code is typed.
    static readonly string[] LoadSlot1 = new[] { "Confirm", "wait 3", "Confirm", "wait 5" }.Concat(Cheat).ToArray();
    // Play menu -> (the jail's travel flag set, so the campaign opens the map) Campaign, a pad joins as the first player
    // and confirms its character: the map; the console opens the shop level at the door given: the level loads.
    static string[] CampaignToShop(string door = "", params string[] select) =>
        Console("setVar jailTravel true").Concat(new[] { "Confirm", "wait 5", "joystick connect", "joystick 1 Confirm", "wait 5" })
            .Concat(select).Concat(new[] { "joystick 1 Confirm", "wait 400" }).Concat(Console(("openLevel " + Shop + " " + door).Trim()))
            .Concat(new[] { "wait 400" }).ToArray();
    static readonly string[] PickUpAll = { "Pickup", "wait 30", "Pickup", "wait 30", "Pickup", "wait 30", "Pickup", "wait 30" };
    // The pause menu's Quit (below Resume, Audio, Gameplay and Travel), confirmed: the level is cleared and saved, then
    // the play menu.
    static readonly string[] QuitToPlayMenu = { "Open Menu", "wait 30", "Menu Vertical -", "wait 5", "Menu Vertical -", "wait 5",
        "Menu Vertical -", "wait 5", "Menu Vertical -", "wait 5", "Confirm", "wait 10", "Confirm", "wait 200" };

    static string Run(string persistent, IEnumerable<string> lines) =>
        PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, persistent, lines.ToArray());

    // Prints the equipment lying in the level: unit, rarity (magic level) and the name its affixes make.
    public static void PrintDrops() {
        foreach (GameUnit gu in SceneManager.Self.gameUnits)
            if (gu.gameObject.activeInHierarchy && gu.isTagged("Equipment"))
                System.Console.WriteLine("DROP " + gu.gameUnitName + " #" + gu.magicLevel + " " + LootSystem.getCompositeItemName(gu.connector));
    }

    // A shop's drop preset rolled from the console gives the level's armour, each with a rarity (magic level) and a
    // name made of its affixes, one affix at most for each level of rarity.
    [Fact]
    public void ADropPresetRolledFromTheConsoleGivesArmourWithRarityAndAffixes() {
        string[] drops = Drops(Run(PlayerRun.NewPersistentFolder(), ToMainMenu.Concat(NewSlot1).Concat(CampaignToShop())
            .Concat(Console("spawn shopStandArmorSmall 6")).Concat(new[] { "call Game.Tests RpgTests.PrintDrops" })));

        Assert.Equal(11, drops.Length);                                   // the 4 items of the level, the stand's, 6 rolled
        Assert.All(drops.Skip(5), d => {
            Match drop = Regex.Match(d, @"^DROP apron1 #(\d) (Padded |Sturdy )?Apron( of Vigor)?$");
            Assert.True(drop.Success, d);
            Assert.True((drop.Groups[2].Success ? 1 : 0) + (drop.Groups[3].Success ? 1 : 0) <= int.Parse(drop.Groups[1].Value), d);
        });
    }

    // The paid stand's magic apron costs 58 salami (its cost 40 times 1.45 for two affixes): refused to a
    // player without salami, sold to one with 100. Worn, its two affixes add to the apron's health, and they are
    // still there after a save and a load.
    [Fact]
    public void APaidStandRefusesWhoCannotPayAndSellsAMagicApronWhoseAffixesOutlastASave() {
        string persistent = PlayerRun.NewPersistentFolder();
        string[] inventory = { "Open Interface", "wait 5", "show", "Open Interface", "wait 10" };
        string first = Run(persistent, ToMainMenu.Concat(NewSlot1)
            .Concat(CampaignToShop("Shop")).Concat(new[] { "Pickup", "wait 30" }).Concat(inventory)
            .Concat(Console("addSalami 100")).Concat(new[] { "Pickup", "wait 30" }).Concat(inventory).Concat(QuitToPlayMenu));
        string[] shows = first.Split("| Next\n");

        Assert.Contains("[salame] 58 ", first);                           // the price on the stand
        Assert.Contains("| 110/110\n", shows[0]);
        Assert.Contains("| Coso\n| 0\n", shows[0]);
        Assert.Contains("| 110/150\n", shows[1]);                         // 110 + 20 (apron) + 5 (padded) + 15 (of vigor)
        Assert.Contains("| Coso\n| 42\n", shows[1]);

        string second = Run(persistent, ToMainMenu.Concat(LoadSlot1).Concat(CampaignToShop("Shop")).Concat(inventory));
        Assert.Contains("| 150/150\n", second);
        Assert.Contains("| Coso\n| 42\n", second);
    }

    // With a tree known and a knowledge point, the pad marks the tree's first leaf, spends the point on it and
    // applies it from the bar below: the health belief raises the maximum health. The respec shrine of the level (its
    // logic graph, on the player's interaction) refuses the respec while the salami is short of its cost (10 at
    // level 1), then takes it and gives the point back.
    [Fact]
    public void ABeliefPointSpentAndAppliedRaisesHealthAndAPaidRespecGivesItBack() {
        string[] spend = { "Open Interface", "wait 5", "Confirm", "wait 5", "Menu Vertical -", "wait 12", "Menu Horizontal", "wait 12",
            "Confirm", "wait 5", "Open Interface", "wait 10" };
        string[] shows = Run(PlayerRun.NewPersistentFolder(), ToMainMenu.Concat(NewSlot1)
            .Concat(Console("unlockTree 0", "addKnowledgetPoints 1", "setVar canObtainExperience true", "addExp 100"))
            .Concat(CampaignToShop("Shop")).Concat(new[] {
                "Open Interface", "wait 5", "Menu Interfaces Right", "wait 5", "Menu Interfaces Right", "wait 5", "Open Interface", "wait 10" })
            .Concat(spend).Concat(new[] { "show", "hold Move Vertical 20", "wait 10", "Pickup", "wait 30", "Open Interface", "wait 5", "show", "Open Interface", "wait 10" })
            .Concat(Console("addSalami 15")).Concat(new[] { "Pickup", "wait 30", "show", "Open Interface", "wait 5", "show" }).ToArray())
            .Split("| Previous tree\n");                                   // the belief screen

        Assert.Contains("| 110/120\n", shows[0]);                         // the HUD: health / maximum health
        Assert.Contains("/ 1 / 30\n| 1\n", shows[1]);                     // refused: level points, then unspent
        Assert.Contains("| 110/110\n| 110/110\n| 4\n| 5\n", shows[1]);     // paid: health, lives, salami
        Assert.Contains("/ 1 / 30\n| 2\n", shows[2]);
    }

    // A started quest is in the log; its paid hint is refused while the salami is short of its cost (200) and,
    // once paid after a confirmation, shows the solution and takes the salami.
    [Fact]
    public void TheQuestLogListsAStartedQuestAndSellsItsHintOnlyToWhoCanPay() {
        string[] buyHint = { "Open Interface", "wait 10", "Menu Horizontal", "wait 10", "Confirm", "wait 10", "Confirm", "wait 10" };
        string output = Run(PlayerRun.NewPersistentFolder(), ToMainMenu.Concat(NewSlot1)
            .Concat(CampaignToShop("Shop")).Concat(Console("setVar QST_ExitJail_step 1", "addSalami 150"))
            .Concat(new[] { "Open Interface", "wait 5", "Menu Interfaces Left", "wait 10", "Open Interface", "wait 10" })   // the log, last
            .Concat(buyHint).Concat(new[] { "show", "Open Interface", "wait 10", "show" }).Concat(Console("addSalami 100"))
            .Concat(buyHint).Concat(new[] { "show", "Open Interface", "wait 10", "show" }).ToArray());
        int paid = output.IndexOf(" / The loose brick behind the bed opens the wall.\n");   // the step's description, then the hint

        Assert.Contains("| Out of jail\n", output);
        Assert.True(paid > 0);
        Assert.Contains("| 4\n| 150\n", output.Substring(0, paid));        // the HUD: lives, salami
        Assert.Contains("| 4\n| 50\n", output.Substring(paid));
    }

    // The level's trigger opens the name reader; a name made on its keyboard (its first syllable, then OK below
    // the keys) is the character's name, and after a save and a load too; a name made again replaces it.
    [Fact]
    public void ANameGivenOnTheNameReaderIsKeptInTheSave() {
        string persistent = PlayerRun.NewPersistentFolder();
        string[] inventory = { "Open Interface", "wait 5", "show", "Open Interface", "wait 10" };
        string[] name = new[] { "hold Move Horizontal 20", "wait 60", "Confirm", "wait 5" }
            .Concat(Enumerable.Repeat(new[] { "Menu Vertical -", "wait 15" }, 7).SelectMany(x => x))
            .Concat(new[] { "Confirm", "wait 5" }).ToArray();
        string first = Run(persistent, ToMainMenu.Concat(NewSlot1).Concat(CampaignToShop("Shop"))
            .Concat(inventory).Concat(name).Concat(inventory).Concat(QuitToPlayMenu));
        string second = Run(persistent, ToMainMenu.Concat(LoadSlot1).Concat(CampaignToShop("Shop")).Concat(inventory)
            .Concat(name).Concat(QuitToPlayMenu));
        string third = Run(persistent, ToMainMenu.Concat(LoadSlot1).Concat(CampaignToShop("Shop")).Concat(inventory));

        // The inventory's title is the character's name: after the health and mana, before the salami, the biscuits
        // and the attacks.
        var title = new System.Text.RegularExpressions.Regex("\\| \\d+/\\d+\n\\| (.*)\n\\| \\d+\n\\| \\d+\n\\| \\d+%\n");
        string[] names = title.Matches(first).Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(2, names.Length);
        Assert.NotEqual(names[0], names[1]);
        Assert.StartsWith(names[1], title.Match(second).Groups[1].Value);  // (until the catalog has the syllables, "KEY_FUR" shows as "KEY")
        // Named again with the same syllable: the new name replaces the saved one rather than following it.
        Assert.Equal(title.Match(second).Groups[1].Value, title.Match(third).Groups[1].Value);
    }

    // The player rings the level's bell (its logic graph tells the scene logic, whose question block asks): the
    // question types its caption, then offers its answers; the pad moves to the second answer and confirms it: the
    // dialog closes into that answer's branch, whose state logs.
    [Fact]
    public void ADialogQuestionRunsToTheChosenAnswersBranch() {
        string output = Run(PlayerRun.NewPersistentFolder(), ToMainMenu.Concat(NewSlot1).Concat(CampaignToShop())
            .Concat(new[] { "hold Move Vertical 20", "wait 10", "Pickup" }).Concat(Enumerable.Repeat(new[] { "wait 10", "show" }, 15).SelectMany(l => l))
            .Concat(new[] { "Menu Horizontal", "wait 10", "Confirm", "wait 40", "show" }).ToArray());
        int asked = output.IndexOf("| Buy the apron?\n| Yes\n| No\n");
        int answered = output.IndexOf("ANSWER No\n");

        Assert.True(asked > 0);
        Assert.Contains("| Bu", output.Substring(0, asked));             // the caption still being typed
        Assert.True(answered > asked);
        Assert.DoesNotContain("ANSWER Yes", output);
        Assert.DoesNotContain("| Buy the apron?", output.Substring(answered));
    }

    // Seven started quests fill the log's five lines and two of the second page; there, a click on a quest's line
    // selects that quest and keeps the page.
    [Fact]
    public void AQuestLineClickedOnTheLogsSecondPageSelectsItsQuest() {
        string[] started = { "ExitJail", "FindBiscuit", "FindWizPJB", "FindWitchDonut", "FindWitchCandy", "Avalanche", "FindWizScare" };
        string output = Run(PlayerRun.NewPersistentFolder(), ToMainMenu.Concat(NewSlot1).Concat(CampaignToShop("Shop"))
            .Concat(Console(started.Select(q => "setVar QST_" + q + "_step 1").ToArray()))
            .Concat(new[] { "Open Interface", "wait 5", "Menu Interfaces Left", "wait 10" })
            .Concat(Enumerable.Repeat(new[] { "Menu Vertical -", "wait 10" }, 5).SelectMany(l => l))
            .Concat(new[] { "press Out of jail", "wait 10", "show" }).ToArray());

        Assert.Contains("| The scarecrow wizard\n| Out of jail\n| 2/2\n| Find a way out of the cell.\n| Out of jail\n", output);
    }

    // Console lines: the console opens, the commands run, the console closes.
    static string[] Console(params string[] commands) =>
        new[] { "key BackQuote", "wait 30" }.Concat(commands.SelectMany(c => new[] { "type " + c, "key Return", "wait 2" }))
            .Concat(new[] { "key BackQuote", "wait 30" }).ToArray();

    static string[] Drops(string output) => output.Split('\n').Where(l => l.StartsWith("DROP ")).ToArray();

    // An apron and a hat picked up go to their equipment slots (the apron raises the maximum health), the
    // other hats to the shared inventory, whose marked item the inventory screen inspects with its sell price;
    // dropped, a hat lies on the ground to be picked up again; sold at the merchant, it pays 12% of its cost (50).
    [Fact]
    public void PickedUpItemsAreEquippedOrStoredAndTheInventoryDropsAndSellsThem() {
        string[] shows = Run(PlayerRun.NewPersistentFolder(), ToMainMenu.Concat(NewSlot1).Concat(CampaignToShop())
            .Concat(PickUpAll).Concat(new[] {
                "Open Interface", "wait 5", "show",
                "Drop Item", "wait 5", "show", "Open Interface", "wait 30", "Pickup", "wait 30",
                "hold Move Horizontal 20", "wait 10", "Pickup", "wait 30", "Drop Item", "wait 5", "show" }).ToArray())
            .Split("| Next\n");

        Assert.Contains("| 110/130\n", shows[0]);                      // health / maximum health
        Assert.Contains("[salame] 6\n", shows[0]);
        Assert.DoesNotContain("[salame]", shows[1]);
        Assert.Contains("| Coso\n| 6\n", shows[2]);                    // the character, then the salami
        Assert.DoesNotContain("[salame]", shows[2]);
    }

    // A hat left in the shared inventory and one put in the stash are there, after a save and a load, for
    // another character coming in by the stash's door.
    [Fact]
    public void TheSharedInventoryAndTheStashKeepItemsAcrossASaveAndAnotherCharacter() {
        string persistent = PlayerRun.NewPersistentFolder();
        string first = Run(persistent, ToMainMenu.Concat(NewSlot1).Concat(CampaignToShop()).Concat(PickUpAll).Concat(new[] {
            "Pickup", "wait 10", "Equip Item", "wait 5", "Open Interface", "wait 10" }).Concat(QuitToPlayMenu));   // the stash: a hat moved into it
        Assert.Contains("[state PlayMenu]", first);

        string[] right = Enumerable.Repeat(new[] { "Menu Horizontal", "wait 12" }, 5).SelectMany(x => x).ToArray();
        string[] shows = Run(persistent, ToMainMenu.Concat(LoadSlot1)
            .Concat(CampaignToShop("Stash", "joystick 1 Menu Horizontal", "wait 5")).Concat(new[] {
                "Pickup", "wait 10", "show", "Menu Horizontal", "wait 12", "show" }).Concat(right).Concat(new[] { "show" }).ToArray())
            .Split("| Next\n");

        Assert.Contains("[salame] 6\n", shows[0]);                       // the shared inventory's first slot
        Assert.DoesNotContain("[salame]", shows[1]);                      // its second
        Assert.Contains("[salame] 6\n", shows[2]);                       // the stash's first slot
    }

    // Experience counts once the story allows it and raises the level along the curve of
    // GameOptions; a new tier shows the story popup until a button.
    [Fact]
    public void ExperienceRaisesTheLevelAndANewTierShowsTheStoryPopup() {
        string output = PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, PlayerRun.NewPersistentFolder(),
            ToMainMenu.Concat(NewSlot1).Concat(new[] { "key BackQuote", "wait 30",
                "type addExp 2000", "key Return", "wait 2",                    // not yet: the story lets it in
                "type setVar canObtainExperience true", "key Return", "wait 2",
                "type addExp 2000", "key Return", "wait 2", "key BackQuote", "wait 30", "show",
                "wait 80", "Open Map", "wait 3",                              // any button closes the popup
                "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm", "wait 5", "Cancel", "wait 5", "show" }).ToArray());

        // 2000 points (the first 2000 were refused): levels cost 100, 150, ... 400 (1750 for seven); tier 2
        // begins at level 6.
        string[] shows = output.Split("| Back\n");
        string[] popup = shows[0].Substring(shows[0].IndexOf("| ")).Split('\n');
        Assert.StartsWith("| Savegame 1", popup[2]);                           // title and text above the menu
        Assert.Contains("| Lv.0\n", shows[0]);
        Assert.Contains("[state CutsceneMenu]", shows[1]);
        Assert.Contains("| Lv.7\n", shows[1]);
        Assert.DoesNotContain(popup[0], shows[1]);
    }

    // A quest's progress lives in the loaded profile; the quest log lists what is started.
    [Fact]
    public void QuestStartsAdvancesOnlyForwardCompletesAndTheLogListsItByPriority() {
        TorletraProfileSavegame.createAndSetNewSavegame("quests");
        QuestManager log = new QuestManager();
        log.AddQuest("ExitJail", 4, 200, 200, QuestManager.QuestType.Main);
        log.AddQuest("StopDog", 8, 200, 10, QuestManager.QuestType.Campaign);
        Quest jail = log.GetQuest("ExitJail");
        Assert.Null(jail.GetCurrentStep());
        Assert.Empty(log.GetStartedQuests());

        Assert.True(jail.SetCurrentStep(1));
        Assert.True(log.GetQuest("StopDog").SetCurrentStep(2, false, true));
        Assert.True(jail.dirty);                             // the "new" marker of the log
        Assert.False(log.GetQuest("StopDog").dirty);
        Assert.False(jail.SetCurrentStep(1));                // no step back without force
        Assert.True(jail.SetCurrentStep(3));
        Assert.Equal(3, jail.GetCurrentStep().number);
        Assert.Equal(new[] { "StopDog", "ExitJail" }, log.GetStartedQuests().Select(q => q.id));

        Assert.True(jail.SetComplete());
        Assert.True(new Quest("ExitJail", 4, 200, 200, QuestManager.QuestType.Main).isCompleted);   // kept in the profile
        Assert.Equal(new[] { "StopDog" }, log.GetStartedQuests().Select(q => q.id));
        Assert.Equal(new[] { "StopDog", "ExitJail" }, log.GetStartedQuests(true).Select(q => q.id));
        Assert.Equal(new[] { "ExitJail" }, log.GetCompletedQuests().Select(q => q.id));
        Assert.Empty(log.GetCompletedQuests(true));
        Assert.Equal("4", TorletraProfileSavegame.GetSavedString("QST_ExitJail_step"));
    }

    // A profile saved with other belief trees (StreamingAssets/version_b) loads with its trees
    // reset and tells the player so; its level stays.
    [Fact]
    public void ASaveOfAnOlderBeliefVersionLoadsWithItsTreesResetAndThePlayerTold() {
        string persistent = PlayerRun.NewPersistentFolder();
        PlayerRun.Run(persistent, ToMainMenu.Concat(NewSlot1).ToArray());
        string save = Path.Combine(persistent, "SavesDir", "1.savegame");
        RewriteProfile(save, new Dictionary<string, object> { { "beliefsVersion", 6 }, { "experienceLevel", 4 } });

        string output = PlayerRun.Run(persistent, ToMainMenu.Concat(new[] { "Confirm", "wait 3", "Confirm", "wait 5", "show" }).ToArray());

        Assert.Contains("[state PlayMenu]", output);
        Assert.Contains("| Lv.4\n", output);
        Assert.Contains("| The beliefs have been updated.\n", output);
    }

    // A profile of the early-access version (24) is upgraded as it loads: the next version closes the crypt's doors again.
    [Fact]
    public void AnEarlyAccessProfileIsUpgradedAsItLoads() {
        string persistent = PlayerRun.NewPersistentFolder();
        PlayerRun.Run(persistent, ToMainMenu.Concat(NewSlot1).ToArray());
        RewriteProfile(Path.Combine(persistent, "SavesDir", "1.savegame"), new Dictionary<string, object> {
            { "version", 24 }, { "data", new Dictionary<string, string> { { "CryptYellowDoor", "True" } } } });

        string output = PlayerRun.Run(persistent, ToMainMenu.Concat(LoadSlot1).Concat(new[] { "call Game.Tests RpgTests.PrintCryptDoor" }).ToArray());

        Assert.Contains("[state PlayMenu]", output);
        Assert.Contains("CryptYellowDoor open: False\n", output);
    }

    public static void PrintCryptDoor() =>
        System.Console.WriteLine("CryptYellowDoor open: " + TorletraProfileSavegame.GetSavedBool("CryptYellowDoor"));

    // Rewrites some values of a profile file, without running the profile's own code here.
    static void RewriteProfile(string file, Dictionary<string, object> values) {
        var fields = new ProfileFields { values = values };
        var selector = new SurrogateSelector();
        selector.AddSurrogate(typeof(TorletraProfileSavegame), new StreamingContext(StreamingContextStates.All), fields);
        object profile;
        using (Stream s = File.OpenRead(file))
            profile = new BinaryFormatter { SurrogateSelector = selector }.Deserialize(s);
        using (Stream s = File.Create(file))
            new BinaryFormatter { SurrogateSelector = selector }.Serialize(s, profile);
    }

    sealed class ProfileFields : ISerializationSurrogate {
        public Dictionary<string, object> values;
        SerializationInfo read;
        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) {
            read = info;
            return obj;
        }
        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context) {
            foreach (SerializationEntry e in read) {
                info.AddValue(e.Name, values.TryGetValue(e.Name, out object v) ? v : e.Value, e.ObjectType);
            }
        }
    }
}
