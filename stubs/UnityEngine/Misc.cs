// Stand-in for the Unity engine: inspector attributes, KeyCode, RuntimePlatform, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public readonly float height;
        public SpaceAttribute(float height = 8f) { this.height = height; }
    }

    public enum KeyCode
    {
        Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }

    public enum RuntimePlatform
    {
        WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxEditor = 16
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output with a level prefix, whereas Unity sends these messages to its
        /// console and log file.
        /// </summary>
        public static void Log(object message) => Console.WriteLine("Log: " + (message ?? "Null"));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
    }

    // Ints only, kept in "PlayerPrefs.txt" (key=value lines) in Application.persistentDataPath.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> cache;
        static string cachePath;

        static Dictionary<string, int> Prefs
        {
            get
            {
                string dir = Application.persistentDataPath;
                if (cache != null && cachePath == dir) return cache;
                cache = new Dictionary<string, int>();
                cachePath = dir;
                string file = Path.Combine(dir, FileName);
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int eq = line.LastIndexOf('=');
                        if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v)) cache[line.Substring(0, eq)] = v;
                    }
                }
                return cache;
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out int v) ? v : defaultValue;
        /// <summary>
        /// Each SetInt writes the whole file at once, whereas Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }

        public static void Save()
        {
            var prefs = Prefs;
            Directory.CreateDirectory(cachePath);
            File.WriteAllLines(Path.Combine(cachePath, FileName), prefs.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
        }

        internal static void ResetCache() { cache = null; cachePath = null; }
    }
}
