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
    }
}
