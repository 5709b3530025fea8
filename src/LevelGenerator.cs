/*
 * Loads the room descriptions for one tileset into lookup tables, then turns a tree of placed room
 * nodes into scene rooms, doors and navmesh links. loadMetadata must run first, because it fills
 * every table that the room queries and addRoom read. A subclass's generate builds the
 * RoomTreeNode tree using those queries and LevelRoot's placement bookkeeping. drawLevel then
 * instantiates the nodes over several frames. After the navmesh reports load complete, drawDoor
 * adds the doors and joins navmesh cells across them, and finalizeGeneration plugs every active
 * door slot left without a door with a filler. LevelRoot holds the generated tree, the list of
 * reserved space and the named courses.
 */
using UnityEngine;
using BelnoTec;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using BelnoTec.Pathfind.NavMesh;

/// <summary>
/// The tables below are only ever added to. Loading a second time into the same instance appends to
/// them, and a room name that is already present makes roomsMetadataDictionary.Add throw.
/// </summary>
public abstract class LevelGenerator {
    protected RoomMetadata[] roomsMetadata;
    protected LevelGeneratorBehaviour generatorBehaviour;
    protected string tileset;

    public delegate void OnDrawComplete();

    public abstract void generate(MonoBehaviour mb, LevelRoot level);

    public LevelGenerator(LevelGeneratorBehaviour _generatorBehaviour)
    {
        generatorBehaviour = _generatorBehaviour;
    }

    /// <summary>
    /// Takes the "*.room" files in StreamingAssets/Prefabs whose name without extension starts,
    /// ignoring case, with the tileset plus "_". Tileset "Cave" matches "cave_hall.scene.room". It
    /// then drops the excluded rooms, appends the additional ones and parses each file.
    /// </summary>
    public void loadMetadata(string _tileset, string _additionalRooms = null, string _roomsToRemove = null)
    {
        if (GameOptions.Self.debugFileSystem) {
            Debug.Log("LEVELGENERATOR -> loadMetaData: " + _tileset);
        }
        // Both lists are comma-separated; null counts as empty and empty entries are ignored.
        string[] additionalRoomsList = (_additionalRooms ?? string.Empty).Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] excludeRoomsList = (_roomsToRemove ?? string.Empty).Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

        tileset = _tileset;

        string prefabsDir = Application.streamingAssetsPath + "/Prefabs";

        string[] roomsFile = Directory.GetFiles(prefabsDir, "*.room");
        List<string> roomsFiles = new List<string>();
        for (int i = 0; i < roomsFile.Length; i++)
        {
            if (Path.GetFileNameWithoutExtension(roomsFile[i]).ToLower().StartsWith(tileset.ToLower() + "_"))
            {
                roomsFiles.Add(roomsFile[i]);
            }
        }

        for (int i = 0; i < excludeRoomsList.Length; i++)
        {
            // Removal matches the exact built path, joined with the platform's separator as
            // Directory.GetFiles joins it, and ".scene.room" suffix; a path spelled any other way
            // is not removed.
            roomsFiles.Remove(Path.Combine(prefabsDir, excludeRoomsList[i] + ".scene.room"));
        }

        for (int i = 0; i < additionalRoomsList.Length; i++)
        {
            // Added rooms are not checked here; a file that reads back null is dropped further
            // down.
            roomsFiles.Add(Path.Combine(prefabsDir, additionalRoomsList[i] + ".scene.room"));
        }
        
        roomsMetadata = new RoomMetadata[roomsFiles.Count];
        for (int i = 0; i < roomsMetadata.Length; i++)
        {
            SavedataProperties reader = SavedataProperties.deserializeFromFile(roomsFiles[i]);
            // On a failed read the path is removed, the array shrinks to match, and i steps back
            // so the file that slid into slot i is read next. Earlier entries survive the resize.
            if(reader == null)
            {
                Debug.LogError("Cannot find room "+roomsFiles[i]);
                roomsFiles.RemoveAt(i);
                System.Array.Resize(ref roomsMetadata, roomsFiles.Count);
                i--;
                continue;
            }
            roomsMetadata[i] = new RoomMetadata();
            roomsMetadata[i].name = Path.GetFileNameWithoutExtension(roomsFiles[i]);
            roomsMetadata[i].unitsWidth = reader.getInt("RoomPrefab.width", 0);
            roomsMetadata[i].unitsHeight = reader.getInt("RoomPrefab.height", 0);
            roomsMetadata[i].type = (RoomType)reader.getInt("RoomPrefab.type", 0);
            // There is one door slot per unit along each edge, in this order: bottom, top, left,
            // right. A 3x2 room has 10 slots: 0–2 bottom, 3–5 top, 6–7 left and 8–9 right.
            roomsMetadata[i].doors = new DoorMetadata[roomsMetadata[i].unitsWidth * 2 + roomsMetadata[i].unitsHeight * 2];
            roomsMetadata[i].width = roomsMetadata[i].unitsWidth * RoomBehaviour.unitSize;
            roomsMetadata[i].height = roomsMetadata[i].unitsHeight * RoomBehaviour.unitSize;
            roomsMetadata[i].treasureBoost = reader.getFloat("RoomPrefab.treasureBoost", 1.0f);
            roomsMetadata[i].tierBoost = reader.getInt("RoomPrefab.tierBoost", 0);
            roomsMetadata[i].zoneSpawnTags = reader.getString("RoomPrefab.zoneSpawnTags", null);
            roomsMetadata[i].enemyBoost = reader.getFloat("RoomPrefab.enemyBoost", 1.0f);
            // The short name is the text before the first dot, lowercased, so "Cave_Hall.scene"
            // becomes "cave_hall". A later file with the same short name overwrites the earlier
            // one in roomsByName.
            string shortName = roomsMetadata[i].name.Split('.')[0].ToLower();
            roomsByName[shortName] = roomsMetadata[i];
            for (int j = 0; j < roomsMetadata[i].doors.Length; j++)
            {
                roomsMetadata[i].doors[j] = new DoorMetadata();
                roomsMetadata[i].doors[j].room = roomsMetadata[i];
                roomsMetadata[i].doors[j].index = j;
                roomsMetadata[i].doors[j].active = reader.getBool("RoomPrefab.door" + j + ".active", false);
                roomsMetadata[i].doors[j].typeOfDoor = (uint)reader.getInt("RoomPrefab.door" + j + ".type", 3);

                int iw = j;
                // Bottom and top slots sit at x = widthIndex * unitSize + unitSize / 2. Bottom
                // slots have z = 0 and face back; top slots have z = unitsHeight * unitSize and
                // face forward. In a 3x2 room, slot 4 gives topBot 1 and widthIndex 1, so it is on
                // the top edge, second unit.
                if (j < (roomsMetadata[i].unitsWidth * 2))
                {
                    int topBot = 0;
                    if (iw >= roomsMetadata[i].unitsWidth)
                        topBot = 1;
                    int widthIndex = iw - roomsMetadata[i].unitsWidth * topBot;

                    roomsMetadata[i].doors[j].position = new Vector3(widthIndex * RoomBehaviour.unitSize + RoomBehaviour.unitSize / 2, 0.0f, roomsMetadata[i].unitsHeight * RoomBehaviour.unitSize * topBot);
                    switch (topBot)
                    {
                        case 0:
                            roomsMetadata[i].doors[j].direction = Vector3.back;
                            roomsMetadata[i].doors[j].directionSymbolic = DoorDirection.down;
                            break;
                        case 1:
                            roomsMetadata[i].doors[j].direction = Vector3.forward;
                            roomsMetadata[i].doors[j].directionSymbolic = DoorDirection.up;
                            break;
                    }
                }
                else
                {
                    // Left and right slots come after the 2 * unitsWidth top and bottom slots, so
                    // the index is rebased first. In a 3x2 room, slot 8 gives iw 2, leftRight 1
                    // and heightIndex 0, which is the right edge at x = 3 * unitSize.
                    iw -= roomsMetadata[i].unitsWidth * 2;
                    int leftRight = 0;
                    if (iw >= roomsMetadata[i].unitsHeight)
                    {
                        leftRight = 1;
                    }
                    int heightIndex = iw - roomsMetadata[i].unitsHeight * leftRight;

                    roomsMetadata[i].doors[j].position = new Vector3(roomsMetadata[i].unitsWidth * RoomBehaviour.unitSize * leftRight, 0.0f, heightIndex * RoomBehaviour.unitSize + RoomBehaviour.unitSize / 2);
                    switch (leftRight)
                    {
                        case 0:
                            roomsMetadata[i].doors[j].direction = Vector3.left;
                            roomsMetadata[i].doors[j].directionSymbolic = DoorDirection.left;
                            break;
                        case 1:
                            roomsMetadata[i].doors[j].direction = Vector3.right;
                            roomsMetadata[i].doors[j].directionSymbolic = DoorDirection.right;
                            break;
                    }
                }

                DoorDirection symbDir = roomsMetadata[i].doors[j].directionSymbolic;
                // Only active slots are indexed. Inactive ones keep a position and direction but
                // never appear in roomsByDoor or doorsByDirection.
                if (roomsMetadata[i].doors[j].active)
                {
                    // Both per-direction tables are created together, so roomsByDoorName[symbDir]
                    // exists whenever roomsByDoor[symbDir] does.
                    if (!roomsByDoor.ContainsKey(symbDir))
                    {
                        roomsByDoor[symbDir] = new Dictionary<RoomType, List<RoomMetadata>>(new RoomTypeComparer());
                        roomsByDoorName[symbDir] = new Dictionary<string, RoomMetadata>();
                    }

                    if (!roomsByDoor[symbDir].ContainsKey(roomsMetadata[i].type))
                    {
                        roomsByDoor[symbDir][roomsMetadata[i].type] = new List<RoomMetadata>();
                    }
                    // A room with several active doors on one side is listed only once, so the
                    // uniform pick in getRandomRoomByType is not weighted by how many doors a room
                    // has.
                    if (!roomsByDoor[symbDir][roomsMetadata[i].type].Contains(roomsMetadata[i]))
                        roomsByDoor[symbDir][roomsMetadata[i].type].Add(roomsMetadata[i]);

                    string _shortName = roomsMetadata[i].name.Split('.')[0].ToLower();
                    // Here the first room with a given short name wins, unlike roomsByName, where
                    // the last one wins.
                    if (!roomsByDoorName[symbDir].ContainsKey(_shortName))
                    {
                        roomsByDoorName[symbDir][_shortName] = roomsMetadata[i];
                    }

                    if (!roomsMetadata[i].doorsByDirection.ContainsKey(symbDir))
                    {
                        roomsMetadata[i].doorsByDirection[symbDir] = new DoorMetadataList();
                    }
                    roomsMetadata[i].doorsByDirection[symbDir].addDoor(roomsMetadata[i].doors[j]);
                }
            }

            roomsMetadataDictionary.Add(roomsMetadata[i].name, roomsMetadata[i]);
            if (!roomsByType.ContainsKey(roomsMetadata[i].type))
                roomsByType[roomsMetadata[i].type] = new List<RoomMetadata>();

            roomsByType[roomsMetadata[i].type].Add(roomsMetadata[i]);

            // Position and rotation always come from the room file. If a preset is named and
            // loads, every other field is read from the preset data under that spawn-point kind's
            // prefix instead of from the room's own keys.
            int spawnCount = reader.getInt("RoomPrefab.gameUnitSpawnCount", 0);
            roomsMetadata[i].gameUnitSpawns = new GUSpawnMetadata[spawnCount];
            for (int j = 0; j < spawnCount; j++)
            {
                string _prefix = "RoomPrefab.gameUnitSpawn" + j;
                SavedataProperties pars = reader;
                Vector3 position = pars.getVector3(_prefix + ".position", default(Vector3));
                float rotation = pars.getFloat(_prefix + ".rotation", 0.0f);
                bool isPack = reader.getBool("RoomPrefab.gameUnitSpawn" + j + ".isPack", false);
                string preset = reader.getString("RoomPrefab.gameUnitSpawn" + j + ".preset", string.Empty);
                if (isPack)
                {
                    if (preset != string.Empty)
                    {
                        SavedataProperties preset_data = RoomPackSpawnPointBehaviour.loadPreset(preset);
                        if (preset_data != null)
                        {
                            pars = preset_data;
                            _prefix = "RoomPackSpawnPoint";
                        }
                    }
                    roomsMetadata[i].gameUnitSpawns[j] = new GUPackSpawnMetadata(position, rotation, pars.getFloat(_prefix + ".spawnRadius", 2.0f), pars.getBool(_prefix + ".forceSpawn", false), pars.getBool(_prefix + ".boss", false), pars.getFloat(_prefix + ".spawnPercentual", 100.0f), pars.getString(_prefix + ".packPreset", null), pars.getInt(_prefix + ".tierModifier", 0));
                }
                else
                {
                    if (preset != string.Empty)
                    {
                        SavedataProperties preset_data = RoomSingleSpawnPointBehaviour.loadPreset(preset);
                        if (preset_data != null)
                        {
                            pars = preset_data;
                            _prefix = "RoomSingleSpawnPoint";
                        }
                    }
                    // The mode defaults to 0, which is union, the first member of Mode.
                    roomsMetadata[i].gameUnitSpawns[j] = new GUSingleSpawnMetadata(position, rotation, (GUSingleSpawnMetadata.Mode)pars.getInt(_prefix + ".mode", 0), pars.getBool(_prefix + ".forceSpawn", false), pars.getBool(_prefix + ".boss", false), pars.getFloat(_prefix + ".spawnPercentual", 100.0f), pars.getString(_prefix + ".gameUnitCategories", null), pars.getInt(_prefix + ".tierModifier", 0));
                }
            }
        }
        if (GameOptions.Self.debugFileSystem) {
            Debug.Log("LEVELGENERATOR -> loadMetaData (end)");
        }
    }

    protected Dictionary<string, RoomMetadata> roomsMetadataDictionary = new Dictionary<string, RoomMetadata>(); //Maintains a snapshot of every room by name

    protected Dictionary<RoomType, List<RoomMetadata>> roomsByType = new Dictionary<RoomType, List<RoomMetadata>>(new RoomTypeComparer()); //It allows an easy and fast method to retrieve ramdom rooms
    protected List<RoomBehaviour> rooms = new List<RoomBehaviour>();

    protected Dictionary<DoorDirection, Dictionary<RoomType, List<RoomMetadata>>> roomsByDoor = new Dictionary<DoorDirection, Dictionary<RoomType, List<RoomMetadata>>>(new DoorDirectionComparer());
    protected Dictionary<DoorDirection, Dictionary<string, RoomMetadata>> roomsByDoorName = new Dictionary<DoorDirection, Dictionary<string, RoomMetadata>>(new DoorDirectionComparer());
    protected Dictionary<string, RoomMetadata> roomsByName = new Dictionary<string, RoomMetadata>();
    /// <summary>
    /// drawNode fills this queue and drawLevel drains it. Because it is instance state, nodes
    /// enqueued by a direct drawNode call are drawn by the next drawLevel.
    /// </summary>
    private Queue<RoomTreeNode> drawNodeQueue = new Queue<RoomTreeNode>();
    /// <summary>
    /// This is a coroutine that instantiates one queued node per loop iteration. With a timeout, it
    /// yields for a frame once the real time since the last yield exceeds the timeout, and reports
    /// progress as i / drawCount; with 40 nodes, the status after 10 is 0.25. With no timeout, or
    /// with loadLevelsInOneFrame set, the loop never yields.
    /// </summary>
    public IEnumerator drawLevel(RoomTreeNode startNode, bool generateFillers, OnDrawComplete onComplete, float? timeout = null, SceneManager.LoadingProcess loadingProcess = null) {
        float time = Time.realtimeSinceStartup; 

        drawNode(startNode);
        int i = 0;
        // drawCount is counted before the loop, and _drawNode enqueues nothing, so the reported
        // status never passes 1.
        int drawCount = drawNodeQueue.Count;
        while (drawNodeQueue.Count > 0) {
            _drawNode(drawNodeQueue.Dequeue());
            i++;
            if (GameOptions.Self.loadLevelsInOneFrame)
                continue; //Relentless load system

            if (timeout != null && Time.realtimeSinceStartup - time > timeout.Value) {
                if (loadingProcess != null)
                    loadingProcess.status = (float)i / (float)drawCount;
                yield return Yielders.EndOfFrame;
                time = Time.realtimeSinceStartup;
            }
        }
        
        //this is ESSENTIAL!
        if (loadingProcess != null)
            loadingProcess.status = 1.0f;

        yield return Yielders.EndOfFrame;

        // Doors, fillers and the callback wait for the navmesh to finish loading, because drawDoor
        // and addDoorFiller edit its cells. The starting room is opened one frame later.
        BelnoTec.Pathfind.NavMesh.Navmesh.GetRootNavMesh(null).OnLoadComplete(delegate() {
            drawDoor(startNode);

            finalizeGeneration(generateFillers);
            Easing.easeNextFrame(string.Empty, delegate(Easing es) {
                startNode.roomObject.open();
            });
            if (onComplete != null)
                onComplete();
        });
    }

    /// <summary>
    /// Enqueues the nodes depth-first, parent before children, so drawLevel creates each room
    /// before its subtree. A null node is skipped, and a null children list ends the branch.
    /// </summary>
    public void drawNode(RoomTreeNode startNode) {
        if (startNode == null)
            return;
        drawNodeQueue.Enqueue(startNode);

        if (startNode.children != null)
            foreach (RoomTreeNode child in startNode.children)
                drawNode(child);
    }
    private void _drawNode(RoomTreeNode startNode) {
        //Room
        RoomBehaviour newRoomObj = addRoom(startNode.room.name, startNode.startingPos);
        startNode.roomObject = newRoomObj;

        foreach (GameUnit children in startNode.objInRoom)
        {
            startNode.roomObject.registerObject(children.gameObject);
        }
    }

    /// <summary>
    /// Walks the tree recursively. For each requested door it calls addDoor, then checks two points
    /// 0.4 to either side of the door centre. At each point it links the navmesh cells 0.5 in front
    /// of and 0.5 behind the door in both directions, so paths can cross the doorway.
    /// </summary>
    public void drawDoor(RoomTreeNode startNode)
    {
        if (startNode == null)
            return;

        foreach (ActiveDoor door in startNode.doorsToCreate)
        {
            DoorBehaviour newDoorObj = addDoor(startNode.roomObject, door.doorToCreate, door.targetRoom.roomObject, door.doorToMainCourse);
            DoorBehaviour doorGO = newDoorObj;

            Navmesh navMesh = Navmesh.GetRootNavMesh();
            foreach (int mult in new int[] { -1, 1 })
            {
                Vector3 offset = doorGO.transform.right * 0.4f * mult;
                Navmesh.Key insideCellPos = navMesh.getKey(doorGO.transform.position + offset + doorGO.transform.forward * 0.5f);
                Navmesh.Key outsideCellPos = navMesh.getKey(doorGO.transform.position + offset - doorGO.transform.forward * 0.5f);

                List<Navmesh.Key> insideCell = navMesh.GetCells(insideCellPos.x, insideCellPos.z);
                List<Navmesh.Key> outsideCell = navMesh.GetCells(outsideCellPos.x, outsideCellPos.z);
                // If either side has no cell list, that point is left unlinked.
                if (insideCell == null || outsideCell == null)
                    continue;

                navMesh.AddCells(insideCellPos.x, insideCellPos.z, outsideCellPos);
                navMesh.AddCells(outsideCellPos.x, outsideCellPos.z, insideCellPos);
            }
        }

        foreach (RoomTreeNode child in startNode.children)
        {
            drawDoor(child);
        }
    }

    /// <summary>
    /// Any active slot of a drawn room with no door linked by addDoor gets a filler. room.links is
    /// indexed by the same slot index as metadata.doors.
    /// </summary>
    public void finalizeGeneration(bool generateFillers)
    {
        foreach (RoomBehaviour room in rooms)
        {
            for (int i = 0; i < room.links.Length; i++)
            {
                if (room.links[i].door == null && room.metadata.doors[i].active)
                {
                    addDoorFiller(room, room.metadata.doors[i]);
                }
            }
        }
    }

    protected RoomBehaviour addRoom(string name, Vector3 position)
    {
        GameUnit roomGO = SceneManager.Self.AddScenePrefab(name, position, Quaternion.identity);
        if (roomGO == null)
            return null;
        RoomBehaviour roomBR = roomGO.gameObject.GetComponentInChildren<RoomBehaviour>();

        if (roomBR == null)
            return null;

        roomBR.init(roomsMetadataDictionary[name]);
        rooms.Add(roomBR);
        return roomBR;
    }

    /// <summary>
    /// The slot direction points out of the room: a bottom slot faces back while the room extends
    /// along +z. At two points offset sideways by 0.5, the cell 0.5 inside the wall is cleared, and
    /// the inner cell 1.5 in loses its link to it. An out-of-range key throws inside a try and is
    /// swallowed, so that step is skipped.
    /// </summary>
    void addDoorFiller(RoomBehaviour room, DoorMetadata doorMetadata)
    {
        string _tileset = tileset;
        // The "*" tileset has no prefabs of its own and uses the "dirt" ones.
        if (_tileset == "*")
            _tileset = "dirt";

        DoorFillerTE doorPosMetadata = new DoorFillerTE("StaticObjects/Doors/" + _tileset + "_doorFiller", room.gameObject.transform.position + doorMetadata.position, doorMetadata.direction);

        Vector3 pos = doorPosMetadata.position, dir = doorPosMetadata.direction;
        Quaternion xn = Quaternion.Euler(0.0f, 90.0f, 0.0f);

        Navmesh navMesh = Navmesh.GetRootNavMesh();
        foreach (int mult in new int[] { -1, 1 })
        {
            Vector3 inversePos = xn * dir * 0.5f * mult;
            Vector3 cellPos = pos - dir * 0.5f - inversePos;
            Vector3 nextCellPos = pos - dir * 1.5f - inversePos;

            Navmesh.Key cell = navMesh.getKey(cellPos);
            Navmesh.Key nextCell = navMesh.getKey(nextCellPos);

            try
            {
                navMesh.cells[cell.x - navMesh.minX, cell.z - navMesh.minZ] = null;
            }
            catch { 
            }

            try
            {
                List<Navmesh.Key> farCell = navMesh.GetCells(nextCell.x, nextCell.z);
                if (farCell != null)
                    navMesh.RemoveCells(nextCell.x, nextCell.z, cell);
            }
            catch {
            }
        }
    }

    /// <summary>
    /// Places the tileset's door prefab at the room position plus the slot offset, facing the slot
    /// direction, and links the room's slot to it. It returns null if the prefab or its
    /// DoorBehaviour is missing.
    /// </summary>
    protected DoorBehaviour addDoor(RoomBehaviour room, DoorMetadata doorMetadata, RoomBehaviour adiacentRoom = null, bool doorToMainCourse = true)
    {
        string _tileset = tileset;
        if (_tileset == "*")
            _tileset = "dirt";

        GamePrefab door = SceneManager.Self.addGamePrefabViaResourceManager("StaticObjects/Doors/" + _tileset + "_door", Vector3.zero, Quaternion.identity, false);

        if (door == null)
            return null;

        door.transform.position = room.gameObject.transform.position + doorMetadata.position;
        door.transform.forward = doorMetadata.direction;

        DoorBehaviour doorFuncionality = door.GetComponent<DoorBehaviour>();

        if (doorFuncionality == null)
            return null;

        if (doorToMainCourse)
        {
            doorFuncionality.setMain();
        }

        doorFuncionality.init (doorMetadata);
        room.links[doorMetadata.index].door = doorFuncionality;
        room.links[doorMetadata.index].room = adiacentRoom;
        doorFuncionality.rooms[0] = room;
        if (adiacentRoom != null)
        {
            DoorMetadata adiacentDoorMetadata = null;
            // The matching slot in the adjacent room is found by comparing positions. For example,
            // a top slot at (1.5s, 0, 2s) in a room at the origin matches, in a room at (0, 0,
            // 2s), the bottom slot at (1.5s, 0, 0), which is index 1. Unity's Vector3 == tolerates
            // tiny float differences.
            Vector3 invertedPos = door.transform.position - adiacentRoom.transform.position;
            for (int i = 0; i < adiacentRoom.metadata.doors.Length; i++)
            {
                if (invertedPos == adiacentRoom.metadata.doors[i].position)
                {
                    adiacentDoorMetadata = adiacentRoom.metadata.doors[i];
                    break;
                }
            }

            if (adiacentDoorMetadata != null)
            {
                //Reciprocity
                adiacentRoom.links[adiacentDoorMetadata.index].door = doorFuncionality;
                adiacentRoom.links[adiacentDoorMetadata.index].room = room;
                doorFuncionality.rooms[1] = adiacentRoom;
            }
            else
            {
                Debug.LogError("CANT LINK FIND DOOR SLOT IN ADIACENT ROOM");
            }
        }
        return doorFuncionality;
    }

    /// <summary>
    /// Picks uniformly from all loaded rooms of the type; Random.Range with ints excludes the upper
    /// bound. A type with no rooms throws KeyNotFoundException.
    /// </summary>
    public RoomMetadata getRandomRoomByType(RoomType type)
    {
        List<RoomMetadata> myList = roomsByType[type];
        return myList[UnityEngine.Random.Range(0, myList.Count)];
    }

    /// <summary>
    /// Looks up the lowercased short name in roomsByName, so "Cave_Hall" finds "cave_hall". It
    /// returns null when the name is absent.
    /// </summary>
    public RoomMetadata getRoomByType(string roomName)
    {
        if (roomsByName.ContainsKey(roomName.ToLower()))
        {
            return roomsByName[roomName.ToLower()];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Keeps the rooms of the type that have an active door facing dir which accepts typeOfDoor and
    /// that the metainfo allows (force skips that test), then picks one uniformly. It returns null
    /// when none qualify. A dir that no loaded room has an active door on throws
    /// KeyNotFoundException.
    /// </summary>
    public RoomMetadata getRandomRoomByType(RoomType type, DoorDirection dir, DoorType typeOfDoor, RoomTreeNode.LevelGeneratorMetainfo generatorMetainfo, bool force = false)
    {
        if (!roomsByDoor[dir].ContainsKey(type))
            return null;
        List<RoomMetadata> myList = roomsByDoor[dir][type];
        List<RoomMetadata> temp = new List<RoomMetadata>();
        foreach (RoomMetadata room in myList)
        {
            if (room.doorsByDirection[dir].haveDoorFor(typeOfDoor))
                if (force || generatorMetainfo.canSpawn(room))
                    temp.Add(room);
        }
        
        if(temp.Count == 0)
            return null;
        return temp[UnityEngine.Random.Range(0, temp.Count)];
    }

    /// <summary>
    /// Returns the room only if its short name has an active door facing dir and the metainfo
    /// allows it, or force is set. Unlike the random overload, typeOfDoor is not checked.
    /// </summary>
    public RoomMetadata getRoomByType(string roomName, DoorDirection dir, DoorType typeOfDoor, RoomTreeNode.LevelGeneratorMetainfo generatorMetainfo, bool force = false)
    {
        if (!roomsByDoorName[dir].ContainsKey(roomName.ToLower()))
            return null;
        RoomMetadata room = roomsByDoorName[dir][roomName.ToLower()];
        if (force || generatorMetainfo.canSpawn(room))
            return room;
        else
            return null;
    }
}

/// <summary>
/// Holds one generated level. allRooms and the weighted allRoomsR are kept in step by reservePlace
/// and freePlace, and courses keeps a stack of nodes per path name.
/// </summary>
public class LevelRoot
{
    public RoomTreeNode start = null;
    public RoomTreeNode end = null;
    public LevelGenerator lastGenerator = null;
    public UnityEngine.Random.State lastSeed;
    public List<RoomTreeNode> allRooms = new List<RoomTreeNode>();
    public EvilWRandom<RoomTreeNode> allRoomsR = new EvilWRandom<RoomTreeNode>();
    public Dictionary<string, List<RoomTreeNode>> courses = new Dictionary<string, List<RoomTreeNode>>(); //Map of different path

    public LevelRoot()
    {
    }

    public void generateWith(MonoBehaviour mb, LevelGenerator generator)
    {
        lastGenerator = generator;
        // Generation runs only when no EditorGui singleton exists or when it is in play mode;
        // lastGenerator is recorded either way.
        if (!EditorGui.singletonExists || EditorGui.Self.playMode())
            lastGenerator.generate(mb, this);

    }

    /// <summary>
    /// Draws a reserved node from the weighted set, using the weights passed to reservePlace.
    /// </summary>
    public RoomTreeNode getRandomRoom() {
        return allRoomsR.extractElement();
    }

    public void freePlace(RoomTreeNode nodeToRemove) {
        allRooms.Remove(nodeToRemove);
        allRoomsR.removeElement(nodeToRemove);
    }

    /// <summary>
    /// A node that is already reserved is ignored, so its first weight stays in effect.
    /// </summary>
    public void reservePlace(RoomTreeNode node, float weight) {
        if (!allRooms.Contains(node)) {
            allRooms.Add(node);
            allRoomsR.addElement(node, weight, false);
        }
    }
    /// <summary>
    /// Returns true if the space is free in the current level
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public bool checkPlace(RoomTreeNode node) {//Returns true if the space is free in the current level
        // This is a linear scan, and any overlap with a reserved node makes the place count as
        // taken.
        foreach (RoomTreeNode room in allRooms) {
            if (node.boundings.Overlaps(room.boundings))
                return false;
        }
        return true;
    }

    /// <summary>
    /// The course list is created on first use. After the node is appended, its metainfo spawn
    /// counts are updated and then reset for the node's room, in that order.
    /// </summary>
    public void pushCourse(string courseName, RoomTreeNode newNode)
    {
        if (!courses.ContainsKey(courseName))
        {
            courses[courseName] = new List<RoomTreeNode>();
        }

        courses[courseName].Add(newNode);

        newNode.levelMetainfo.updateSpawnCount();
        newNode.levelMetainfo.resetSpawnCount(newNode.room);
    }

    public void popCourse(string courseName)
    {
        if (!courses.ContainsKey(courseName))
        {
            return; //shouldn't happen, if happen is a bug
        }
        // On a course that exists but is empty, RemoveAt(-1) throws ArgumentOutOfRangeException.
        courses[courseName].RemoveAt(courses[courseName].Count - 1);
    }
}

/// <summary>
/// Compares room types by value and hashes by their underlying integer.
/// </summary>
public struct RoomTypeComparer : IEqualityComparer<RoomType> 
{
    public bool Equals(RoomType x, RoomType y)
    {
        return x == y;
    }
    public int GetHashCode(RoomType x)
    {
        return (int)x;
    }
}

/// <summary>
/// Parsed description of one room file. unitsWidth and unitsHeight count grid units, width and
/// height are the same sizes in world units, and doors holds one slot per edge unit.
/// </summary>
public class RoomMetadata
{
    public string name;
    public int unitsWidth;
    public int unitsHeight;
    public int width;
    public int height;
    public RoomType type;
    public int tierBoost;
    public DoorMetadata[] doors;
    /// <summary>
    /// Contains only active doors, grouped by the side they face; getRandomRoomByType queries it by
    /// direction.
    /// </summary>
    public Dictionary<DoorDirection, DoorMetadataList> doorsByDirection = new Dictionary<DoorDirection, DoorMetadataList>(new DoorDirectionComparer());
    public GUSpawnMetadata[] gameUnitSpawns;
    public Minimap.AreaAsset minimapAsset;
    public bool isStartingRoom;
    public float treasureBoost = 1.0f;
    public float enemyBoost = 1.0f;
    public string zoneSpawnTags = string.Empty;
    public RoomMetadata()
    {
    }
}
