/// <summary>
/// Room types with spaced explicit values, from normal at 1 to nonSpawn at 400; the zero default
/// names none of them.
/// </summary>
public enum RoomType
{
    normal=1,
    spawn = 10,
    boss = 20,
    rest = 30,
    shop = 40,
    challenge = 50,
    treasury = 60,
    exit = 70,
    nonSpawn = 400
}
