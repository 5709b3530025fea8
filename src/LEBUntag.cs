/*
 * Removes the Tag string from the game unit on the graph's engine object, reached through its
 * GameUnitConnector, the same unit that LEBTag adds tags to.
 */
using System;

[Serializable]
public class LEBUntag : LEBlock
{
    public LEBUntag()
    {
    }

    public override void setup()
    {
        addProperty("Tag", LEBlockPropertyType.PTString);
    }

    public override bool onActivate()
    {
        parentState.parentGraph.myEngine.GetComponent<GameUnitConnector>().gameUnit.untag(getPropertyString("Tag"));
        return false;
    }

    public override string stringInfo()
    {
        return "Unag: " + getPropertyString("Tag");
    }

    public override void reset(bool reinitialize)
    {
    }
}
