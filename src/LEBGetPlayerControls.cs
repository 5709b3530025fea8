/*
 * Graph branch that fires Keyboard or Gamepad according to the input of a player controller chosen
 * from the activating message.
 */
using System;


[System.Serializable]
public class LEBGetPlayerControls : LEBlockGameUnitOwned
{
    public LEBGetPlayerControls() : base() { }

    public override void setup()
    {
        addSocket("Keyboard", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("Gamepad", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();

        // The leader player's controller is the default, and it is used when the activation
        // carries no MDMessage.
        var controlled = BelsalorGameplay.Self.getLeaderPlayerPC();
        var message = parentState.activeParam;
        if (message is MDMessage)
        {
            GameUnit gu = null;
            int sender = ((MDMessage)message).sender;

            // The sender id is looked up in MessageDispatcher.units; an unknown id and a null
            // entry both fall back to the leader player's game unit.
            if (MessageDispatcher.units.ContainsKey(sender))
            {
                gu = (GameUnit)MessageDispatcher.units[sender];
                if (gu == null)
                {
                    gu = (GamePlayManager.Self.getGameplay() as BelsalorGameplay).getLeaderPlayerGU();
                }
            }
            else
            {
                gu = (GamePlayManager.Self.getGameplay() as BelsalorGameplay).getLeaderPlayerGU();
            }

            // A unit without a PlayerController keeps the leader player's controller.
            var pc = gu.gameObject.GetComponent<PlayerController>();
            if (pc != null)
            {
                controlled = pc;
            }
        }

        // Anything other than keyboard input, as isUsingKeyboard reports it, fires Gamepad.
        if (controlled.isUsingKeyboard)
        {
            propagate("Keyboard");
        }
        else
        {
            propagate("Gamepad");
        }

        return false;
    }

    public override string stringInfo()
    {
        return "Get Player Controls";
    }

    public override void reset(bool reinitialize) { }
}
