/// <summary>
/// Three perk modes: oneshot at 0, permanent and timed.
/// </summary>
public enum PerkMode
{
        oneshot,
        permanent,
        timed
}
