// Stand-in for Unity's PlayerPrefs: int and string values kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store;
        private static string loadedFile;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>The values of the file under the current persistentDataPath, loaded again when that path changed.</summary>
        private static Store Data
        {
            get
            {
                string file = FilePath;
                if (store == null || file != loadedFile)
                {
                    loadedFile = file;
                    store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return store;
            }
        }

        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || store.strings.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

        /// <summary>
        /// Each set and delete rewrites the whole file straight away. Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); store.ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); store.strings[key] = value; Save(); }

        public static void DeleteKey(string key) { Remove(key); Save(); }

        public static void DeleteAll()
        {
            Data.ints.Clear();
            store.strings.Clear();
            Save();
        }

        public static void Save()
        {
            Store data = Data;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFile));
            File.WriteAllText(loadedFile, JsonSerializer.Serialize(data));
        }

        // One key holds one value, whatever its type.
        private static void Remove(string key)
        {
            Data.ints.Remove(key);
            store.strings.Remove(key);
        }
    }
}
