using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

#pragma warning disable SYSLIB0011, SYSLIB0050   // the profile file is a BinaryFormatter stream

// The main menu, play menu, credits, save slots and the profile file, from the start.
public class MenuTests {
    static readonly string[] ToMainMenu = { "wait 60", "Confirm", "wait 600" };
    // Main menu -> Play -> Confirm on slot 1; an empty slot opens the difficulty picker on Normal.
    static readonly string[] NewSlot1 = { "Confirm", "wait 3", "Confirm", "wait 3" };
    // From the picker on Normal: down past the last difficulty to OK, and Confirm.
    static readonly string[] AcceptDifficulty = { "key DownArrow", "wait 2", "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm", "wait 5" };

    static string Run(string persistent, params string[][] parts) => PlayerRun.Run(persistent, parts.SelectMany(p => p).ToArray());

    static string[] States(string output) => PlayerRun.Printed(output, "[state ");

    [Fact]
    public void MainMenuRollsTheCreditsWithTheBackersReturnsAndQuits() {
        string output = Run(PlayerRun.NewPersistentFolder(), ToMainMenu, new[] {
            "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm",   // Credits
            "wait 2800", "show",                                               // past the team pages: the first backers page
            "hold Confirm 70", "wait 5",                                       // held over a second and released: skipped
            "Confirm", "wait 3", "Cancel", "wait 3",                           // Play, and back
            "key DownArrow", "wait 2", "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm", "wait 5", "show" });   // Quit

        Assert.Equal(new[] { "[state Intro]", "[state SavingInfo]", "[state MainMenu]", "[state Credits]", "[state MainMenu]",
            "[state LoadMenu]", "[state MainMenu]" }, States(output));
        Assert.Contains("| Mara Lindqvist / Osvaldo Pirelli / June Hargreave / Tobias Wenn / Ilse Marchetti / Rowan Beck\n", output);
        // The program ended on Quit: the last show printed nothing.
        Assert.DoesNotContain("| Play", output.Substring(output.LastIndexOf("[state MainMenu]")));
    }

    [Fact]
    public void SlotsAreCreatedLoadedAndDeletedByBackingOutOrByHolding() {
        string persistent = PlayerRun.NewPersistentFolder();
        string output = Run(persistent, ToMainMenu, NewSlot1, AcceptDifficulty, new[] {
            "Cancel", "wait 3", "show",                        // play menu -> load menu: slot 1 is filled
            "Confirm", "wait 3", "Cancel", "wait 3",           // slot 1 loads into the play menu, and back
            "key DownArrow", "wait 2", "Confirm", "wait 3",    // slot 2 is created, the picker opens
            "Cancel", "wait 3",                                // backing out deletes it
            "Menu Vertical", "wait 2", "hold Menu Auxiliary 160", "wait 3", "show" });   // slot 1 deleted by holding

        Assert.Equal(new[] { "[state Intro]", "[state SavingInfo]", "[state MainMenu]", "[state LoadMenu]", "[state PlayMenu]",
            "[state LoadMenu]", "[state PlayMenu]", "[state LoadMenu]" }, States(output));
        string[] shows = output.Split("| Back\n");   // the two load menus shown
        Assert.Contains("| Hold to delete", shows[0]);
        Assert.DoesNotContain("| Hold to delete", shows[1]);
        Assert.Contains("EFS: WRITE ALL BYTES GENERIC: SavesDir/2.savegame", output);
        Assert.Empty(Directory.GetFiles(Path.Combine(persistent, "SavesDir")));
    }

    [Fact]
    public void ProfileKeepsTheChosenDifficultyWithItsLivesAndACorruptedFileComesBackFromTheNewestGoodBackup() {
        string persistent = PlayerRun.NewPersistentFolder();
        string saves = Path.Combine(persistent, "SavesDir");
        // Hard: one down from Normal, Confirm, then down past the last difficulty to OK.
        Run(persistent, ToMainMenu, NewSlot1, new[] { "key DownArrow", "wait 2", "Confirm", "wait 2" }, AcceptDifficulty.Skip(2).ToArray());
        Assert.Equal((2, 3), DifficultyAndLives(Path.Combine(saves, "1.savegame")));
        Assert.Equal((1, 4), DifficultyAndLives(Path.Combine(saves, "1.saveBackup1")));   // the profile as made, before the choice

        File.Copy(Path.Combine(saves, "1.savegame"), Path.Combine(saves, "1.saveBackup2"));
        File.WriteAllText(Path.Combine(saves, "1.savegame"), "garbage");
        File.WriteAllText(Path.Combine(saves, "1.saveBackup1"), "garbage");
        string output = Run(persistent, ToMainMenu, new[] { "Confirm", "wait 3", "show" });

        Assert.Equal("garbage", File.ReadAllText(Path.Combine(saves, "1.savegame.corrupted")));
        Assert.Equal(File.ReadAllBytes(Path.Combine(saves, "1.saveBackup2")), File.ReadAllBytes(Path.Combine(saves, "1.savegame")));
        Assert.Contains("| Hold to delete", output);
    }

    // The stored difficulty and lives of a profile file, read without running the profile's own constructor.
    static (int, int) DifficultyAndLives(string file) {
        var fields = new ProfileFields();
        var selector = new SurrogateSelector();
        selector.AddSurrogate(typeof(TorletraProfileSavegame), new StreamingContext(StreamingContextStates.All), fields);
        using (Stream s = File.OpenRead(file))
            new BinaryFormatter { SurrogateSelector = selector }.Deserialize(s);
        return (fields.info.GetInt32("difficulty"), fields.info.GetInt32("challengeLives"));
    }

    sealed class ProfileFields : ISerializationSurrogate {
        public SerializationInfo info;
        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context) { }
        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) {
            this.info = info;
            return obj;
        }
    }
}
