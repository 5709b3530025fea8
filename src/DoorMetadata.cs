/*
 * Describes one door of a room: its index, active flag, world position, direction vector, symbolic
 * direction and a bitmask of door types. The door type is changed and tested one flag at a time.
 * The two comparer structs compare and hash DoorDirection and DoorType by their integer values, so
 * they can act as equality comparers for these enums.
 */
using UnityEngine;

public struct DoorDirectionComparer : System.Collections.Generic.IEqualityComparer<DoorDirection>
{
    public bool Equals(DoorDirection x, DoorDirection y)
    {
        return x == y;
    }

    public int GetHashCode(DoorDirection x)
    {
        // Hashes by the underlying integer, so equal directions always share a hash.
        return (int)x;
    }
}

public struct DoorTypeComparer : System.Collections.Generic.IEqualityComparer<DoorType>
{
    public bool Equals(DoorType x, DoorType y)
    {
        return x == y;
    }

    public int GetHashCode(DoorType x)
    {
        return (int)x;
    }
}

public class DoorMetadata
{
    public RoomMetadata room;

    public int index;

    public bool active;

    /// <summary>
    /// Bitmask of DoorType flags that isOfType, setTypeOfDoor and resetTypeOfDoor read and change;
    /// it starts with a nonzero default mask.
    /// </summary>
    public uint typeOfDoor = 3u;

    public Vector3 position;

    public Vector3 direction;

    public DoorDirection directionSymbolic;

    /// <summary>
    /// Returns the opposite direction, the one a connecting door would face; any value outside the
    /// four listed cases falls back to up.
    /// </summary>
    public DoorDirection getMatchingDirection()
    {
        switch (directionSymbolic)
        {
            case DoorDirection.up:
                return DoorDirection.down;
            case DoorDirection.down:
                return DoorDirection.up;
            case DoorDirection.left:
                return DoorDirection.right;
            case DoorDirection.right:
                return DoorDirection.left;
            default:
                return DoorDirection.up;
        }
    }

    public bool isOfType(DoorType _typeOfDoor)
    {
        // True when any bit of the given flag is set in the mask, so a combined flag matches if it
        // shares even one bit.
        return (typeOfDoor & (uint)_typeOfDoor) != 0;
    }

    public void setTypeOfDoor(DoorType _typeOfDoor)
    {
        typeOfDoor |= (uint)_typeOfDoor;
    }

    public void resetTypeOfDoor(DoorType _typeOfDoor)
    {
        typeOfDoor &= ~(uint)_typeOfDoor;
    }
}
