/*
 * Adds the Tag string to the game unit on the graph's engine object, reached through its
 * GameUnitConnector, not to any message owner.
 */
using System;

[Serializable]
public class LEBTag : LEBlock
{
    public LEBTag()
    {
    }

    public override void setup()
    {
        addProperty("Tag", LEBlockPropertyType.PTString);
    }

    public override bool onActivate()
    {
        parentState.parentGraph.myEngine.GetComponent<GameUnitConnector>().gameUnit.tag(getPropertyString("Tag"));
        return false;
    }

    public override string stringInfo()
    {
        return "Tag: " + getPropertyString("Tag");
    }

    public override void reset(bool reinitialize)
    {
    }
}
