/*
 * Opens the name reader for the player who owns the triggering message, and fires Propagate once
 * that reader completes.
 */
using System;

[Serializable]
public class LEBOpenSpecificNameReader : LEBlockGameUnitOwned
{
    public LEBOpenSpecificNameReader()
    {
    }

    public override void setup()
    {
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        // The player number comes from the PlayerController on the owner's connector, so the owner
        // read from the message must have that component.
        PlayerController component = ownerGameUnit.connector.GetComponent<PlayerController>();
        GameGui.openNameReader(component.playerNumber, delegate
        {
            this.propagate("Propagate", false, null);
        });
        return false;
    }

    public override string stringInfo()
    {
        return "Open Name Reader";
    }

    public override void reset(bool reinitialize)
    {
    }

    private void getNextPlayerOrContinue()
    {
    }
}
