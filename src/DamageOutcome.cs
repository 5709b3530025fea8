/// <summary>
/// Ten damage outcomes numbered 0 to 9, with Absorbed as the default.
/// </summary>
public enum DamageOutcome
{
    Absorbed,
    Avoided,
    Dodged,
    CriticalHit,
    Hit,
    CriticalKilled,
    Killed,
    Error,
    ExternalDeny,
    MustBeManaged
}
