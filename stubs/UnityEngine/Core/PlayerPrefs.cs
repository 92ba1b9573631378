// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a file under Application.persistentDataPath
// (written on every change).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value is stored with its kind in front: "i" int, "s" string.
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Load() =>
            values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void SetInt(string key, int value) { values[key] = "i" + value; Save(); }
        public static void SetString(string key, string value) { values[key] = "s" + value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            values.TryGetValue(key, out string v) && v[0] == 's' ? v.Substring(1) : defaultValue;
    }
}
