/// <summary>
/// Five interface kinds, with Null last at 4 rather than at zero.
/// </summary>
public enum GameInterfaceTypes
{
	Inventory,
	Map,
	Beliefs,
	QuestLog,
	Null
}
