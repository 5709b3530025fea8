/*
 * Drives level creation for a scene as a MonoBehaviour singleton: Awake publishes the instance
 * through Self and singletonExits, and OnDestroy clears both. When the scene loads, generate reads
 * the active level's configuration from BelsalorGameplay and passes it to a ChallengeGenerator. It
 * then has a new LevelRoot built with that generator and starts a coroutine that draws the level,
 * with a registered loading process tracking it. buildMinimap, getNodeAtCoords and the levelinfo
 * console command all read the LevelRoot this produces, so they depend on generate having run
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;



public class LevelGeneratorBehaviour : MonoBehaviour {

	private SCMLevelGenerator.ChallengeGenerator generator;
	
    private static LevelGeneratorBehaviour _self;

	private LevelRoot level;

	private bool generateFillers	= true;

	private Minimap minimap;

	public static LevelGeneratorBehaviour Self {
		get { return _self ; }
	}
	public static bool singletonExits;

	void Awake() {



		_self = this;
		singletonExits = true;
	}

	void OnSceneLoaded(){
		CodeTimer.Start("LOAD: Level Generation", true);

		// In the editor GUI or on a network client the component disables itself before generating
		// or registering commands, so level stays null there.
		if (EditorGui.singletonExists || NetworkGame.mode == NetworkGame.Mode.client	) {
			this.enabled = false;
			return;
		}

		this.generate();
		registerConsoleCommands();
        CodeTimer.Stop("LOAD: Level Generation");
	}
    
	void OnDestroy() {
		// Clears the static handles so Self returns null after destruction, and destroys the
		// minimap that generate created.
		_self = null;
        singletonExits = false;
        if (minimap != null)
			Destroy(minimap.gameObject);
	}

	void generate() {
		LevelConfData oldLevelConfiguration = BelsalorGameplay.Self.activeLevel.levelConfiguration;

		generator = new SCMLevelGenerator.ChallengeGenerator(this);
		if (generator == null) {
			Debug.LogError("GENERATOR IS NULL, cant generate level");
			return; 
		}
		
		generator.loadMetadata(oldLevelConfiguration.tileset, oldLevelConfiguration.additionalRooms, oldLevelConfiguration.roomsToRemove);
		int rnd = System.Environment.TickCount;
        // Seeding Unity's Random from the tick count gives a different layout on each load, since
        // every later random draw in generation follows from this state.
        UnityEngine.Random.InitState(System.Environment.TickCount);
		generator.setGeneratorConfiguration(oldLevelConfiguration);
		level = new LevelRoot();
        level.generateWith(this, generator);
		minimap = Minimap.create();
		var loadingProcess = new SceneManager.LoadingProcess();
		SceneManager.Self.registerLoadingProcess(loadingProcess);
		StartCoroutine(generator.drawLevel(level.start, generateFillers, () => {
			if (!EditorGui.singletonExists)
				if (CameraController.singletonExists)
					TileMap3dManager.Self.GenerateTree();
		}, 0.1f, loadingProcess));
	}

	public void buildMinimap() {
		// Rooms whose roomObject is still null are skipped, so calling this before rooms have
		// objects adds fewer rooms.
		foreach (RoomTreeNode currentNode in level.allRooms) {
			if (currentNode.roomObject != null) {
				minimap.addRoom(currentNode.roomObject);
			}
		}
	}

	/// <summary>
	/// Gets the node from coords based on generated boundings. WARNING, it's potentially very expensive in terms of performance, so use evil wisely!
	/// </summary>
	/// <returns>The node at coords.</returns>
	/// <param name="coords">Coords.</param>
	public RoomTreeNode getNodeAtCoords(UnityEngine.Vector3 coords) {
		// The y component is dropped and x and z form the 2D point, so (3, 7, -2) is tested as (3,
		// -2). The scan is linear over every room and returns the first room whose boundings
		// contain the point, or null if none does.
		UnityEngine.Vector2 flatenCoords = new UnityEngine.Vector2(coords.x, coords.z);
		foreach (RoomTreeNode currentNode in level.allRooms) {
			if (currentNode.boundings.Contains(flatenCoords)) 
				return currentNode;
		}
		return null;
	}

	#region ConsoleCommands
	void registerConsoleCommands() {

		EvilConsole.registerCommand("levelinfo", delegate(string command, string param, string[] parArray)
		{
			// A single element prints usage and two elements is an incomplete request. With three
			// or more, a subcommand runs only when the second element is "courses"; any other
			// second word does nothing.
			if (parArray.Length == 1) {
				EvilConsole.log("levelinfo [courses(list|<coursename>)]");
			} else if (parArray.Length == 2) {
				EvilConsole.log("Wrong format for " + param);
			} else if (parArray[1] == "courses") {
				switch (parArray[2]) {
					case "list":
						displayCoursesInfo();
						break;

					default:
						displaySpecificCourse(parArray[2]);
						break;
				}

			}
		},
			"levelinfo [courses(list|<coursename>)]", null);
	}
	
	void displayCoursesInfo() {
		EvilConsole.title("Level Generator: courses");
		EvilConsole.log("Level number: " + BelsalorGameplay.Self.activeLevel.levelNumber);
		EvilConsole.log("Main Course len: " + BelsalorGameplay.Self.activeLevel.levelConfiguration.roomsCount);
		EvilConsole.log("Side number: " + BelsalorGameplay.Self.activeLevel.levelConfiguration.secondaryComplexity);
		EvilConsole.log("Side len: " + BelsalorGameplay.Self.activeLevel.levelConfiguration.secondaryLength);

		// {0,-20} left-aligns each value in 20 characters so course names and room counts line up
		// as columns.
		EvilConsole.log(String.Format("{0,-20}{1,-20}", "Course name", "Room count"));
		foreach (KeyValuePair<string, List<RoomTreeNode>> kvp in this.level.courses) {
			EvilConsole.log(String.Format("{0,-20}{1,-20}", kvp.Key, kvp.Value.Count));
		}
	}
	
	void displaySpecificCourse(string name) {
		EvilConsole.title("Level Generator: course " + name);
		if (this.level.courses.ContainsKey(name) == false) {
			EvilConsole.log("Course not found in current level");
			return;
		}
		
		// The Treasures column is filled from objInRoom.Count, the units spawned into the room,
		// while TP shows treasurePoints.
		EvilConsole.log(String.Format("{0,-30}{1,8}{2,8}{3,8}{4,8}", 
									  "Room", "CP", "NPC", "TP", "Treasures"));
		
		foreach (RoomTreeNode rtn in this.level.courses[name]) {
			EvilConsole.log(
				String.Format("{0,-30}{1,8}{2,8}{3,8}{4,8}", 
							  rtn.room.name,
							  rtn.challengePoints,
							  rtn.npcInRoom.Count,
							  rtn.treasurePoints,
							  rtn.objInRoom.Count));
		}
	}
	#endregion

}
