// Stand-in for Unity's PlayerPrefs: int and string values kept apart (as Unity does: GetInt of a string
// key gives the default), in the JSON file PlayerPrefs.json under Application.persistentDataPath. Loaded on first
// use; written by Save(), Application.Quit() and StandIn.Shutdown().
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true };

        static string FilePath
        {
            get { return Path.Combine(StandIn.DataPath, "PlayerPrefs.json"); }
        }

        static Store Data
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) ?? new Store()
                        : new Store();
                }
                return store;
            }
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.strings[key] = value ?? "";
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void DeleteKey(string key)
        {
            Remove(key);
        }

        public static void DeleteAll()
        {
            store = new Store();
        }

        public static void Save()
        {
            if (store == null)
                return;
            Directory.CreateDirectory(StandIn.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store, options));
        }

        // Drops the loaded values (not saved); the next use reloads them from the file.
        internal static void Unload()
        {
            store = null;
        }
    }
}
