/*
 * Drops one meteor at the owner's position when the owner dies, aimed at the opposite faction.
 * Start picks the player or non-player meteor bullet and hooks onCharacterDeath. OnDestroy unhooks
 * it unless the controller is already gone.
 */
using UnityEngine;

/// <summary>
/// A script extension that triggers a function when the owner is killed
/// </summary>
public class CallAmbulanceScript : PerkScript
{

    //flags

    private int meteorDamage => TorletraProfileSavegame.getExperienceLevel() * 50;
    
    private string meteorBulletName;

    private void Start() {
        if (characterController.characterType == CharacterController.CharacterType.Player) {
            meteorBulletName = "PlayerAmbulanceMeteorBullet";
        } else {
            meteorBulletName = "AmbulanceMeteorBullet";
        }
        characterController.onCharacterDeath += callAmbulance;
    }

    private void callAmbulance()
    {
        Vector3 landingTargetSpot;
        
        // Damage is 50 per experience level, read at the moment of death; level 3 gives 150. The
        // landing spot output is not used.
        MeteorRainScript.fireOneMeteor(characterController.myTransform.position, 2f, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), meteorBulletName, meteorDamage, 181, string.Empty,
            characterController, null,  out landingTargetSpot);
    }

    private void OnDestroy() {
        if (characterController == null) {
            return;
        }
        characterController.onCharacterDeath -= callAmbulance;
    }
}
