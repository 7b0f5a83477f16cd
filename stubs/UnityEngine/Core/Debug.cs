// Stand-in for Unity's engine API (UnityEngine): Debug (console lines) and Assertions.
using System;
using System.Diagnostics;

namespace UnityEngine {

    public static class Debug {
        static void Write(string kind, object message) => Console.Out.WriteLine($"[{kind}] {message ?? "Null"}");

        public static void Log(object message) => Write("Debug", message);
        /// <summary>
        /// The context object is ignored here; Unity uses it to link the console entry to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) => Write("Debug", message);
        public static void LogFormat(string format, params object[] args) => Write("Debug", string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write("Debug", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write("Warning", string.Format(format, args));
        public static void LogError(object message) => Write("Error", message);
        public static void LogError(object message, Object context) => Write("Error", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write("Error", string.Format(format, args));
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context) {
            // Only the type, the message and the throwing frame are written, where Unity logs the
            // full stack trace.
            var top = new StackTrace(exception, true).FrameCount > 0 ? new StackTrace(exception, true).GetFrame(0) : null;
            var m = top?.GetMethod();
            string at = m == null ? "" : $" (at {m.DeclaringType?.FullName}.{m.Name}{(top.GetFileLineNumber() > 0 ? $" line {top.GetFileLineNumber()}" : "")})";
            Write("Error", $"{exception.GetType().FullName}: {exception.Message}{at}");
        }
        public static void Assert(bool condition) { if (!condition) Write("Error", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Error", "Assertion failed: " + message); }
        public static void Assert(bool condition, object message, Object context) => Assert(condition, message);
        /// <summary>
        /// The Draw calls do nothing and Break only logs; Unity draws these lines in the Scene view
        /// and pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void Break() => Write("Debug", "Debug.Break()");
    }
}
