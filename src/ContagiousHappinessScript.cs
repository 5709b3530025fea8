/*
 * Keeps a happy perk on players whose three stat bonuses grow with the player count. Update
 * reapplies the buff whenever the cached player count or the owner's dead state changes. OnDestroy
 * removes happy from every playing player.
 */
using UnityEngine;

/// <summary>
/// A script extension that gives the happy buff to players, scaled by the number of players
/// </summary>
public class ContagiousHappinessScript : PerkScript
{
    private float buffBaseValue = 5f;
    
    private int numberOfPlayers;
    private bool deadChar;

    private void Update() {
        if (BelsalorGameplay.Self != null) {
            if (numberOfPlayers != BelsalorGameplay.Self.getPlayersNumber()) {
                updateHappinessBuff();
            }

            if (deadChar != playerController.isDead()) {
                updateHappinessBuff();
            }
        }
    }

    private void OnDestroy() {
        if (GamePlayManager.Self != null) {
            foreach (GamePlayManager.PlayerEntity _player in GamePlayManager.Self.playingPlayers) {
                if (_player.playerController == null) {
                    continue;
                }
                _player.playerController.removePerk("happy", playerController,false);
            }
        }
    }

    private void updateHappinessBuff()
    {
        // Caching these values means Update reapplies the buff only when one of them changes.
        numberOfPlayers = BelsalorGameplay.Self.getPlayersNumber();
        deadChar = playerController.isDead();

        foreach (GamePlayManager.PlayerEntity _player in GamePlayManager.Self.playingPlayers) {
            // In arena play only the owner gets the buff; otherwise every playing player does.
            if (ArenaGameplay.Self != null && _player.playerController != playerController) {
                continue;
            }
            var happyPerk = _player.playerController.applyPerk("happy", playerController,false);
            float deadMultiplier = 1f;
            if (deadChar) {
                deadMultiplier = -1f;
            }
            // Each stat gets 5 × (players − 1). For example 3 players give +10, or −10 when the
            // owner is dead, and a lone player gets 0.
            happyPerk.hijackStatFloatValue(StatType.add, 10001, 164, buffBaseValue * (numberOfPlayers-1) * deadMultiplier,false);
            happyPerk.hijackStatFloatValue(StatType.add, 10001, 162, buffBaseValue * (numberOfPlayers-1) * deadMultiplier,false);
            happyPerk.hijackStatFloatValue(StatType.add, 10001, 163, buffBaseValue * (numberOfPlayers-1) * deadMultiplier,false);
        }
    }
}
