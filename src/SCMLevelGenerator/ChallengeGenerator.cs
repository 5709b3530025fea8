/*
 * Builds a level as a tree of rooms from a LevelConfData, and setGeneratorConfiguration must run
 * first to split the comma-separated start and end sequences and copy the course sizes. generate
 * grows the main course with the recursive generateRoute, which claims out doors, reserves space
 * in the LevelRoot and backtracks when a branch cannot be completed. It then attaches side courses
 * to rooms that already exist, and fillCourseWithGU spawns game units at the spawn points of every
 * recorded course. Room picks, door picks, spawn order and pack offsets all draw from Unity's
 * shared Random, so the order of calls decides the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;


namespace SCMLevelGenerator {
	public class ChallengeGenerator : LevelGenerator {

		public LevelConfData levelConfData;

		/// <summary>
		/// Source of the main course length, read once per generate through get();
		/// setGeneratorConfiguration replaces the default.
		/// </summary>
		private RVI _courseLen = new RVI(10, 10);

		private RVI _numberOfSubCouses = new RVI(0, 0);

		private RVI _lenOfSubcourses = new RVI(0, 0);

		public int startingCP = 4;
		public int endingCP = 10;
		
		public int startingTP = 4;
		public int endingTP = 10;

		public ChallengeGenerator(LevelGeneratorBehaviour _generatorBehaviour) : base(_generatorBehaviour) {

		}


		public void setGeneratorConfiguration(LevelConfData cnf) { 
			this.levelConfData = cnf;
			// The lists are written back onto the passed config object, so other holders of the
			// same LevelConfData see them. Split(',') keeps empty entries: "Entrance,_Hall" gives
			// two entries, and an empty string gives one empty entry.
			cnf.mainEndingSequence = new List<string>();
			cnf.mainStartingSequence = new List<string>();
			foreach (string s in cnf.endingSequence.Split(',')) {
				cnf.mainEndingSequence.Add(s);
			}
			foreach (string s in cnf.startingSequence.Split(',')) {
				cnf.mainStartingSequence.Add(s);
			}

			setMainCourseLen(this.levelConfData.roomsCount);
			setSubCourseNumber(this.levelConfData.secondaryComplexity);
			setSubCourseLen(this.levelConfData.secondaryLength);
		}

		public void setMainCourseLen(RVI value) {
			this._courseLen = value;
		}

		public void setSubCourseNumber(RVI value) {
			this._numberOfSubCouses = value;
		}

		public void setSubCourseLen(RVI value) {
			this._lenOfSubcourses = value;
		}

		public override void generate(MonoBehaviour mb, LevelRoot level) {

            // Captured before any random draw in this method, so the level keeps the state its
            // layout was generated from.
            level.lastSeed = UnityEngine.Random.state;

            int courseLength = this._courseLen.get();
			
			EvilWRandom<RoomType>  wRandomRooms = new EvilWRandom<RoomType>();
            wRandomRooms.parseConfigurationString(levelConfData.mainCourseRoomTypes, elementString => {
				return (RoomType)Enum.Parse(typeof(RoomType), elementString);
			});	

			// The depth budget adds the start and end sequence rooms to the random length. For
			// example, length 10 with 1 starting and 2 ending entries gives 13, so the root takes
			// score 13 and the last room score 1.
			int totalMaxDepth = courseLength + levelConfData.mainEndingSequence.Count + levelConfData.mainStartingSequence.Count; 
			RoomTreeNode main = generateRoute(level, null, totalMaxDepth, totalMaxDepth, "Main", levelConfData.mainStartingSequence, levelConfData.mainEndingSequence, wRandomRooms);

			int numberOfSubCourses = this._numberOfSubCouses.get();
			
			EvilWRandom<RoomType>  wRandomLastRoomInSubCourse = new EvilWRandom<RoomType>();
			wRandomLastRoomInSubCourse.parseConfigurationString(levelConfData.secondaryCourseLastRoom, elementString => {
				return (RoomType)Enum.Parse(typeof(RoomType), elementString);
			});	
			
			EvilWRandom<RoomType>  wRandomExtraRoomsOptionsForSubCouse = new EvilWRandom<RoomType>();
            wRandomExtraRoomsOptionsForSubCouse.parseConfigurationString(levelConfData.secondaryCourseRoomTypes, elementString => {
                return (RoomType)Enum.Parse(typeof(RoomType), elementString);
            });	


            for (int i=0;i<numberOfSubCourses;i++) {
				RoomTreeNode where = level.getRandomRoom();
                List<string> endinSeq = new List<string>();
                endinSeq.Add(wRandomLastRoomInSubCourse.extractElement().ToString());

                List<string> startingSeq = new List<string>();

                // Depth is the drawn side length plus the single ending room. For example, 3 gives
                // score 4, and the ending entry is used once score reaches 1.
                totalMaxDepth = this._lenOfSubcourses.get() + endinSeq.Count;
                RoomTreeNode sub = generateRoute(level, where, totalMaxDepth, totalMaxDepth, "Sub_" + i, startingSeq,endinSeq, wRandomExtraRoomsOptionsForSubCouse);
				
				
				
				// A failed side route returns null and is dropped, but the out door it claimed on
				// where stays marked used.
				if (sub != null) where.children.Add(sub);
			}

			level.start = main;
			
			//SETTING GU
			foreach (KeyValuePair<string, List<RoomTreeNode>> kvp in level.courses) {
				fillCourseWithGU(level, kvp.Key, this.startingCP, this.endingCP, 1);
			}
		}

		void fillCourseWithGU(LevelRoot level, string courseName, int startOP, int endOP, int averageOP) {
		
			foreach (RoomTreeNode room in level.courses[courseName]) {
				// A null node stops filling the rest of this course, because this is a break and
				// not a continue.
				if (room == null) {
					Debug.LogError("Node is null! this is bad! Course: " + courseName);
					break;
				}
				
				int mt = this.levelConfData.levelTier;
				// Every spawn point in the room is offered the full levelTier as its potential.
				int potentialToSpend = mt;

                string tagSet = this.levelConfData.signatureTagset;
					
				// Ordering by a fresh Random.value per item shuffles the spawn points, so which
				// ones get units varies with the seed.
				foreach (GUSpawnMetadata spawnPoint in room.availableGUSpawns.OrderBy(item => UnityEngine.Random.value)) {
					bool sucessfull = false;
					if (room.isTerminalRoom && spawnPoint.masterTag == MasterTag.doorMechanism)
						continue;
					List<GUMetadata> createdObjects = new List<GUMetadata>();
					float retCost = 1.0f;
					
					UnityEngine.Vector3 perObjectOffsetMovement = UnityEngine.Vector3.zero;
					UnityEngine.Vector3[] directions = null;
                    

                    if (spawnPoint.spawnType == GUSpawnMetadata.SpawnType.Single) {
						sucessfull = RoomSingleSpawnPointBehaviour.getSpanwedObjectID(spawnPoint as GUSingleSpawnMetadata, potentialToSpend, tagSet, createdObjects, out retCost);
					} else {
						sucessfull = RoomPackSpawnPointBehaviour.getSpanwedObjectID(spawnPoint as GUPackSpawnMetadata, potentialToSpend, createdObjects, out retCost);
						if ((createdObjects) != null) {
							// Builds one direction per created object on a circle of radius 1,
							// starting from a random angle between 0 and 359.
							directions = UtilityMethods.getPointsOn3dCirle(createdObjects.Count, 1.0f, UnityEngine.Random.Range(0, 360));
							
						}
					}



					if (sucessfull == true) {
						if (createdObjects == null) {
							Debug.LogError("Null object generated! " + tagSet + " _" + potentialToSpend);
							continue;
						}
					} else {
						continue;
					}
					
					for (int iCreatedObject = 0; iCreatedObject < createdObjects.Count; iCreatedObject++) {
						if (spawnPoint.spawnType == GUSpawnMetadata.SpawnType.Pack) {
							// Each pack member gets its own distance, drawn between minSpawnRadius
							// and the larger of spawnRadius and minSpawnRadius + 0.5. For example,
							// a minimum of 1 with spawnRadius 0.8 gives a range of 1 to 1.5, and
							// with spawnRadius 3 it gives 1 to 3.
							float finalSpawnRadius = UnityEngine.Random.Range(GUPackSpawnMetadata.minSpawnRadius, Mathf.Max(GUPackSpawnMetadata.minSpawnRadius + 0.5f, (spawnPoint as GUPackSpawnMetadata).spawnRadius));
							perObjectOffsetMovement = directions[iCreatedObject] * finalSpawnRadius;
						}
						
						// The position is the room origin plus the spawn point's local position
						// plus any pack offset. A failed create is logged and the rest of the pack
						// still spawns.
						GameUnit ts = ObjectController.create(createdObjects[iCreatedObject], room.startingPos + spawnPoint.position + perObjectOffsetMovement, null);
						if (ts == null) {
							Debug.LogError("Cant create: " + createdObjects[iCreatedObject].id);
							continue;
						}

						ts.connector.transform.Rotate(0.0f, spawnPoint.rotation, 0.0f);
						if (spawnPoint.boss == true)
							ts.tag("bossEncounter");
						room.objInRoom.Add(ts);
					}
					
				}
			}
		}
		
		public RoomTreeNode generateRoute(LevelRoot level, RoomTreeNode parent, int score, int maxScore, string courseName, List<string> startingSequence, List<string> endingSequence, EvilWRandom<RoomType> wRandRooms) {
			// Root case: the first starting-sequence entry picks the root room. A "_" prefix means
			// an exact room name; otherwise the entry is parsed as a RoomType and a random room of
			// that type is drawn.
			if (parent == null) {
				
				string r = startingSequence[0];
				RoomMetadata resM = null;
				if (r.StartsWith("_")) {
					r = r.Substring(1);
					resM = getRoomByType(r);
				} else {
					resM = getRandomRoomByType((RoomType)Enum.Parse(typeof(RoomType), r));	
				}
				
				resM.isStartingRoom = true;
				RoomTreeNode res = new RoomTreeNode(resM, null);
				res.setPosition(UnityEngine.Vector3.zero);
				level.reservePlace(res, score);					//reserving starting/root place
				RoomTreeNode r1 = generateRoute(level, res, --score, maxScore, courseName, startingSequence, endingSequence, wRandRooms);
				res.children.Add(r1);								//should call successfully every time always, because it roots
				// The root is pushed under "Main" whatever courseName is. It is pushed after its
				// recursive call, so it follows the rooms pushed during that call in the course
				// list.
				level.pushCourse("Main", res);
				return res;
			}
			// The inner loop leaves only by returning, so a call claims a single out door of
			// parent and keeps it marked used even when the call fails. The outer loop returns
			// null without trying only when parent has no free out door.
			while (parent.haveFreeDoor(DoorType.doorOut) == true) {
				DoorMetadata w = parent.selectRandomFreeDoor(DoorType.doorOut, levelConfData.preferredDirection, levelConfData.preferredCoeficient);
				parent.useDoor(w);		//blocking door 
				RoomMetadata currRoomMetadata = null;
				RoomTreeNode currRoom = null;
				DoorMetadata currDoor;

				// The 20 trials are shared for this door: every room lookup uses one up, including
				// lookups made after a placement was rejected.
				int trialsCount = 20;
				while (true) {

					if (trialsCount <= 0)
						return null;

					while (true) {

						trialsCount--;

						RoomType reqType = wRandRooms.extractElement();		//trying another room
						string requestedIdName = string.Empty;
						bool anyTag = false;
						// Ending entries apply once score falls to the sequence length and
						// override the weighted draw. With 2 entries, score 2 uses index 0 and
						// score 1 uses index 1.
						int ind2 = endingSequence.Count - score;
						if (ind2 >= 0) {
							requestedIdName = endingSequence[ind2];
							if (requestedIdName.StartsWith("_")) {
								requestedIdName = requestedIdName.Substring(1);
							} else {
								reqType = (RoomType)Enum.Parse(typeof(RoomType), requestedIdName);
								requestedIdName = string.Empty;
							}
							anyTag = true;
						}
						// Starting entries apply by distance from the root: with maxScore 13, the
						// room at score 12 uses index 1, since the root took index 0. This check
						// runs after the ending one, so it wins when both match, and either way
						// anyTag is set.
						if (maxScore - score < startingSequence.Count) {
							requestedIdName = startingSequence[maxScore - score];
							if (requestedIdName.StartsWith("_")) {
								requestedIdName = requestedIdName.Substring(1);
							} else {
								reqType = (RoomType)Enum.Parse(typeof(RoomType), requestedIdName);
								requestedIdName = string.Empty;
							}
							anyTag = true;
						}
						// An empty name means a lookup by type, otherwise a lookup by exact name.
						// Both ask for a room with an in door matching the direction of w.
						if (requestedIdName == string.Empty) {
							currRoomMetadata = getRandomRoomByType(reqType, w.getMatchingDirection(), DoorType.doorIn, parent.levelMetainfo, anyTag);		//get next room from curr door
						} else {
							currRoomMetadata = getRoomByType(requestedIdName, w.getMatchingDirection(), DoorType.doorIn, parent.levelMetainfo, anyTag);		//get next room from curr door
						}

						if (currRoomMetadata != null)
							break;

						if (trialsCount <= 0)
							return null;

					}
					currRoom = new RoomTreeNode(currRoomMetadata, parent);
					// A room without a matching free in door ends the whole call with null instead
					// of trying another room.
					if (currRoom.haveFreeDoor(w.getMatchingDirection(), DoorType.doorIn) == false) {
						return null;
					}
					currDoor = currRoom.selectRandomFreeDoor(w.getMatchingDirection(), DoorType.doorIn);
					currRoom.setPosition(parent, w, currDoor);
					currRoom.useDoor(currDoor);
	                // An overlapping placement is discarded and another room is tried; the place
	                // is reserved only after this check passes.
	                if (level.checkPlace(currRoom) == false) {
	                    continue;
	                }
	                
					level.reservePlace(currRoom, score);
					level.pushCourse(courseName, currRoom);
					
					// A room at score 1 ends the route; otherwise the rest of the route is built
					// first. If that fails, this room's reservation and course entry are undone
					// and score is restored, so the next candidate is tried at the same depth.
					if (score > 1) {
						RoomTreeNode end = null;
						end = generateRoute(level, currRoom, --score, maxScore, courseName, startingSequence, endingSequence, wRandRooms);
						if (end == null) {
							level.freePlace(currRoom);							//clear
							level.popCourse(courseName);						//clear
							score += 1;
							continue;										//try again
						}	
						currRoom.children.Add(end);	
					}
					currRoom.parent = parent;
					// The door is recorded as active on the parent, flagged as main only for the
					// "Main" course.
					parent.addActiveDoor(currRoom, w, courseName == "Main" ? true : false);
					return currRoom;
				}
			}
			return null;
		}
	}
}
