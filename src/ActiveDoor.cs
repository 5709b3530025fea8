/// <summary>
/// Holds a target room node, a door to create and a flag for a door to the main course.
/// </summary>
public class ActiveDoor
{
    public RoomTreeNode targetRoom;
    public DoorMetadata doorToCreate;
    public bool doorToMainCourse;
}
