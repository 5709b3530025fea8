/*
 * Branches on the number of museum-only items that MuseumManager reports: it sends allMuseum when
 * the count is exactly 12 and some otherwise.
 */
using System;

[Serializable]
public class LEBMuseumItems : LEBlockGameUnitOwned
{
    public LEBMuseumItems()
    {
    }

    public override void setup()
    {
        addSocket("some", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("allMuseum", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        // The test is equality only, so any count other than 12, higher or lower, takes the some
        // branch.
        if (MuseumManager.getMuseumOnlyItemsNumber() == 12)
        {
            propagate("allMuseum", false, null);
        }
        else
        {
            propagate("some", false, null);
        }
        return false;
    }

    public override string stringInfo()
    {
        return "Check Museum Only Items";
    }

    public override void reset(bool reinitialize)
    {
    }
}
