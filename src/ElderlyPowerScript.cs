using UnityEngine;

/// <summary>
/// A script extension that gives a power boost when the character eats a super charger
/// </summary>
public class ElderlyPowerScript : PerkScript
{
    
    /// <summary>
    /// Subscribes on playerController, so the owner must be a player.
    /// </summary>
    private void Start() {
        playerController.onEating += elderlyPowerBoost;
    }

    private void elderlyPowerBoost(EatableBehaviour eb, DamageReceiver dr, ref DamageOutcome outcome) {
        // Matches any eaten object whose name contains "superCharger".
        if (eb.name.Contains("superCharger")) {
            characterController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["elderlyPowerBoost"], characterController.characterPrefab.flyingNumbers, characterController, 2f);
            characterController.applyPerk("elderlyPowerBoost",characterController);
        }
    }

    private void OnDestroy() {
        playerController.onEating -= elderlyPowerBoost;
    }
}
