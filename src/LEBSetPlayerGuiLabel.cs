/// <summary>
/// Writes a catalog text in the label of a player's panel of the game GUI (Player is 1 to 4) and
/// shows it; an empty Value hides it.
/// </summary>
[System.Serializable]
public class LEBSetPlayerGuiLabel : LEBlock
{
    public override void setup()
    {
        addProperty("Player", LEBlockPropertyType.PTInt, 1);
        addProperty("Value", LEBlockPropertyType.PTCatalog);
    }

    public override bool onActivate()
    {
        int index = getPropertyInt("Player") - 1;
        if (GameGui.Self == null || index < 0 || index >= GameGui.Self.players.Length)
        {
            UnityEngine.Debug.LogError("SetPlayerGuiLabel: no gui for player " + getPropertyInt("Player"));
            return false;
        }

        string text = getPropertyCatalog("Value");
        UILabel label = GameGui.Self.players[index].scoreLabel;
        label.text = text;
        label.gameObject.SetActive(!string.IsNullOrEmpty(text));
        return false;
    }

    public override string stringInfo()
    {
        return "SetPlayerGuiLabel: " + getPropertyInt("Player") + "\n" + getPropertyString("Value");
    }

    public override void reset(bool reinitialize)
    {
    }
}
