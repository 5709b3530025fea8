/*
 * Sets the global static blockCharactersSavingMode from BlockSaving, then fires Propagate. The
 * flag stays set until other code changes it, and reset does not restore it.
 */
using System;

[Serializable]
public class LEBToggleSaveDenial : LEBlock
{
    public LEBToggleSaveDenial()
    {
    }

    public override void setup()
    {
        addProperty("BlockSaving", LEBlockPropertyType.PTBool);
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        GameOptions.blockCharactersSavingMode = getPropertyBool("BlockSaving");
        propagate("Propagate", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "Save Denial Toggle";
    }

    public override void reset(bool reinitialize)
    {
    }
}
