// Stand-in for UnityEngine's Debug and its logger (engine not available here): writes to the console and raises
// Application.logMessageReceived / logMessageReceivedThreaded.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(LogType logType, object message);
        void LogException(Exception exception);
        void LogFormat(LogType logType, string format, params object[] args);
    }

    sealed class ConsoleLogger : ILogger
    {
        static readonly object Lock = new object();
        public bool logEnabled { get; set; } = true;
        public void Log(LogType logType, object message)
        {
            if (!logEnabled) return;
            // Only errors and asserts carry a stack trace here, taken from Environment.StackTrace,
            // so it includes this logger's own frames; with Unity's default settings plain logs
            // and warnings get one too.
            Write(logType, ToText(message), logType == LogType.Error || logType == LogType.Assert ? Environment.StackTrace : "");
        }

        public void LogFormat(LogType logType, string format, params object[] args) => Log(logType, string.Format(format, args));

        public void LogException(Exception exception)
        {
            if (!logEnabled || exception == null) return;
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", exception.ToString());
        }

        static string ToText(object message) => message == null ? "Null" : message.ToString();

        static void Write(LogType type, string condition, string stackTrace, string printed = null)
        {
            string prefix = type switch { LogType.Warning => "Warning: ", LogType.Error => "Error: ", LogType.Assert => "Assert: ", LogType.Exception => "Exception: ", _ => "" };
            lock (Lock) Console.WriteLine(prefix + (printed ?? condition));
            Application.RaiseLog(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new ConsoleLogger();

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Log, format, args);
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
        public static void LogException(Exception exception) => unityLogger.LogException(exception);
        /// <summary>
        /// The context object is ignored in this stub, while Unity keeps it with the console entry
        /// so that the object can be selected from the log.
        /// </summary>
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }
}
