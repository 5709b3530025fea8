/// <summary>
/// Six LOS material kinds, from prison at 0 through fullSlide at 5.
/// </summary>
public enum LOSMaterialType
{
    prison,
    temple,
    trench,
    submarine,
    genericWall,
    fullSlide
}
