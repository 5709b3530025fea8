using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

// Jobs 6, 7 (campaign, pause menu, HUD, camera) and the level flow, through the player program. The line
// "campaign 1" stands for the load menu's save slot and the play menu's Campaign button.
public class CampaignTests {
    static readonly string[] toCharacterSelect = { "wait 60", "Confirm", "wait 700", "campaign 1", "wait 10" };

    static string Run(string folder, params string[] lines) => PlayerRun.Run(folder, toCharacterSelect.Concat(lines).ToArray());

    [Fact]
    public void TwoPlayersJoinWithTheKeyboardAndAPadPickTheirCharactersAndTheCountdownStartsTheLevel() {
        string output = Run(PlayerRun.NewPersistentFolder(),
            "Confirm", "wait 5", "joystick connect", "joystick 1 Confirm", "wait 5", "show",
            "Confirm", "wait 5", "joystick 1 Confirm", "wait 500", "show");
        Assert.Contains("[state SelectCharacter]", output);
        Assert.Contains("Linked player with ID 0 to keyboard", output);
        Assert.Contains("Linked player with ID 1 to joystick", output);
        Assert.Contains("| Coso", output);
        // Both chosen characters play: the HUD shows two health and two mana bars.
        string level = output.Substring(output.IndexOf("[state Game]"));
        Assert.Equal(4, level.Split('\n').Count(l => l == "| 110/110"));
    }

    [Fact]
    public void TheFirstLevelLoadsPausesAndResumesAndItsExitCompletesItSavingTheUnlockedLevel() {
        string folder = PlayerRun.NewPersistentFolder();
        var lines = new List<string> {
            "Confirm", "wait 5", "Confirm", "wait 400", "show",
            // The pause menu, its audio options, back, resume.
            "Open Menu", "wait 5", "show", "key DownArrow", "wait 2", "Confirm", "wait 5", "show",
            "Cancel", "wait 5", "Cancel", "wait 5",
        };
        // Walk right to the exit and enter it.
        lines.AddRange(Enumerable.Repeat("key D", 15));
        lines.AddRange(new[] { "wait 10", "key R", "wait 60" });
        string output = Run(folder, lines.ToArray());
        string level = output.Substring(output.IndexOf("[state Game]"));
        Assert.Contains("LOADING BAKED LEVEL MESH", level);
        Assert.Contains("| 110/110", level);
        Assert.Contains("| Audio", level);
        Assert.Contains("| Back", level);
        Assert.Contains("[state PlayMenu]", level);

        Assert.Contains("St_IntroCrater", SavedUnlockedLevels(folder));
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
        readonly VersionDeserializationBinder game = new VersionDeserializationBinder();
        public override System.Type BindToType(string assemblyName, string typeName) =>
            typeName == typeof(TorletraProfileSavegame).FullName ? typeof(SavedProfile) : game.BindToType(assemblyName, typeName);
    }
}
