/// <summary>
/// Makes the player who activated the block (the lead player without a message) interact with an
/// interaction point, a unit of the scene, as if they had pressed the interact button on it.
/// </summary>
[System.Serializable]
public class LEBUseInteractionPoint : LEBlockGameUnitOwned
{
    public override void setup()
    {
        addProperty("InteractionPoint", LEBlockPropertyType.PTGameUnit);
        addSocket("Used", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("NotUsed", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        GameUnit point = getPropertyGameUnit("InteractionPoint");
        GameUnit owner = ownerGameUnit;
        PlayerController player = owner != null ? owner.gameObject.GetComponent<PlayerController>() : null;

        if (point != null && player != null && point.connector != null && player.interact(point.connector))
            propagate("Used", false, null);
        else
            propagate("NotUsed", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "UseInteractionPoint: " + properties["InteractionPoint"].stringValue;
    }

    public override void reset(bool reinitialize)
    {
    }
}
