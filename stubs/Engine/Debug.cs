// Stand-in for UnityEngine.Debug: messages go to the console and to Engine.Logs.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        internal static void LogException(Exception exception)
        {
            Engine.Logs.Add(exception.GetType().Name + ": " + exception.Message);
            Console.WriteLine("Exception: " + exception);
        }

        private static void Write(string level, object message)
        {
            string text = message != null ? message.ToString() : "Null";
            Engine.Logs.Add(text);
            Console.WriteLine(level + text);
        }
    }
}
