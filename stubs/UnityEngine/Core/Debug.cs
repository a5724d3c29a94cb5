// Stand-in for Unity's UnityEngine.Debug: messages go to standard error (standard output carries the screen dump).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine(kind + text);
        }

        public static void Log(object message) => Write("[Log] ", message);
        /// <summary>
        /// The context object is ignored here, whereas Unity uses it to link the message to that
        /// object in the Editor console.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write("[Warning] ", message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write("[Error] ", message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write("[Exception] ", exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
    }
}
