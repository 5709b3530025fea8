/// <summary>
/// Raises the mana regen effect counter by one on Start and lowers it on destroy.
/// </summary>
public class ManaRegenEffectScript : PerkScript
{
	private void Start()
	{
		characterController.characterPrefab.manaRegenCharEffect.counter++;
	}

	private void OnDestroy()
	{
		characterController.characterPrefab.manaRegenCharEffect.counter--;
	}
}
