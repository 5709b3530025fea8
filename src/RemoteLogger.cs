/*
 * Listens to Unity's log stream and sends each error and exception, with its stack trace, as a
 * base64 body in a POST to a fixed remote endpoint. The request is left to finish in a coroutine.
 */
using System;
using UnityEngine;
using System.Collections;

public class RemoteLogger : MonoBehaviour
{
    public void Awake()
    {
        Application.logMessageReceived += HandleLog;
    }

    /// <summary>
    /// UTF-8 encoding followed by base64 lets any text travel as plain ASCII; Base64Decode reverses
    /// both steps.
    /// </summary>
    public static string Base64Encode(string plainText)
    {
        var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
        return System.Convert.ToBase64String(plainTextBytes);
    }

    public static string Base64Decode(string base64EncodedData)
    {
        var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
        return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
    }

    public void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Info, warning and assert messages are dropped here; only errors and exceptions are sent.
        if (type != LogType.Error && type != LogType.Exception)
        {
            return;
        }
        logString = Base64Encode(logString + "\n" + stackTrace);
        // Giving WWW a body makes the request a POST.
        var www = new WWW("http://logs.example/debugSystem/log.php?item=TORLETRA", System.Text.Encoding.UTF8.GetBytes(logString));
        StartCoroutine(WaitForRequest(www));
    }

    IEnumerator WaitForRequest(WWW www)
    {        
        // This only waits for the request to finish; the response is never read.
        yield return www;
    }
}
