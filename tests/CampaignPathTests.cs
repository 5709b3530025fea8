using System.Linq;
using Xunit;

// A new slot's campaign played with the keyboard alone, from the first level to the world map and on into the
// levels of the other tests. The crater's exit (a scene logic at it) leads to the jail; the jail's scene logic starts the quest
// ExitJail and moves it on at the three triggers on the way to the jail's horse portal (left of the start); Pickup at
// the portal travels to the map. The hills node opens St_HillsOverworld: its horse portal above the start, its exits to
// the cave (right), the dungeon (left) and the boss room (below). The hills portal opens the lake node; the lake's horse
// portal (left of its start) opens the volcano node; St_VolcanoOverworld's exit (right) leads to the shop level.
public class CampaignPathTests {
    static string[] Repeat(int times, params string[] lines) => Enumerable.Repeat(lines, times).SelectMany(l => l).ToArray();

    static string[] Lines(params object[] parts) =>
        parts.SelectMany(p => p is string s ? new[] { s } : (string[])p).ToArray();

    const string Print = "call Game.Tests CampaignPathTests.PrintStory";
    // Campaign on the new slot: the keyboard player joins and confirms; the first level loads.
    static readonly string[] IntoCrater = { "Confirm", "wait 5", "Confirm", "wait 5", "Confirm", "wait 400" };
    static readonly string[] QuestLog = { "Open QuestLog", "wait 10", "show", "Open QuestLog", "wait 10" };
    // Pickup at a portal (an exit is taken as it is reached), and the next level or the map loading.
    static readonly string[] Use = { "wait 10", "Pickup", "wait 500" };
    // The pause menu's Travel, confirmed: the map; its cursor is on the hills, the map's start.
    static readonly string[] TravelBack = { "Open Menu", "wait 30", "key DownArrow", "wait 3", "key DownArrow", "wait 3",
        "key DownArrow", "wait 3", "Confirm", "wait 10", "Confirm", "wait 300" };
    static readonly string[] IntoHills = { "Confirm", "wait 400" };

    // Prints what the story has set in the loaded save (observed only).
    public static void PrintStory() {
        bool[] trees = TorletraProfileSavegame.getBeliefUnlockStatuses();
        System.Console.WriteLine("STORY " + BelsalorGameplay.Self.activeLevel.levelConfiguration.levelId + ": " + string.Join(" ",
            new[] { "canObtainExperience", "jailTravel", "academyTravel", "cutsceneSeen1", "cutsceneSeen2", "WizBiscuitFound",
                "KeikoGameIntro", "BiscuitBeliefDialog", "hillsTravel", "volcanoTravel" }.Where(TorletraProfileSavegame.GetSavedBool)) +
            ", trees " + trees[0] + " " + trees[1]);
    }

    [Fact]
    public void ANewSlotPlaysFromTheCraterThroughTheJailToTheMapAndOnToTheLevelsBeyond() {
        string output = PlayerRun.Run(PlayerRun.NewPersistentFolder(), Lines(WorldTests.ToPlayMenu, IntoCrater, Print,
            "hold Move Horizontal 25", Use,                                            // the crater's exit
            Print, QuestLog, Repeat(110, "key A"), "wait 30", Print, QuestLog, Use,     // the jail, to its portal
            "show", IntoHills, "hold Move Vertical 25", Repeat(25, "key S"), "hold Move Horizontal 60", Use, Print, TravelBack,
            IntoHills, Repeat(75, "key A"), Use, "wait 100", Print, TravelBack,
            IntoHills, Repeat(35, "key S"), Use, Print, TravelBack,
            "Menu Horizontal", "wait 120", IntoHills, Repeat(20, "key A"), "wait 10", Print, TravelBack,   // the lake
            "key LeftArrow", "wait 120", "key LeftArrow", "wait 120", IntoHills,                             // the volcano
            "hold Move Horizontal 52", Use, Print));
        string[] story = PlayerRun.Printed(output, "STORY ");

        Assert.Equal(new[] {
            "STORY St_IntroCrater: canObtainExperience cutsceneSeen1 KeikoGameIntro, trees True False",
            "STORY St_WpdJail: canObtainExperience cutsceneSeen1 KeikoGameIntro, trees True False",
            // The jail's way out sets the rest of what the console's skipIntro sets (the portal its travel flag).
            "STORY St_WpdJail: canObtainExperience jailTravel academyTravel cutsceneSeen1 cutsceneSeen2 WizBiscuitFound " +
                "KeikoGameIntro BiscuitBeliefDialog, trees True True",
            "STORY St_HillsCave: canObtainExperience jailTravel academyTravel cutsceneSeen1 cutsceneSeen2 WizBiscuitFound " +
                "KeikoGameIntro BiscuitBeliefDialog hillsTravel, trees True True",
        }, story.Take(4));
        Assert.Equal(new[] { "St_HillsDungeon1", "St_HillsDungeonBossRoom", "St_HillsOverworldLake", "St_LavaBakeryDungeonShop" },
            story.Skip(4).Select(s => s.Split(' ', ':')[1]));
        Assert.EndsWith("hillsTravel volcanoTravel, trees True True", story.Last());
        // The quest log in the jail: the quest started by the level's graph, then moved on by it at the triggers to its end.
        Assert.Contains("| Find a way out of the cell.\n| Out of jail\n| 1/4\n", output);
        Assert.Contains("| You are free.\n| Out of jail\n| 4/4\n", output);
        // The jail's portal opens the map on the hills; each level beyond is left for the map by the pause menu's Travel.
        Assert.Contains("| Hills\n| The green hills.\n", output);
        Assert.Equal(new[] { "Game", "WorldMap", "Game", "WorldMap", "Game", "WorldMap", "Game", "WorldMap", "Game", "WorldMap", "Game" },
            PlayerRun.Printed(output, "[state ").SkipWhile(s => s != "[state SelectCharacter]").Skip(1).Select(s => s.Substring(7).TrimEnd(']')));
        Assert.DoesNotContain("Missing Navmesh", output);
        Assert.DoesNotContain("Errore di logica", output);
    }
}
