/// <summary>
/// Offers Egg, the same ingredient as the KeikoRecipe default, to each enabler caught by the slam.
/// </summary>
public class KeikoRecipeEggScript : KeikoRecipe
{
	protected override void addIngredient(DamageReceiver drTarget)
	{
		KeikoRecipeEnablerScript enabler = drTarget.GetComponent<KeikoRecipeEnablerScript>();
		if (enabler != null)
		{
			enabler.attemptToAddIngredient(KeikoRecipeEnablerScript.KeikoIngredients.Egg);
		}
	}
}
