/*
 * Graph block that fires isClear when onMessageReceived gets a message of type ROOM_IS_CLEAR;
 * activation itself has no effect.
 */
using System;


[System.Serializable]
public class LEBRoomIsClear : LEBlock
{
    public LEBRoomIsClear() : base() { }

    public override void setup()
    {
        addSocket("isClear", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        // Not used
        return false;
    }

    public override void onMessageReceived(MDMessage message)
    {
        // The type match is exact and case-sensitive, and messages of any other type are ignored.
        if (message.messageType == "ROOM_IS_CLEAR")
        {
            propagate("isClear");
        }
    }

    public override string stringInfo()
    {
        return "Room is clear";
    }

    public override void reset(bool reinitialize) { }
}
