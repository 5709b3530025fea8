/// <summary>
/// Two members with implicit values, R at 0 and RW at 1.
/// </summary>
public enum MountTypeEnum
{
    R,
    RW
}
