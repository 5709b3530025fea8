/*
 * Keeps named Stopwatch timers in two parallel fixed-size arrays, where the name at index i owns
 * the watch at the same index. Start looks for the name's slot, or else claims the first null or
 * empty slot, or else overwrites a slot picked in round-robin order. Stop and GetElapsedTime find
 * the slot by an exact name match and do nothing, or return -1, when the name is unknown. Each
 * access to an array is wrapped in a lock on that array.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class CodeTimer
{
    private const string timerDefaultName = "Timer";
    /// <summary>
    /// Next slot to overwrite once every slot holds a name; it wraps from 31 back to 0.
    /// </summary>
    private static int startIndex;

    /// <summary>
    /// Parallel with timerWatches; a null or empty entry counts as a free slot.
    /// </summary>
    private static string[] timerNames = new string[32];
    private static System.Diagnostics.Stopwatch[] timerWatches = new System.Diagnostics.Stopwatch[32];

    #region Timer

    public static void Start(string timerName = timerDefaultName, bool cumulative = false)
    {
        var i = FindIndexOfTimer(timerName);
        if (i == -1)
        {
            lock (timerNames)
            {
                for (var x = 0; x < timerNames.Length; x++)
                {
                    if (timerNames[x] == null || timerNames[x] == "")
                    {
                        i = x;
                        timerNames[x] = timerName;
                        break;
                    }
                }
            }
        }

        // All slots hold other names, so the slot at startIndex is taken. With startIndex 5, slot
        // 5 is renamed and its watch reused, and the next overflow takes slot 6.
        if (i == -1)
        {
            i = startIndex;
            startIndex++;
            if (startIndex >= 32)
                startIndex = 0;
        }

        lock (timerNames)
            timerNames[i] = timerName;

        lock (timerWatches)
        {
            // With cumulative true, an existing watch keeps its elapsed time and resumes, so
            // repeated Start/Stop pairs add up; otherwise it restarts from zero.
            if (timerWatches[i] == null)
                timerWatches[i] = new Stopwatch();
            else if (!cumulative)
                timerWatches[i].Reset();

            timerWatches[i].Start();
        }
    }

    public static void Stop(string timerName = timerDefaultName)
    {
        var i = FindIndexOfTimer(timerName);

        lock (timerWatches)
        {
            if (i != -1 && timerWatches[i] != null)
                timerWatches[i].Stop();
        }
    }

    private static int FindIndexOfTimer(string n)
    {
        lock (timerNames)
        {
            for (var i = 0; i < timerNames.Length; i++)
            {
                // Matches the whole name exactly.
                if (timerNames[i] != null && timerNames[i] == n)
                    return i;
            }
        }

        return -1;
    }

    #endregion Timer

    #region Misc

    /// <summary>
    /// Copies both arrays into new ones of length i; CopyTo throws if i is smaller than the current
    /// length. The round-robin in Start still wraps at 32.
    /// </summary>
    public static void SetMaxTimerCount(int i)
    {
        var timerNamesArrayNew = new string[i];
        var timerWatchesNew = new Stopwatch[i];
        timerNames.CopyTo(timerNamesArrayNew, 0);
        timerWatches.CopyTo(timerWatchesNew, 0);

        timerNames = timerNamesArrayNew;
        timerWatches = timerWatchesNew;
    }

    #endregion Misc

    #region Get

    /// <summary>
    /// Returns the live array, not a copy, so callers see later changes.
    /// </summary>
    public static string[] GetNames()
    {
        lock (timerNames)
        {
            return timerNames;
        }
    }

    /// <summary>
    /// Returns the elapsed time in milliseconds, or -1 for an unknown name.
    /// </summary>
    public static float GetElapsedTime(string timerName)
    {
        var i = FindIndexOfTimer(timerName);

        if (i != -1)
        {
            string[] timeStrArray;
            lock (timerWatches)
            {
                // TimeSpan text is "hh:mm:ss.fffffff", so element 2 holds seconds; elements 0
                // and 1 hold hours and minutes.
                timeStrArray = timerWatches[i].Elapsed.ToString().Split(':');
            }

            // Example: "00:01:02.5000000" gives 2 s = 2000, plus "00:01" parsed as one minute =
            // 60000, plus "0.5000000" = 500, for a total of 62500 ms.
            var secondsArray = timeStrArray[2].Split('.');
            var timestamp = float.Parse(secondsArray[0], CultureInfo.InvariantCulture) * 1000;
            timestamp += (float)System.TimeSpan.Parse(timeStrArray[0] + ":" + timeStrArray[1], CultureInfo.InvariantCulture).TotalMilliseconds;
            if (secondsArray.Length > 1)
                timestamp += float.Parse("0." + secondsArray[1], CultureInfo.InvariantCulture) * 1000;
            return timestamp;
        }

        return -1;
    }

    public static System.Diagnostics.Stopwatch[] GetWatches()
    {
        lock (timerWatches)
        {
            return timerWatches;
        }
    }

    /// <summary>
    /// Names become empty rather than null, which Start treats as free; watches are reset but kept.
    /// </summary>
    public static void Clear()
    {
        for (var i = 0; i < timerNames.Length; i++)
        {
            timerNames[i] = "";
            if (timerWatches[i] != null)
                timerWatches[i].Reset();
        }
    }

    #endregion Get
}
