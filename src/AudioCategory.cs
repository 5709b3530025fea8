/// <summary>
/// Two audio categories, SFX at 0 and MUSIC at 1.
/// </summary>
public enum AudioCategory
{
    SFX,MUSIC
}
