/// <summary>
/// Locks the player who activated the block (the lead player without a message) where they stand,
/// blocking their motion in every direction, or frees them again.
/// </summary>
[System.Serializable]
public class LEBLockPlayer : LEBlockGameUnitOwned
{
    public override void setup()
    {
        addProperty("Locked", LEBlockPropertyType.PTBool, true);
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        GameUnit owner = ownerGameUnit;
        PlayerController player = owner != null ? owner.gameObject.GetComponent<PlayerController>() : null;
        if (player != null)
        {
            bool locked = getPropertyBool("Locked");
            player.lockXp = locked;
            player.lockXn = locked;
            player.lockZp = locked;
            player.lockZn = locked;
        }

        propagate("Propagate", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return getPropertyBool("Locked") ? "Lock Player" : "Unlock Player";
    }

    public override void reset(bool reinitialize)
    {
    }
}
