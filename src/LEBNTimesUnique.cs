/*
 * Counts activations without refilling on its own. After Charges activations have propagated
 * LimitNotReached, every later one propagates LimitReached and returns true until a reset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LEBNTimesUnique
/// </summary>
[System.Serializable]
public class LEBNTimesUnique : LEBlock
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

        if (activations >= limit)
        {
            propagate("LimitReached");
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
        return "Unique NTimes: " + getPropertyInt("Charges");
    }

    public override void reset(bool reinitialize)
    {
        // Every reset, reinitializing or not, zeroes the count and so refills the charges.
        activations = 0;
    }
}
