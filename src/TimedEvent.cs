/*
 * Single-shot timer. startEvent arms it only when idle or when forced, and iterateEvent advances
 * it. Check turns true once the period is exceeded or stopEvent is called.
 */
using UnityEngine;

public class TimedEvent {
    public float elapsedTime = 0f;
    private float period;
    private bool running = false;
    /// <summary>
    /// True means idle and ready to start. It starts as true, so the first startEvent call
    /// succeeds.
    /// </summary>
    private bool check = true;

    public void iterateEvent(float deltaTime) {
        if(running) {
            elapsedTime += deltaTime;
            if(elapsedTime > period) {
                check = true;
                running = false;
            }
        }
    }

    public void startEvent(float _period, bool force = false) {
        if(check || force) {
            elapsedTime = 0f;
            period = _period;
            running = true;
            check = false;
        }
    }

    public void stopEvent() {
        if(!check) {
            elapsedTime = 0f;
            running = false;
            check = true;
        }
    }

    public bool Check() {
        return check;
    }
}
