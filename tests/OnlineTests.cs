using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// Issue 14: the network game (J17), the arcade leaderboard and name entry (J18), logging, remote error
// reports, the news feed and social links (J42). Nothing in the game starts the first two or makes the
// news label and social buttons: the player runs the static methods below ("call Game.Tests OnlineTests.X")
// at the main menu, and they print what the test checks.
public class OnlineTests {
    static string Run(params string[] lines) {
        return PlayerRun.Run(PlayerRun.NewPersistentFolder(), new[] { "wait 60", "Confirm", "wait 600" }.Concat(lines).ToArray());
    }

    [Fact]
    public void NetworkGameReplicatesTheServerSceneUnitsToItsClient() {
        string output = Run("call Game.Tests OnlineTests.StartServerAndClient",
            "call Game.Tests OnlineTests+ClientScene.Open", "wait 5", "call Game.Tests OnlineTests.PrintScene");
        Assert.Contains("server started: True, client started: True", output);
        // All twelve units arrive, more messages than the send throttle lets through at once.
        for (int i = 0; i < 12; i++) {
            Assert.Contains($"client unit {i}: Academy_Flowerpot_weird at ({i}.0, 0.0, 2.0)", output);
        }
    }

    // The server's scene: twelve units of the boot's scene manager; one NetworkGame is server and client.
    public static void StartServerAndClient() {
        for (int i = 0; i < 12; i++) {
            SceneManager.Self.addGameUnit("Academy_Flowerpot_weird", new Vector3(i, 0, 2), Quaternion.identity);
        }
        NetworkGame.create();
        bool server = NetworkGame.Self.startServer();
        Console.WriteLine($"server started: {server}, client started: {NetworkGame.Self.connectToServer()}");
    }

    // Once the server has taken the connection (and queued its scene), what arrives builds the client's scene.
    public class ClientScene : SceneManager {
        public static void Open() {
            _self = new GameObject("Client scene").AddComponent<SceneManager>();
        }
    }

    public static void PrintScene() {
        foreach (GameUnit unit in SceneManager.Self.gameUnits.OrderBy(u => u.connector.sceneId)) {
            Console.WriteLine($"client unit {unit.connector.sceneId}: {unit.gameUnitName} at {unit.gameObject.transform.position}");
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

    // Points the code's host names at this machine in /etc/hosts (CI runs as root); a test that cannot stops here.
    static void PointHere(params string[] hosts) {
        foreach (string host in hosts.Where(h => !Scenes.PointsHere(h))) {
            File.AppendAllText("/etc/hosts", "\n127.0.0.1 " + host + "\n");
        }
        Assert.All(hosts, host => Assert.True(Scenes.PointsHere(host), host + " is not pointed at 127.0.0.1"));
    }

    [Fact]
    public void TheLoggersWriteGameLogAndAnErrorIsReportedToTheRemoteLogger() {
        PointHere("logs.example");
        string persistent = PlayerRun.NewPersistentFolder();
        string output = PlayerRun.Run(persistent, "wait 60", "Confirm", "wait 600", "call Game.Tests OnlineTests.ReportAnError");
        string log = File.ReadAllText(Path.Combine(persistent, "game.log"));
        Assert.Contains("[INFO]\t\tPlatform: ", log);
        Assert.Contains("[ERROR]\t\tStateManager: state not found: [NoSuchState]", log);
        Assert.Contains("[ERROR]\t\tTest error report", log);
        Assert.Contains("log server got: POST http://logs.example/debugSystem/log.php?item=TORLETRA Test error report\n", output);
    }

    // The stand-in servers run in the player's process, which lives as long as the call waits for them.
    public static void ReportAnError() {
        using var server = new StandInServer("http://logs.example:80/debugSystem/", "");
        DaldaDexManager.Self.gameStates.changeToState("NoSuchState");
        Debug.LogError("Test error report");
        foreach (string request in server.Received(1)) {
            string[] parts = request.Split('\n');
            Console.WriteLine("log server got: " + parts[0] + " " + Encoding.UTF8.GetString(Convert.FromBase64String(parts[1])));
        }
    }

    [Fact]
    public void TheNewsFeedIsFetchedFromItsAddressAndShown() {
        PointHere("news.example");
        string output = Run("call Game.Tests OnlineTests.ShowNews", "wait 30", "show");
        Assert.Contains("news server got: GET http://news.example/belsaloro/news.php?container=mainmenu&language=english&version=1.0&platform=pc\n", output);
        Assert.Contains("| Two new levels\n", output);
    }

    // The news label of a menu; frames run until the answer arrives and the label takes its first line.
    public static void ShowNews() {
        using var server = new StandInServer("http://news.example:80/belsaloro/", "Two new levels<br>A new boss");
        GameObject news = new GameObject("News", typeof(UILabel), typeof(UIButton), typeof(NewsFader), typeof(GetBelsaloroNews));
        news.GetComponent<GetBelsaloroNews>().container = "mainmenu";
        for (int i = 0; i < 1000 && news.GetComponent<UILabel>().text == ""; i++) {
            System.Threading.Thread.Sleep(10);
            EngineHost.RunFrame();
        }
        Console.WriteLine("news server got: " + server.Received(1)[0].Split('\n')[0]);
    }

    [Fact]
    public void SocialLinksOpenInTheBrowserAndOnTheSteamBuildInTheOverlay() {
        string output = Run("call Game.Tests OnlineTests.OpenSocialLinks");
        Assert.Contains("browser: https://twitter.com/examplegamepage\n", output);
        Assert.Contains("overlay: http://steamcommunity.com/app/STEAM_APP_ID/discussions/0/521643320371335691/\n", output);
    }

    public static void OpenSocialLinks() {
        socialLinks links = new GameObject("Social links").AddComponent<socialLinks>();
        links.openTwitter();
        Console.WriteLine("browser: " + EngineHost.LastOpenedUrl);
        GameOptions.Self.buildPlatform = GameOptions.BuildPlatform.STEAM;
        links.reportBugs();
        Console.WriteLine("overlay: " + string.Join(" ", Steamworks.SteamFriends.OpenedWebPages));
    }
}
