/// <summary>
/// Six object states, from idle at 0 as the default through drowning at 5.
/// </summary>
public enum ObjectState
{
	idle,
	flying,
	dropping,
	picked,
	locked,
	drowning
}
