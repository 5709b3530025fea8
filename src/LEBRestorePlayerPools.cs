/*
 * Graph block that refills the health and mana of every living playing player, spawns a level-up
 * effect at each one, then fires Propagate.
 */
using System;
using UnityEngine;


[System.Serializable]
public class LEBRestorePlayerPools : LEBlock
{
    public LEBRestorePlayerPools() : base() { }

    public override void setup()
    {
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        foreach (var pe in GamePlayManager.Self.playingPlayers)
        {
            // Dead players are skipped, so they get neither the refill nor the effect.
            if (pe.playerController.isDead())
            {
                continue;
            }

            pe.playerController.refillHealthAndMana();
            // The effect is placed at the player's current position with identity rotation.
            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/LevelUp", pe.playerController.myTransform.position, Quaternion.identity, null);
        }

        propagate("Propagate");

        return false;
    }

    public override string stringInfo()
    {
        return "Refill Health and Mana of All Players";
    }

    public override void reset(bool reinitialize) { }
}
