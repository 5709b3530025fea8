/// <summary>
/// Nine ground materials stored as a byte, from Walkable at 0 through Empty at 8.
/// </summary>
public enum Grounds : byte
{
    Walkable,
    Water,
    Lava,
    Mud,
    Poison,
    Caramel,
    Energon,
    Variable,
    Empty
}
