/// <summary>
/// Two probe modes, InputProbe at 0 as the default and OutputProbe at 1.
/// </summary>
public enum ProbeMode
{
	InputProbe,
	OutputProbe
}
