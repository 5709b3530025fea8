/// <summary>
/// Raises the ice drip effect counter by one on Start and lowers it on destroy.
/// </summary>
public class IceDripEffectScript : PerkScript
{
	private void Start()
	{
		characterController.characterPrefab.iceDripCharEffect.counter++;
	}

	private void OnDestroy()
	{
		characterController.characterPrefab.iceDripCharEffect.counter--;
	}
}
