using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The developer console with its cheat and secret codes, the cutscene gallery with video
// playback, the states only a state change enters (disclaimer, attract mode, attract video) and demo mode.
public class ConsoleTests {
    static readonly string[] ToMainMenu = { "wait 60", "Confirm", "wait 600" };
    // The scene's cheat code typed key by key, then the console's toggle key.
    static readonly string[] OpenConsole = { "key C", "key H", "key E", "key A", "key T", "key BackQuote", "wait 30" };

    // The lines that `show` printed, in order.
    static List<string> Shown(string output) =>
        output.Split('\n').Where(l => l.StartsWith("| ")).Select(l => l.Substring(2).TrimEnd('\r')).ToList();

    static string Run(string persistent, params string[][] parts) =>
        PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, persistent, parts.SelectMany(p => p).ToArray());

    [Fact]
    public void TheTypedCheatCodeEnablesTheConsoleWhichRunsCommands() {
        string output = Run(PlayerRun.NewPersistentFolder(), ToMainMenu, new[] { "key BackQuote", "wait 30" }, OpenConsole,
            new[] { "type demo enable", "key Return", "wait 2", "type xyzzy", "key Return", "wait 2", "show",
                    "type help", "key Return", "wait 2", "show" });
        // Before the cheat code the toggle key leaves the console shut: it opens (and pauses the controls) once.
        Assert.Single(output.Split('\n'), l => l.Trim() == "REWIRED: toggleRewiredControls True");
        string console = string.Join("\n", Shown(output));
        Assert.Contains("*** Available commands ***", console);
        Assert.Contains("Demo Mode Enabled", console);
        Assert.Contains("ERROR: Command <xyzzy> not found", console);
    }

    [Fact]
    public void AnUnlockedCutscenePlaysItsVideoAndReturnsToTheGallery() {
        string output = Run(PlayerRun.NewPersistentFolder(), ToMainMenu, OpenConsole,
            new[] { "type setVar cutsceneSeen1 true", "key Return", "wait 1", "key BackQuote", "wait 30",
                    "state CutsceneMenu", "wait 5", "show", "Confirm", "wait 3", "show", "wait 60", "show" });
        Assert.Contains("[state CutsceneMenu]", output);
        // The first cutscene is unlocked, the other five show the locked entry, then Back; the gallery is gone
        // while the one-second video plays (only its subtitle may show) and is rebuilt when it ends.
        List<string> shown = Shown(output);
        List<string> gallery = shown.Take(7).ToList();
        Assert.NotEqual(gallery[0], gallery[1]);
        Assert.Single(gallery.Skip(1).Take(5).Distinct());
        Assert.Equal("Back", gallery[6]);
        Assert.Equal(gallery, shown.Skip(shown.Count - 7));
        Assert.InRange(shown.Count, 14, 15);
    }

    [Fact]
    public void DisclaimerAndAttractModesLeadToTheMainMenuAndTheDemoCodeImportsTheDemoSaves() {
        string persistent = PlayerRun.NewPersistentFolder();
        Directory.CreateDirectory(Path.Combine(persistent, "DemoConfig"));
        for (int i = 1; i <= 3; i++) {
            File.WriteAllText(Path.Combine(persistent, "DemoConfig", i + ".demo"), "demo save " + i);
        }
        string output = Run(persistent, ToMainMenu,
            new[] { "state Disclamer", "wait 5", "show", "Confirm", "wait 5", "key Space", "wait 5",
                    "state AttractModeVideo", "wait 70",
                    "key UpArrow", "wait 1", "key UpArrow", "wait 1", "key DownArrow", "wait 1", "key DownArrow", "wait 1",
                    "key LeftArrow", "wait 1", "key LeftArrow", "wait 1", "key RightArrow", "wait 1", "key RightArrow", "wait 5" });
        string[] states = PlayerRun.Printed(output, "[state ");
        Assert.Equal(new[] { "[state Intro]", "[state SavingInfo]", "[state MainMenu]", "[state Disclamer]", "[state AttractMode]",
            "[state MainMenu]", "[state AttractModeVideo]", "[state MainMenu]" }, states);
        // The disclaimer's text was shown alone.
        Assert.Single(Shown(output));
        // The demo-mode combo on the main menu turns demo mode on, which copies the demo saves over the slots.
        for (int i = 1; i <= 3; i++) {
            Assert.Equal("demo save " + i, File.ReadAllText(Path.Combine(persistent, "SavesDir", i + ".savegame")));
        }
    }

    [Fact]
    public void AMenuLeftIdleInDemoModeGoesToTheAttractVideo() {
        // Idle for 31 s on the main menu, then again with demo mode on (demoModeVideoWait is 30 s).
        string output = Run(PlayerRun.NewPersistentFolder(), ToMainMenu, new[] { "wait 1860" }, OpenConsole,
            new[] { "type demo enable", "key Return", "wait 2", "key BackQuote", "wait 1860" });
        // Only the idle menu in demo mode (after the console that enabled it was closed) went to the video.
        Assert.Equal(new[] { "[state Intro]", "[state SavingInfo]", "[state MainMenu]", "[state AttractModeVideo]" },
            PlayerRun.Printed(output, "[state ").Take(4));
        string[] lines = output.Split('\n');
        Assert.True(Array.FindIndex(lines, l => l.Trim() == "REWIRED: toggleRewiredControls False") < Array.FindIndex(lines, l => l.StartsWith("[state AttractModeVideo]")));
    }

    // KonamiCodeManager toggles on player 1's up, up, down, down, right, left, right, left, Fire2, Fire1.
    [Fact]
    public void TheKonamiSequenceTogglesItsSwitch() {
        string[] keys = { "W", "W", "S", "S", "D", "A", "D", "A", "LeftShift", "Space" };
        string output = Run(PlayerRun.NewPersistentFolder(), ToMainMenu, keys.SelectMany(k => new[] { "key " + k, "wait 1" }).ToArray(),
            new[] { "call Game.Tests ConsoleTests.PrintKonami" });
        Assert.Contains("konami: True\n", output);
    }

    public static void PrintKonami() => System.Console.WriteLine("konami: " + KonamiCodeManager.Self.onoff);
}
