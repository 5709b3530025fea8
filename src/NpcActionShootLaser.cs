/*
 * Fires a fan of lasers from every fire point and sweeps it toward the NPC's target while the
 * animated action runs. Activation records the target direction and sets the animation length from
 * time, where zero or less means endless. It then spawns raysCount lasers per fire point. On each
 * warned frame after a 0.2 s aim delay, the shared direction turns toward the target and the rays
 * are spread around it. A timed laser is killed fadeTime before the animation ends, and a reset
 * kills any still alive.
 */
using UnityEngine;

[CreateAssetMenu]
public class NPCActionShootLaser : CharacterActionAnimated {
    public string bulletName;
    public float time;
    public int raysCount;
    public float angleBetweenRays;
    public float angleOffset;
    public int impactPower;
    public int stunPower;
    public string onHitPerks;
    public string[] hitTags;
    public float knockBackForce;
    public float followSpeed;

    protected LaserBulletBehaviour[][] bullets;
    /// <summary>
    /// For this many seconds after firing, the rays hold their first direction before following the
    /// target.
    /// </summary>
    private float delayedAimTime = 0.2f;

    private Vector3 currentDirection;
    private float delayedAimTimer;

    protected override void _animatedActionActivation() {
        currentDirection = npcController.target.getDirection();
        if (!controller.characterPrefab.immovable) {
            var dir = npcController.target.getDirection();
            controller.setLookDirection(dir.x);
        }
        animationTime = time;
        if (animationTime <= 0) {
            endless = true;
        } else {
            endless = false;
        }

        shootBullet(bulletName, npcController, impactPower, stunPower, onHitPerks, hitTags);
        delayedAimTimer = delayedAimTime;
    }

    public void shootBullet(string bulletName, NPCController npcController, int impactPower, int stunPower, string onHitPerks, string[] hitTags) {
        string sfx = null;
        // Indexed [ray][fire point]; every laser starts along currentDirection and is spread to
        // its fan angle on the next update.
        bullets = new LaserBulletBehaviour[raysCount][];
        for (int i = 0; i < raysCount; ++i) {
            bullets[i] = new LaserBulletBehaviour[npcController.characterPrefab.bulletFirePoints.Length];
            for (int j = 0; j < npcController.characterPrefab.bulletFirePoints.Length; ++j) {
                bullets[i][j] = LaserBulletBehaviour.create(bulletName, npcController, npcController.characterPrefab.bulletFirePoints[j].position, currentDirection, impactPower, stunPower, onHitPerks, hitTags, 0f);
                // Knockback is set once from the aim at firing time, scaled by knockBackForce.
                bullets[i][j].setupBulletKnockback(true, currentDirection * knockBackForce);
                sfx = bullets[i][j].auxiliarySfx;
            }
        }
        if (!sfx.IsNullOrEmpty()) {
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", sfx, npcController.myTransform, EvilAudioManager.LoopType.NoLoop);
        } else {
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", "bulletShootSmall", npcController.myTransform, EvilAudioManager.LoopType.NoLoop);
        }
    }

    protected override void _handleWarnedAction() {
        if (bullets != null) {
            if (delayedAimTimer > 0) {
                delayedAimTimer -= EvilTimer.gameplayTimer.deltaTime;
            } else {
                // followSpeed limits how far the direction vector moves per frame, not per second,
                // because it is not scaled by deltaTime; the result need not stay unit length.
                currentDirection = Vector3.MoveTowards(currentDirection, npcController.target.getDirection(), followSpeed);
            }
            // The fan is centered on currentDirection plus angleOffset; for example, 3 rays 20
            // degrees apart span 40 degrees and sit at -20, 0 and 20 degrees before the offset.
            float totalRaysAngle = angleBetweenRays * (raysCount - 1);
            for (int i = 0; i < raysCount; ++i) {
                for (int j = 0; j < npcController.characterPrefab.bulletFirePoints.Length; ++j) {
                    bullets[i][j].transform.position = npcController.characterPrefab.bulletFirePoints[j].position;
                    bullets[i][j].transform.forward = Quaternion.Euler(0, angleBetweenRays * i - totalRaysAngle / 2 + angleOffset, 0) * currentDirection;
                }
            }
            if (!endless) {
                // Uses the first laser's fadeTime so the fade ends with the animation; this branch
                // kills the lasers but leaves finishing the action to the base handler.
                if (EvilTimer.gameplayTimer.time - startTime >= animationTime - bullets[0][0].fadeTime) {
                    for (int i = 0; i < raysCount; ++i) {
                        for (int j = 0; j < npcController.characterPrefab.bulletFirePoints.Length; ++j) {
                            bullets[i][j].killBullet(true);
                        }
                    }
                }
            }
        }
        base._handleWarnedAction();
    }

    protected override void _resetAction() {
        Reset();
    }

    /// <summary>
    /// Kills each ray at each fire point, then drops the array so the per-frame update skips it.
    /// </summary>
    private void Reset() {
        if (bullets != null) {
            for (int i = 0; i < raysCount; ++i) {
                for (int j = 0; j < npcController.characterPrefab.bulletFirePoints.Length; ++j) {
                    bullets[i][j].killBullet(true);
                }
            }            
        }
        bullets = null;
    }

}
