using UnityEngine;

/// <summary>
/// A script extension that chance to drop fire meteors when a kill is accomplished
/// </summary>
public class FireMeteorScript : MeteorScript
{
    
    private string meteorBulletName;

    /// <summary>
    /// 30 per tier. Player and non-player owners use different bullets.
    /// </summary>
    protected override void init() {
        perTierDamage = 30;
        if (characterController.characterType == CharacterController.CharacterType.Player) {
            meteorBulletName = "PlayerFallingOrangeMeteorBullet";
        } else {
            meteorBulletName = "FallingOrangeMeteorBullet";
        }
    }

    /// <summary>
    /// Aims at the target's position and applies onFire on hit.
    /// </summary>
    protected override void fireBullet(CharacterController target)
    {
        MeteorRainScript.fireOneAimedMeteor(target.myTransform.position, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), meteorBulletName, bulletDamage, 150, "onFire", characterController, null);
    }
}
