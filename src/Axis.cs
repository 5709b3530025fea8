/// <summary>
/// Three axis values, X, Y and Z, numbered 0 to 2.
/// </summary>
public enum Axis
{
    X,
    Y,
    Z
}
