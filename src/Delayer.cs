using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Runs an action later, as a coroutine of the given behaviour (so it is dropped if the behaviour
/// is destroyed or disabled before then).
/// </summary>
public static class Delayer {

    /// <summary>
    /// Runs the action after the given number of frames.
    /// </summary>
    public static Coroutine Frames(MonoBehaviour owner, int frames, Action action) {
        return owner.StartCoroutine(waitFrames(frames, action));
    }

    /// <summary>
    /// Runs the action after the given number of seconds (scaled time).
    /// </summary>
    public static Coroutine Seconds(MonoBehaviour owner, float seconds, Action action) {
        return owner.StartCoroutine(waitSeconds(seconds, action));
    }

    private static IEnumerator waitFrames(int frames, Action action) {
        for (int i = 0; i < frames; i++) {
            yield return null;
        }
        action();
    }

    private static IEnumerator waitSeconds(float seconds, Action action) {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
