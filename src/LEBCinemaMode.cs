/// <summary>
/// Cinema mode for cut-scenes: Enable hides the whole game GUI and takes the controls from the
/// players; clearing it gives both back.
/// </summary>
[System.Serializable]
public class LEBCinemaMode : LEBlock
{
    public override void setup()
    {
        addProperty("Enable", LEBlockPropertyType.PTBool);
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        bool enable = getPropertyBool("Enable");
        GameGui.toggleWholeGui(!enable);
        PlayerController.playerControlsDisabled = enable;
        propagate("Propagate", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return getPropertyBool("Enable") ? "Cinema Mode On" : "Cinema Mode Off";
    }

    public override void reset(bool reinitialize)
    {
    }
}
