using System;


/// <summary>
/// Removes the owning unit when DisableIfTrue is set, or when DisableIfFalse is cleared. With the
/// defaults, false and true, it removes nothing and fires OnNotDisappear.
/// </summary>
[System.Serializable]
public class LEBDisappearByVariable : LEBlock
{
    public LEBDisappearByVariable() : base() { }

    public override void setup()
    {
        addProperty("DisableIfTrue", LEBlockPropertyType.PTBool, false);
        addProperty("DisableIfFalse", LEBlockPropertyType.PTBool, true);
        addSocket("OnDisappear", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("OnNotDisappear", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        // DisableIfTrue wins. DisableIfFalse is read only when DisableIfTrue is off.
        if (getPropertyBool("DisableIfTrue"))
        {
            // note: byTemporaryScript = False because this is based on a path where there's already a script with graph executer.
            var gameUnit = ((GameUnitConnector)parentState.parentGraph.myEngine).gameUnit;
            SceneManager.Self.removeGameUnit(gameUnit, false);
            propagate("OnDisappear");
        } 
        else if (!getPropertyBool("DisableIfFalse"))
        {
            // note: byTemporaryScript = False because this is based on a path where there's already a script with graph executer.
            var gameUnit = ((GameUnitConnector)parentState.parentGraph.myEngine).gameUnit;
            SceneManager.Self.removeGameUnit(gameUnit, false);
            propagate("OnDisappear");
        }
        else
        {
            propagate("OnNotDisappear");
        }

        return false;
    }

    public override string stringInfo()
    {
        return "Remove GameUnit if Variable Condition is met";
    }

    public override void reset(bool reinitialize) { }
}
