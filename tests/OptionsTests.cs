using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Options and language, and controls remapping, from the start as a player
// goes: main menu -> Options (the second entry) -> Video / Controls / Audio / Language.
static class OptionsRun {
    public static readonly string[] ToOptions = { "wait 60", "Confirm", "wait 600", "key DownArrow", "Confirm", "wait 5" };

    // n entries down a menu: a tap of the down arrow, then a frame with nothing pressed.
    public static IEnumerable<string> Down(int n) => Enumerable.Repeat(new[] { "key DownArrow", "" }, n).SelectMany(x => x);

    public static string[] Lines(params object[] parts) =>
        parts.SelectMany(p => p is string s ? new[] { s } : (IEnumerable<string>)p).ToArray();

    // Options -> Controls -> Keyboard: the key list over the Back/Reset row.
    public static readonly string[] ToKeyboardKeys = Lines(ToOptions, Down(1), "Confirm", "wait 3", "Confirm", "wait 3");

    // From there: up into the key list (its first row, Move up), Confirm, tap K, then Back twice.
    public static readonly string[] RemapMoveUpToK = Lines(ToKeyboardKeys, "Menu Vertical", "", "Confirm", "", "key K", "", "Cancel", "", "Cancel", "wait 3");
}

public class OptionsTests {
    [Fact]
    public void ChangedVideoAudioAndLanguageAreKeptAndAppliedAtTheNextStart() {
        string folder = PlayerRun.NewPersistentFolder();
        PlayerRun.Run(folder, OptionsRun.Lines(OptionsRun.ToOptions,
            // Audio: master volume "-", mute music, back (to the main menu), Options again.
            OptionsRun.Down(2), "Confirm", "wait 5", "Confirm", "", OptionsRun.Down(6), "Confirm", "", "Cancel", "wait 5",
            OptionsRun.Down(1), "Confirm", "wait 5",
            // Video: next quality, next resolution, windowed, Apply, keep (OK), back to Options.
            "Confirm", "wait 5", "Confirm", "", OptionsRun.Down(1), "Confirm", "", OptionsRun.Down(1), "Confirm", "",
            OptionsRun.Down(1), "Confirm", "wait 5", "Confirm", "wait 5", "Cancel", "wait 5",
            // Language: the next one, Italian.
            OptionsRun.Down(3), "Confirm", "wait 5"));

        string next = PlayerRun.Run(folder, OptionsRun.Lines("wait 60", "Confirm", "wait 600", "show",
            OptionsRun.Down(1), "Confirm", "wait 5", "Confirm", "wait 5", "show", "Cancel", "wait 5",
            OptionsRun.Down(2), "Confirm", "wait 5", "show"));
        Assert.Contains("| Gioca\n| Opzioni\n", next);
        Assert.Contains("[state VideoOptions]\n| Low\n| Qualità\n| 1280x720 60Hz\n| Risoluzione\n| In finestra\n", next);
        Assert.Contains("[state AudioOptions]\n| Volume generale / 65\n", next);
        Assert.Contains("| Disattiva musica ON\n", next);
    }

    // Under a locale that writes decimals with a comma, the lowered master volume is saved and read back at the next start.
    [Fact]
    public void AudioSettingsSavedUnderACommaLocaleAreKept() {
        string folder = PlayerRun.NewPersistentFolder();
        string[] toAudio = OptionsRun.Lines(OptionsRun.ToOptions, OptionsRun.Down(2), "Confirm", "wait 5");
        PlayerRun.RunIn("de_DE.UTF-8", folder, OptionsRun.Lines(toAudio, "Confirm", "", "Cancel", "wait 5"));
        Assert.Contains("[state AudioOptions]\n| Master volume / 65\n", PlayerRun.RunIn("de_DE.UTF-8", folder, OptionsRun.Lines(toAudio, "show")));
    }

    // The new resolution and quality hold only while the confirm box counts down: unanswered for
    // its 10 s, the box reverts them and nothing is saved.
    [Fact]
    public void AnUnansweredVideoChangeIsRevertedAndNotSaved() {
        string folder = PlayerRun.NewPersistentFolder();
        string output = PlayerRun.Run(folder, OptionsRun.Lines(OptionsRun.ToOptions, "Confirm", "wait 5",
            "Confirm", "", OptionsRun.Down(3), "Confirm", "wait 5", "show", "wait 600", "show"));
        int box = output.IndexOf("Set quality level to: 1\n| Low\n| Quality\n| 1920x1080 60Hz\n| Resolution\n| Fullscreen\n| Screen mode\n| Apply\n| Back\n| 9\n| OK\n| Cancel\n");
        int revert = output.LastIndexOf("Set quality level to: 0\n");
        Assert.True(box > 0 && revert > box);
        Assert.DoesNotContain("| OK", output.Substring(revert));
        Assert.DoesNotContain("VideoSettings", File.ReadAllText(Path.Combine(folder, "playerprefs.json")));
    }
}

// The gameplay settings: the pause menu's Gameplay screen in the first level (Resume, Audio,
// Gameplay, Quit); its zoom "+" is the second button down from Controls.
public class GameplaySettingsTests {
    static readonly string[] toGameplay = { "Confirm", "wait 5", "Confirm", "wait 400", "Open Menu", "wait 5",
        "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm", "wait 5", "show" };

    [Fact]
    public void AChangedZoomIsKeptAndShownAtTheNextStart() {
        string folder = PlayerRun.NewPersistentFolder();
        string first = PlayerRun.Run(folder, OptionsRun.Lines("wait 60", "Confirm", "wait 3000", PlayerRun.ToCampaign, "wait 10",
            toGameplay, "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm", "wait 5", "show"));
        Assert.Contains("| Zoom level / 3\n", first.Substring(first.IndexOf("| Zoom level / 2\n")));
        Assert.Contains("\"SinglePlayerZoom\": 2", File.ReadAllText(Path.Combine(folder, "playerprefs.json")));

        // Play, save slot 1 (now there), Campaign: the level again.
        string next = PlayerRun.Run(folder, OptionsRun.Lines("wait 60", "Confirm", "wait 3000", "Confirm", "wait 3",
            "Confirm", "wait 5", "Confirm", "wait 10", toGameplay));
        Assert.Contains("| Controls\n| Zoom level / 3\n", next);
    }
}

public class ControlsTests {
    [Fact]
    public void ARemappedKeyIsSavedAndInForceAfterARestart() {
        string folder = PlayerRun.NewPersistentFolder();
        PlayerRun.Run(folder, OptionsRun.RemapMoveUpToK);

        // Kept: Move up shows K; remapping Move down to K too gives Move up Move down's old key.
        string next = PlayerRun.Run(folder, OptionsRun.Lines(OptionsRun.ToKeyboardKeys, "show",
            "Menu Vertical", "", OptionsRun.Down(1), "Confirm", "", "key K", "", "show"));
        Assert.Contains("| K\n| Move up\n| S\n| Move down\n", next);
        Assert.Contains("| S\n| Move up\n| K\n| Move down\n", next);
    }

    // version_c above the controls version a player's files were saved with: the shipped maps are
    // saved over theirs, and the main menu says so.
    [Fact]
    public void ANewerControlsVersionReplacesTheSavedMapsAndTellsThePlayer() {
        string folder = PlayerRun.NewPersistentFolder();
        PlayerRun.Run(folder, OptionsRun.RemapMoveUpToK);
        string prefs = Path.Combine(folder, "playerprefs.json");
        File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"ConstrolsVersion\": 0", "\"ConstrolsVersion\": -1"));

        string next = PlayerRun.Run(folder, OptionsRun.Lines("wait 60", "Confirm", "wait 600", "show", "Cancel", "",
            OptionsRun.ToKeyboardKeys.Skip(3), "show"));
        Assert.Contains("[state MainMenu]\n| The controls have been reset to the new defaults.\n| OK\n| Play\n", next);
        Assert.Contains("| W\n| Move up\n", next);
    }
}
