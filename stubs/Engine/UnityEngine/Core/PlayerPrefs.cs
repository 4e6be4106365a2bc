// Stand-in for UnityEngine's PlayerPrefs (engine not available here): a JSON file <persistentDataPath>/PlayerPrefs.json,
// written through on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object Lock = new object();
        static Dictionary<string, JToken> _values;
        static string _file;

        static Dictionary<string, JToken> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                // Unity keeps PlayerPrefs in platform storage, but here the cache is tied to the
                // file path. A changed persistentDataPath drops the cached values and reloads from
                // the new file. An unreadable file only logs a warning and starts empty, and the
                // next set overwrites it.
                if (_values != null && file == _file) return _values;
                _file = file;
                _values = new Dictionary<string, JToken>();
                if (File.Exists(file))
                {
                    try
                    {
                        foreach (var p in JObject.Parse(File.ReadAllText(file)).Properties()) _values[p.Name] = p.Value;
                    }
                    catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + file + ": " + e.Message); }
                }
                return _values;
            }
        }

        static void Set(string key, JToken value)
        {
            lock (Lock)
            {
                Values[key] = value;
                Write();
            }
        }

        static JToken Get(string key, JTokenType type)
        {
            lock (Lock) return Values.TryGetValue(key, out var v) && v.Type == type ? v : null;
        }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            var o = new JObject();
            foreach (var kv in _values) o[kv.Key] = kv.Value;
            File.WriteAllText(_file, o.ToString(Formatting.Indented));
        }

        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue((double)value));
        public static void SetString(string key, string value) => Set(key, new JValue(value ?? ""));

        public static int GetInt(string key, int defaultValue = 0) => Get(key, JTokenType.Integer)?.Value<int>() ?? defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, JTokenType.Float)?.Value<float>() ?? defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, JTokenType.String)?.Value<string>() ?? defaultValue;

        public static bool HasKey(string key) { lock (Lock) return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            lock (Lock)
                if (Values.Remove(key)) Write();
        }

        public static void Save() { lock (Lock) if (Values != null && _values.Count > 0) Write(); }

        internal static void ClearCache() { lock (Lock) { _values = null; _file = null; } }
    }
}
