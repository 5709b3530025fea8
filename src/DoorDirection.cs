/// <summary>
/// Four door directions, up, down, left and right, numbered 0 to 3.
/// </summary>
public enum DoorDirection
{
    up,
    down,
    left,
    right
}
