using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

// The campaign, pause menu, HUD, camera and the level flow, through the player program.
public class CampaignTests {
    static readonly string[] toCharacterSelect = ["wait 60", "Confirm", "wait 3000", .. PlayerRun.ToCampaign, "wait 10"];

    static string Run(string folder, params string[] lines) => PlayerRun.Run(folder, toCharacterSelect.Concat(lines).ToArray());

    public static void PrintPositions() {
        foreach (PlayerController player in UnityEngine.Object.FindObjectsOfType<PlayerController>().OrderBy(p => p.connector.gameUnit.gameUnitName)) {
            UnityEngine.Vector3 at = player.transform.position;
            System.Console.WriteLine("player " + player.connector.gameUnit.gameUnitName + " at " + at.x.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + " " + at.z.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    [Fact]
    public void TwoPlayersJoinWithTheKeyboardAndAPadPickTheirCharactersAndTheCountdownStartsTheLevel() {
        // Then the pad's stick walks its player left, down, right and up.
        const string print = "call Game.Tests CampaignTests.PrintPositions";
        string output = Run(PlayerRun.NewPersistentFolder(),
            "Confirm", "wait 5", "joystick connect", "joystick 1 Confirm", "wait 5", "show",
            "Confirm", "wait 5", "joystick 1 Confirm", "wait 500", "show", print, "joystick 1 hold Move Horizontal - 20", print,
            "joystick 1 hold Move Vertical - 20", print, "joystick 1 hold Move Horizontal 20", print, "joystick 1 hold Move Vertical 20", print);
        Assert.Contains("[state SelectCharacter]", output);
        Assert.Contains("Linked player with ID 0 to keyboard", output);
        Assert.Contains("Linked player with ID 1 to joystick", output);
        Assert.Contains("| Coso", output);
        // Both chosen characters play: the HUD shows two health and two mana bars.
        string level = output.Substring(output.IndexOf("[state Game]"));
        Assert.Equal(4, level.Split('\n').Count(l => l == "| 110/110"));
        // Each hold moves Cosa, the pad's player, to a new place, and the opposite poles bring her back;
        // Coso, on the keyboard, stays.
        string[] cosa = PlayerRun.Printed(output, "player Cosa at");
        Assert.Equal(5, cosa.Length);
        Assert.Equal(4, cosa.Distinct().Count());
        Assert.Equal(cosa[0], cosa[4]);
        Assert.Single(PlayerRun.Printed(output, "player Coso at").Distinct());
    }

    [Fact]
    public void TheFirstLevelLoadsPausesAndResumesAndItsExitCompletesItSavingTheUnlockedLevelIntoTheNext() {
        string folder = PlayerRun.NewPersistentFolder();
        var lines = new List<string> {
            "Confirm", "wait 5", "Confirm", "wait 400", "show",
            // The pause menu, its audio options, back, resume.
            "Open Menu", "wait 5", "show", "key DownArrow", "wait 2", "Confirm", "wait 5", "show",
            "Cancel", "wait 5", "Cancel", "wait 5",
        };
        // Walk right to the exit and enter it.
        lines.AddRange(Enumerable.Repeat("key D", 15));
        lines.AddRange(new[] { "wait 10", "key R", "wait 300" });
        string output = Run(folder, lines.ToArray());
        string level = output.Substring(output.IndexOf("[state Game]"));
        Assert.Contains("| 110/110", level);
        Assert.Contains("| Audio", level);
        Assert.Contains("| Back", level);
        // Completed, the level is saved and its exit's graph loads the next one (the jail) in place of the play menu.
        string next = level.Substring(level.IndexOf("Game Saved"));
        Assert.Contains("LOADING BAKED LEVEL MESH", level.Substring(0, level.IndexOf("Game Saved")));
        Assert.Contains("LOADING BAKED LEVEL MESH", next);
        Assert.DoesNotContain("[state ", next);

        Assert.Contains("St_IntroCrater", SavedUnlockedLevels(folder));
    }

    [Fact]
    public void EachRespawnCostsALifeAndDyingWithNoneLeftEndsTheGameUntilRetried() {
        var lines = new List<string> { "Confirm", "wait 5", "Confirm", "wait 300" };
        // Four times: walk into the slime's reach, die (its hits take 10 a second), respawn (Respawn) and look at the HUD.
        for (int i = 0; i < 4; i++) {
            lines.AddRange(Enumerable.Repeat("key A", 60));
            lines.AddRange(new[] { "wait 1300", "key R", "wait 100", "key R", "wait 150", "show" });
        }
        // Into its reach once more with no life left: the game over screen, whose first button retries.
        lines.AddRange(Enumerable.Repeat("key A", 60));
        lines.AddRange(new[] { "wait 1500", "Confirm", "wait 200", "show" });
        string output = Run(PlayerRun.NewPersistentFolder(), lines.ToArray());
        int retried = output.LastIndexOf("LOADING BAKED LEVEL MESH");
        Assert.NotEqual(output.IndexOf("LOADING BAKED LEVEL MESH"), retried);
        string played = output.Substring(0, retried);
        // The lives the HUD showed after each respawn (the line after the health and mana bars): each respawn cost one.
        string[] shown = played.Split('\n');
        var lives = new List<int>();
        for (int i = 2; i < shown.Length; i++) {
            if (shown[i - 2].EndsWith("/110") && shown[i - 1].EndsWith("/110")) {
                lives.Add(int.Parse(shown[i].Substring(2)));
            }
        }
        Assert.Equal(3, lives[0]);
        Assert.Equal(lives.OrderByDescending(l => l), lives);
        Assert.True(lives.Last() < 3);
        // Retry (only on the game over screen) starts the level again with the lives of the difficulty.
        Assert.Contains("\n| 4\n", output.Substring(retried));
    }

    [Fact]
    public void CosoStartsWithASwordWhoseStrikeHurtsTheSlime() {
        // The mouse (whose button is also bound to Strike) aims right, at the slime; a few steps towards it,
        // then Strike: the starting sword's swing fires its bullet into the slime.
        var lines = new List<string> { "Confirm", "wait 5", "Confirm", "wait 400", "mouse 0 540", "wait 20" };
        lines.AddRange(Enumerable.Repeat("key A", 10));
        lines.AddRange(new[] { "call Game.Tests CombatTests.PrintSlime", "Strike", "wait 30", "call Game.Tests CombatTests.PrintSlime" });
        string output = Run(PlayerRun.NewPersistentFolder(), lines.ToArray());
        Assert.DoesNotContain("MISSING_ITEM", output);
        string[] slime = output.Split('\n').Where(l => l.StartsWith("slime at")).ToArray();
        Assert.EndsWith("health 100", slime[0].Trim());
        Assert.EndsWith("health 89", slime[1].Trim());
    }

    // The unlocked levels of save slot 1, read from the saved profile's own fields.
    static List<string> SavedUnlockedLevels(string folder) {
        var formatter = new BinaryFormatter { Binder = new SaveBinder() };
        using Stream file = File.OpenRead(Path.Combine(folder, "SavesDir", "1.savegame"));
        return ((SavedProfile)formatter.Deserialize(file)).unlockedLevels;
    }

    [System.Serializable]
    class SavedProfile : System.Runtime.Serialization.ISerializable {
        public List<string> unlockedLevels;
        SavedProfile(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            unlockedLevels = (List<string>)info.GetValue("unlockedLevels", typeof(List<string>));
        }
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) { }
    }

    // Reads the profile into SavedProfile; everything else as the game reads it.
    class SaveBinder : System.Runtime.Serialization.SerializationBinder {
        readonly VersionDeserializationBinder gameBinder = new VersionDeserializationBinder();
        public override System.Type BindToType(string assemblyName, string typeName) =>
            typeName == typeof(TorletraProfileSavegame).FullName ? typeof(SavedProfile) : gameBinder.BindToType(assemblyName, typeName);
    }
}
