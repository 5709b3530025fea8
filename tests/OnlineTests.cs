using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The network game, the arcade leaderboard and name entry, logging, remote error reports, the news feed and
// social links. The network game and the main menu's news and social buttons
// run from the start; nothing in the game starts the name entry: the player runs it with "call Game.Tests
// OnlineTests.StartNameEntry" at the main menu.
public class OnlineTests {
    static string Run(params string[] lines) {
        return PlayerRun.Run(PlayerRun.NewPersistentFolder(), new[] { "wait 60", "Confirm", "wait 600" }.Concat(lines).ToArray());
    }

    // From the boot to the third arena, opened in the console's gameplay mode (server or client).
    static IEnumerable<string> ToArenaAs(string mode) => WorldTests.ToPlayMenu.Concat(WorldTests.ToLevelSelect)
        .Concat(WorldTests.OpenConsole).Concat(new[] { "type gameplay " + mode, "key Return", "wait 2" })
        .Concat(WorldTests.CloseConsole).Concat(WorldTests.ToArena);

    // Two players of this machine open the third arena, the first as the server and the second as its client:
    // the client gets each unit of the server's level once (Coso and Cosa with their swords, the player start,
    // the shared inventories), and runs them without an exception.
    [Fact]
    public void AClientPlayerGetsEachUnitOfTheServerPlayersLevelOnce() {
        using var server = new PlayerRun.Started("player.dll", $"\"{PlayerRun.NewPersistentFolder()}\" {Scenes.AllowCheatCodesArgument}");
        server.Write(ToArenaAs("server").Append("call Game.Tests OnlineTests.PrintScene"));
        server.WaitFor("units: ");
        // The server runs frames (about twenty a second) while the client opens the arena.
        bool clientDone = false;
        var frames = new Thread(() => { while (!Volatile.Read(ref clientDone)) { server.Write(new[] { "wait 1" }); Thread.Sleep(50); } });
        frames.Start();
        string client = PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, PlayerRun.NewPersistentFolder(),
            ToArenaAs("client").Concat(new[] { "wait 300", "call Game.Tests OnlineTests.PrintScene" }).ToArray());
        Volatile.Write(ref clientDone, true);
        frames.Join();
        server.Write(new[] { "call Game.Tests OnlineTests.PrintScene" });
        string served = server.End();

        string[] Units(string output) => PlayerRun.Printed(output.Substring(output.LastIndexOf("units: ")), "unit ");
        Assert.Single(Units(served), u => u.Contains(": Coso at "));
        Assert.Equal(2, Units(served).Count(u => u.Contains(": sword1 at ")));
        Assert.Equal(Units(served), Units(client));
        Assert.DoesNotContain("Exception", client);
    }

    // The units of the scene by scene id (none yet before they are sent to a client).
    public static void PrintScene() {
        Console.WriteLine("units: " + SceneManager.Self.gameUnits.Count);
        foreach (GameUnit unit in SceneManager.Self.gameUnits.OrderBy(u => u.connector.sceneId)) {
            Console.WriteLine($"unit {unit.connector.sceneId}: {unit.gameUnitName} at {unit.gameObject.transform.position}");
        }
    }

    [Fact]
    public void NameEntryGivesTheTypedNameWhoseScoreTheLeaderboardKeepsInOrder() {
        string file = Path.Combine(Player.FindDataPath(), "StreamingAssets", "leaderboard.csv");
        File.WriteAllText(file, "500,Coso,BOB\n1500,Coso,ANN\n");
        try {
            // A is taken, down from the blank wraps to Z, the blank is taken as a space.
            string output = Run("call Game.Tests OnlineTests.StartNameEntry", "wait 2", "show",
                "key Space", "wait 1", "key S", "wait 1", "key Space", "wait 1", "key Space", "wait 2", "show");
            Assert.Contains("name entered: [AZ ]", output);
            Assert.Equal("1500,Coso,ANN\n1200,Coso,AZ \n500,Coso,BOB\n", File.ReadAllText(file));
            Assert.Contains("| ANN\n| 1500\n| AZ \n| 1200\n| BOB\n| 500\n", output);
        } finally {
            File.Delete(file);
        }
    }

    // The arcade end of a match: one player enters a name for a score of 1200, which the leaderboard then shows.
    public static void StartNameEntry() {
        new GameObject("LeaderboardManager").AddComponent<LeaderboardManager>();
        MatchScoreGui.create(new[] { "Coso" }, new[] { 1200 }, new[] { 1 }, names => {
            Console.WriteLine("name entered: [" + names[0] + "]");
            LeaderboardManager.Self.addScore(names[0], "Coso", 1200);
            LeaderboardGui.create(5f, null);
        });
    }

    // Points the code's host names at this machine in /etc/hosts (CI runs as root) until disposed, when the file is
    // as it was; a test that cannot stops here.
    sealed class HostsEntries : IDisposable {
        readonly string before = File.ReadAllText("/etc/hosts");

        public HostsEntries(params string[] hosts) {
            foreach (string host in hosts.Where(h => !Hosts.PointsHere(h))) {
                File.AppendAllText("/etc/hosts", "\n127.0.0.1 " + host + "\n");
            }
            Assert.All(hosts, host => Assert.True(Hosts.PointsHere(host), host + " is not pointed at 127.0.0.1"));
        }

        public void Dispose() {
            File.WriteAllText("/etc/hosts", before);
        }
    }

    // With the stand-in servers running (news of the test's own): the main menu shows the news lines in turn, the
    // line with a link opens it when pressed, the social buttons open their pages, and an error goes to game.log and
    // to the log server.
    [Fact]
    public void WithTheStandInServersTheMainMenuShowsTheNewsTheButtonsOpenTheirPagesAndAnErrorIsReported() {
        using var hosts = new HostsEntries("logs.example", "news.example");
        string news = PlayerRun.NewPersistentFolder();
        File.WriteAllText(Path.Combine(news, "mainmenu.english.txt"), "# news\nTwo new levels\nA new boss<link>http://news.example/boss.html\n");
        using var servers = new PlayerRun.Started("Servers.dll", $"\"{news}\"");
        servers.WaitFor("servers running");
        string persistent = PlayerRun.NewPersistentFolder();
        // Each line is shown for five seconds (300 frames): pressing the label while it shows the second opens the link.
        string[] watch = Enumerable.Repeat(new[] { "wait 100", "show", "press A new boss" }, 7).SelectMany(l => l).ToArray();
        // Then the console's setVar of a variable the save does not hold logs an error.
        string output = PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, persistent, new[] { "wait 60", "Confirm", "wait 600" }.Concat(watch)
            .Concat(new[] { "press Twitter", "press Report a bug" }).Concat(WorldTests.OpenConsole)
            .Concat(new[] { "type setVar reportTest 1", "key Return", "wait 300" }).ToArray());
        string received = servers.End(stop: true);

        Assert.Contains("news server got: GET http://news.example/belsaloro/news.php?container=mainmenu&language=english&version=1.0&platform=pc\n", received);
        Assert.Contains("| Two new levels\n", output);
        Assert.Contains("| A new boss\n", output);
        Assert.Contains("OpenURL http://news.example/boss.html\n", output);
        Assert.Contains("OpenURL https://twitter.com/examplegamepage\n", output);
        Assert.Contains("OpenURL http://www.gamestudio.example/bug-report\n", output);
        string log = File.ReadAllText(Path.Combine(persistent, "game.log"));
        Assert.Contains("[INFO]\t\tPlatform: ", log);
        Assert.Contains("[ERROR]\t\tVariable did not exits, creating...", log);
        Assert.Contains("log server got: POST http://logs.example/debugSystem/log.php?item=TORLETRA Variable did not exits, creating...\n", received);
    }
}
