using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared yield instructions, so coroutines that wait every frame or every few seconds do not
/// allocate a new one each time.
/// </summary>
public static class Yielders {

    private const int smearedCount = 1000;
    private const float smearedMin = 0.5f;
    private const float smearedMax = 1.5f;

    private static readonly WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
    private static readonly Dictionary<float, WaitForSeconds> waits = new Dictionary<float, WaitForSeconds>();
    private static WaitForSeconds[] smeared;
    private static int smearedIndex;

    public static WaitForEndOfFrame EndOfFrame {
        get { return endOfFrame; }
    }

    /// <summary>
    /// One cached WaitForSeconds per distinct length.
    /// </summary>
    public static WaitForSeconds Get(float seconds) {
        WaitForSeconds wait;
        if (!waits.TryGetValue(seconds, out wait)) {
            wait = new WaitForSeconds(seconds);
            waits.Add(seconds, wait);
        }
        return wait;
    }

    /// <summary>
    /// Builds the pool of 1000 waits of about a second (0.5 to 1.5 s at random), so many objects
    /// that repeat a check about once a second drift apart instead of all running in the same
    /// frame.
    /// </summary>
    public static void InitializeRandomSmearedSec1000() {
        smeared = new WaitForSeconds[smearedCount];
        for (int i = 0; i < smearedCount; i++) {
            smeared[i] = new WaitForSeconds(Random.Range(smearedMin, smearedMax));
        }
        smearedIndex = 0;
    }

    /// <summary>
    /// The next wait of the pool, round-robin (the pool is built on first use if needed).
    /// </summary>
    public static WaitForSeconds GetRandomSmearedSec1000() {
        if (smeared == null) {
            InitializeRandomSmearedSec1000();
        }
        WaitForSeconds wait = smeared[smearedIndex];
        smearedIndex = (smearedIndex + 1) % smearedCount;
        return wait;
    }
}
