/*
 * Graph block that puts a catalog message on the GUI message panel, plays a sound on the GLOBAL
 * channel and fires Done.
 */
using System;


[System.Serializable]
public class LEBDisplayGuiMessage : LEBlock
{
    public LEBDisplayGuiMessage() : base() { }

    public override void setup()
    {
        addProperty("Message", LEBlockPropertyType.PTCatalog);
        addProperty("Sfx", LEBlockPropertyType.PTString);
        addSocket("Done", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        // Message is a catalog property, read through getPropertyCatalog rather than as a raw
        // string.
        string message = getPropertyCatalog("Message");
        string sfx = getPropertyString("Sfx");
        GuiMessagePanel.Self.setGuiMessage(message);

        // A null or empty Sfx falls back to the GuiMessageDefault sound, so both branches play a
        // sound with the message.
        if (!sfx.IsNullOrEmpty())
        {
            EvilAudioManager.Self.PlaySFX("GLOBAL", sfx, EvilAudioManager.LoopType.NoLoop);
        }
        else
        {
            EvilAudioManager.Self.PlaySFX("GLOBAL", "GuiMessageDefault", EvilAudioManager.LoopType.NoLoop);
        }

        propagate("Done");
        return false;
    }

    public override string stringInfo()
    {
        return "Set Gui Message";
    }

    public override void reset(bool reinitialize) { }
}
