/*
 * Drives a boss cannon's laser from logic-engine requests. The requests only set a flag, and
 * Update turns it into firing or stopping a laser bullet. Changes are rate-limited so the laser
 * toggles at most once per minimum delay.
 */
using UnityEngine;

[LogicEngineClass]
public class HillsBossCannonBehaviour : MonoBehaviour
{	// Inspector parameters
    public int bulletDamage = 10;
	private float minActionDelay = 0.3f;

	// References
	private LaserBulletBehaviour laserBullet;
	private CharacterPrefab characterPrefab;

	// Local Vars
	private int scaledDamage;
	private float lastActionTime;
	private bool wasFiring;
	private bool mustFire;

	// Unity implementation
	void Start()
	{
		characterPrefab = GetComponent<CharacterPrefab>();
		lastActionTime = EvilTimer.gameplayTimer.time;
		// Damage scales with the current tier. For example, 10 at tier 3 gives 30.
		scaledDamage = bulletDamage * TorletraProfileSavegame.getCurrentTierFromLevel();
	}


	void Update()
	{
		// Acts only when the requested state differs from the current one. A fire-then-stop pair
		// within one delay window therefore cancels out with no effect.
		if (mustFire == wasFiring) return;
		// Requests made sooner than minActionDelay (0.3 s) after the last change wait here and
		// apply once the delay passes.
		if (EvilTimer.gameplayTimer.time < lastActionTime + minActionDelay) return;

		wasFiring = mustFire;
		lastActionTime = EvilTimer.gameplayTimer.time;

		if (mustFire)
			fireLaserBullet();
		else
			stopLaserBullet();
	}

	#region private methods
	private void fireLaserBullet()
	{
		CharacterController owner = characterPrefab.characterController;

		Vector3 normdir = transform.forward;

		EvilAudioManager.Self.PlaySFX3D(
			"3DSOUND", "laserFired",
			owner.myTransform, EvilAudioManager.LoopType.NoLoop);

		// The laser starts at the first fire point, pushed forward along the cannon's facing by
		// the owner's size multiplier.
		laserBullet = LaserBulletBehaviour.create("LaserRayBullet",
				owner,
				owner.characterPrefab.bulletFirePoints[0].position + normdir * owner.characterPrefab.sizeMultiplier,
				normdir,
				scaledDamage, 0, string.Empty);
	}

	private void stopLaserBullet()
	{
		// Reached only after a fire, because wasFiring starts false, so laserBullet was set by
		// fireLaserBullet.
		laserBullet.killBullet(true);
	}

	#endregion

	#region LogicEngine methods
	/// <summary>
	/// Both logic-engine methods only set the request flag; their callbacks are never invoked.
	/// </summary>
	[LogicEngineMethod]
	public void fireLaser(LEBCallMethod.MessageCallback callback)
	{
		mustFire = true;
	}

	[LogicEngineMethod]
	public void stopLaser(LEBCallMethod.MessageCallback callback)
	{
		mustFire = false;
	}

	#endregion
}
