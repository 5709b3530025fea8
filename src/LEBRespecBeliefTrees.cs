/*
 * Graph block that resets the belief trees and their points in the loaded save, optionally
 * charging the respec cost in global Salami first.
 */
using System;
using UnityEngine;


[System.Serializable]
public class LEBRespecBeliefTrees : LEBlockGameUnitOwned
{
    public LEBRespecBeliefTrees() : base() { }

    public override void setup()
    {
        addProperty("Pay", LEBlockPropertyType.PTBool);
        addSocket("NoMoney", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("Done", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();

        if (getPropertyBool("Pay"))
        {
            int cost = BeliefTreeManager.getRespecCost();
            // When paying and short of the cost, NoMoney fires and nothing is reset or spent; with
            // Pay off, the reset is free.
            if (PlayerController.globalSalami < cost)
            {
                propagate("NoMoney");
                return false;
            }

            PlayerController.globalSalami -= cost;
            EvilAudioManager.Self.PlaySFX("GLOBAL", "cashSound", EvilAudioManager.LoopType.NoLoop);
        }

        // The reset runs only after any payment has succeeded, and Done fires after it.
        TorletraProfileSavegame.resetLoadedSaveBeliefsAndPoints(true, null, true);
        propagate("Done");
        return false;
    }

    public override string stringInfo()
    {
        return "Reset Belief Trees";
    }

    public override void reset(bool reinitialize) { }
}
