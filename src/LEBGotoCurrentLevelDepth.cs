/*
 * Graph block that asks the running ChallengeGameplay to move to the depth in LevelDepth, which
 * defaults to -1.
 */
using System;


[System.Serializable]
public class LEBGotoCurrentLevelDepth : LEBlock
{
    public LEBGotoCurrentLevelDepth() : base() { }

    public override void setup() {
        addProperty("LevelDepth", LEBlockPropertyType.PTInt, -1);
    }

    public override bool onActivate() {
        // Outside challenge gameplay the block does nothing, and it has no sockets to fire.
        if (ChallengeGameplay.Self != null)
        {
            ChallengeGameplay.Self.gotoDepth(getPropertyInt("LevelDepth"));
        }
        return false;
    }

    public override string stringInfo()
    {
        return "Goto Depth";
    }

    public override void reset(bool reinitialize) { }
}
