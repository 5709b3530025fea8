/// <summary>
/// Dialog box alignment, left at 0 as the default or right at 1.
/// </summary>
public enum DialogBoxAlign
{
    left,
    right
}
