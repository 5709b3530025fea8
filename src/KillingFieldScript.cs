/// <summary>
/// Every 0.5 s of gameplay time, calls killSphere on opposite-side units within 6 of the character.
/// </summary>
public class KillingFieldScript : GenericTickingScript
{
	protected override void setupDot()
	{
		tickingTime = 0.5f;
	}

	protected override void dotTick()
	{
		DamageDealer.killSphere(characterController, characterController.connector.gameUnit, characterController.myTransform.position, 6f, "OPPOSITE", true);
	}
}
