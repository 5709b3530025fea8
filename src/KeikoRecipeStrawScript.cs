/// <summary>
/// Offers Strawberry to each enabler caught by the slam. attemptToAddIngredient decides whether it
/// matches.
/// </summary>
public class KeikoRecipeStrawScript : KeikoRecipe
{
	protected override void addIngredient(DamageReceiver drTarget)
	{
		KeikoRecipeEnablerScript enabler = drTarget.GetComponent<KeikoRecipeEnablerScript>();
		if (enabler != null)
		{
			enabler.attemptToAddIngredient(KeikoRecipeEnablerScript.KeikoIngredients.Strawberry);
		}
	}
}
