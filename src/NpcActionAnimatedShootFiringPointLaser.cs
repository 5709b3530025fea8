/*
 * Fires one laser bullet from each firing point of the NPC's prefab when the animated action
 * activates, then keeps each beam pinned to its firing point on every warned-action frame. A
 * positive time gives a timed beam that is killed early enough to finish fading by the end of the
 * animation. Zero or less makes the beam endless, so only a reset removes it. The bullets array is
 * shared state: shootBullet creates it, the per-frame handler reads it, and Reset kills and clears
 * it.
 */
using UnityEngine;
using System;

public class NpcActionAnimatedShootFiringPointLaser : CharacterActionAnimated {

    public string bulletName;
    public float time;
    public int impactPower;
    public int stunPower;
    public string onHitPerks;
    public string[] hitTags;
    public float knockBackForce;

    protected LaserBulletBehaviour[] bullets;
    float delayedAimTimer;

    protected override void _animatedActionActivation()
    {
        animationTime = time;
        // A time of zero or less means no timed end, so the beams last until the action is reset.
        if (animationTime <= 0)
            endless = true;
        else
            endless = false;

        shootBullet(bulletName, npcController, impactPower, stunPower, onHitPerks, hitTags);
    }
    public void shootBullet(string bulletName, NPCController npcController, int impactPower,
    int stunPower, string onHitPerks, string[] hitTags)
    {
        string sfxName = null;

        // One slot per firing point, so the per-frame loops can index bullets and firing points
        // together.
        bullets = new LaserBulletBehaviour[npcController.characterPrefab.bulletFirePoints.Length];

        for (int i = 0; i < npcController.characterPrefab.bulletFirePoints.Length; i++)
        {
            bullets[i] = LaserBulletBehaviour.create(bulletName, npcController,
                npcController.characterPrefab.bulletFirePoints[i].position, 
                npcController.characterPrefab.bulletFirePoints[i].forward,
                impactPower, stunPower, onHitPerks, hitTags, 0);


            bullets[i].setupBulletKnockback(true, npcController.characterPrefab.bulletFirePoints[i].forward * knockBackForce);
            // Each pass overwrites this, so the sound comes from the last bullet's auxiliary sfx,
            // with a default sound when that is empty.
            sfxName = bullets[i].auxiliarySfx;
        }

        if (!String.IsNullOrEmpty(sfxName))
        {
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", sfxName, npcController.myTransform, EvilAudioManager.LoopType.NoLoop);
        }
        else
        {
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", "bulletShootSmall", npcController.myTransform, EvilAudioManager.LoopType.NoLoop);
        }
    }

    protected override void _handleWarnedAction()
    {
        if (bullets != null)
        {
            // The beams follow the firing points as the NPC moves or animates, instead of staying
            // where they spawned.
            for (int i = 0; i < npcController.characterPrefab.bulletFirePoints.Length; i++)
            {
                bullets[i].transform.position = npcController.characterPrefab.bulletFirePoints[i].position;
                bullets[i].transform.forward = npcController.characterPrefab.bulletFirePoints[i].forward;
            }
        }

        // Kills the beams fadeTime before the animation ends, so the fade finishes on time. For
        // example, with time 2 and fadeTime 0.5, the kill happens from 1.5 seconds after start.
        if (!endless && bullets != null && EvilTimer.gameplayTimer.time - startTime >= (animationTime - bullets[0].fadeTime))
        {
            for (int i = 0; i < npcController.characterPrefab.bulletFirePoints.Length; i++)
            {
                bullets[i].killBullet();
            }
        }

        base._handleWarnedAction();
    }

    protected override void _resetAction()
    {
        Reset();
    }


    /// <summary>
    /// Kills any live beams and drops the array, so the handler's null checks skip all work until
    /// the next shot.
    /// </summary>
    private void Reset()
    {
        if (bullets != null)
        {
            for (int i = 0; i < npcController.characterPrefab.bulletFirePoints.Length; i++)
            {
                bullets[i].killBullet();
            }
        }
        bullets = null;
    }
}
