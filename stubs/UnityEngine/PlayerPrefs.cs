// Stand-in for the Unity engine's PlayerPrefs: a dictionary kept in PlayerPrefs.json under Application.persistentDataPath, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error)
        {
        }
    }

    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly object _lock = new object();
        private static Store _store;
        private static string _file;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Data
        {
            get
            {
                if (_store == null)
                {
                    _file = FilePath;
                    _store = File.Exists(_file) ? Read(_file) : new Store();
                }
                return _store;
            }
        }

        private static Store Read(string file)
        {
            try
            {
                return JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) ?? new Store();
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs file could not be read, starting empty: " + e.Message);
                return new Store();
            }
        }

        // Forgets the loaded values; the next call reads the file again (used when the data folder changes).
        internal static void Unload()
        {
            lock (_lock)
            {
                _store = null;
            }
        }

        /// <summary>
        /// Every Set, DeleteKey and DeleteAll writes the file at once in this stub; Unity keeps
        /// changes in memory until Save is called or the application quits normally.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            lock (_lock)
            {
                Remove(key);
                Data.ints[key] = value;
                Save();
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (_lock)
            {
                Remove(key);
                Data.floats[key] = value;
                Save();
            }
        }

        public static void SetString(string key, string value)
        {
            lock (_lock)
            {
                Remove(key);
                Data.strings[key] = value ?? string.Empty;
                Save();
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue)
        {
            lock (_lock)
            {
                int v;
                return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static float GetFloat(string key, float defaultValue)
        {
            lock (_lock)
            {
                float v;
                return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static string GetString(string key) => GetString(key, string.Empty);

        public static string GetString(string key, string defaultValue)
        {
            lock (_lock)
            {
                string v;
                return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (_lock)
            {
                return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (_lock)
            {
                Remove(key);
                Save();
            }
        }

        public static void DeleteAll()
        {
            lock (_lock)
            {
                _store = new Store();
                _file = FilePath;
                Save();
            }
        }

        public static void Save()
        {
            lock (_lock)
            {
                if (_store == null)
                {
                    return;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                string tmp = _file + ".tmp";
                File.WriteAllText(tmp, JsonConvert.SerializeObject(_store, Formatting.Indented));
                File.Move(tmp, _file, true);
            }
        }

        private static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }
    }
}
