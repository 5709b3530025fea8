// Stand-in for the Unity engine: PlayerPrefs, kept in playerprefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public static class PlayerPrefs {
        // One value per key (int, float or string); a Get of another type gives the default, as in Unity.
        // File shape: { "int": { "k": 1 }, "float": { "k": 0.5 }, "string": { "k": "v" } }.
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static readonly object sync = new object();

        static string FilePath => Application.persistentDataPath == null ? null : Application.persistentDataPath + "/playerprefs.json";

        public static int GetInt(string key, int defaultValue = 0) {
            lock (sync) return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f) {
            lock (sync) return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") {
            lock (sync) return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key) {
            lock (sync) return values.ContainsKey(key);
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static void DeleteKey(string key) {
            lock (sync) {
                values.Remove(key);
                Write();
            }
        }

        public static void DeleteAll() {
            lock (sync) {
                values.Clear();
                Write();
            }
        }

        public static void Save() {
            lock (sync) Write();
        }

        /// <summary>
        /// Every set writes the whole file at once, whereas Unity keeps changes in memory and
        /// writes them on Save or when the application quits.
        /// </summary>
        static void Set(string key, object value) {
            lock (sync) {
                values[key] = value;
                Write();
            }
        }

        /// <summary>
        /// Nothing is read from disk until this is called, so gets give their defaults before it,
        /// while Unity loads the saved values by itself at startup.
        /// </summary>
        internal static void Load() {
            lock (sync) {
                values.Clear();
                string path = FilePath;
                if (path == null || !File.Exists(path))
                    return;
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
                JsonElement root = doc.RootElement;
                if (root.TryGetProperty("int", out JsonElement ints))
                    foreach (JsonProperty p in ints.EnumerateObject()) values[p.Name] = p.Value.GetInt32();
                if (root.TryGetProperty("float", out JsonElement floats))
                    foreach (JsonProperty p in floats.EnumerateObject()) values[p.Name] = p.Value.GetSingle();
                if (root.TryGetProperty("string", out JsonElement strings))
                    foreach (JsonProperty p in strings.EnumerateObject()) values[p.Name] = p.Value.GetString();
            }
        }

        static void Write() {
            string path = FilePath;
            if (path == null)
                return;
            var ints = new SortedDictionary<string, int>();
            var floats = new SortedDictionary<string, float>();
            var strings = new SortedDictionary<string, string>();
            foreach (KeyValuePair<string, object> kv in values) {
                if (kv.Value is int i) ints[kv.Key] = i;
                else if (kv.Value is float f) floats[kv.Key] = f;
                else strings[kv.Key] = (string)kv.Value;
            }
            var file = new Dictionary<string, object> { ["int"] = ints, ["float"] = floats, ["string"] = strings };
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, path, true);
        }
    }
}
