/*
 * Fires one laser from each fire point of the NPC's prefab along that point's forward axis and
 * keeps each laser attached to its fire point while the action runs. _startAction chooses between
 * an endless and a timed laser, spawns the lasers and signals the end of the warning through
 * hijackedCallback. _handleAction moves the lasers every frame. For a timed laser it kills them
 * early enough for their fade to end at the configured time. _resetAction kills any live lasers
 * and clears the array.
 */
using UnityEngine;
using System;

[CreateAssetMenu]
public class NpcActionShootFiringPointLaser : CharacterController.Action {
	public string bulletName;
	public float time;
	public int impactPower;
    public int stunPower;
	public string onHitPerks;
	public string[] hitTags;
    public float knockBackForce;

	/// <summary>
	/// Set when time is zero or negative; such a laser runs until stopLaser is called.
	/// </summary>
	private bool endless;
	private float startTime;

    public LEBCallMethod.MessageCallback hijackedCallback;

    protected LaserBulletBehaviour[] bullets;
    private float delayedAimTimer;

    /// <summary>
    /// Ends the laser on the next frame: with time 0, the check elapsed &gt;= 0 - fadeTime holds at
    /// once for any non-negative fade time.
    /// </summary>
    public void stopLaser() {
        endless = false;
        time = 0;
    }

	protected override void _startAction() {
		if (time <= 0) {
			endless = true;
		} else {
			endless = false;
		}
		startTime = EvilTimer.gameplayTimer.time;

		shootBullet(bulletName, npcController, impactPower, stunPower, onHitPerks, hitTags);

        // hijackedCallback must be assigned before the action starts because it is invoked without
        // a null check.
        hijackedCallback("onWarningEnd", null);
	}
    
    public void shootBullet (string bulletName, NPCController npcController, int impactPower, int stunPower, string onHitPerks, string[] hitTags) {

        string sfx = null;
        // One laser per fire point, indexed like bulletFirePoints; the array is replaced on every
        // shot.
        bullets = new LaserBulletBehaviour[npcController.characterPrefab.bulletFirePoints.Length];
        for (int i = 0; i < npcController.characterPrefab.bulletFirePoints.Length; ++i) {
            bullets[i] = LaserBulletBehaviour.create(bulletName, npcController, npcController.characterPrefab.bulletFirePoints[i].position, npcController.characterPrefab.bulletFirePoints[i].forward, impactPower, stunPower, onHitPerks, hitTags, 0f);
            bullets[i].setupBulletKnockback(true, npcController.characterPrefab.bulletFirePoints[i].forward * knockBackForce);
            sfx = bullets[i].auxiliarySfx;
        }
        if (!sfx.IsNullOrEmpty()) {
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", sfx, npcController.myTransform, EvilAudioManager.LoopType.NoLoop);
        } else {
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", "bulletShootSmall", npcController.myTransform, EvilAudioManager.LoopType.NoLoop);
        }
    }

	protected override void _handleAction() {
        if (bullets != null) {
            for (int i = 0; i < npcController.characterPrefab.bulletFirePoints.Length; ++i) {
                bullets[i].transform.position = npcController.characterPrefab.bulletFirePoints[i].position;
                bullets[i].transform.forward = npcController.characterPrefab.bulletFirePoints[i].forward;
            }
        }
        if (! endless && bullets != null) {
            // Kills the lasers fadeTime before the end, using the first laser's value; for
            // example, time 3 and fadeTime 0.5 start the fade 2.5 s after startTime.
            if (EvilTimer.gameplayTimer.time - startTime >= time - bullets[0].fadeTime) {
                for (int i = 0; i < npcController.characterPrefab.bulletFirePoints.Length; ++i) {
                    bullets[i].killBullet(true);
                }
                actionIsActive = false;
                animStateBusy = false;
                finishAction(true);
            }
        }

		base._handleAction();
	}

	protected override void _resetAction() {
        Reset();
	}

    /// <summary>
    /// Killed lasers are dropped, so the per-frame update stops moving them.
    /// </summary>
    private void Reset() {
        if (bullets != null) {
            for (int i = 0; i < npcController.characterPrefab.bulletFirePoints.Length; ++i) {
                bullets[i].killBullet(true);
            }
        }
        bullets = null;
    }

}
