/*
 * Passes activations through the Propagate socket at most once per CooldownTimer seconds of
 * gameplay time, remembering when it last fired in timer and returning true for activations that
 * arrive too early.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LEBCooldown
/// </summary>
[System.Serializable]
public class LEBCooldown : LEBlock
{
    [System.NonSerialized]
    bool go = false;

    bool _init = false;

    float timer;

    public override void setup()
    {
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
        addProperty("CooldownTimer", LEBlockPropertyType.PTFloat);
    }

    public override bool onActivate()
    {
        /// check if we have already made init before
        if(!_init)
        {
            _init = true;
            // Backdates timer so the first check always passes: with CooldownTimer 5 at time 100,
            // timer becomes 94, and 100 - 94 = 6 clears the 5-second gate.
            timer = EvilTimer.gameplayTimer.time - getPropertyFloat("CooldownTimer") - 1.0f;
        }

        if (EvilTimer.gameplayTimer.time - timer >= getPropertyFloat("CooldownTimer"))
        {
            propagate("Propagate");
            // The cooldown restarts from now, so an activation at time 103 gives 3 < 5 and is held
            // back.
            timer = EvilTimer.gameplayTimer.time;
            return false;
        }
        else
            return true;
    }

	public override string stringInfo ()
	{
		return "Cooldown: " + getPropertyFloat("CooldownTimer");
	}

    public override void reset(bool reinitialize)
    {
        if (!reinitialize)
            return;

        // Only a reinitializing reset brings back the first-pass backdating; a plain reset keeps
        // the running cooldown.
        _init = false;
    }
}
