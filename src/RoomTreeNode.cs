/*
 * Represents one placed room in a generated level tree, tracking which of the room's doors and
 * game unit spawns are still free, its position and bounding rectangle, and the doors still to be
 * created toward other nodes. Each node carries a LevelGeneratorMetainfo that spaces out repeats
 * of the same room name and room type; the constructor clones the parent's counters, so each
 * branch counts on its own. canSpawn allows a room only when both its name and type counters are
 * at or below zero, resetSpawnCount re-arms both, and updateSpawnCount lowers every known counter
 * by one. RVI is an integer that is either fixed or drawn from an inclusive range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoomTreeNode
{
    /// <summary>
    /// Per-name counter: a room may spawn again once _repCounter falls to zero or below. It starts
    /// at startCount and resetCount sets it to repetitionCount; a shop starts at 2 and later resets
    /// to 1.
    /// </summary>
    public class RoomGeneratorMetainfo{
        public int startCount = 0;
        public int _repCounter = 0;
        public int repetitionCount = 2;
        public int spawnRating = 1;
        public RoomGeneratorMetainfo(RoomMetadata rm = null){
            if(rm != null){
                switch(rm.type){
                    case RoomType.shop:
                        this.startCount = 2;
                        this.repetitionCount = 1;
                        break;
                    case RoomType.treasury:
                        this.startCount = 3;
                        this.repetitionCount = 1;
                        break;
                    case RoomType.challenge:
                        this.startCount = 3;
                        this.repetitionCount = 1;
                        break;
                    case RoomType.rest:
                        this.startCount = 1;
                        this.repetitionCount = 1;
                        break;
                    default:
                        break;
                }
            }
            // Rooms of other types start at 0, so their name counter does not block a first spawn.
            this._repCounter = this.startCount;
        }

        public void resetCount(){
            this._repCounter = this.repetitionCount;
        }

        public RoomGeneratorMetainfo clone(){
            return new RoomGeneratorMetainfo { _repCounter = this._repCounter, startCount = this.startCount, repetitionCount = this.repetitionCount, spawnRating = this.spawnRating};
        }        
    }

    /// <summary>
    /// Per-type counter with the same countdown rules. Types outside the switch keep 0 in every
    /// field, so their counter starts at 0 and resets to 0 as well.
    /// </summary>
    public class RoomTypeGeneratorMetainfo{
         public int startCount;
         public int repetitionCount;
         public int spawnRating;
         public int _repCounter;
        public RoomTypeGeneratorMetainfo(RoomMetadata rm = null){
            if(rm != null){
                switch(rm.type){
                    case RoomType.shop:
                        this.startCount = 2;
                        this.repetitionCount = 2;
                        break;
                    case RoomType.treasury:
                        this.startCount = 2;
                        this.repetitionCount = 2;
                        break;
                    case RoomType.challenge:
                        this.startCount = 2;
                        this.repetitionCount = 2;
                        break;
                    case RoomType.rest:
                        this.startCount = 1;
                        this.repetitionCount = 2;
                        break;
                    default:
                        break;
                }
            }
            this._repCounter = this.startCount;
        }

        public void resetCount(){
            this._repCounter = this.repetitionCount;
        }

        public RoomTypeGeneratorMetainfo clone(){
            // repetitionCount is copied so that a later resetCount on the clone keeps the type's
            // repeat limit.
            return new RoomTypeGeneratorMetainfo { _repCounter = this._repCounter, startCount = this.startCount, repetitionCount = this.repetitionCount, spawnRating = this.spawnRating};
        }
    }

    public class LevelGeneratorMetainfo{
        public Dictionary<string, RoomGeneratorMetainfo> roomCounter = new Dictionary<string, RoomGeneratorMetainfo>();
        public Dictionary<RoomType, RoomTypeGeneratorMetainfo> typeCounter = new Dictionary<RoomType, RoomTypeGeneratorMetainfo>(new RoomTypeComparer());
        public LevelGeneratorMetainfo(){
            this.roomCounter = new Dictionary<string, RoomGeneratorMetainfo>();
            this.typeCounter = new Dictionary<RoomType, RoomTypeGeneratorMetainfo>(new RoomTypeComparer());
        }

        /// <summary>
        /// Each counter object is cloned, so decrements made in a child node leave the parent's
        /// counters unchanged.
        /// </summary>
        public LevelGeneratorMetainfo clone(){
            LevelGeneratorMetainfo outOb = new LevelGeneratorMetainfo();
            foreach(string s in this.roomCounter.Keys){
                outOb.roomCounter[s] = this.roomCounter[s].clone();
            }

            foreach(RoomType s in this.typeCounter.Keys){
                outOb.typeCounter[s] = this.typeCounter[s].clone();
            }
            return outOb;
        }

        /// <summary>
        /// Counters for a name or type not seen yet are created here, so later updateSpawnCount
        /// calls include them. A first-seen shop gets name and type counters of 2 and is refused
        /// until two updates bring both to 0.
        /// </summary>
        public bool canSpawn(RoomMetadata rm){
            if(!this.roomCounter.ContainsKey(rm.name)){
                this.roomCounter[rm.name] = new RoomGeneratorMetainfo(rm);
            }
            if(!this.typeCounter.ContainsKey(rm.type)){
                this.typeCounter[rm.type] = new RoomTypeGeneratorMetainfo(rm);
            }
            // Both counters must be at or below zero; either one still positive blocks the room.
            if(this.typeCounter[rm.type]._repCounter <= 0 && this.roomCounter[rm.name]._repCounter <= 0){
                return true;
            }
            return false;
        }

        /// <summary>
        /// A counter created here starts at startCount, not repetitionCount: a shop's first reset
        /// sets its name counter to 2, later resets set it to 1.
        /// </summary>
        public void resetSpawnCount(RoomMetadata rm){
            if(!this.roomCounter.ContainsKey(rm.name)){
                this.roomCounter[rm.name] = new RoomGeneratorMetainfo(rm);
            }else{
                this.roomCounter[rm.name].resetCount();
            }
            if(!this.typeCounter.ContainsKey(rm.type)){
                this.typeCounter[rm.type] = new RoomTypeGeneratorMetainfo(rm);
            }else{
                this.typeCounter[rm.type].resetCount();
            }
        }

        /// <summary>
        /// Counters have no lower bound and keep going negative, which canSpawn treats the same as
        /// zero.
        /// </summary>
        public void updateSpawnCount(){
            List<string> keys = new List<string>();
            foreach(string key in this.roomCounter.Keys){
                keys.Add(key);
            }
            foreach(string key in keys){
                this.roomCounter[key]._repCounter -= 1;    
            }

            List<RoomType> types = new List<RoomType>();
            foreach(RoomType key in this.typeCounter.Keys){
                types.Add(key);
                
            }
            foreach(RoomType type in types){
                this.typeCounter[type]._repCounter -= 1;    
            }
        }
    }
    public RoomTreeNode parent;
    public RoomMetadata room = null;
    public RoomBehaviour roomObject;
    public Vector3 startingPos;
    public DoorMetadata mainRouteDoorPrev = null;
    public DoorMetadata mainRouteDoorNext = null;
    public RoomTreeNode mainRouteNextNode = null;
    public RoomTreeNode mainRoutePrevNode = null;

    public int challengePoints = 0;
    public int treasurePoints = 0;

    /// <summary>
    /// Doors of this room still free to connect, built only from the room's active doors.
    /// </summary>
    public DoorMetadataList availableDoors = null;
    public Dictionary<DoorDirection, DoorMetadataList> availableDoorByDirection = null;
    public List<EnemySpawnMetadata> availableEnemySpawns = new List<EnemySpawnMetadata>();

    public List<EnemySpawnMetadata> availableEnemySpawns_forced = null;

    public List<TreasureSpawnMetadata> availableTreasureSpawns = new List<TreasureSpawnMetadata>();

    public List<TreasureSpawnMetadata> availableTreasureSpawns_forced = null;

    public List<GUSpawnMetadata> availableGUSpawns = null;

    /// <summary>
    /// Replaced by a clone of the parent's counters when the node has a parent.
    /// </summary>
    public LevelGeneratorMetainfo levelMetainfo = new LevelGeneratorMetainfo();
    public List<RoomTreeNode> children = new List<RoomTreeNode>();

    public List<ActiveDoor> doorsToCreate = new List<ActiveDoor>();
    public List<NPCController> npcInRoom = new List<NPCController>();
    public List<GameUnit> objInRoom = new List<GameUnit>();

    public Rect boundings;

    /// <summary>
    /// The free door and spawn lists come from the room metadata before the parent's counters are
    /// cloned.
    /// </summary>
    public RoomTreeNode(RoomMetadata roomToUse, RoomTreeNode parent = null){
        this.room = roomToUse;
        this.buildAvailableDoorsList();
        this.buildAvailableSpawnsLists();
        if(parent != null){
            this.levelMetainfo = parent.levelMetainfo.clone();
        }
    }

    /// <summary>
    /// A room counts as terminal when no doors are queued in doorsToCreate, whatever free doors
    /// remain.
    /// </summary>
    public bool isTerminalRoom{
        get{
            return !this.haveOutDoors();
        }
    }

    /// <summary>
    /// Returns null when no free door of this type is left; otherwise the choice is delegated to
    /// getRandomFor with the preference arguments.
    /// </summary>
    public DoorMetadata selectRandomFreeDoor(DoorType typeOfDoor, Vector3 preferredDir, int preferredCoef = 0){
        if(!this.availableDoors.haveDoorFor(typeOfDoor)){
            return null;
        }
        DoorMetadata mb = this.availableDoors.getRandomFor(typeOfDoor, preferredDir, preferredCoef);
        
        return mb;
    }

    public bool haveFreeDoor(DoorType typeOfDoor){
        return this.availableDoors.haveDoorFor(typeOfDoor);
    }

    /// <summary>
    /// The direction is read without a ContainsKey check, so callers must first confirm it with
    /// haveFreeDoor(dir, typeOfDoor).
    /// </summary>
    public DoorMetadata selectRandomFreeDoor(DoorDirection dir, DoorType typeOfDoor){
        DoorMetadataList list = this.availableDoorByDirection[dir];
        return list.getRandomFor(typeOfDoor, Vector3.left, 0);
    }

    public bool haveFreeDoor(DoorDirection dir, DoorType typeOfDoor){
        if(!this.availableDoorByDirection.ContainsKey(dir)){
            return false;
        }
        return this.availableDoorByDirection[dir].haveDoorFor(typeOfDoor);
    }

    public void setPosition(RoomTreeNode parentNode, DoorMetadata doorToMatch, DoorMetadata matchingDoor){
        // Places this room so its matching door lands on the parent's door: parent at (10,0,0),
        // parent door at (8,0,2) and own door at (0,0,2) give a start of (18,0,0).
        this.startingPos = parentNode.startingPos + doorToMatch.position - matchingDoor.position;
        // The bounding rectangle lies in the x-z plane: x and z of the start, room width and room
        // height.
        this.boundings = new Rect(startingPos.x, startingPos.z, room.width, room.height);
    }

    public void setPosition(Vector3 position){
        this.startingPos = position;
        this.boundings = new Rect(startingPos.x, startingPos.z, room.width, room.height);
    }

    public void buildAvailableDoorsList(){
        this.availableDoors = new DoorMetadataList();
        this.availableDoorByDirection = new Dictionary<DoorDirection, DoorMetadataList>();
        for(int i = 0 ; i < this.room.doors.Length; i++){
            if(this.room.doors[i].active){
                this.availableDoors.addDoor(this.room.doors[i]);
                
            }
        }
        // Unlike availableDoors, the per-direction lists copy every door of each direction, active
        // or not.
        foreach(KeyValuePair<DoorDirection, DoorMetadataList> pair in this.room.doorsByDirection){
            if(!this.availableDoorByDirection.ContainsKey(pair.Key)){
                this.availableDoorByDirection[pair.Key] = new DoorMetadataList();
            }
            foreach(DoorMetadata metadata in pair.Value.allDoors){
                this.availableDoorByDirection[pair.Key].addDoor(metadata);    
            }
        }
    }

    public void buildAvailableSpawnsLists(){
        // A fresh list, so spawns removed from this node do not change room.gameUnitSpawns.
        this.availableGUSpawns = new List<GUSpawnMetadata>();

        foreach(GUSpawnMetadata metadata in this.room.gameUnitSpawns){
            this.availableGUSpawns.Add(metadata);
        }
    }

    /// <summary>
    /// A used door is dropped from both views; its directionSymbolic must be a key of
    /// availableDoorByDirection.
    /// </summary>
    public void useDoor(DoorMetadata door){
        this.availableDoors.removeDoor(door);
        this.availableDoorByDirection[door.directionSymbolic].removeDoor(door);
    }

    public void useEnemySpawn(EnemySpawnMetadata en){
        this.availableEnemySpawns.Remove(en);
    }

    public void useTreasureSpawn(TreasureSpawnMetadata tr){
        this.availableTreasureSpawns.Remove(tr);
    }

    public EnemySpawnMetadata getRandomEnemySpawn(){
        if(availableEnemySpawns.Count == 0 ){
            return null;
        }
        // Integer Random.Range excludes its upper bound, so any index in the list can be picked.
        return availableEnemySpawns[UnityEngine.Random.Range(0, availableEnemySpawns.Count)];
    }

    public TreasureSpawnMetadata getRandomTreasureSpawn(){
        if(availableTreasureSpawns.Count == 0 ){
            return null;
        }
        return availableTreasureSpawns[UnityEngine.Random.Range(0, availableTreasureSpawns.Count)];
    }

    public void addActiveDoor(RoomTreeNode _targetRoom, DoorMetadata _targetDoor, bool _doorToMain){
        ActiveDoor ad = new ActiveDoor { targetRoom = _targetRoom, doorToCreate = _targetDoor, doorToMainCourse = _doorToMain };
        this.doorsToCreate.Add(ad);
    }
    public bool haveOutDoors(){
        return this.doorsToCreate.Count != 0;
    }

    /// <summary>
    /// Only the first queued door toward the target is removed; null is returned when none is
    /// queued.
    /// </summary>
    public DoorMetadata removeActiveDoor(RoomTreeNode _targetRoom){
        ActiveDoor ad = null;
        foreach(ActiveDoor door in this.doorsToCreate){
            if(_targetRoom == door.targetRoom){
                ad = door;
                break;
            }
        }
        if(ad != null){
            this.doorsToCreate.Remove(ad);
        }else{
            return null;
        }
        return ad.doorToCreate;
    }
}

/// <summary>
/// Integer that is either fixed (f true, value in fix) or a range from min to max, with max
/// included.
/// </summary>
public class RVI{
    int min;
    int max;
    int fix;
    bool f;

    public RVI(int fixedValue){
        this.fix = fixedValue;
        this.f = true;
    }

    public RVI(int minValue, int maxValue){
        this.f = false;
        this.min = minValue;
        this.max = maxValue;
    }

    public static RVI V(int minValue, int maxValue){
        return new RVI(minValue, maxValue);
    }

    public static RVI V(int fixedValue){
        return new RVI(fixedValue);
    }

    public int get(){
        if(f){
            return fix;
        }
        // Integer Random.Range excludes its upper bound, so max + 1 makes max reachable: V(2,4)
        // yields 2, 3 or 4.
        return UnityEngine.Random.Range(min, max+1);
    }

    /// <summary>
    /// Each bound is rounded on its own, and Mathf.RoundToInt sends .5 to the even integer: V(3,5)
    /// * 0.5 gives 1.5 and 2.5, both 2, so range(2,2).
    /// </summary>
    public static RVI operator* (RVI c1, float c2){
        if(c1.f){
            int val = Mathf.RoundToInt(c1.fix * c2);
            return new RVI( val );
        }
        int min = Mathf.RoundToInt(c1.min * c2);
        int max = Mathf.RoundToInt(c1.max * c2);
        return new RVI(min, max);
    }

    public static RVI operator* (RVI c1, int c2){
        if(c1.f){
            return new RVI( c1.fix * c2);
        }
        return new RVI(c1.min * c2, c1.max * c2);
    }

    public override string ToString(){
        if(f){
            return "fixed("+ fix +")";
        }
        return "range("+ min +","+max+")";
    }
}
