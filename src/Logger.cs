/*
 * Keeps an in-memory log of timestamped messages as pairs of strings: index 0 is the "[h:m:s.ms] "
 * prefix and index 1 is msg.ToString(). Log appends under a lock and grows the array by 20 rows
 * when it is full; Clear starts over with 20 empty rows. The getters return the live arrays, not
 * copies.
 */
using System;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class Logger
{
    /// <summary>
    /// Reused for every timestamp and rebuilt inside the lock.
    /// </summary>
    private static StringBuilder timeBuilder;
    private static string[][] logData = new string[20][];
    private static int logCount = 0;
    private static readonly object logLock = new object();

    public static void Log(object msg)
    {
        if (timeBuilder == null)
            timeBuilder = new StringBuilder();

        lock (logLock)
        {
            // Example: with 20 rows filled, the next Log copies them into a 40-row array and
            // writes row 20.
            if (logCount >= logData.Length)
            {
                var newLog = new string[logData.Length + 20][];
                logData.CopyTo(newLog, 0);
                logData = newLog;
            }

            timeBuilder.Length = 0;
            timeBuilder.Append("[");
            // Fields are not zero-padded, so 9:05:03.007 prints as [9:5:3.7].
            timeBuilder.Append(DateTime.Now.Hour);
            timeBuilder.Append(":");
            timeBuilder.Append(DateTime.Now.Minute);
            timeBuilder.Append(":");
            timeBuilder.Append(DateTime.Now.Second);
            timeBuilder.Append(".");
            timeBuilder.Append(DateTime.Now.Millisecond);
            timeBuilder.Append("] ");

            if (logData[logCount] == null)
                logData[logCount] = new string[2];

            logData[logCount][0] = timeBuilder.ToString();

            logData[logCount][1] = msg.ToString();

            logCount += 1;
        }
    }

    public static void Clear()
    {
        lock (logLock)
        {
            logData = new string[20][];

            // Count is reset under the lock, together with the array.
            logCount = 0;
        }
    }

    public static int GetLogCount()
    {
        lock (logLock)
        {
            return logCount;
        }
    }

    public static int GetLogSize()
    {
        lock (logLock)
        {
            return logData.Length;
        }
    }

    /// <summary>
    /// Rows from GetLogCount onward are null, so read only up to the count.
    /// </summary>
    public static string[][] GetLog()
    {
        lock (logLock)
        {
            return logData;
        }
    }

    public static string[] GetLog(int i)
    {
        lock (logLock)
        {
            return logData[i];
        }
    }

    public static string GetLog(int i, int j)
    {
        lock (logLock)
        {
            return logData[i][j];
        }
    }
}
