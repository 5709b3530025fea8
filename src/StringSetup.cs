/// <summary>
/// Three string case setups: NoChange at 0 as the default, ToUpper and ToLower.
/// </summary>
public enum StringSetup
{
	NoChange,
	ToUpper,
	ToLower
}
