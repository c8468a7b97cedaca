// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): saved preferences, kept as one JSON object in
// <Application.persistentDataPath>/playerprefs.json, read on first use and written on Save(). Ints are
// JSON numbers and strings JSON strings, so each key keeps its type as in Unity.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        static PlayerPrefs()
        {
            // Host-only hook that Unity lacks: a reset drops the cache, so the next read reloads
            // the file from the new data path.
            Engine.Resetting += () => _values = null;
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var pair in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
                        {
                            var value = pair.Value.AsValue();
                            _values[pair.Key] = value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.GetValue<int>();
                        }
                    }
                }

                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var value) && value is int number ? number : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var value) && value is string text ? text : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        /// <summary>
        /// Only Save writes the file here, whereas Unity also writes preferences to disk when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            var json = new JsonObject();
            foreach (var pair in Values)
            {
                json[pair.Key] = pair.Value is int number ? JsonValue.Create(number) : JsonValue.Create((string)pair.Value);
            }

            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, json.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
    }
}
