/// <summary>
/// Four master tags, npc, equipment, throwable and doorMechanism, numbered 0 to 3.
/// </summary>
public enum MasterTag
{
    npc,
    equipment,
    throwable,
    doorMechanism
}
