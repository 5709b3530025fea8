/*
 * Builds a straight test level: the tileset's start room at x 0, then twenty rooms chosen at
 * random, never the start room, laid side by side along x, each offset by the combined width of
 * the rooms before it. openDoors adds each active door facing left or up, linking it to the
 * previous room.
 */
using UnityEngine;
using System;

namespace SCMLevelGenerator
{
	public class TestGenerator : LevelGenerator {

		public TestGenerator(LevelGeneratorBehaviour _generatorBehaviour):base(_generatorBehaviour){
			
		}

		public override void generate (MonoBehaviour mb, LevelRoot level)	{
			RoomBehaviour prev = null;
			float prevWidth = 0;
			RoomBehaviour start = addRoom( tileset + "_start.scene", new Vector3(prevWidth,0,0));
			start.open();
			prevWidth += start.metadata.width;
			// The start room has no previous room, so its left or up doors are added with lastRoom
			// null.
			openDoors(start, prev);
			prev = start;

			int index = -1;
			for(int i = 0 ; i < 20 ; i++)
			{
				// Draws again until it gets an index that is not the start room; resetting index
				// to -1 after each room forces a fresh draw.
				while( index < 0 || roomsMetadata[index].name == tileset + "_start.scene")
				{
					index = UnityEngine.Random.Range(0,roomsMetadata.Length);
				}
				start = addRoom( roomsMetadata[index].name, new Vector3(prevWidth,0,0));
				openDoors(start, prev);
				prevWidth += roomsMetadata[index].width;
				prev = start;
				index = -1;
			}
		}

		void openDoors(RoomBehaviour room, RoomBehaviour lastRoom){
			for(int i = 0 ; i < room.metadata.doors.Length ; i++)
			{
				if( !room.metadata.doors[i].active ){
					continue;
				}
				// Only left- or up-facing doors are added, and each one links back to lastRoom.
				if( room.metadata.doors[i].direction == Vector3.left ||
					room.metadata.doors[i].direction == Vector3.up)
				{
					addDoor( room, room.metadata.doors[i], lastRoom, true);
				}

			}
		}
	}
}
