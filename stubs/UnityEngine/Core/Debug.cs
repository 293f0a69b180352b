// Stand-in for UnityEngine.Debug (Unity engine): writes to the console and raises Application.logMessageReceived; drawing does nothing.
using System;

namespace UnityEngine
{
    public sealed class Debug
    {
        // Stand-in only: set false to keep the console quiet (Application.logMessageReceived is still raised).
        public static bool WriteToConsole = true;

        public static void Log(object message)
        {
            Write(LogType.Log, message, null, null);
        }

        public static void Log(object message, Object context)
        {
            Write(LogType.Log, message, context, null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, null, null);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message, context, null);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, null, null);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message, context, null);
        }

        public static void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, context, exception.ToString());
        }

        /// <summary>
        /// Unity's Debug.Break pauses the Editor and DebugBreak breaks into an attached native
        /// debugger; in this stub both do nothing.
        /// </summary>
        public static void Break()
        {
        }

        public static void DebugBreak()
        {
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

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        static void Write(LogType type, object message, Object context, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            if (stackTrace == null)
            {
                // By default Unity also passes a stack trace for Log and Warning messages to
                // logMessageReceived; here only errors get one, and other non-exception types get
                // an empty string.
                stackTrace = type == LogType.Error ? Environment.StackTrace : string.Empty;
            }
            if (WriteToConsole)
            {
                string prefix = type == LogType.Log ? "" : "[" + type + "] ";
                string line = prefix + text + (type == LogType.Exception ? Environment.NewLine + stackTrace : "");
                if (type == LogType.Log)
                {
                    Console.Out.WriteLine(line);
                }
                else
                {
                    Console.Error.WriteLine(line);
                }
            }
            try
            {
                Application.RaiseLog(text, stackTrace, type);
            }
            catch (Exception e)
            {
                if (WriteToConsole)
                {
                    Console.Error.WriteLine("[Exception in a log handler] " + e);
                }
            }
        }
    }
}
