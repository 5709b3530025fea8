/*
 * Meteor perk with a 5% chance and 20 damage per tier. Each meteor is aimed at the target's
 * position and hits the opposite faction.
 */
using UnityEngine;

/// <summary>
/// A script extension that chance to drop meteors at enemy position
/// </summary>
public class CommunitySupportScript : MeteorScript
{
    private string meteorBulletName;

    protected override void init() {
        effectChance = 0.05f;
        perTierDamage = 20;
        meteorBulletName = "MalvagiusSupplyMeteorBullet";
    }

    protected override void fireBullet(CharacterController target)
    {
        // The callback sets the spawned bullet's death loot table to malvagiusFinal.
        MeteorRainScript.fireOneAimedMeteor(target.myTransform.position, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), meteorBulletName, bulletDamage, 150, string.Empty, characterController, delegate(DroppedBulletBehaviour bullet) {
            bullet.onDeathLootTable = "malvagiusFinal";
        });
    }
}
