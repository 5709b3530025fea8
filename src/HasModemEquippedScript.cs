/// <summary>
/// Counts live instances in a static counter. hasModemEquipped is true while at least one instance
/// exists.
/// </summary>
public class HasModemEquippedScript : PerkScript
{
	private static int _hasModemEquipped = 0;

	public static bool hasModemEquipped
	{
		get
		{
			return _hasModemEquipped > 0;
		}
	}

	private void Start()
	{
		_hasModemEquipped++;
	}

	private void OnDestroy()
	{
		_hasModemEquipped--;
	}
}
