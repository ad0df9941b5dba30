// Stand-in for UnityEngine.Debug and Application's log event and Quit (Unity is not available here): messages go to
// standard output, as to Unity's player log, and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object _message) { Write(LogType.Log, _message?.ToString(), ""); }
        public static void LogWarning(object _message) { Write(LogType.Warning, _message?.ToString(), ""); }
        public static void LogError(object _message) { Write(LogType.Error, _message?.ToString(), Environment.StackTrace); }
        public static void LogException(Exception _exception) { Write(LogType.Exception, _exception.GetType().Name + ": " + _exception.Message + "\n" + _exception.StackTrace, _exception.StackTrace); }

        private static void Write(LogType _eType, string _strMessage, string _strStackTrace)
        {
            Console.WriteLine("[" + _eType + "] " + _strMessage);
            Application.RaiseLogMessage(_strMessage, _strStackTrace, _eType);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string _strCondition, string _strStackTrace, LogType _eType);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The folder for the player's files; the start sets it (Engine.SetPersistentDataPath).
        /// </summary>
        public static string persistentDataPath { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-persistent-data");

        /// <summary>
        /// The player quits (Engine.Quit).
        /// </summary>
        public static void Quit()
        {
            Engine.Quit();
        }

        internal static void RaiseLogMessage(string _strMessage, string _strStackTrace, LogType _eType)
        {
            logMessageReceived?.Invoke(_strMessage, _strStackTrace, _eType);
        }
    }
}
