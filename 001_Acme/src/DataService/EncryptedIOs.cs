/*
 * Keeps key/value pairs in memory, with names and values scrambled by XOR with a password, and
 * saves them through an inner IDataService as one Base64 string. Unlike Encrypted, there is no AES
 * layer: Save writes the Base64 of the JSON table directly and does not reload afterwards. Load
 * merges stored entries back into memory, so reads see persisted data only after it runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;

namespace Acme.DataService
{
    public class EncryptedIOs : IDataService
    {
        private readonly IDataService _service;
        /// <summary>
        /// One inner-service key holds the entire serialized table.
        /// </summary>
        private const string Key = "nUcocjLD12wSQXsT";

        private readonly byte[] _password;

        /// <summary>
        /// Keys are the Base64 form of the scrambled name, and values are scrambled bytes with no
        /// type tag.
        /// </summary>
        private readonly Dictionary<string, byte[]> _db = new Dictionary<string, byte[]>();

        public EncryptedIOs(string password, IDataService service)
        {
            _service = service;
            _password = Encoding.UTF8.GetBytes(password);
        }

        public string GetString(string key)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return String(_db[nkey]);

            return null;
        }

        public string GetString(string key, string defaultValue)
        {
            // Only a missing key yields the default; a stored empty string is returned as is.
            return GetString(key) ?? defaultValue;
        }

        public void SetString(string key, string value)
        {
            _db[GetKey(key)] = Bytes(value);
        }

        public int GetInt(string key)
        {
            var nkey = GetKey(key);

            // Reading a key written by another setter reinterprets its bytes; fewer than four
            // bytes make ToInt32 throw.
            if (_db.ContainsKey(nkey))
                return BitConverter.ToInt32(Evaluate(_db[nkey]), 0);

            // A missing key gives Int32.MinValue. GetLong and GetFloat without defaults return
            // their type's MinValue, and GetBool returns false.
            return Int32.MinValue;
        }

        public int GetInt(string key, int defaultValue)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToInt32(Evaluate(_db[nkey]), 0);

            return defaultValue;
        }

        public void SetInt(string key, int value)
        {
            _db[GetKey(key)] = Evaluate(BitConverter.GetBytes(value));
        }

        public long GetLong(string key)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToInt64(Evaluate(_db[nkey]), 0);

            return Int64.MinValue;
        }

        public long GetLong(string key, long defaultValue)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToInt64(Evaluate(_db[nkey]), 0);

            return defaultValue;
        }

        public void SetLong(string key, long value)
        {
            _db[GetKey(key)] = Evaluate(BitConverter.GetBytes(value));
        }

        public float GetFloat(string key)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToSingle(Evaluate(_db[nkey]), 0);

            return Single.MinValue;
        }

        public float GetFloat(string key, float defaultValue)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToSingle(Evaluate(_db[nkey]), 0);

            return defaultValue;
        }

        public void SetFloat(string key, float value)
        {
            _db[GetKey(key)] = Evaluate(BitConverter.GetBytes(value));
        }

        public bool GetBool(string key)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToBoolean(Evaluate(_db[nkey]), 0);

            return false;
        }

        public bool GetBool(string key, bool defaultValue)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToBoolean(Evaluate(_db[nkey]), 0);

            return defaultValue;
        }

        public void SetBool(string key, bool value)
        {
            _db[GetKey(key)] = Evaluate(BitConverter.GetBytes(value));
        }

        public T GetObject<T>(string key)
        {
            var json = GetString(key);

            // A missing key gives default(T); otherwise the stored JSON is parsed with
            // JsonUtility.
            return json != null ? JsonUtility.FromJson<T>(json) : default(T);
        }

        public T GetObject<T>(string key, T defaultValue)
        {
            var json = GetString(key);

            return json != null ? JsonUtility.FromJson<T>(json) : defaultValue;
        }

        public void SetObject<T>(string key, T value)
        {
            SetString(key, JsonUtility.ToJson(value));
        }

        public bool Has(string key)
        {
            return _db.ContainsKey(GetKey(key));
        }

        public void Delete(string key)
        {
            _db.Remove(GetKey(key));
        }

        public void Save()
        {
            // Parallel lists stand in for the in-memory dictionary because JsonUtility cannot
            // serialize Dictionary<,>.
            var dictionary = new Dictionary();

            foreach (var entry in _db)
            {
                dictionary.Keys.Add(entry.Key);
                dictionary.Values.Add(ToBase(entry.Value));
            }

            // Example: a table with one entry becomes JSON with one-element Keys and Values lists,
            // then UTF-8 bytes, then Base64.
            var bytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(dictionary));

            _service.SetString(Key, ToBase(bytes));
            _service.Save();
        }

        public void Load()
        {
            if (!_service.Has(Key))
                return;

            try
            {
                var bytes = FromBase(_service.GetString(Key));
                var dictionary = JsonUtility.FromJson<Dictionary>(Encoding.UTF8.GetString(bytes));

                // Merges into memory: keys not in the blob stay, matching keys are overwritten,
                // and a Values list shorter than Keys throws inside the try.
                for (var i = 0; i < dictionary.Keys.Count; i++)
                    _db[dictionary.Keys[i]] = FromBase(dictionary.Values[i]);
            }
            catch (Exception e)
            {
                // Bad Base64 or malformed JSON is only logged; entries copied before the failure
                // remain.
                D.Log("Wrong format");
                Debug.LogError(e.Message);
            }
        }

        public void Clear()
        {
            _db.Clear();
        }

        private byte[] Evaluate(byte[] value)
        {
            var result = new byte[value.Length];

            // Repeating-key XOR: with a 2-byte password, value bytes 0 to 3 use password bytes 0,
            // 1, 0, 1, and a second pass restores the input. An empty password makes the modulo
            // divide by zero.
            for (var i = 0; i < value.Length; i++)
                result[i] = (byte) (value[i] ^ _password[i % _password.Length]);

            return result;
        }

        private string GetKey(string value)
        {
            // The same name always yields the same table key, so lookups need no stored mapping.
            return ToBase(Evaluate(Encoding.UTF8.GetBytes(value)));
        }

        private byte[] Bytes(string value)
        {
            return Evaluate(Encoding.UTF8.GetBytes(value));
        }

        private string String(byte[] value)
        {
            return Encoding.UTF8.GetString(Evaluate(value));
        }

        private static byte[] FromBase(string value)
        {
            return Convert.FromBase64String(value);
        }

        private static string ToBase(byte[] value)
        {
            return Convert.ToBase64String(value);
        }

        [Serializable]
        public class Dictionary
        {
            public List<string> Keys = new List<string>();
            public List<string> Values = new List<string>();
        }
    }
}
