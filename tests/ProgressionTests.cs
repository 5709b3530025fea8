using System.Linq;
using Xunit;

// Jobs 28 and 29 (issue 12): achievements and their stats on the PC build (its wrapper, AchievementTestWrapper, keeps
// nothing), collectibles kept in the profile and what they unlock. The level St_WpdJail holds the jail's horse portal
// above the player's start (reached by walking up) and the hills' one to its right (reached by walking right).
public class ProgressionTests {
    static readonly string[] LoadSlot1 = { "wait 60", "Confirm", "wait 600", "Confirm", "wait 3", "Confirm", "wait 5" };
    // Campaign, the keyboard player joins and confirms; the jail opens as a level's exit or the map opens a level.
    static readonly string[] IntoJail = { "Confirm", "wait 30", "Confirm", "wait 10", "call Game.Tests ProgressionTests.OpenJail",
        "Confirm", "wait 500" };
    static readonly string[] ToJailPortal = { "hold Move Vertical 40", "wait 30", "call Game.Tests ProgressionTests.PrintStats" };
    // The pause menu's Quit (below Resume, Audio, Gameplay and Travel), confirmed: the level is cleared and saved.
    static readonly string[] Quit = { "Open Menu", "wait 30", "key DownArrow", "wait 3", "key DownArrow", "wait 3", "key DownArrow",
        "wait 3", "key DownArrow", "wait 3", "Confirm", "wait 10", "Confirm", "wait 200" };

    public static void OpenJail() => State_Game.openLevel = State_WorldMap.openLevel = "St_WpdJail";

    public static void PrintStats() => System.Console.WriteLine("horseDoorUnlocks " +
        PlayerProfileManager.Self.getStatInt("horseDoorUnlocks") + ", portals " + UnlocksManager.obtainedHorsePortals());

    static string Run(string persistent, params string[][] parts) =>
        PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, persistent, parts.SelectMany(p => p).ToArray());

    static string NextState(string output, string state) =>
        PlayerRun.Printed(output, "[state ").SkipWhile(l => l != state).ElementAt(1);

    static string[] Stats(string output) => PlayerRun.Printed(output, "horseDoorUnlocks");

    // J28: a portal reached raises its stat through the PC wrapper, the console's unlockAchievement runs; after a save
    // and a restart the stat starts again from 0 (the wrapper keeps none), the profile keeps the portal it counts, and
    // the next portal sets the stat from the profile's count.
    [Fact]
    public void AStatRaisedByAPortalIsCountedAgainFromTheProfileAfterARestart() {
        string persistent = PlayerRun.NewPersistentFolder();
        string first = Run(persistent, WorldTests.ToPlayMenu, IntoJail, ToJailPortal, new[] { "key C", "key H", "key E", "key A", "key T",
            "key BackQuote", "wait 30", "type unlockAchievement HorseDoors", "key Return", "wait 2", "show", "key BackQuote", "wait 30" }, Quit);
        string second = Run(persistent, LoadSlot1, IntoJail, new[] { "call Game.Tests ProgressionTests.PrintStats",
            "hold Move Horizontal 40", "wait 30", "call Game.Tests ProgressionTests.PrintStats" });

        Assert.Equal(new[] { "horseDoorUnlocks 1, portals 1" }, Stats(first));
        Assert.DoesNotContain("ERROR", first);
        Assert.Equal(new[] { "horseDoorUnlocks 0, portals 1", "horseDoorUnlocks 2, portals 2" }, Stats(second));
    }

    // J29: the jail's horse portal, reached, sets its travel flag; saved and loaded, the flag is there and the campaign
    // now opens the world map instead of the first level.
    [Fact]
    public void TheJailPortalReachedUnlocksTravelSoTheLoadedCampaignOpensTheWorldMap() {
        string persistent = PlayerRun.NewPersistentFolder();
        string first = Run(persistent, WorldTests.ToPlayMenu, IntoJail, new[] { "call Game.Tests ProgressionTests.PrintStats" }, ToJailPortal, Quit);
        string second = Run(persistent, LoadSlot1, new[] { "Confirm", "wait 30", "Confirm", "wait 10", "Confirm", "wait 400", "call Game.Tests ProgressionTests.PrintStats" });

        Assert.Equal(new[] { "horseDoorUnlocks 0, portals 0", "horseDoorUnlocks 1, portals 1" }, Stats(first));
        Assert.Equal("[state Game]", NextState(first, "[state SelectCharacter]"));
        Assert.Contains("Game Saved", first.Substring(first.LastIndexOf("portals 1")));
        Assert.Equal(new[] { "horseDoorUnlocks 0, portals 1" }, Stats(second));
        Assert.Equal("[state WorldMap]", NextState(second, "[state SelectCharacter]"));
    }
}
