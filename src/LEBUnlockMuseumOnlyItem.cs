/*
 * Unlocks the next museum-only item through MuseumManager, then fires done. No property picks the
 * item, so the manager alone decides which one comes next.
 */
using System;

[Serializable]
public class LEBUnlockMuseumOnlyItem : LEBlockGameUnitOwned
{
    public LEBUnlockMuseumOnlyItem()
    {
    }

    public override void setup()
    {
        addSocket("done", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        MuseumManager.unlockNextMuseumOnlyItem();
        propagate("done", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "Unlock Next Museum Only Item";
    }

    public override void reset(bool reinitialize)
    {
    }
}
