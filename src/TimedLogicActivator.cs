/*
 * Exposes registerTimer to the logic engine; it subscribes to the step event of the chosen
 * TimerSystem timer and invokes the stored callback with the onTick message on every step.
 */
using UnityEngine;

[LogicEngineClass]
public class TimedLogicActivator : MonoBehaviour {

    LEBCallMethod.MessageCallback registeredCallback;
    TimerSystem.StepTimer.TimerTypes myTimer;

    [LogicEngineMethod(null, new string[] { "onTick" })]
    public void registerTimer(int timerType, LEBCallMethod.MessageCallback callback) {

        myTimer = (TimerSystem.StepTimer.TimerTypes)timerType;
        registeredCallback = callback;

        TimerSystem.Self.getTimer(myTimer).onStepEvent += fire;
    }

    void fire(int step) {
        registeredCallback.Invoke("onTick", null);
    }

    /// <summary>
    /// Unsubscribes from the timer whose type registerTimer stored.
    /// </summary>
    void OnDestroy() {
        TimerSystem.Self.getTimer(myTimer).onStepEvent -= fire;
    }
}
