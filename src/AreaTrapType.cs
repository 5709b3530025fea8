/// <summary>
/// Three area trap kinds numbered 0 to 2, with Ticking as the default.
/// </summary>
public enum AreaTrapType
{
   Ticking,
   OnEnter,
   TickingWithEnter
}
