using System;

/// <summary>
/// Removes the game unit that runs this graph. It has no out socket, so nothing follows it.
/// </summary>
[System.Serializable]
public class LEBDisappear : LEBlock
{
    public LEBDisappear() : base() { }

    public override void setup()
    {
    }

    public override bool onActivate()
    {
        // note: byTemporaryScript = False because this is based on a path where there's already a script with graph executer.
        var gameUnit = ((GameUnitConnector)parentState.parentGraph.myEngine).gameUnit;
        SceneManager.Self.removeGameUnit(gameUnit, false);

        return false;
    }

    public override string stringInfo()
    {
        return "Remove GameUnit";
    }

    public override void reset(bool reinitialize) { }
}
