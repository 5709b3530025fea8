using UnityEngine;

/// <summary>
/// A radar dropped on the ground (YormaBrothersRadarScript). Every pulseInterval seconds it deals
/// damageToDeal and stunToDeal of its element to the units of friendOrFoeTag within pulseRadius,
/// credited to the dropper, and it removes itself after selfDestructDuration seconds.
/// </summary>
public class PlayerRadarBullet : MonoBehaviour
{
	public int damageToDeal;

	public int stunToDeal;

	public string[] friendOrFoeTag;

	/// <summary>
	/// The element name: "physical", "fire", "ice", "poison" or "energy" (any case).
	/// </summary>
	public string element = "energy";

	public CharacterController dropper;

	public float selfDestructDuration = 5f;

	public float pulseInterval = 1f;

	public float pulseRadius = 1.5f;

	private float dropTime;

	private float lastPulse;

	private void Start()
	{
		dropTime = EvilTimer.gameplayTimer.time;
		lastPulse = dropTime;
	}

	private void Update()
	{
		float now = EvilTimer.gameplayTimer.time;
		if (now > dropTime + selfDestructDuration)
		{
			Destroy(gameObject);
			return;
		}
		if (now < lastPulse + pulseInterval || dropper == null || friendOrFoeTag == null)
		{
			return;
		}
		lastPulse = now;
		DamageDealer.dealGenericSphereDamage(dropper, dropper.connector.gameUnit, transform.position, pulseRadius, friendOrFoeTag, false, damageToDeal, stunToDeal, string.Empty, DamageReceiver.damageElementStringToIntFix(element), DamageDealer.HitFlags.NoHitAnimation);
	}
}
