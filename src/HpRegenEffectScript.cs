/// <summary>
/// Raises the HP regen effect counter by one on Start and lowers it on destroy.
/// </summary>
public class HpRegenEffectScript : PerkScript
{
	private void Start()
	{
		characterController.characterPrefab.hpRegenCharEffect.counter++;
	}

	private void OnDestroy()
	{
		characterController.characterPrefab.hpRegenCharEffect.counter--;
	}
}
