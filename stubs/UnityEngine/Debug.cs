// Stand-in for UnityEngine.Debug, LogType, Application and Screen (Unity engine core): logs go to the console.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void Log(object message, Object context) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogWarning(object message, Object context) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogError(object message, Object context) => Write(message, LogType.Error);
        public static void LogException(Exception exception) => Write(exception, LogType.Exception);
        public static void LogException(Exception exception, Object context) => Write(exception, LogType.Exception);

        static void Write(object message, LogType type)
        {
            string text = message is Exception e ? $"{e.GetType().Name}: {e.Message}" : message?.ToString() ?? "Null";
            string stack = message is Exception ex ? ex.StackTrace ?? "" : "";
            string at = stack.Split('\n')[0].Trim();
            Console.WriteLine(type == LogType.Log ? text : $"[{type}] {text}" + (at.Length > 0 ? $" ({at})" : ""));
            Application.RaiseLog(text, stack, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string c, string s, LogType t) => logMessageReceived?.Invoke(c, s, t);

        public static string version => "1.0";
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("PROGRAM_SAVE_DIR");
                // Unity picks a folder per platform from the company and product names; here it is
                // PROGRAM_SAVE_DIR or a folder in the home directory.
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".program-save");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size here; Unity reports the real screen or window size in pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }
}
