/*
 * Gate block: the Enable and Disable input sockets set a flag, and each activation forwards to
 * Propagate only while that flag is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LEBEnableDisable
/// </summary>
[System.Serializable]
public class LEBEnableDisable : LEBlock
{
    bool act = true;

    public override void setup()
    {
        addSocket("Enable", LESocketType.Multiple, null, LESocketMode.In);
        addSocket("Disable", LESocketType.Multiple, null, LESocketMode.In);
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        if (act)
        {
            propagate("Propagate");
        }

        // Returns false when it propagated and true when the gate is closed.
        return !act;
    }

    public override void onInputSocket(string name, object value)
    {
        if (name == "Enable")
            act = true;

        if (name == "Disable")
            act = false;
    }

    public override string stringInfo()
    {
        return "ED: " + act.ToString();
    }

    public override void reset(bool reinitialize)
    {
        if (!reinitialize)
            return;

        // A reinitializing reset reopens the gate; a plain reset keeps the last Enable or Disable
        // state.
        act = true;
    }
}
