/// <summary>
/// Two door types, doorIn at 1 and doorOut at 2; the zero default names neither.
/// </summary>
public enum DoorType
{
        doorIn = 1,
        doorOut
}
