/*
 * Subscribes to onKilledTarget on Start and unsubscribes on destroy if the character still exists.
 * The boost uses the player as source and is skipped for a null target.
 */
using System.Runtime.CompilerServices;

/// <summary>
/// A killing blow applies "quickCorpoDamageBoost" to the target.
/// </summary>
public class QuickCorpoScript : PerkScript
{
	public float effectChance;

	private void Start()
	{
		characterController.onKilledTarget += quickCorpoDamageBoost;
	}

	private void quickCorpoDamageBoost(CharacterController target, DamageDealer.HitFlags hitFlags)
	{
		if (target != null)
		{
			target.applyPerk("quickCorpoDamageBoost", playerController, true);
		}
	}

	private void OnDestroy()
	{
		if (!(characterController == null))
		{
			characterController.onKilledTarget -= quickCorpoDamageBoost;
		}
	}
}
