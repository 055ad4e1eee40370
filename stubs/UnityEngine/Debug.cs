// Stand-in for UnityEngine (Unity engine): Debug, the log, written to standard output.
// Every call writes one line; errors are prefixed "Error: " and warnings "Warning: ".
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();

        static void Write(string prefix, string text)
        {
            Console.Out.WriteLine(prefix + text);
        }

        public static void Log(object message) => Write("", Text(message));
        /// <summary>
        /// The context is ignored here; in Unity it links the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context) => Write("", Text(message));
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write("", string.Format(format, args));

        public static void LogWarning(object message) => Write("Warning: ", Text(message));
        public static void LogWarning(object message, Object context) => Write("Warning: ", Text(message));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write("Warning: ", string.Format(format, args));

        public static void LogError(object message) => Write("Error: ", Text(message));
        public static void LogError(object message, Object context) => Write("Error: ", Text(message));
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write("Error: ", string.Format(format, args));

        /// <summary>Writes "Error: Type: message (at the innermost frame)" on one line.</summary>
        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                Write("Error: ", "Null");
                return;
            }
            string where = "";
            // Only the innermost frame is kept, while Unity's console shows the whole stack trace.
            string stack = exception.StackTrace;
            if (!string.IsNullOrEmpty(stack))
            {
                string first = stack.Split('\n')[0].Trim();
                if (first.StartsWith("at "))
                    first = first.Substring(3);
                where = " (at " + first + ")";
            }
            string message = exception.Message.Replace("\r", " ").Replace("\n", " ");
            Write("Error: ", exception.GetType().FullName + ": " + message + where);
        }

        public static void LogException(Exception exception, Object context) => LogException(exception);

        /// <summary>
        /// Draws nothing, while Unity draws the ray as a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }
}
