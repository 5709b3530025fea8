using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

// The logic engine, procedural dungeons and the level and scene editor.
public class LogicTests {
    static readonly string[] ToMainMenu = { "wait 60", "Confirm", "wait 600" };

    static string Run(params string[] lines) {
        return PlayerRun.Run(PlayerRun.NewPersistentFolder(), ToMainMenu.Concat(lines).ToArray());
    }

    // On the play menu the console, opened with the scene's cheat code, sets the jail's travel flag; Campaign, the
    // keyboard player joins and confirms: the world map, where the console's openLevel opens the level.
    static string[] OpenLevel(string level) => WorldTests.ToPlayMenu.Concat(new[] { "key C", "key H", "key E", "key A", "key T", "key BackQuote", "wait 30",
        "type setVar jailTravel true", "key Return", "wait 2", "key BackQuote", "wait 30", "Confirm", "wait 5", "Confirm", "wait 5", "Confirm", "wait 400",
        "key BackQuote", "wait 30", "type openLevel " + level, "key Return", "wait 2", "key BackQuote" }).ToArray();

    // The dungeon St_HillsDungeon1, whose scene is the generator's.
    static readonly string[] ToTheDungeon = OpenLevel("St_HillsDungeon1");

    [Fact]
    public void ADungeonIsBuiltFromTheRoomTemplatesWithItsDoorsAndTheSameOneAgainFromItsSeed() {
        string output = PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, PlayerRun.NewPersistentFolder(), ToTheDungeon.Concat(new[] { "wait 120", "call Game.Tests LogicTests.PrintTheDungeon" }).ToArray());
        string[] lines = output.Split('\n');
        string[] level = lines.Where(l => l.StartsWith("level ")).ToArray();
        string[] again = lines.Where(l => l.StartsWith("again ")).Select(l => "level " + l.Substring(6)).ToArray();
        Assert.Equal(level, again);
        // The main course: 3 or 4 rooms between the portal room it starts from and the exit it ends at; a side
        // course that finds no room to place stays empty.
        string[][] courses = level.Select(l => l.Substring(l.IndexOf(':') + 1).Split(" > ", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)).ToArray();
        Assert.StartsWith("level Main:", level[0]);
        Assert.InRange(courses[0].Length, 5, 6);
        Assert.Equal("hillsPortalRoom.scene (0.0, 0.0, 0.0)", courses[0][courses[0].Length - 1]);
        Assert.StartsWith("hillsDungeonExit1.scene", courses[0][courses[0].Length - 2]);
        // Each room of the tree is drawn, one door on each link; the player starts in the start room, which is open.
        string[] rooms = lines.Where(l => l.StartsWith("room ")).ToArray();
        Assert.Equal(courses.Sum(c => c.Length), rooms.Length);
        Assert.Contains("room hillsPortalRoom.scene at (0.0, 0.0, 0.0), open", rooms);
        Assert.Equal(rooms.Length - 1, lines.Count(l => l.StartsWith("door at ")));
        Assert.Contains("players in the start room: 1 of 1", output);
    }

    [Fact]
    public void TheDungeonsLogicsOpenTheDoorsOnTheirTimerAndTheExitTriggersDialogOnceClosedKeepsTheExitInTheSave() {
        string persistent = PlayerRun.NewPersistentFolder();
        string output = WalkToTheExit(persistent, ToTheDungeon.Concat(new[] {
            "wait 30", "call Game.Tests LogicTests.PrintTheLogic",      // loaded, before the rooms' one-second delay
            "wait 110" }).ToArray(), new[] { "wait 120", "show", "call Game.Tests LogicTests.PrintTheLogic",
            "Skip", "wait 60", "call Game.Tests LogicTests.PrintTheLogic",         // the dialog closed by its skip key
            // The pause menu's Quit, confirmed: the level is cleared and saved.
        }.Concat(ProgressionTests.Quit).ToArray());
        // The player walked from the start room through the rooms of the main course into the exit room.
        string[] walked = PlayerRun.Printed(output, "player at ");
        Assert.EndsWith(" in hillsPortalRoom.scene", walked.First());
        Assert.EndsWith(" in hillsDungeonExit1.scene", walked.Last());
        // The exit logic's dialog, with its skip key, before the value is set and the banner shown.
        Assert.Contains("| [Left Mouse Button]\n| You have found the way out of the dungeon!\n", output);
        string[] printed = output.Split('\n').Where(l => l.StartsWith("doors open: ") || l.StartsWith("exit reached: ") || l.StartsWith("message shown: ")).ToArray();
        Assert.Matches(@"^doors open: 0 of [1-9]", printed[0]);
        string all = printed[0].Substring(printed[0].IndexOf(" of ") + 4);
        Assert.Equal(new[] { "exit reached: False", "message shown: False",
            "doors open: " + all + " of " + all, "exit reached: False", "message shown: False",
            "doors open: " + all + " of " + all, "exit reached: True", "message shown: True" }, printed.Skip(1));
        // The next start: slot 1 loads with the value the logic set.
        string next = PlayerRun.Run(persistent, ToMainMenu.Concat(new[] { "Confirm", "wait 3", "Confirm", "wait 3", "call Game.Tests LogicTests.PrintTheLogic" }).ToArray());
        Assert.Contains("exit reached: True", next);
    }

    [Fact]
    public void TheEditorHostedAsInUnityPlacesAUnitATileAndALogicAndSavesALevelThatTheGameThenLoads() {
        string assets = Path.Combine(Player.FindDataPath(), "StreamingAssets");
        var before = Directory.GetFiles(assets, "*", SearchOption.AllDirectories).ToDictionary(f => f, File.ReadAllBytes);
        try {
            string editor = PlayerRun.RunWith("--editor", PlayerRun.NewPersistentFolder(), ToMainMenu.Concat(new[] {
                "show", "key DownArrow", "wait 2", "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm", "wait 35",
                // The scene loader: the first level's scene, found by its name and opened by its preview button.
                "type St_Intro", "wait 2", "button 24", "wait 10",
                // A unit from the palette, found by the filter, put down on the grid under the mouse.
                "field 4", "type Flowerpot_weird", "wait 2", "button 2", "wait 3", "mouse 960 500", "wait 3",
                // A tile from the statics (the filter pinned and dropped first), put down beside it: it joins the tile map.
                "click Statics", "wait 2", "click v", "wait 2", "click Flowerpot_weird", "wait 2",
                "field 4", "type hills_ground", "wait 2", "button 2", "wait 3", "mouse 900 500", "wait 3",
                // The logic tool: a scene logic named hello, started from the default trigger's graph.
                "key Tab", "wait 3", "click Add", "wait 2", "field 3", "type hello", "wait 1",
                "click <empty>", "wait 3", "field 4", "type Defaults", "click Refresh", "wait 2", "click defaultTrigger.logic", "wait 2",
                "click Open", "wait 2", "click Ok", "wait 5",
                // Its graph: a log block in the initial state, with its message.
                "click .hello", "wait 3", "click + block", "wait 3", "click Debug/LEBLog", "wait 3", "field 5", "type Hello from the editor", "wait 2",
                // Saved as the scene of the story level St_Elevatorwait, with the changed graph.
                "click Save as", "wait 3", "field 10", "type St_Elevatorwait", "wait 1", "click Save", "wait 3", "click Save all", "wait 3",
                // Played from the editor (TRY), the scene keeps its tiles as placed.
                "click TRY", "wait 120", "call Game.Tests LogicTests.PrintTheScene" }).ToArray());
            Assert.Contains("| Editor", editor);
            Assert.Contains("[state SceneEditor]", editor);
            Assert.True(File.Exists(Path.Combine(assets, "Scenes", "St_Elevatorwait.scene")));
            // The tile map's table of tile names, saved with the scene.
            Assert.Contains(",hills_ground", Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(assets, "Scenes", "St_Elevatorwait.scene"))));
            Assert.Matches("tile hills_ground of Default at .*, shown\n", editor);

            string game = PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, PlayerRun.NewPersistentFolder(), OpenLevel("St_Elevatorwait").Concat(new[] {
                "wait 300", "call Game.Tests LogicTests.PrintTheScene" }).ToArray());
            string level = game.Substring(game.LastIndexOf("[state Game]"));
            Assert.Contains("Hello from the editor\n", level);
            Assert.Contains("unit Academy_Flowerpot_weird ", level);
            Assert.Contains("with logic SceneLogics/St_Elevatorwait/hello.logic", level);
        } finally {
            foreach (string file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories).Where(f => !before.ContainsKey(f))) {
                File.Delete(file);
            }
            foreach (var file in before.Where(f => !File.Exists(f.Key) || !File.ReadAllBytes(f.Key).SequenceEqual(f.Value))) {
                File.WriteAllBytes(file.Key, file.Value);
            }
            foreach (string dir in Directory.GetDirectories(assets, "*", SearchOption.AllDirectories).OrderByDescending(d => d.Length)) {
                if (!Directory.EnumerateFileSystemEntries(dir).Any()) Directory.Delete(dir);
            }
        }
    }

    [Fact]
    public void TheEditorPlacesABuildingFromThePaletteWithTheBuildingsLogic() {
        // The first level's scene in the editor; the palette's tenth unit (Academy_Bench), put down under the mouse.
        string output = PlayerRun.RunWith("--editor", PlayerRun.NewPersistentFolder(), ToMainMenu.Concat(new[] {
            "key DownArrow", "wait 2", "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm", "wait 35",
            "type St_Intro", "wait 2", "button 24", "wait 10", "gui", "button 11", "wait 3", "mouse 960 500", "wait 3",
            "call Game.Tests LogicTests.PrintTheScene" }).ToArray());
        Assert.Contains("# Academy_Bench", output);
        Assert.DoesNotContain("object not found", output);
        Assert.Matches("unit Academy_Bench Academy_Bench1 at .* with logic Defaults/Building\n", output);
    }

    // The rooms and doors drawn, the courses of the level tree, and the courses the generator builds again
    // from the seed the level recorded.
    public static void PrintTheDungeon() {
        foreach (GameUnit unit in SceneManager.Self.gameUnits) {
            ScenePrefab room = unit.connector.GetComponent<ScenePrefab>();
            if (room != null) {
                Console.WriteLine("room " + room.filename + " at " + unit.gameObject.transform.position
                    + (unit.gameObject.GetComponentInChildren<RoomBehaviour>().isOpen ? ", open" : ""));
            }
        }
        foreach (DoorBehaviour door in UnityEngine.Object.FindObjectsOfType<DoorBehaviour>()) {
            Console.WriteLine("door at " + door.transform.position + " between " + door.rooms[0].transform.parent.GetComponent<ScenePrefab>().filename
                + " and " + door.rooms[1].transform.parent.GetComponent<ScenePrefab>().filename);
        }
        int inStart = GamePlayManager.Self.playingPlayers.Count(p => SceneManager.Self.gameUnits.First(u => u.connector.GetComponent<ScenePrefab>()?.filename == "hillsPortalRoom.scene")
            .gameObject.GetComponentInChildren<RoomBehaviour>().containsWorldPosition(p.playerController.transform.position));
        Console.WriteLine("players in the start room: " + inStart + " of " + GamePlayManager.Self.playingPlayers.Count);
        LevelRoot level = (LevelRoot)typeof(LevelGeneratorBehaviour).GetField("level", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LevelGeneratorBehaviour.Self);
        PrintCourses("level", level);

        LevelConfData conf = BelsalorGameplay.Self.activeLevel.levelConfiguration;
        SCMLevelGenerator.ChallengeGenerator generator = new SCMLevelGenerator.ChallengeGenerator(LevelGeneratorBehaviour.Self);
        generator.loadMetadata(conf.tileset, conf.additionalRooms, conf.roomsToRemove);
        UnityEngine.Random.state = level.lastSeed;
        generator.setGeneratorConfiguration(conf);
        LevelRoot again = new LevelRoot();
        again.generateWith(LevelGeneratorBehaviour.Self, generator);
        PrintCourses("again", again);
    }

    static void PrintCourses(string what, LevelRoot level) {
        foreach (var course in level.courses) {
            Console.WriteLine(what + " " + course.Key + ": " + string.Join(" > ", course.Value.Select(n => n.room.name + " " + n.startingPos)));
        }
    }

    // Plays the lines before, then walks the first player from room to room into the exit, as a user does, then plays
    // the lines after. Each point of the way (PrintTheWay) is walked to along x, then along z, the movement held for
    // as many frames as the distance at the player's pace (a unit in 12 frames): toward -x Move Horizontal held,
    // toward -z Move Vertical (the camera looks back along z), toward +x and +z their other keys, A and S, pressed
    // frame after frame. The player's position is read before each stretch.
    static string WalkToTheExit(string persistent, string[] before, string[] after) {
        using var player = new PlayerRun.Started("player.dll", $"\"{persistent}\" {Scenes.AllowCheatCodesArgument}");
        // Plays the lines and a call that prints, and gives the numbers printed after the answer's start.
        float[] Ask(IEnumerable<string> lines, string call, string answer) {
            player.Write(lines.Append("call Game.Tests LogicTests." + call));
            return player.NextLine(answer).Substring(answer.Length).Split(' ').TakeWhile(w => w != "in")
                .Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
        }
        float[] way = Ask(before, "PrintTheWay", "way: ");
        IEnumerable<string> walk = new string[0];
        for (int i = 0; i < way.Length; i += 2) {
            for (int axis = 0; axis < 2; axis++) {
                float distance = way[i + axis] - Ask(walk, "PrintThePlayer", "player at ")[axis];
                int frames = (int)Math.Round(Math.Abs(distance) * 12);
                walk = frames == 0 ? new string[0] : distance < 0 ? new[] { "hold Move " + (axis == 0 ? "Horizontal " : "Vertical ") + frames }
                    : Enumerable.Repeat(axis == 0 ? "key A" : "key S", frames);
            }
        }
        Ask(walk, "PrintThePlayer", "player at ");
        player.Write(after);
        return player.End();
    }

    // The way from the start room to the exit: for each door of the main course, a point 1.5 before it and one 1.5
    // past it, then the exit room's trigger; as x z pairs.
    public static void PrintTheWay() {
        LevelRoot level = (LevelRoot)typeof(LevelGeneratorBehaviour).GetField("level", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LevelGeneratorBehaviour.Self);
        var rooms = new[] { level.start }.Concat(level.courses["Main"].Where(n => n != level.start)).Select(n => n.roomObject).ToList();
        var way = new List<UnityEngine.Vector3>();
        for (int i = 1; i < rooms.Count; i++) {
            DoorBehaviour door = UnityEngine.Object.FindObjectsOfType<DoorBehaviour>().First(d => d.rooms.Contains(rooms[i - 1]) && d.rooms.Contains(rooms[i]));
            // The door faces out of its first room.
            UnityEngine.Vector3 ahead = door.transform.forward * (door.rooms[0] == rooms[i - 1] ? 1.5f : -1.5f);
            way.Add(door.transform.position - ahead);
            way.Add(door.transform.position + ahead);
        }
        way.Add(SceneManager.Self.gameUnits.First(u => u.gameUnitName == "Trigger").gameObject.transform.position);
        Console.WriteLine("way: " + string.Join(" ", way.Select(v => FormattableString.Invariant($"{v.x:F2} {v.z:F2}"))));
    }

    // The first player's x and z, and the room it is in.
    public static void PrintThePlayer() {
        UnityEngine.Vector3 at = GamePlayManager.Self.playingPlayers[0].playerController.transform.position;
        RoomTreeNode room = LevelGeneratorBehaviour.Self.getNodeAtCoords(at);
        Console.WriteLine(FormattableString.Invariant($"player at {at.x:F2} {at.z:F2} in {room?.room.name}"));
    }

    // The doors open, the savegame's value the exit logic keeps, and the message it shows.
    public static void PrintTheLogic() {
        DoorBehaviour[] doors = UnityEngine.Object.FindObjectsOfType<DoorBehaviour>();
        Console.WriteLine("doors open: " + doors.Count(d => d.getIsOpen()) + " of " + doors.Length);
        Console.WriteLine("exit reached: " + TorletraProfileSavegame.GetSavedBool("hillsDungeonExitReached"));
        Console.WriteLine("message shown: " + (GuiMessagePanel.Self.otherMessageInfo.text == CatalogManager.Self["DUNGEON_EXIT_REACHED"]));
    }

    // The units and static objects of the scene being edited or played.
    public static void PrintTheScene() {
        foreach (GameUnit unit in SceneManager.Self.gameUnits) {
            Console.WriteLine("unit " + unit.gameUnitName + " " + unit.gameUnitLogicID + " at " + unit.gameObject.transform.position
                + (unit.connector.logicGraph != null ? " with logic " + unit.connector.aiFileName : ""));
        }
        foreach (GamePrefab prefab in SceneManager.Self.gamePrefabs) {
            Console.WriteLine("static " + prefab.name + " at " + prefab.transform.position);
        }
        foreach (var map in TileMap3dManager.Self.maps) {
            foreach (var cell in map.Value.tiles) {
                foreach (TileMap3dManager.Tile tile in cell.Value.tiles) {
                    Console.WriteLine("tile " + tile.name + " of " + map.Key + " at " + cell.Key + " layer " + tile.layer + (tile.tileBehaviour != null ? ", shown" : ""));
                }
            }
        }
    }
}
