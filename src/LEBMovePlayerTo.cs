/// <summary>
/// Warps every living player next to Target, with a puff of dust where they leave and arrive.
/// </summary>
[System.Serializable]
public class LEBMovePlayerTo : LEBlock
{
    public override void setup()
    {
        addProperty("Target", LEBlockPropertyType.PTGameUnit);
        addSocket("Done", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        GameUnit target = getPropertyGameUnit("Target");
        if (target == null)
        {
            UnityEngine.Debug.LogError("GameUnit not found: " + properties["Target"].stringValue);
            return false;
        }

        PlayerController.warpAllPlayersToTarget(target);
        propagate("Done", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "MovePlayerTo: " + properties["Target"].stringValue;
    }

    public override void reset(bool reinitialize)
    {
    }
}
