/*
 * Fires its Propagate output once, Delay seconds after activation. The wait is timed by a linear
 * easing in the "LEBLogics_Pausable" group, and reset or the static removeKeikoWaitEasing call can
 * cancel the pending wait.
 */
using System;

[Serializable]
public class LEBKeikoDelay : LEBlock
{
    public int myID;

    [NonSerialized]
    private static Easing keikoEasing = null;

    public static int delayID = 0;

    public LEBKeikoDelay()
    {
    }

    public override void setup()
    {
        addProperty("Delay", LEBlockPropertyType.PTFloat);
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        string currentGroup = "LEBLogics_Pausable";
        // The eased value itself is never read; only the completion callback matters, so Delay
        // works purely as the wait time in seconds.
        LEBKeikoDelay.keikoEasing = Easing.easeFloat(0f, 1f, getPropertyFloat("Delay"), EasingType.Linear, currentGroup, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate (Easing es)
        {
            propagate("Propagate", true, null);
        });
        return false;
    }

    public override string stringInfo()
    {
        return "Delay: " + getPropertyFloat("Delay");
    }

    public override void reset(bool reinitialize)
    {
        if (LEBKeikoDelay.keikoEasing != null)
        {
            EasingManager.removeEasingImmediate(LEBKeikoDelay.keikoEasing, false);
        }
        LEBKeikoDelay.keikoEasing = null;
    }

    /// <summary>
    /// Cancels whatever easing the shared slot holds, whichever instance started it, and then
    /// clears the slot so that further calls do nothing.
    /// </summary>
    public static void removeKeikoWaitEasing()
    {
        if (LEBKeikoDelay.keikoEasing != null)
        {
            EasingManager.removeEasingImmediate(LEBKeikoDelay.keikoEasing, false);
        }
        LEBKeikoDelay.keikoEasing = null;
    }
}
