/// <summary>
/// Three socket modes, In, Out and InOut, numbered 0 to 2.
/// </summary>
public enum LESocketMode
{
	In,
	Out,
	InOut
}
