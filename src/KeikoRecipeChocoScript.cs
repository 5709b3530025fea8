/// <summary>
/// Offers Chocolate to each enabler caught by the slam. attemptToAddIngredient decides whether it
/// matches.
/// </summary>
public class KeikoRecipeChocoScript : KeikoRecipe
{
	protected override void addIngredient(DamageReceiver drTarget)
	{
		KeikoRecipeEnablerScript enabler = drTarget.GetComponent<KeikoRecipeEnablerScript>();
		if (enabler != null)
		{
			enabler.attemptToAddIngredient(KeikoRecipeEnablerScript.KeikoIngredients.Chocolate);
		}
	}
}
