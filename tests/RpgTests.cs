using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

#pragma warning disable SYSLIB0011, SYSLIB0050   // the profile file is a BinaryFormatter stream

// Jobs 14 and 15 (belief trees, quests) as far as they run without a level: the profile's rules.
public class RpgTests {
    // J27: a quest's progress lives in the loaded profile; the quest log lists what is started.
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

    // J25: a profile saved with other belief trees (StreamingAssets/version_b) loads with its trees
    // reset and tells the player so; its level stays.
    [Fact]
    public void ASaveOfAnOlderBeliefVersionLoadsWithItsTreesResetAndThePlayerTold() {
        string persistent = PlayerRun.NewPersistentFolder();
        string[] toMainMenu = { "wait 60", "Confirm", "wait 600" };
        PlayerRun.Run(persistent, toMainMenu.Concat(new[] { "Confirm", "wait 3", "Confirm", "wait 3",
            "key DownArrow", "wait 2", "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm", "wait 5" }).ToArray());
        string save = Path.Combine(persistent, "SavesDir", "1.savegame");
        RewriteProfile(save, new Dictionary<string, object> { { "beliefsVersion", 6 }, { "experienceLevel", 4 } });

        string output = PlayerRun.Run(persistent, toMainMenu.Concat(new[] { "Confirm", "wait 3", "Confirm", "wait 5", "show" }).ToArray());

        Assert.Contains("[state PlayMenu]", output);
        Assert.Contains("| Lv.4\n", output);
        Assert.Contains("| The beliefs have been updated.\n", output);
    }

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
