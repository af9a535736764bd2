// Stand-in for UnityEngine.PlayerPrefs: kept in playerprefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_File;

        static Dictionary<string, object> Values { get { if (s_Values == null) Load(); return s_Values; } }

        internal static void Load()
        {
            s_Values = new Dictionary<string, object>();
            s_File = Path.Combine(Application.persistentDataPath, "playerprefs.json");
            if (!File.Exists(s_File)) return;
            using var doc = JsonDocument.Parse(File.ReadAllText(s_File));
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                string v = p.Value[1].GetString();
                switch (p.Value[0].GetString())
                {
                    case "i": s_Values[p.Name] = int.Parse(v, CultureInfo.InvariantCulture); break;
                    case "f": s_Values[p.Name] = float.Parse(v, CultureInfo.InvariantCulture); break;
                    default: s_Values[p.Name] = v; break;
                }
            }
        }

        static void Write()
        {
            var doc = new Dictionary<string, string[]>();
            foreach (var kv in s_Values)
                doc[kv.Key] = kv.Value switch
                {
                    int i => new[] { "i", i.ToString(CultureInfo.InvariantCulture) },
                    float f => new[] { "f", f.ToString("R", CultureInfo.InvariantCulture) },
                    _ => new[] { "s", (string)kv.Value },
                };
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            File.WriteAllText(s_File, JsonSerializer.Serialize(doc));
        }

        /// <summary>
        /// Every setter rewrites the whole file at once; Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Write(); }
        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        internal static void SetFloat(string key, float value) => Set(key, value);
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        internal static string GetString(string key) => Get(key, "");
        internal static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        internal static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
        internal static void DeleteAll() { Values.Clear(); Write(); }
        public static void Save() { if (s_Values != null) Write(); }
    }
}
