/*
 * Graph branch on DLC ownership: the editor picks an id from DLCManager's list, and activation
 * fires True or False depending on whether DLCManager reports that id as owned.
 */
using System;

[System.Serializable]
public class LEBDLCOwned : LEBlockGameUnitOwned
{
    public LEBDLCOwned() : base() { }

    public override void setup()
    {
        addProperty("DLC", LEBlockPropertyType.PTString);

        addSocket("True", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("False", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        string id = getPropertyString("DLC");
        if (DLCManager.Self.IsOwned(id))
        {
            propagate("True");
        }
        else
        {
            propagate("False");
        }

        return false;
    }

    public override string[] getPropertyOptions(string name)
    {
        if (name == "DLC")
            return DLCManager.Self.GetDLCIds();
        return null;
    }

    /// <summary>
    /// Appends the chosen id to the label, so graphs show which DLC is being tested.
    /// </summary>
    public override string stringInfo()
    {
        return "DLC: " + getPropertyString("DLC");
    }

    public override void reset(bool reinitialize) { }
}
