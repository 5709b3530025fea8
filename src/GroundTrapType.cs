/// <summary>
/// Three ground trap kinds: Triggered at 0 as the default, Timed and ManualLogic.
/// </summary>
public enum GroundTrapType
{
    Triggered,
    Timed,
    ManualLogic
}
