/// <summary>
/// Eight player states, from none at 0 through action at 7.
/// </summary>
public enum SCMPlayerState
{
    none,
    spawning,
    playing,
    stunned,
    dying,
    ghost,
    respawnwait,
    action
}
