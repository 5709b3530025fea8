using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

// Issue 13: the logic engine (J40), procedural dungeons (J16) and the level and scene editor (J39).
public class LogicTests {
    static readonly string[] ToMainMenu = { "wait 60", "Confirm", "wait 600" };

    static string Run(params string[] lines) {
        return PlayerRun.Run(PlayerRun.NewPersistentFolder(), ToMainMenu.Concat(lines).ToArray());
    }

    [Fact]
    public void AGraphWithTypedSocketsIsSavedAndLoadedByTheGameAsUnityWroteIt() {
        string output = Run("call Game.Tests LogicTests.SaveAndLoadATypedGraph");
        Assert.Contains("socket OnMessage: MDMessage", output);
        Assert.Contains("socket Propagate: GameUnit", output);
        Assert.Contains("socket Value: LEBPropertyValue", output);
        Assert.Contains("variable Counter: System.Int32", output);
        // A Type is kept as Mono kept it: a UnitySerializationHolder record naming the type.
        Assert.Contains("type holder: True, runtime type: False", output);
    }

    // At the main menu: a graph of blocks and a variable found by name as the editor finds them, saved
    // and loaded by LogicEngineGraph.
    public static void SaveAndLoadATypedGraph() {
        LogicEngineGraph graph = new LogicEngineGraph();
        LEState state = new LEState("InitState");
        graph.addGraphElement(state);
        foreach (string block in new[] { "LEBReceiveMessage", "LEBPropagateGameUnit", "LEBSendValue" }) {
            state.addBlock(LEBlocksManager.instantiateBlock(block));
        }
        LEVariable counter = LEVariablesManager.instantiateVariable("LEVLocal", "Counter");
        counter.valueType = typeof(int);
        graph.addGraphElement(counter);

        string name = "LogicTests_" + Guid.NewGuid().ToString("N");
        string file = UnityEngine.Application.streamingAssetsPath + "/LogicEngine/" + name + ".logic";
        try {
            LogicEngineGraph.saveToFile(name, graph);
            LogicEngineGraph loaded = LogicEngineGraph.loadFromFile(name);
            foreach (LEBlock block in ((LEState)loaded.graphElements["InitState"]).blocks) {
                foreach (LESocket socket in block.sockets.Values) {
                    Console.WriteLine("socket " + socket.name + ": " + socket.valueType);
                }
            }
            Console.WriteLine("variable Counter: " + ((LEVariable)loaded.graphElements["Counter"]).valueType);
            string bytes = Encoding.UTF8.GetString(File.ReadAllBytes(file));
            Console.WriteLine("type holder: " + bytes.Contains("System.UnitySerializationHolder") + ", runtime type: " + bytes.Contains("RuntimeType"));
        } finally {
            File.Delete(file);
        }
    }
}
