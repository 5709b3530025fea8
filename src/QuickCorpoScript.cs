using System.Runtime.CompilerServices;

/// <summary>
/// A killing blow that is a hit or crit applies "quickCorpoDamageBoost" to the target.
/// </summary>
public class QuickCorpoScript : PerkScript
{
	public float effectChance;

	private void Start()
	{
		characterController.onKillingBlow += quickCorpoDamageBoost;
	}

	private void quickCorpoDamageBoost(CharacterController target, DamageDealerTypes damageType, ref DamageOutcome outcome, ref DamageDealer.HitFlags hitFlags)
	{
		// Null targets are skipped.
		if ((outcome == DamageOutcome.Hit || outcome == DamageOutcome.CriticalHit) && target != null)
		{
			target.applyPerk("quickCorpoDamageBoost", playerController, true);
		}
	}

	private void OnDestroy()
	{
		if (!(characterController == null))
		{
			characterController.onKillingBlow -= quickCorpoDamageBoost;
		}
	}
}
