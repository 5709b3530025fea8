/// <summary>
/// Two resource kinds, Coins at 0 and DogCookies at 1.
/// </summary>
public enum ResourceType
{
    Coins,
    DogCookies
}
