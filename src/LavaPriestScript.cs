/// <summary>
/// Each second, applies "lavaShield" with zero damage and stun to same-side units within 3.
/// </summary>
public class LavaPriestScript : GenericTickingScript
{
	protected override void setupDot()
	{
		tickingTime = 1f;
	}

	protected override void dotTick()
	{
		DamageDealer.dealGenericSphereDamage(characterController, characterController.connector.gameUnit, characterController.myTransform.position, 3f, "SAME", true, 0, 0, "lavaShield", 19, DamageDealer.HitFlags.None);
	}
}
