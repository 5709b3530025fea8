/// <summary>
/// Shows or hides the "press the button" hint over a player's head (Player is 1 to 4); Press also
/// plays its pressed animation.
/// </summary>
[System.Serializable]
public class LEBSetPlayerHintImage : LEBlock
{
    public override void setup()
    {
        addProperty("Player", LEBlockPropertyType.PTInt, 1);
        addProperty("Visible", LEBlockPropertyType.PTBool);
        addProperty("Press", LEBlockPropertyType.PTBool);
    }

    public override bool onActivate()
    {
        int index = getPropertyInt("Player") - 1;
        if (GameGui.Self == null || index < 0 || index >= GameGui.Self.players.Length)
        {
            UnityEngine.Debug.LogError("SetPlayerHintImage: no gui for player " + getPropertyInt("Player"));
            return false;
        }

        bool visible = getPropertyBool("Visible");
        GameGui.Self.setPressButtonMode(index, visible);
        if (visible && getPropertyBool("Press"))
            GameGui.Self.triggerPressButton(index);
        return false;
    }

    public override string stringInfo()
    {
        return "SetPlayerHintImage: " + getPropertyInt("Player");
    }

    public override void reset(bool reinitialize)
    {
    }
}
