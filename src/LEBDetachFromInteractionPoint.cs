/// <summary>
/// Lets the player who activated the block (the lead player without a message) move away from the
/// interaction point LEBAttachToInteractionPoint put them on.
/// </summary>
[System.Serializable]
public class LEBDetachFromInteractionPoint : LEBlockGameUnitOwned
{
    public override void setup()
    {
        addSocket("Detached", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        GameUnit owner = ownerGameUnit;
        PlayerController player = owner != null ? owner.gameObject.GetComponent<PlayerController>() : null;
        if (player != null)
        {
            player.lockXp = false;
            player.lockXn = false;
            player.lockZp = false;
            player.lockZn = false;
        }

        propagate("Detached", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "DetachFromInteractionPoint";
    }

    public override void reset(bool reinitialize)
    {
    }
}
