/*
 * Stores the state flag under indexKey in Unity PlayerPrefs as an int, 1 for true and 0 for false,
 * then fires done.
 */
using System;
using UnityEngine;

[Serializable]
public class LEBSetPlayerPrefBool : LEBlock
{
    public LEBSetPlayerPrefBool()
    {
    }

    public override void setup()
    {
        addSocket("done", LESocketType.Multiple, null, LESocketMode.Out);
        addProperty("indexKey", LEBlockPropertyType.PTString);
        addProperty("state", LEBlockPropertyType.PTBool);
    }

    public override bool onActivate()
    {
        PlayerPrefs.SetInt(getPropertyString("indexKey"), (!getPropertyBool("state")) ? 0 : 1);
        // Save writes the preferences to disk immediately instead of waiting until the application
        // quits.
        PlayerPrefs.Save();
        propagate("done", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "Player Pref Bool";
    }

    public override void reset(bool reinitialize)
    {
    }
}
