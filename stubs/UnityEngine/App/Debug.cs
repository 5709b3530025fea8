// Stand-in for the Unity engine: Debug logging to Console.Out (raising Application.logMessageReceived) and LogType.
using System;

namespace UnityEngine {
    public enum LogType {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug {
        /// <summary>
        /// Always true here. Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
        /// <summary>
        /// The context is ignored here. Unity uses it to point at the object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), ""); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), ""); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void LogException(Exception exception) {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", exception);
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        // Lines and rays are editor gizmos: nothing to draw without graphics.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }

        static string Text(object message) {
            return message == null ? "Null" : message.ToString();
        }

        static void Write(LogType type, string condition, string stackTrace, Exception exception = null) {
            switch (type) {
                case LogType.Warning: Console.Out.WriteLine("Warning: " + condition); break;
                case LogType.Error: Console.Out.WriteLine("Error: " + condition); break;
                case LogType.Exception: Console.Out.WriteLine("Exception: " + exception); break;
                default: Console.Out.WriteLine(condition); break;
            }
            try {
                Application.RaiseLog(condition, stackTrace, type);
            } catch (Exception e) {
                // A throwing log handler must not recurse into the log.
                Console.Out.WriteLine("Exception: " + e);
            }
        }
    }
}
