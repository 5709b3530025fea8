/*
 * Graph block that switches the scene's ambient look to a named preset. The editor offers the
 * preset names through getPropertyOptions, setup registers the chosen name and an ease time, and
 * onActivate maps the name onto the matching AmbientSettingsManager preset, hands it over with the
 * ease time, then fires Done.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class LEBAmbientSettings : LEBlock
{
    static Dictionary<string, int> wf;

    public LEBAmbientSettings() : base() { }

    /// <summary>
    /// NewSetting holds one of the preset names from getPropertyOptions; EaseTime defaults to 0 and
    /// is passed unchanged to the manager along with the preset.
    /// </summary>
    public override void setup()
    {
        addProperty("NewSetting", LEBlockPropertyType.PTString);
        addProperty("EaseTime", LEBlockPropertyType.PTFloat, 0.0f);
        addSocket("Done", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        string newSetting = getPropertyString("NewSetting");
        var easeTime = getPropertyFloat("EaseTime");
        // Each case string matches one entry of the options list and picks the enum member of the
        // same name. A name with no case applies nothing, yet Done still fires below.
        switch(newSetting)
        {
            case "Default":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.Default, easeTime);
                break;
            case "DarkVolcano":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.DarkVolcano, easeTime);
                break;
            case "Mountain":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.Mountain, easeTime);
                break;
            case "SunnyDay":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.SunnyDay, easeTime);
                break;
            case "RainyDay":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.RainyDay, easeTime);
                break;
            case "SnowyDay":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.SnowyDay, easeTime);
                break;
            case "Depths":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.Depths, easeTime);
                break;
            case "MinorCreepy":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.MinorCreepy, easeTime);
                break;
            case "Creepy":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.Creepy, easeTime);
                break;
            case "Dark":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.Dark, easeTime);
                break;
            case "AlmostDark":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.AlmostDark, easeTime);
                break;
            case "Space":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.Space, easeTime);
                break;
            case "RealWorld":
                AmbientSettingsManager.Self.setParametersByTemplate(AmbientSettingsManager.AmbientSettingsPresets.RealWorld, easeTime);
                break;
        }
        // Done fires after the switch, whichever branch ran or if none did.
        propagate("Done");
        return false;
    }

    public override string stringInfo()
    {
        return "Change Ambient Settings";
    }

    public override void reset(bool reinitialize) { }

    /// <summary>
    /// Supplies the 13 choices the editor shows for NewSetting; each one has a case in onActivate,
    /// so a new preset has to be added both here and in the switch. Other property names get null.
    /// </summary>
    public override string[] getPropertyOptions(string name)
    {
        if (name == "NewSetting")
            return new string[13] { "Default", "DarkVolcano", "Mountain", "SunnyDay", "RainyDay", "SnowyDay", "Depths", "MinorCreepy", "Creepy", "Dark", "Space", "RealWorld", "AlmostDark" };
        return null;
    }
}
