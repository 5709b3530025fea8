using UnityEngine;

/// <summary>
/// What MAIN holds for combat: the combat constants of the scene's GameOptions that bullets, explosions and the
/// enemies' actions read.
/// </summary>
public static partial class Scenes {
    static partial void AddCombat(GameObject guiRoot, GameOptions options) {
        // A bullet lives at most this long; explosions of small, medium and large area, and their push.
        options.maxBulletLifetime = 10f;
        options.explosionRadiuses = new[] { 1.5f, 2.5f, 4f };
        options.explosionKnockback = 5f;
        options.baseExplosionPower = 5f;
        // The enemies' actions at their animations' own speed; the navmesh cells searched round a point.
        options.npcActionSpeedScaleMultiplier = 1f;
        options.navmeshNearSearchRadius = new[] { 2, 2, 2 };
    }
}
