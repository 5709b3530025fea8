/// <summary>
/// Sets a trigger of the animator of the player who activated the block (the lead player without
/// a message).
/// </summary>
[System.Serializable]
public class LEBPlayerAnimator : LEBlockGameUnitOwned
{
    public override void setup()
    {
        addProperty("Trigger", LEBlockPropertyType.PTString);
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        GameUnit owner = ownerGameUnit;
        PlayerController player = owner != null ? owner.gameObject.GetComponent<PlayerController>() : null;
        if (player != null && player.anim != null)
            player.anim.SetTrigger(getPropertyString("Trigger"));

        propagate("Propagate", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "PlayerAnimator: " + getPropertyString("Trigger");
    }

    public override void reset(bool reinitialize)
    {
    }
}
