/*
 * Fires its done output at once on activation; it reads no properties and calls nothing else
 * before propagating.
 */
using System;

[Serializable]
public class LEBSaveNow : LEBlockGameUnitOwned
{
    public LEBSaveNow()
    {
    }

    public override void setup()
    {
        addSocket("done", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        propagate("done", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "Save the Game";
    }

    public override void reset(bool reinitialize)
    {
    }
}
