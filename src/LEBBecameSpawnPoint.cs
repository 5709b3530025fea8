/*
 * Graph block with a Player number property that defaults to 1; activation only returns false,
 * with no sockets to fire and no other effect.
 */
using System;


[System.Serializable]
public class LEBBecameSpawnPoint : LEBlock
{
    public LEBBecameSpawnPoint() : base() { }

    public override void setup()
    {
        addProperty("Player", LEBlockPropertyType.PTInt, 1);
    }

    public override bool onActivate()
    {
        return false;
    }

    public override string stringInfo()
    {
        return "Became spawn point";
    }

    public override void reset(bool reinitialize) { }
}
