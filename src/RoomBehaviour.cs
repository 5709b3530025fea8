/*
 * Tracks one room's occupants and doors. Characters, object behaviours, door mechanisms and
 * interest points register themselves with the room. Update builds the fog of war once the spatial
 * grid is ready, and reports the room clear to its logic units once no registered NPC is alive.
 * After open() is called, Update drives the linked doors from the averaged progress of the room's
 * door mechanisms. A closed room keeps fog on its characters and its object behaviours disabled,
 * and open() reverses both; boss defeats or a direct roomCompleted() call open every linked door
 * and notify the behaviours, once.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomBehaviour : MonoBehaviour {
	private List<CharacterController> characters = new List<CharacterController>();
	private List<RoomObjectBehaviour> behaviours = new List<RoomObjectBehaviour>();
	private List<DoorMechanism> doorMechanisms = new List<DoorMechanism>();
	private List<InterestPointBehaviour> interestPoints = new List<InterestPointBehaviour>();
	
	public List<GameUnitConnector> roomLogics = new List<GameUnitConnector>();
	public List<Transform> npcSpawnPoints = new List<Transform>();
	public List<Transform> objectSpawnPoints = new List<Transform>();
	
	public MinimapArea minimapRoom;
	public Link[] links;
	public RoomMetadata metadata;
	
	private FogOfWarRenderer fogOfWar;
	private GameUnitConnector roomConnector;
	
	private bool _init = false;
	
	private bool isClear = false;
	
	private float lastDoorI = 0;
	
	public static int unitSize = 6;
	
	private bool _isOpen = false;
	private void onObjectActivated() {
		_isOpen = false;
	}
	
	/// <summary>
	/// Fog follows the room's open flag at registration time, and open() applies later changes. A
	/// character with a boss encounter also joins the boss list, so bossDefeated waits for that
	/// boss too.
	/// </summary>
	public void registerCharacter(CharacterController character) {
		characters.Add(character);
		if(!isOpen) {
			character.enableFogOfWar();
		} else {
			character.disableFogOfWar();
		}
		if(character.bossEncounterBehaviour != null) {
			registerBoss(character.bossEncounterBehaviour);
		}
	}
	
	/// <summary>
	/// Behaviours registered before the room opens start disabled, and open() re-enables them all
	/// together.
	/// </summary>
	public void registerObjectBehaviour(RoomObjectBehaviour behaviour) {
		behaviours.Add(behaviour);
		if(!isOpen) {
			behaviour.enabled = false;
		}
	}
	
	public void registerDoorMechanism(DoorMechanism mechanism) {
		doorMechanisms.Add(mechanism);
	}
	
	public void registerObject(GameObject oc) {
		// Any joinRoom handler on the object receives this room; objects without one are skipped
		// silently.
		oc.SendMessage("joinRoom",this,SendMessageOptions.DontRequireReceiver);
	}
	
	public void registerInterestPoint(InterestPointBehaviour interestPoint) {
		interestPoints.Add(interestPoint);
	}
	
	/// <summary>
	/// Matches on a substring of the tag, so "enemy" also matches "enemyBoss". It picks uniformly
	/// among the matches, because Random.Range with ints excludes the upper bound, and returns null
	/// when nothing matches.
	/// </summary>
	public InterestPointBehaviour getInterestPoint(string tag) {
		List<InterestPointBehaviour> tmp = new List<InterestPointBehaviour>();
		foreach(InterestPointBehaviour ip in interestPoints) {
			if(ip.tag.Contains(tag)) {
				tmp.Add(ip);
			}
		}
		if(tmp.Count == 0) {
			return null;
		}
		return tmp[Random.Range(0, tmp.Count)];
	}
	
	/// <summary>
	/// links gets one slot per door in the metadata, and each slot starts with a null door and
	/// room.
	/// </summary>
	public void init(RoomMetadata meta) {
		metadata = meta;
		
		links = new Link[metadata.doors.Length];
	}
		
	void Awake() {
		fogOfWar = GetComponent<FogOfWarRenderer>();
	}
	
	void Start() {
		if(transform.parent != null) {
			roomConnector = transform.parent.GetComponent<GameUnitConnector>();
			// A starting room prefixes the shared spawn name with its unit's logic ID and a dot,
			// e.g. ID "7" and spawn "spawn" give "7.spawn".
			if(metadata.isStartingRoom) {
				GamePlayManager.Self.unifiedPlayerSpawn = roomConnector.gameUnit.gameUnitLogicID+"."+GamePlayManager.Self.unifiedPlayerSpawn;
			}
		}
		if(transform.parent != null) {
			// Each LogicEngineDummyBehaviour under the parent adds its GameUnitConnector to the
			// recipients of ROOM_IS_CLEAR.
			LogicEngineDummyBehaviour[] lType = transform.parent.GetComponentsInChildren<LogicEngineDummyBehaviour>();
			for(int i = 0; i < lType.Length; i++) {
				roomLogics.Add(lType[i].GetComponent<GameUnitConnector>());
			}
		}
	}
	
	bool isRoomCompleted = false;
	void Update () {
		// Runs once only: it waits for the spatial partitioner and is skipped while the editor
		// exists but is not in play mode.
		if(SpatialPartitioner.status && !_init) {
			if(!EditorGui.singletonExists || EditorGui.Self.playMode()) {
				_init = true;
				List<Vector2> indexes = new List<Vector2>();
				for(int i = 0; i < metadata.width; i++) {
					for(int j = 0; j < metadata.height; j++) {
						// Samples the centre of each one-unit cell, offset from the room's floored
						// position; only cells with non-empty ground reach the fog renderer, as
						// local (i,j) indexes.
						SpatialPartitioner.GridPoint gp = SpatialPartitioner.queryGrid(Mathf.FloorToInt(transform.position.x)+i+.5f,Mathf.FloorToInt(transform.position.z)+j+.5f);
						if(gp != null) {
							if(gp.ground != Grounds.Empty) {
								indexes.Add(new Vector2(i,j));
							}
						}
					}
				}
				
				fogOfWar.rebuild(indexes.ToArray());
				indexes.Clear();
			}
		}
		// Latched: once no registered character is a living NPC (including when none are
		// registered yet), each room logic gets the message a single time.
		if(!isClear) {
			bool tmp = false;
			foreach(CharacterController controller in characters) {
				if(controller is NPCController && !(controller as NPCController).isDead()) {
					tmp = true;
					break;
				}
			}
			if(!tmp) { //clear
				isClear = true;
				foreach(GameUnitConnector logic in roomLogics) {
					MessageDispatcher.Self.sendMessage(roomConnector.gameUnit.getID(), logic.gameUnit.getID(), "ROOM_IS_CLEAR", string.Empty);
				}
			}
		}
			
		if (isOpen) {
			
			// Door progress is the mean of each mechanism's clamped state, e.g. states 1 and 0.5
			// give 0.75; with no mechanisms it stays 0.
			float doorI = 0;
			foreach(DoorMechanism dm in doorMechanisms) {
				doorI += Mathf.Clamp01(dm.stateI);
			}
			if(doorMechanisms.Count > 0) {
				doorI /= doorMechanisms.Count;
			}
			
			// Doors unlock only when every mechanism is fully done; the sum of full states is a
			// whole number, so dividing it by the count gives exactly 1.
			if(doorI == 1) {
				foreach(DoorMechanism dm in doorMechanisms) {
					dm.doorIsOpen();
				}
			}
			
			// Every linked door that is still closed gets the same progress. The camera buzzes
			// only on frames where progress changed and at least one door was still closed.
			if(links != null) {
				bool forge = false;
				foreach(Link link in links) {
					if(link.door != null && !link.door.getIsOpen()) {
						forge = true;
						link.door.setOpeningState(this, doorI);
					}
				}

				if(doorI != lastDoorI && forge){
					CameraController.Self.shakeCamera(.1f,ShakeClass.Buzz);
				}
			}
			lastDoorI = doorI;
		}
	}
	
	public bool isOpen {
		get {
			return _isOpen;
		}
	}
	
	/// <summary>
	/// Idempotent, so repeated calls replay nothing; the sound is skipped while the game is
	/// loading.
	/// </summary>
	public void open() {
		if(_isOpen) {
			return;
		}
		if(!GamePlayManager.loading) {
			EvilAudioManager.Self.PlaySFX("GLOBAL","openDoor",EvilAudioManager.LoopType.NoLoop);
		}
		_isOpen = true;
		fogOfWar.hide();
		if(minimapRoom != null) {
			minimapRoom.show();
		}
		foreach(DoorMechanism dm in doorMechanisms) {
			if(dm.minimapMechanism != null) {
				dm.minimapMechanism.show();
			}
		}
		foreach(CharacterController controller in characters) {
			controller.disableFogOfWar();
		}
		foreach(RoomObjectBehaviour behaviour in behaviours) {
			behaviour.enabled = true;
		}
	}
	
	/// <summary>
	/// Touches only the linked doors, not the fog, the open flag or the behaviours.
	/// </summary>
	public void closeAndLockDoors() {
		foreach(Link link in links) {
			if(link.door != null) {
				link.door.closeAndLock();
			}
		}
	}
	
	private List<BossEncounterBehaviour> bosses = new List<BossEncounterBehaviour>();
	/// <summary>
	/// Duplicates are ignored, so a boss registered twice has to fall only once.
	/// </summary>
	public void registerBoss(BossEncounterBehaviour boss) {
		if(!bosses.Contains(boss)) {
			bosses.Add(boss);
		}
	}
	
	/// <summary>
	/// Ignored once the room is completed; completion fires when the last registered boss is
	/// removed.
	/// </summary>
	public void bossDefeated(BossEncounterBehaviour boss) {
		if(isRoomCompleted) {
			return;
		}
		bosses.Remove(boss);
		if(bosses.Count == 0) {
			roomCompleted();
		}
	}
	
	/// <summary>
	/// The latch makes this one-shot, and clearing the bosses makes any later bossDefeated call
	/// return early.
	/// </summary>
	public void roomCompleted() {
		if(isRoomCompleted) {
			return;
		}
		isRoomCompleted = true;
		if(bosses.Count != 0) bosses.Clear();
		foreach(Link link in links) {
			if(link.door != null) {
				link.door.openDoor(null);
			}
		}
		foreach(RoomObjectBehaviour behaviour in behaviours) {
			behaviour.onRoomCompleted();
		}
	}
	
	/// <summary>
	/// Bounds are inclusive and measured on x and z from the transform position in world units,
	/// with y ignored; e.g. a room at x=10 with width 2 accepts x from 10 to 12.
	/// </summary>
	public bool containsWorldPosition(Vector3 worldPos) {
		if(worldPos.x < transform.position.x || worldPos.x > transform.position.x+metadata.width) {
			return false;
		}
		if(worldPos.z < transform.position.z || worldPos.z > transform.position.z+metadata.height) {
			return false;
		}
		return true;
	}
	
	[System.Serializable]
	public struct Link {
		public DoorBehaviour door;
		public RoomBehaviour room;
	}
}
