// Plain stand-in for Unity's PlayerPrefs: a key-value store kept as JSON in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Int, float and string values by key. Read from the data folder on EngineHost.Reset and
    /// written back on Save (and on quit).
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        /// <summary>The file's shape: one map per value kind.</summary>
        sealed class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        static Store _store = new Store();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        public static void SetInt(string key, int value) { Remove(key); _store.Ints[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); _store.Floats[key] = value; }
        public static void SetString(string key, string value) { Remove(key); _store.Strings[key] = value ?? string.Empty; }

        public static int GetInt(string key, int defaultValue) { int v; return _store.Ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { float v; return _store.Floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue) { string v; return _store.Strings.TryGetValue(key, out v) ? v : defaultValue; }


        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(_store, Formatting.Indented));
        }

        /// <summary>Reads the store of the current data folder (empty when there is none).</summary>
        internal static void Load()
        {
            string path = FilePath;
            _store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
        }

        static void Remove(string key)
        {
            _store.Ints.Remove(key);
            _store.Floats.Remove(key);
            _store.Strings.Remove(key);
        }
    }
}
