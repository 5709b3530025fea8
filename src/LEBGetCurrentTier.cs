/*
 * Routes an activation to one of three outputs by comparing the block's Tier property with the
 * current tier that the profile savegame reports.
 */
using System;

[Serializable]
public class LEBGetCurrentTier : LEBlockGameUnitOwned
{
    public LEBGetCurrentTier()
    {
    }

    public override void setup()
    {
        addProperty("Tier", LEBlockPropertyType.PTInt);
        addSocket("Above", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("Equal", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("Below", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        int propertyInt = getPropertyInt("Tier");
        int currentTierFromLevel = TorletraProfileSavegame.getCurrentTierFromLevel();
        // A Tier lower than the current tier fires Above, because the player has passed it. For
        // example, with a current tier of 3, Tier 2 fires Above, Tier 4 fires Below and Tier 3
        // fires Equal.
        if (propertyInt < currentTierFromLevel)
        {
            propagate("Above", false, null);
        }
        else if (propertyInt > currentTierFromLevel)
        {
            propagate("Below", false, null);
        }
        else
        {
            propagate("Equal", false, null);
        }
        return false;
    }

    public override string stringInfo()
    {
        return "Check Tier";
    }

    public override void reset(bool reinitialize)
    {
    }
}
