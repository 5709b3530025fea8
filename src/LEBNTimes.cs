/*
 * Counts activations. With Charges 3, the first three propagate LimitNotReached and return false.
 * The fourth propagates LimitReached, returns true and zeroes the count, so the cycle starts
 * again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LEBNTimes
/// </summary>
[System.Serializable]
public class LEBNTimes : LEBlock
{
    int activations = 0;

    float timer;

    public override void setup()
    {
        addSocket("LimitReached", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("LimitNotReached", LESocketType.Multiple, null, LESocketMode.Out);
        addProperty("Charges", LEBlockPropertyType.PTInt);
    }

    public override bool onActivate()
    {
        int limit = this.getPropertyInt("Charges");

        // A Charges value of zero or less sends every activation to LimitReached.
        if (activations >= limit)
        {
            propagate("LimitReached");
            activations = 0;
            return true;
        }
        else
        {
            activations++;
            propagate("LimitNotReached");
            return false;
        }
    }

    public override string stringInfo()
    {
        return "NTimes: " + getPropertyInt("Charges");
    }

    public override void reset(bool reinitialize)
    {
        if (!reinitialize)
            return;

        activations = 0;
    }
}
