/// <summary>
/// Two extract modes, AND at 0 and OR at 1.
/// </summary>
public enum setsExtractMode
{
	AND,
	OR
}
