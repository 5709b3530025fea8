using System.Linq;
using Xunit;

// Achievements and their stats on the PC build (its wrapper, AchievementTestWrapper, keeps
// nothing), collectibles kept in the profile and what they unlock. The campaign's first level, the crater, leads by its
// exit (right of the start) to the jail St_WpdJail, whose horse portal is left of the player's start; the hills' portal
// is above the start of St_HillsOverworld, the map's first node.
public class ProgressionTests {
    static readonly string[] LoadSlot1 = { "wait 60", "Confirm", "wait 600", "Confirm", "wait 3", "Confirm", "wait 5" };
    // Campaign, the keyboard player joins and confirms: the crater; its exit, reached: the jail.
    static readonly string[] IntoJail = { "Confirm", "wait 30", "Confirm", "wait 10", "Confirm", "wait 400",
        "hold Move Horizontal 25", "wait 10", "Pickup", "wait 500" };
    static readonly string[] ToJailPortal = Enumerable.Repeat("key A", 110)
        .Concat(new[] { "wait 30", "call Game.Tests ProgressionTests.PrintStats" }).ToArray();
    // Campaign on a slot whose jail portal was reached: the map, on the hills; their level.
    static readonly string[] IntoHills = { "Confirm", "wait 30", "Confirm", "wait 10", "Confirm", "wait 400", "Confirm", "wait 400" };
    // The pause menu's Quit (below Resume, Audio, Gameplay and Travel), confirmed: the level is cleared and saved.
    internal static readonly string[] Quit = { "Open Menu", "wait 30", "key DownArrow", "wait 3", "key DownArrow", "wait 3", "key DownArrow",
        "wait 3", "key DownArrow", "wait 3", "Confirm", "wait 10", "Confirm", "wait 200" };

    public static void PrintStats() => System.Console.WriteLine("horseDoorUnlocks " +
        PlayerProfileManager.Self.getStatInt("horseDoorUnlocks") + ", portals " + UnlocksManager.obtainedHorsePortals());

    static string Run(string persistent, params string[][] parts) =>
        PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, persistent, parts.SelectMany(p => p).ToArray());

    static string NextState(string output, string state) =>
        PlayerRun.Printed(output, "[state ").SkipWhile(l => l != state).ElementAt(1);

    static string[] Stats(string output) => PlayerRun.Printed(output, "horseDoorUnlocks");

    // A portal reached raises its stat through the PC wrapper (to 2: the jail's way out, before its portal, has also
    // opened the academy's travel), the console's unlockAchievement runs; after a save and a restart the stat starts
    // again from 0 (the wrapper keeps none), the profile keeps the portals it counts, and the next portal sets the stat
    // from the profile's count.
    [Fact]
    public void AStatRaisedByAPortalIsCountedAgainFromTheProfileAfterARestart() {
        string persistent = PlayerRun.NewPersistentFolder();
        string first = Run(persistent, WorldTests.ToPlayMenu, IntoJail, ToJailPortal, new[] { "key C", "key H", "key E", "key A", "key T",
            "key BackQuote", "wait 30", "type unlockAchievement HorseDoors", "key Return", "wait 2", "show", "key BackQuote", "wait 30" }, Quit);
        string second = Run(persistent, LoadSlot1, IntoHills, new[] { "call Game.Tests ProgressionTests.PrintStats",
            "hold Move Vertical 25", "wait 30", "call Game.Tests ProgressionTests.PrintStats" });

        Assert.Equal(new[] { "horseDoorUnlocks 2, portals 2" }, Stats(first));
        Assert.DoesNotContain("ERROR", first);
        Assert.Equal(new[] { "horseDoorUnlocks 0, portals 2", "horseDoorUnlocks 3, portals 3" }, Stats(second));
    }

    // The jail's horse portal, reached, sets its travel flag; saved and loaded, the flag is there and the campaign
    // now opens the world map instead of the first level.
    [Fact]
    public void TheJailPortalReachedUnlocksTravelSoTheLoadedCampaignOpensTheWorldMap() {
        string persistent = PlayerRun.NewPersistentFolder();
        string first = Run(persistent, WorldTests.ToPlayMenu, IntoJail, new[] { "call Game.Tests ProgressionTests.PrintStats" }, ToJailPortal, Quit);
        string second = Run(persistent, LoadSlot1, new[] { "Confirm", "wait 30", "Confirm", "wait 10", "Confirm", "wait 400", "call Game.Tests ProgressionTests.PrintStats" });

        Assert.Equal(new[] { "horseDoorUnlocks 0, portals 0", "horseDoorUnlocks 2, portals 2" }, Stats(first));
        Assert.Equal("[state Game]", NextState(first, "[state SelectCharacter]"));
        Assert.Contains("Game Saved", first.Substring(first.LastIndexOf("portals 2")));
        Assert.Equal(new[] { "horseDoorUnlocks 0, portals 2" }, Stats(second));
        Assert.Equal("[state WorldMap]", NextState(second, "[state SelectCharacter]"));
    }
}
