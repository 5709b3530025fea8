/// <summary>
/// Three rotation choices, original, identity and zReverse, numbered 0 to 2.
/// </summary>
public enum RotationType
{
    original,
    identity,
    zReverse
}
