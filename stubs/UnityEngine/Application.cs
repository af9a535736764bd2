// Stand-in for UnityEngine.Application, RuntimePlatform, SystemLanguage, Screen and Debug (logs go to standard output).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage
    {
        Arabic = 1, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
        Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37, ChineseSimplified = 40, ChineseTraditional = 41,
    }

    public class Application
    {
        static string s_DataPath;
        internal static SystemLanguage s_Language = SystemLanguage.English;
        internal static RuntimePlatform s_Platform = RuntimePlatform.Android;
        internal static readonly List<string> s_OpenedUrls = new List<string>();

        internal static void Reset(string path)
        {
            s_DataPath = path;
            s_Language = SystemLanguage.English;
            s_Platform = RuntimePlatform.Android;
            s_OpenedUrls.Clear();
        }

        public static string persistentDataPath => s_DataPath ??= Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string env && env != ""
            ? env : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-data");
        public static string dataPath => Path.Combine(persistentDataPath, "Data");
        public static RuntimePlatform platform => s_Platform;
        public static SystemLanguage systemLanguage => s_Language;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Fixed at "1.0"; Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version => "1.0";
        /// <summary>
        /// Only records and prints the URL; Unity hands it to the operating system to open.
        /// </summary>
        public static void OpenURL(string url) { s_OpenedUrls.Add(url); Console.WriteLine("[OpenURL] " + url); }
    }

    public sealed class Screen
    {
        static int s_Width = 1080, s_Height = 1920;
        public static int width => s_Width;
        public static int height => s_Height;
        /// <summary>
        /// Takes effect at once; Unity applies a resolution change when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; }
        internal static void Reset() { s_Width = 1080; s_Height = 1920; }
    }

    public class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
        internal static void LogException(Exception e)
        {
            UnityStandIn.Engine.Exceptions.Add(e);
            Console.WriteLine("[Exception] " + e);
        }
    }
}
