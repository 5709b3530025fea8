using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// World map travel (and the demo time limit on it), the arena, the minimap with its fog of war.
public class WorldTests {
    internal static readonly string[] ToPlayMenu = { "wait 60", "Confirm", "wait 600", "Confirm", "wait 3", "Confirm", "wait 3",
        "key DownArrow", "wait 2", "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm", "wait 5" };
    // The scene's cheat code typed key by key, then the console's toggle key.
    internal static readonly string[] OpenConsole = { "key C", "key H", "key E", "key A", "key T", "key BackQuote", "wait 30" };
    internal static readonly string[] CloseConsole = { "key BackQuote", "wait 30" };   // (once the code is typed, it also opens it)
    // On the play menu: the save gets the travel flags of the jail portal and of the hills portal, then Campaign,
    // the keyboard player joins and confirms, the map opens on its first node (the hills).
    static readonly string[] ToMap = Lines(OpenConsole, Command("setVar jailTravel true"), Command("setVar hillsTravel true"),
        CloseConsole, "Confirm", "wait 5", "Confirm", "wait 5", "Confirm", "wait 400");
    // The map camera looks back along the world's z, so the lake node is on the screen's right of the hills.
    static readonly string[] ToLake = { "Menu Horizontal", "wait 120" };
    // From the map's lake node into its level.
    static readonly string[] IntoLake = { "Confirm", "wait 400" };
    // In a level, the pause menu's Travel (three entries down), confirmed in its box: back to the map.
    static readonly string[] TravelBack = { "Open Menu", "wait 30", "key DownArrow", "wait 3", "key DownArrow", "wait 3",
        "key DownArrow", "wait 3", "Confirm", "wait 10", "Confirm", "wait 200" };
    // Arena, from the play menu.
    internal static readonly string[] ToLevelSelect = { "key DownArrow", "wait 2", "Confirm", "wait 5" };
    // The arena chosen on the level row; the keyboard player and a pad join and confirm; the loading screen waits for a key.
    static readonly string[] IntoArena = { "Confirm", "wait 5", "Confirm", "wait 5", "joystick connect", "wait 2",
        "joystick 1 Confirm", "wait 5", "Confirm", "wait 5", "joystick 1 Confirm", "wait 400" };
    static readonly string[] StartMatch = { "Confirm", "wait 60" };
    // The third arena (AR_WPD).
    internal static readonly string[] ToArena = Lines("key RightArrow", "wait 3", "key RightArrow", "wait 3", IntoArena, StartMatch);

    static string[] Command(string command) => new[] { "type " + command, "key Return", "wait 2" };

    static string[] Lines(params object[] parts) =>
        parts.SelectMany(p => p is string s ? new[] { s } : (IEnumerable<string>)p).ToArray();

    static string Run(string persistent, params object[] parts) =>
        PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, persistent, Lines(parts));

    static string[] States(string output) => PlayerRun.Printed(output, "[state ");

    // The label texts that the shows printed while the game was in the given state (its last stay there).
    static List<string> Shown(string output, string state) {
        string stay = output.Substring(output.LastIndexOf("[state " + state + "]"));
        int next = stay.IndexOf("\n[state ");
        return (next < 0 ? stay : stay.Substring(0, next)).Split('\n')
            .Where(l => l.StartsWith("| ")).Select(l => l.Substring(2).TrimEnd('\r')).ToList();
    }

    [Fact]
    public void TheMapShowsTheNodesTheSaveUnlocksAndTravelLoadsTheChosenLevel() {
        string output = Run(PlayerRun.NewPersistentFolder(), ToPlayMenu, ToMap, "show",
            "key LeftArrow", "wait 120", "show", "Confirm", "wait 30",    // the volcano node: locked, Confirm does nothing
            ToLake, ToLake, "show", IntoLake, "Open Map", "wait 30", "show");
        Assert.Equal(new[] { "[state Intro]", "[state SavingInfo]", "[state MainMenu]", "[state LoadMenu]", "[state PlayMenu]",
            "[state SelectCharacter]", "[state WorldMap]", "[state Game]" }, States(output));
        // Three times the HUD (lives, dog coins, salami, the node's title and description), then the level's full map.
        List<string> shown = Shown(output, "WorldMap");
        Assert.Equal(15, shown.Count);
        string[] hills = shown.Skip(3).Take(2).ToArray(), volcano = shown.Skip(8).Take(2).ToArray(), lake = shown.Skip(13).Take(2).ToArray();
        Assert.Equal("4", shown[0]);
        Assert.Equal(3, new[] { hills[0], volcano[0], lake[0] }.Distinct().Count());
        Assert.NotEqual(hills[1], volcano[1]);
        // In the lake level, the full map names the level the map named.
        Assert.Equal(lake[0], Shown(output, "Game")[0]);
    }

    [Fact]
    public void WithTheDemoTimeOverTheMapShowsItAndOnlyGoesBack() {
        string output = Run(PlayerRun.NewPersistentFolder(), ToPlayMenu, ToMap, ToLake, IntoLake,
            "key BackQuote", "wait 30", Command("demo enable"), Command("setDemoTime 1"), CloseConsole,
            "wait 2400", TravelBack, "show", ToLake, "show", "Confirm", "wait 30");
        // A minute in the level counts as played time; back on the map the demo has expired: the map does not walk
        // (the same node's HUD twice) and Confirm leaves to the main menu instead of entering.
        Assert.Equal(new[] { "[state WorldMap]", "[state Game]", "[state WorldMap]", "[state MainMenu]" },
            States(output).SkipWhile(s => s != "[state WorldMap]").ToArray());
        // The two shows on the map: the HUD with the notice, the same each time.
        List<string> shown = Shown(output, "WorldMap");
        Assert.Equal(12, shown.Count);
        Assert.Contains("TIME EXPIRED", shown);
        Assert.Equal(shown.Take(6), shown.Skip(6));
    }

    [Fact]
    public void ArenaTimerEndsInATieSoSuddenDeathThenTheDeathDecidesThePodiumAndPlayReturnsToLevelSelect() {
        string output = Run(PlayerRun.NewPersistentFolder(), ToPlayMenu, ToLevelSelect, "show", ToArena, "show", "wait 7200", "show",
            OpenConsole, Command("suicide Cosa"), CloseConsole, "wait 120", "show", "Confirm", "wait 60");
        Assert.Equal(new[] { "[state PlayMenu]", "[state SelectLevel]", "[state SelectCharacter]", "[state Game]", "[state SelectLevel]" },
            States(output).SkipWhile(s => s != "[state PlayMenu]").ToArray());
        // The level row: the eight arenas shown (the hidden one left out) and the first one's description.
        Assert.Equal(9, Shown(output.Substring(0, output.IndexOf("[state Game]")), "SelectLevel").Count);
        // Two minutes on the clock; at 0:00 nobody leads, so sudden death; Cosa's death gives the podium to Coso.
        List<string> shown = Shown(output.Substring(0, output.LastIndexOf("[state SelectLevel]")), "Game");
        Assert.Contains("1:59", shown);
        Assert.Contains("0:00", shown);
        Assert.Contains("SUDDEN DEATH!", output);
        List<string> podium = shown.Skip(shown.Count - 7).ToList();
        Assert.Equal(new[] { "0", "0" }, podium.Skip(1).Take(2));   // the winner: no kills, no deaths
        Assert.Equal(new[] { "0", "1" }, podium.Skip(4).Take(2));   // the other: its own death
        Assert.NotEqual(podium[3], podium[6]);
    }

    [Fact]
    public void OnTheHillsArenaThePlayersStrikesHurtEachOtherAndAKillWinsTheMatchAtTimeEnd() {
        // The first arena. Coso (the keyboard, from the north-east start) walks south and west to stand three steps in
        // front of Cosa (the pad, at the south-west start, facing north); Cosa strikes twice; Coso aims at her with the
        // mouse (whose click strikes where he faced before) and strikes ten times.
        string output = Run(PlayerRun.NewPersistentFolder(), ToPlayMenu, ToLevelSelect, IntoArena, "show", StartMatch,
            "hold Move Vertical 30", "hold Move Horizontal 54", "wait 10", CombatTests.Repeat(2, "joystick 1 Strike", "wait 40"),
            "mouse 930 640", "wait 40", CombatTests.Repeat(10, "Strike", "wait 40"), "show", "wait 7200", "show");
        Assert.Equal(new[] { "[state PlayMenu]", "[state SelectLevel]", "[state SelectCharacter]", "[state Game]" },
            States(output).SkipWhile(s => s != "[state PlayMenu]").ToArray());
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("Missing Navmesh", output);
        Assert.DoesNotContain("Perk not found", output);
        List<string> shown = Shown(output, "Game");
        // The loading screen: the arena's title and its control labels, none a raw catalog key.
        Assert.Equal("HILLS ARENA", shown[0]);
        Assert.DoesNotContain(shown.Take(12), l => l.StartsWith("SIGN_") || l.StartsWith("GUI_"));
        // Each strike takes 11 (the sword's 10 and the baker's class power): Cosa's two leave Coso 88, Coso's ten kill
        // her; the kill is his point (score, health, mana for each player).
        int hud = shown.IndexOf("88/110");
        Assert.Equal(new[] { "1", "88/110", "110/110", "0", "0/110" }, shown.Skip(hud - 1).Take(5));
        // At 0:00 Coso leads, so no sudden death: the podium gives him the kill and her the death.
        Assert.DoesNotContain("SUDDEN DEATH!", output);
        List<string> podium = shown.Skip(shown.Count - 7).ToList();
        Assert.Equal("Coso wins!", podium[0]);
        Assert.Equal(new[] { "1", "0" }, podium.Skip(1).Take(2));
        Assert.Equal(new[] { "0", "1" }, podium.Skip(4).Take(2));
    }

    [Fact]
    public void FogOfWarIsRevealedWhereThePlayerWalksSavedAsPngWithTheSlotAndRestoredWhenTheLevelLoadsAgain() {
        string persistent = PlayerRun.NewPersistentFolder();
        // The lake level (x -42 to 5, the player starting at 0): a walk west to about x -17, back to the map;
        // into the level again and straight back.
        string output = Run(persistent, ToPlayMenu, ToMap, ToLake, IntoLake, "hold Move Horizontal 200", TravelBack,
            "Confirm", "wait 400", TravelBack);
        Assert.Equal(2, States(output).Count(s => s == "[state Game]"));
        var saved = new Texture2D(2, 2);
        saved.LoadImage(File.ReadAllBytes(Path.Combine(persistent, "SavesDir", "1", "St_HillsOverworldLake_0_0.png")));
        // A pixel a world unit, from x -42. The camera's 20-pixel brush paints the black fog white where it looks: at
        // x -17 on the walk, kept by the second visit's load (that visit, standing at 0, reveals x -11 and east);
        // x -40 was never seen.
        Assert.Equal(new Color32(255, 255, 255, 255), (Color32)saved.GetPixel(25, 3));
        Assert.Equal(new Color32(0, 0, 0, 255), (Color32)saved.GetPixel(2, 3));
    }

    // Rules

    [Fact]
    public void FogSavedUnderAnotherFogVersionIsDiscardedWhenALevelLoads() {
        string persistent = PlayerRun.NewPersistentFolder();
        string fog = Path.Combine(persistent, "SavesDir", "1");
        Directory.CreateDirectory(fog);
        File.WriteAllBytes(Path.Combine(fog, "St_HillsOverworldLake_0_0.png"), new Texture2D(11, 7).EncodeToPNG());
        File.WriteAllText(Path.Combine(fog, "version"), "stale");
        Run(persistent, ToPlayMenu, ToMap, ToLake, IntoLake);
        Assert.False(Directory.Exists(fog));
    }
}
