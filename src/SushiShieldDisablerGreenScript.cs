using UnityEngine;

public class SushiShieldDisablerGreenScript : SushiShieldDisabler {
	/// <summary>
	/// Asks the receiver's SushiShieldEnablerScript to break a Green shield, and skips receivers
	/// that have none.
	/// </summary>
	protected override void removeShield(DamageReceiver drTarget) {
		SushiShieldEnablerScript shieldEnabler = drTarget.GetComponent<SushiShieldEnablerScript>();
		if (shieldEnabler != null) {
			shieldEnabler.attemptToBreakShield(SushiShieldEnablerScript.SushiShieldColors.Green);
		}
	}
	
	protected override void explosionEffects() {
        // A poison shockwave scaled to radius, placed 0.1 above the character, rotated 90 degrees
        // about x with a random z spin of 0 to 359 degrees.
        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwavePoison", characterController.myTransform.position
		                                + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360)), null).GetComponent<ExplosionAreaTween>().setRadius(radius);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionSlimeM", this.transform.position, EvilAudioManager.LoopType.NoLoop);
	}
}
