// Stand-in for UnityEngine.Debug: every log goes to standard output, one line each, prefixed by its kind;
// the drawing calls do nothing (no rendering).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static void Write(string kind, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(kind == null ? text : kind + ": " + text);
        }

        public static void Log(object message)
        {
            Write(null, message);
        }

        /// <summary>
        /// The context object is ignored here and in every overload taking one; in Unity it links
        /// the log entry to that object, which the Editor highlights when the entry is selected.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(null, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(null, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning", message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write("Warning", string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error", message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("Error", string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write("Exception", exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            Write("Exception", exception);
        }

        public static void LogAssertion(object message)
        {
            Write("Assertion", message);
        }

        public static void LogAssertionFormat(string format, params object[] args)
        {
            Write("Assertion", string.Format(format, args));
        }

        /// <summary>
        /// Unity compiles its Assert calls only when UNITY_ASSERTIONS is defined, but these checks
        /// always run.
        /// </summary>
        public static void Assert(bool condition)
        {
            if (!condition) Write("Assertion", "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write("Assertion", message);
        }

        public static void AssertFormat(bool condition, string format, params object[] args)
        {
            if (!condition) Write("Assertion", string.Format(format, args));
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
        {
        }
    }
}
