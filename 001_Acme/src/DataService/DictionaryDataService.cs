/*
 * Keeps typed values in memory as byte arrays and persists the whole map as one string inside
 * another IDataService. Every caller key is first turned into Base64 of its UTF-8 bytes, and
 * setters, Delete and Clear change only the in-memory map. Save packs the map into the nested
 * serializable class and writes it through the wrapped service under _key. Load reads that string
 * back and merges it into the map. Typed getters reinterpret the stored bytes with BitConverter or
 * JsonUtility.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;

namespace Acme.DataService {
    public class DictionaryDataService : IDataService {

        /// <summary>
        /// Parallel lists stand in for a dictionary because JsonUtility does not serialize
        /// Dictionary; Keys[i] pairs with Values[i], and each value is the Base64 of the stored
        /// bytes.
        /// </summary>
        [Serializable]
        public class Dictionary {
            public List<string> Keys = new List<string>();
            public List<string> Values = new List<string>();
        }

        /// <summary>
        /// Key under which the whole packed map is kept in _service.
        /// </summary>
        private readonly string _key;
        
        /// <summary>
        /// Maps the encoded key to raw value bytes, for example caller key "a" becomes UTF-8 byte
        /// 0x61, stored under "YQ==".
        /// </summary>
        private readonly Dictionary<string, byte[]> _db = new Dictionary<string, byte[]>();
        private readonly IDataService _service;

        public DictionaryDataService(string key, IDataService service) {
            _key = key;
            _service = service;
        }
        
        /// <summary>
        /// Null means the key is absent, so it stays distinct from a stored empty string.
        /// </summary>
        public string GetString(string key) {
            key = GetKey(key);
            if (_db.ContainsKey(key)) {
                return String(_db[key]);
            }
            
            return null;
        }

        public string GetString(string key, string defaultValue) {
            // A stored empty string is returned as is; only an absent key yields defaultValue.
            return GetString(key) ?? defaultValue;
        }

        public void SetString(string key, string value) {
            _db[GetKey(key)] = Bytes(value);
        }

        /// <summary>
        /// A missing key gives int.MinValue, which cannot be told apart from a stored int.MinValue;
        /// use Has or the overload with a default when that matters.
        /// </summary>
        public int GetInt(string key) {
            key = GetKey(key);
            
            if (_db.ContainsKey(key)) {
                // Reads the first four stored bytes in BitConverter's platform byte order.
                return BitConverter.ToInt32(_db[key], 0);
            }

            return int.MinValue;
        }

        public int GetInt(string key, int defaultValue) {
            key = GetKey(key);
            if (_db.ContainsKey(key)) {
                return BitConverter.ToInt32(_db[key], 0);
            }

            return defaultValue;
        }

        public void SetInt(string key, int value) {
            _db[GetKey(key)] = BitConverter.GetBytes(value);
        }

        public long GetLong(string key) {
            key = GetKey(key);
            
            if (_db.ContainsKey(key)) {
                return BitConverter.ToInt64(_db[key], 0);
            }

            return long.MinValue;
        }

        public long GetLong(string key, long defaultValue) {
            key = GetKey(key);
            
            if (_db.ContainsKey(key)) {
                return BitConverter.ToInt64(_db[key], 0);
            }

            return defaultValue;
        }

        public void SetLong(string key, long value) {
            _db[GetKey(key)] = BitConverter.GetBytes(value);
        }

        public float GetFloat(string key) {
            key = GetKey(key);
            
            if (_db.ContainsKey(key)) {
                return BitConverter.ToSingle(_db[key], 0);
            }

            return float.MinValue;
        }

        public float GetFloat(string key, float defaultValue) {
            key = GetKey(key);
            
            if (_db.ContainsKey(key)) {
                return BitConverter.ToSingle(_db[key], 0);
            }

            return defaultValue;
        }

        public void SetFloat(string key, float value) {
            _db[GetKey(key)] = BitConverter.GetBytes(value);
        }

        public bool GetBool(string key) {
            key = GetKey(key);
            
            // The && short-circuits, so a missing key reads as false without touching the map.
            return _db.ContainsKey(key) && BitConverter.ToBoolean(_db[key], 0);
        }

        public bool GetBool(string key, bool defaultValue) {
            key = GetKey(key);
            
            if (_db.ContainsKey(key)) {
                return BitConverter.ToBoolean(_db[key], 0);
            }

            return defaultValue;
        }

        public void SetBool(string key, bool value) {
            _db[GetKey(key)] = BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Goes through GetString, so the object must have been written as JSON text by SetObject;
        /// a missing key yields default(T).
        /// </summary>
        public T GetObject<T>(string key) {
            var value = GetString(key);
            if (value != null) {
                return JsonUtility.FromJson<T>(value);
            }

            return default(T);
        }

        public T GetObject<T>(string key, T defaultValue) {
            var value = GetString(key);
            if (value != null) {
                return JsonUtility.FromJson<T>(value);
            }

            return defaultValue;
        }

        public void SetObject<T>(string key, T value) {
            SetString(key, JsonUtility.ToJson(value));
        }

        public bool Has(string key) {
            return _db.ContainsKey(GetKey(key));
        }

        public void Delete(string key) {
            // Removing an absent key is a no-op.
            _db.Remove(GetKey(key));
        }
        
        /// <summary>
        /// Values are Base64-encoded, and the resulting JSON is encoded again as UTF-8 then Base64,
        /// so the wrapped service only ever holds one plain string.
        /// </summary>
        public void Save() {
            var db = new Dictionary();
            
            foreach (var pair in _db) {
                db.Keys.Add(pair.Key);
                db.Values.Add(ToBase(pair.Value));
            }
            
            var json = JsonUtility.ToJson(db);
            var bytes = Encoding.UTF8.GetBytes(json);
            
            _service.SetString(_key, ToBase(bytes));           
            // Changes made through the setters reach the wrapped service only here.
            _service.Save();
        }

        /// <summary>
        /// Entries are merged into the current map: keys present in storage overwrite, others stay,
        /// and nothing happens if _key was never saved.
        /// </summary>
        public void Load() {
            if (!_service.Has(_key)) {
                return;
            }

            try {
                var bytes = FromBase(_service.GetString(_key));
                var json = Encoding.UTF8.GetString(bytes);
                var db = JsonUtility.FromJson<Dictionary>(json);

                // Any failure in Base64, JSON or a pair is caught below; pairs merged before the
                // failure remain in the map.
                for (int i = 0, ni = db.Keys.Count; i < ni; i++) {
                    _db[db.Keys[i]] = FromBase(db.Values[i]);
                }
            }
            catch (Exception e) {
                D.Log("Wrong format");
                Debug.LogError(e.Message);
            }
        }

        /// <summary>
        /// Empties only the in-memory map; the wrapped service keeps the last saved copy until Save
        /// runs again.
        /// </summary>
        public void Clear() {
            _db.Clear();
        }

        /// <summary>
        /// Turns a caller key into its stored form, which is also what Save writes into Keys.
        /// </summary>
        private string GetKey(string value) {
            return ToBase(Encoding.UTF8.GetBytes(value));
        }

        private byte[] Bytes(string value) {
            return Encoding.UTF8.GetBytes(value);
        }
        
        private string String(byte[] value) {
            return Encoding.UTF8.GetString(value);
        }
        
        private static byte[] FromBase(string value) {
            return Convert.FromBase64String(value);
        }

        private static string ToBase(byte[] value) {
            return Convert.ToBase64String(value);
        }
    }
}
