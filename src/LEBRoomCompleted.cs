/*
 * Graph block that marks a room completed and opens the doors of all its links; it has no sockets
 * to fire.
 */
using System;


[System.Serializable]
public class LEBRoomCompleted : LEBlock
{
    public LEBRoomCompleted() : base() { }

    public override void setup() {
    }

    public override bool onActivate() {

        RoomBehaviour room;

        CharacterController charContr = parentState.parentGraph.myEngine.GetComponent<CharacterController>();
        // A character owner uses its spawnRoom; any other owner searches under its transform's
        // parent for a RoomBehaviour, so that parent must exist.
        if (charContr != null)
        {
            room = charContr.spawnRoom;
        }
        else
        {
            room = parentState.parentGraph.myEngine.transform.parent.gameObject.GetComponentInChildren<RoomBehaviour>();
        }
        
        room.roomCompleted();
        foreach (RoomBehaviour.Link l in room.links)
        {
            // Links without a door are skipped.
            if (l.door != null)
            {
                l.door.openDoor(null);
            }
        }
        return false;
	}

    public override string stringInfo()
    {
        return "Room completed";
    }

    public override void reset(bool reinitialize) { }
}
