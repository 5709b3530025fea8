/// <summary>
/// Learning devices keyboard and controller, with none last at 2.
/// </summary>
public enum LearnDevice
{
	keyboard,
	controller,
	none
}
