/*
 * Static named stopwatches for profiling. StartTimer records a start sample and LogTimer adds
 * labelled checkpoints. EndTimer adds a final sample, formats a report, and removes the timer so
 * the id can be reused. Samples hold realtimeSinceStartup and the frame count, so a timer can span
 * many frames.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugTimers : MonoBehaviour {
    /// <summary>
    /// The dictionary is static, so every timer id is global and shared by all callers.
    /// </summary>
    private static Dictionary<string, List<TimeLog>> debugTimers = new Dictionary<string, List<TimeLog>>();

    private class TimeLog {
        public float time;
        public int frame;
        public string logId;
    }

	public static void StartTimer(string timerId) {
        // Starting an id that is already running logs an error and leaves the existing timer
        // untouched.
        if(debugTimers.ContainsKey(timerId)) {
            Debug.LogError("Cannot start Debug Timer duplicate: " + timerId);
            return;
        }
        debugTimers.Add(timerId, new List<TimeLog>() {
            new TimeLog() {
                logId = string.Empty,
                time = Time.realtimeSinceStartup,
                frame = Time.frameCount,
            }
        });
    }

    public static void LogTimer(string timerId, string logId) {
        if(!debugTimers.ContainsKey(timerId)) {
            Debug.LogError("Cannot find Debug Timer Id: " + timerId);
            return;
        }
        debugTimers[timerId].Add(new TimeLog() {
            logId = logId,
            time = Time.realtimeSinceStartup,
            frame = Time.frameCount
        });
    }
    
    public static string EndTimer(string timerId) {
        if(!debugTimers.ContainsKey(timerId)) {
            Debug.LogError("Cannot find Debug Timer Id: " + timerId);
            return string.Empty;
        }
        debugTimers[timerId].Add(new TimeLog() {
            logId = string.Empty,
            time = Time.realtimeSinceStartup,
            frame = Time.frameCount,
        });
        string timerLog = outputLog(timerId);
        debugTimers.Remove(timerId);
        return timerLog;
    }

    private static string outputLog(string timerId) {
        List<TimeLog> timerLog = debugTimers[timerId];
        // The first and last entries are the start and end samples; only the checkpoints between
        // them get their own report line.
        float startTime = timerLog[0].time;
        float endTime = timerLog[timerLog.Count-1].time;
        float totalTime = endTime - startTime;
        string outputLog = "TIMER DEBUG START: "+timerId+" (f:"+timerLog[0].frame+")\n";
        for(int i = 1; i < timerLog.Count-1; i++) {
            // Each segment is measured from the previous entry. Example: start 0.0, "load" at 0.4,
            // end 1.0 gives "load: 0.40 (40.00%)"; the last 0.6 shows only in the total.
            float segmentTime = timerLog[i].time - timerLog[i-1].time;
            // If no time has passed, totalTime is zero and float division gives a NaN or infinite
            // percentage.
            float percentTotalTime = (segmentTime/totalTime)*100;
            outputLog += timerLog[i].logId + ": " + segmentTime.ToString("0.00") + " (" + percentTotalTime.ToString("0.00") + "%) (f: "+timerLog[i].frame+")\n";
        }
        outputLog += "TOTAL TIME: " + totalTime.ToString("0.00") + "\n";
        outputLog += "TIMER DEBUG END: "+timerId+" (f:"+timerLog[timerLog.Count-1].frame+")\n";
        return outputLog;
    }
}
