/*
 * Indexes one room side's doors by DoorType, so that a door of a wanted type can be found and
 * drawn at random, weighted toward a preferred direction. The constructor creates an empty list
 * for every DoorType value, so lookups by type never miss a key. addDoor and removeDoor keep the
 * per-type lists and allDoors in step, and a door goes into each type list whose isOfType accepts
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DoorMetadataList {
    public Dictionary<DoorType, List<DoorMetadata>> availableDoors;
    public List<DoorMetadata> allDoors;

    public DoorMetadataList() {
        availableDoors = new Dictionary<DoorType, List<DoorMetadata>>(new DoorTypeComparer());
        allDoors = new List<DoorMetadata>();
        foreach (DoorType doorType in Enum.GetValues(typeof(DoorType)))
        {
            availableDoors[doorType] = new List<DoorMetadata>();
        }
    }

    public bool haveDoorFor(DoorType typeOfDoor)
    {
        return availableDoors[typeOfDoor].Count > 0;
    }

    public void addDoor(DoorMetadata door)
    {
        foreach (DoorType doorType in Enum.GetValues(typeof(DoorType)))
        {
            if (door.isOfType(doorType))
            {
                availableDoors[doorType].Add(door);
            }
        }
        allDoors.Add(door);
    }

    public DoorMetadata getRandomFor(DoorType typeOfDoor, Vector3 preferredDir, int preferredCoef = 0)
    {
        EvilWRandom<DoorMetadata> temp = new EvilWRandom<DoorMetadata>();
        foreach (DoorMetadata door in availableDoors[typeOfDoor])
        {
            // For unit vectors the dot product lies in [-1, 1], so coef is 2 for an opposite door,
            // 3 for a perpendicular one and 4 for an aligned one. With preferredCoef 0 the weights
            // are 3, 4 and 5. A non-zero preferredCoef XORs coef and reshuffles that order, e.g.
            // preferredCoef 7 gives 6, 5 and 4.
            int coef = Mathf.FloorToInt(Vector3.Dot(door.direction, preferredDir) + 3.0f);
            temp.addElement(door, 1 + (coef ^ preferredCoef), false);
        }
        return temp.extractElement();
    }

    public void removeDoor(DoorMetadata door)
    {
        foreach (DoorType doorType in Enum.GetValues(typeof(DoorType)))
        {
            if (door.isOfType(doorType))
            {
                availableDoors[doorType].Remove(door);
            }
        }
        allDoors.Remove(door);
    }
}
