/*
 * Adds up time toward a period. It reports progress as a 0–1 fraction and returns true once the
 * elapsed time exceeds the period.
 */
using UnityEngine;

public class TimeBuildupEvent {

    public float elapsedTime = 0f;

    public float getBuildupAmount(float period) {
        return Mathf.Clamp01(elapsedTime / period);
    }

    public bool iterateEvent(float deltaTime, float period) {
        elapsedTime += deltaTime;
        if(elapsedTime > period) {
            // Any overshoot past the period is dropped.
            elapsedTime = 0f;
            return true;
        }
        return false;
    }

    public void CancelEvent() {
        this.elapsedTime = 0f;
    }
}
