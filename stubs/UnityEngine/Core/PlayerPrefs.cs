// Stand-in for the Unity engine's PlayerPrefs (no Unity here): int/float/string values kept in memory and written by
// Save (and Application.Quit) to the JSON file PlayerPrefs.json under the GAME_DATA_ROOT folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static Dictionary<string, object> s_Values;

        static string FilePath { get { return Application.DataFile("PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                    s_Values = Read();
                return s_Values;
            }
        }

        static Dictionary<string, object> Read()
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
                return values;
            try
            {
                foreach (JProperty property in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                {
                    JToken value = property.Value;
                    if (value.Type == JTokenType.Integer)
                        values[property.Name] = (int)(long)value;
                    else if (value.Type == JTokenType.Float)
                        values[property.Name] = (float)(double)value;
                    else if (value.Type == JTokenType.String)
                        values[property.Name] = (string)value;
                }
            }
            catch (JsonException e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
            }
            return values;
        }

        static T Get<T>(string key, T defaultValue)
        {
            // Unity only allows PlayerPrefs calls from the main thread; here the lock lets any
            // thread read and write the shared values.
            lock (s_Lock)
                return key != null && Values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }

        static void Set(string key, object value)
        {
            lock (s_Lock)
                Values[key] = value;
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
                return key != null && Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
                Values.Remove(key);
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
                Values.Clear();
        }

        /// <summary>Writes every value to PlayerPrefs.json.</summary>
        public static void Save()
        {
            lock (s_Lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                using (var writer = new JsonTextWriter(new StreamWriter(FilePath, false)) { Formatting = Formatting.Indented })
                {
                    writer.WriteStartObject();
                    foreach (var pair in Values)
                    {
                        writer.WritePropertyName(pair.Key);
                        if (pair.Value is int i)
                            writer.WriteValue(i);
                        else if (pair.Value is float f)
                            writer.WriteValue(f);
                        else
                            writer.WriteValue((string)pair.Value);
                    }
                    writer.WriteEndObject();
                }
            }
        }

        // Drops the values in memory; the next call reads the file again.
        internal static void Reload()
        {
            lock (s_Lock)
                s_Values = null;
        }
    }
}
