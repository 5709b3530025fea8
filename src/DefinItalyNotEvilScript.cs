/*
 * On each kill, deals the owner negative true-element damage equal to half the victim's tier times
 * the owner's skill power, rounded.
 */
using UnityEngine;

/// <summary>
/// A script extension that triggers when character kills an enemy
/// </summary>
public class DefinItalyNotEvilScript : PerkScript
{
    private DamageDealer damageDealer;

    private void Start() {
        characterController.onKilledTarget += onKill;
    }

    private void OnDestroy() {
        characterController.onKilledTarget -= onKill;
    }

    private void onKill(CharacterController target, DamageDealer.HitFlags flags) {
        // Killing itself does not trigger the effect.
        if (target == characterController) {
            return;
        }
        
        // For example tier 4 and skill power 10 give −20.
        var damage = -Mathf.RoundToInt(target.tier * 0.5f * characterController.skillPower);
        DamageDealer.dealGenericDamage(characterController.damageReceiver, damage, 0, string.Empty, (int) DamageReceiver.GameElementTypes.True,
            characterController, characterController.connector.gameUnit, DamageDealerTypes.Logic, DamageDealer.HitFlags.None);
    }
    
}
