/// <summary>
/// Four log modes: info at 0, debug at 1, warning at 2 and error at 3.
/// </summary>
public enum LogMode
{
	info,
	debug,
	warning,
	error
}
