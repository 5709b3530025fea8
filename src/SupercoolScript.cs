/// <summary>
/// Applies iceSlow to each target its character hits with a plain or critical hit, and unsubscribes
/// on destroy unless the controller is already gone.
/// </summary>
public class SupercoolScript : PerkScript {

	// Use this for initialization
	private void Start() {
		characterController.onHittingTarget += freeze;
	}

	private void freeze(CharacterController target, ref DamageOutcome outcome, DamageDealerTypes damageType) {
		if (outcome == DamageOutcome.Hit || outcome == DamageOutcome.CriticalHit) {
			target.applyPerk("iceSlow", characterController, true);
		}
	}

	private void OnDestroy() {
		if (characterController == null) {
			return;
		}
		characterController.onHittingTarget -= freeze;
	}
}
