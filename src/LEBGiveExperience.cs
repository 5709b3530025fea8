/*
 * Graph block that adds the Amount property as experience points to the profile save through
 * TorletraProfileSavegame, then fires Done.
 */
using System;


[System.Serializable]
public class LEBGiveExperience : LEBlock
{
    public LEBGiveExperience() : base() { }

    public override void setup()
    {
        addProperty("Amount", LEBlockPropertyType.PTInt);
        addSocket("Done", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        int amount = getPropertyInt("Amount");
        // Amount is passed on exactly as read, including zero or negative values.
        TorletraProfileSavegame.addExperiencePoints(amount, false, true);

        propagate("Done");
        return false;
    }

    public override string stringInfo()
    {
        return "Gain Experience";
    }

    public override void reset(bool reinitialize) { }
}
