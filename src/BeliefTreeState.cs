/// <summary>
/// Two belief states, Unknown at 0 as the default and Known at 1.
/// </summary>
public enum BeliefTreeState
{
 Unknown,Known
}
