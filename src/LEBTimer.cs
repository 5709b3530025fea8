/*
 * Fires Propagate every Time seconds for Loops rounds, or endlessly when Loops is -1, then
 * deactivates its parent state. Each round is a linear easing whose completion propagates and
 * starts the next round. Each new round is shortened by how late the previous one finished.
 */
using System;
using UnityEngine;

[Serializable]
public class LEBTimer : LEBlock
{
    public int myID;

    public int loopIndex;

    private float timeCheck;

    /// <summary>
    /// Lateness of the last round: the actual elapsed time minus the scheduled duration. For
    /// example, a Time of 1.0 that fires at 1.02 seconds gives 0.02, so the next easing runs for
    /// 0.98.
    /// </summary>
    private float sistematicError;

    public static int timerID = 0;

    public LEBTimer()
    {
    }

    public override void setup()
    {
        addProperty("Time", LEBlockPropertyType.PTFloat);
        addProperty("Loops", LEBlockPropertyType.PTInt);
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
        // A static counter gives each instance its own easing group name, so reset cancels only
        // this timer's easing.
        this.myID = LEBTimer.timerID;
        LEBTimer.timerID++;
        this.loopIndex = 0;
    }

    public override bool onActivate()
    {
        this.startTimer();
        return false;
    }

    public void startTimer()
    {
        this.timeCheck = Time.time;
        // With Loops set to 2, the timer propagates twice and deactivates on the third call; with
        // Loops set to 0, it deactivates at once without firing.
        if (getPropertyInt("Loops") != -1 && this.loopIndex >= getPropertyInt("Loops"))
        {
            parentState.deactivate();
            return;
        }
        if (getPropertyInt("Loops") != -1)
        {
            this.loopIndex++;
        }
        Easing.easeFloat(0f, 1f, getPropertyFloat("Time") - this.sistematicError, EasingType.Linear, "LEBTimer_" + this.myID, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate (Easing es)
        {
            propagate("Propagate", false, null);
            this.sistematicError = Time.time - this.timeCheck - (getPropertyFloat("Time") - this.sistematicError);
            this.startTimer();
        });
    }

    public override string stringInfo()
    {
        return string.Concat(new object[]
        {
            "T: ",
            getPropertyFloat("Time"),
            " L: ",
            getPropertyInt("Loops"),
            "(",
            this.loopIndex,
            ")"
        });
    }

    public override void reset(bool reinitialize)
    {
        EasingManager.removeEasingGroup("LEBTimer_" + this.myID);
        if (reinitialize)
        {
            this.loopIndex = 0;
        }
    }
}
