// Stand-in for the Unity engine: Application, Debug, Screen, PlayerPrefs (a plain JSON file) and
// Resources (assets the Player adds, and text files under Resources beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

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

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        Android = 11
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// platform is settable and defaults to Android in this stub, unlike Unity, where it is
        /// read-only and reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static int targetFrameRate { get; set; }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message + "", "", LogType.Log);

        public static void LogWarning(object message) => Application.Log(message + "", "", LogType.Warning);

        public static void LogError(object message) => Application.Log(message + "", "", LogType.Error);

        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;

        public static int height { get; private set; } = 1920;

        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size applies at once, unlike Unity, where a resolution change takes effect
            // later in the frame.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class PlayerPrefs
    {
        public static string FilePath = "PlayerPrefs.json";
        private static Dictionary<string, int> m_Values;

        private static Dictionary<string, int> Values => m_Values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        /// <summary>
        /// Values stay in memory until Save writes the file, and nothing saves on exit, unlike
        /// Unity, which also writes PlayerPrefs when the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

        /// <summary>
        /// Registers an asset; a GameObject given here leaves the scene with its children.
        /// </summary>
        public static void Add(string path, Object asset)
        {
            (asset as GameObject)?.LeaveScene();
            m_Assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (m_Assets.TryGetValue(path, out Object asset))
            {
                return asset as T;
            }
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string extension in new[] { ".json", ".txt", ".bytes" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
                    }
                }
            }
            return null;
        }
    }
}
