/// <summary>
/// Plays the fall animation of the player who activated the block (the lead player without a
/// message), when the character has one.
/// </summary>
[System.Serializable]
public class LEBPlayerFall : LEBlockGameUnitOwned
{
    public override void setup()
    {
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        GameUnit owner = ownerGameUnit;
        PlayerController player = owner != null ? owner.gameObject.GetComponent<PlayerController>() : null;
        if (player != null && !player.isDead() && player.hasAnimFlag(CharacterController.AnimationSubsets.Fall))
            player.anim.SetTrigger("fall");

        propagate("Propagate", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "Player Fall";
    }

    public override void reset(bool reinitialize)
    {
    }
}
