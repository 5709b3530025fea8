/*
 * Asks the player profile manager to unlock the achievement named in achievementName, then fires
 * Propagate. The name string is passed through unchanged, and the result of the unlock is never
 * checked.
 */
using System;

[Serializable]
public class LEBUnlockAchievement : LEBlock
{
    public LEBUnlockAchievement()
    {
    }

    public override void setup()
    {
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
        addProperty("achievementName", LEBlockPropertyType.PTString);
    }

    public override bool onActivate()
    {
        PlayerProfileManager.Self.unlockAchievement(getPropertyString("achievementName"));
        propagate("Propagate", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "Unlock achievement";
    }

    public override void reset(bool reinitialize)
    {
    }
}
