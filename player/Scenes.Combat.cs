using UnityEngine;

/// <summary>
/// What MAIN holds for combat: the combat constants of the scene's GameOptions that bullets, explosions, throws and the
/// enemies' actions read.
/// </summary>
public static partial class Scenes {
    static partial void AddCombat(GameObject guiRoot, GameOptions options) {
        // A bullet lives at most this long; explosions of small, medium and large area, and their push.
        options.maxBulletLifetime = 10f;
        options.explosionRadiuses = new[] { 1.5f, 2.5f, 4f };
        options.explosionKnockback = 5f;
        options.baseExplosionPower = 5f;
        // The enemies' actions at their animations' own speed, with the wind-up and the pause after each that their
        // graphs give (unscaled); the navmesh cells searched round a point.
        options.npcActionSpeedScaleMultiplier = 1f;
        options.warningTimeScaleMultiplier = 1f;
        options.postActionWaitScaleMultiplier = 1f;
        options.navmeshNearSearchRadius = new[] { 2, 2, 2 };
        // Throws: from 1 to 8 m, a frontal throw rising at 10 degrees; the thrown object's collider back to its
        // size in 0.2 s.
        options.minThrowDistance = 1f;
        options.maxThrowDistance = 8f;
        options.frontalThrowVerticalAngle = 10f;
        options.pickedColliderResizeTime = 0.2f;
        // A thrown character flies flatter; a parabolic throw rises at 45 degrees; boomerangs float on half gravity
        // and come back; thrown things slide to a stop by their weight; bouncing off a wall keeps half the speed.
        // The throw's calibration against drag stays at 0 (the stand-in's bodies have none).
        options.frontalThrowVerticalAngleForChar = 5f;
        options.parabolicAngle = 45f;
        options.parabolicTorque = 1f;
        options.boomerangDecelerationX = 0.5f;
        options.boomerangAccelerationY = 0.5f;
        options.boomerangBuoyancy = 0.5f;
        options.boomerangTorque = 1f;
        options.boomerangMidPointLerp = 0.5f;
        options.boomerangReturnMinBias = 0.5f;
        options.boomerangReturnMaxBias = 1f;
        options.boomerangStartVelocityPercentage = 0.5f;
        options.shurikenTorque = 1f;
        options.lightLandedItemDrag = 1f;
        options.mediumLandedItemDrag = 2f;
        options.heavyLandedItemDrag = 4f;
        options.inelasticLandedItemDrag = 10f;
        options.wallBounceMultipliers = new Vector3(0.5f, 1f, 0.5f);
        options.characterBodyStunPower = 10;
        options.aimFollowAngularSpeed = 10f;
        options.aimFollowLinearSpeed = 10f;
        options.floatingBulletsDeceleration = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));

        // Hits push by these amounts; a melee strike steps forward; a stunned enemy bounces faster as its stun
        // runs out.
        options.generalKnockBackScaleFacator = 1f;
        options.meleeAttackDash = 1f;
        options.meleeAttackKnockback = 3f;
        options.laserAttackKnockback = 2f;
        options.thrownKnockback = 3f;
        options.npcBounceFunction = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        options.minNpcBounceTime = 0.1f;
        options.maxNpcBounceTimer = 0.5f;
        // Stun builds up over a second; a stunned player is stunned for a second, or until three presses at the base
        // recovery (totalRecovery 100 a press) shake it off; picking up and throwing stop the player briefly; items can be
        // used at most ten times a second.
        options.cumulativeStunTimeWindow = 1f;
        options.defaultPlayerStunAmount = 300f;
        options.basePlayerStunTime = 1f;
        options.basePickupStopTime = 0.2f;
        options.baseThrowStopTime = 0.2f;
        options.globalCooldown = 0.1f;
        // A hurt player is spared further hits for a second, two after a respawn; the jump's landing check.
        options.playerGraceTime = 1f;
        options.playerRespawnGraceTime = 2f;
        options.jumpCapsuleBaseHeight = 0.5f;
        options.jumpCapsuleRadius = 0.3f;
        // Running: after a second of walking the player speeds up over another second.
        options.runToggleTime = 1f;
        options.runToggleAccelerationTime = 1f;
        options.runToggleMaxAccelerationAddition = 1.5f;
        // Harmful floors tick twice a second; rain hurts by 2 a tier; players hurt each other by half.
        options.floorDamageTickInSeconds = 0.5f;
        options.rainPerTierDamage = 2;
        options.friendlyFireMultiplier = 0.5f;
    }
}
