/// <summary>
/// Five stat kinds, from normal at 0 through replace at 4.
/// </summary>
public enum StatType
{
    normal,
    rebase,
    add,
    multiply,
    replace
}
