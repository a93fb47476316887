/*
 * Keeps key/value pairs in memory, with both names and values scrambled by XOR with a password.
 * Save writes the whole table through an inner IDataService as one AES-encrypted blob: it
 * serializes the table to JSON as two parallel Base64 lists, encrypts it with AES-CBC, stores it
 * Base64-encoded under one fixed key and flushes the inner store. Setters only change the
 * in-memory table. Load reverses those steps and merges the entries back, so reads see stored data
 * only after Load has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Acme.Cloud;
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;

namespace Acme.DataService
{
    public class Encrypted : IDataService
    {
        private readonly IDataService _service;
        /// <summary>
        /// The one key in the inner service under which the whole encrypted table is stored.
        /// </summary>
        private const string Key = "nUcocjLD12wSQXsT";

        private readonly byte[] _password;

        private readonly ICryptoTransform _encryptor;
        private readonly ICryptoTransform _decryptor;

        /// <summary>
        /// Maps the Base64 form of the scrambled name to the scrambled value bytes; the value's
        /// type is not recorded.
        /// </summary>
        private readonly Dictionary<string, byte[]> _db = new Dictionary<string, byte[]>();

        public Encrypted(string password, string key, string iv, IDataService service)
        {
            _service = service;
            _password = Encoding.UTF8.GetBytes(password);

            // key must be 16, 24 or 32 UTF-8 bytes and iv exactly 16, or these setters throw; the
            // length of Key replaces the KeySize set just above.
            AesManaged aesEncryption = new AesManaged
            {
                BlockSize = 128,
                KeySize = 256,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                Key = Encoding.UTF8.GetBytes(key),
                IV = Encoding.UTF8.GetBytes(iv)
            };

            _encryptor = aesEncryption.CreateEncryptor();
            _decryptor = aesEncryption.CreateDecryptor();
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
            return GetString(key) ?? defaultValue;
        }

        public void SetString(string key, string value)
        {
            _db[GetKey(key)] = Bytes(value);
        }

        public int GetInt(string key)
        {
            var nkey = GetKey(key);

            // Values carry no type tag, so reading a key stored by another setter reinterprets its
            // bytes, and a value shorter than four bytes makes ToInt32 throw.
            if (_db.ContainsKey(nkey))
                return BitConverter.ToInt32(Enc(_db[nkey]), 0);

            // A missing key returns Int32.MinValue, not 0; the long and float getters without a
            // default likewise return their type's MinValue.
            return Int32.MinValue;
        }

        public int GetInt(string key, int defaultValue)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToInt32(Enc(_db[nkey]), 0);

            return defaultValue;
        }

        public void SetInt(string key, int value)
        {
            _db[GetKey(key)] = Enc(BitConverter.GetBytes(value));
        }

        public long GetLong(string key)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToInt64(Enc(_db[nkey]), 0);

            return Int64.MinValue;
        }

        public long GetLong(string key, long defaultValue)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToInt64(Enc(_db[nkey]), 0);

            return defaultValue;
        }

        public void SetLong(string key, long value)
        {
            _db[GetKey(key)] = Enc(BitConverter.GetBytes(value));
        }

        public float GetFloat(string key)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToSingle(Enc(_db[nkey]), 0);

            return Single.MinValue;
        }

        public float GetFloat(string key, float defaultValue)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToSingle(Enc(_db[nkey]), 0);

            return defaultValue;
        }

        public void SetFloat(string key, float value)
        {
            _db[GetKey(key)] = Enc(BitConverter.GetBytes(value));
        }

        public bool GetBool(string key)
        {
            var nkey = GetKey(key);

            // ToBoolean reads only the first byte and treats any nonzero byte as true.
            if (_db.ContainsKey(nkey))
                return BitConverter.ToBoolean(Enc(_db[nkey]), 0);

            return false;
        }

        public bool GetBool(string key, bool defaultValue)
        {
            var nkey = GetKey(key);

            if (_db.ContainsKey(nkey))
                return BitConverter.ToBoolean(Enc(_db[nkey]), 0);

            return defaultValue;
        }

        public void SetBool(string key, bool value)
        {
            _db[GetKey(key)] = Enc(BitConverter.GetBytes(value));
        }

        public T GetObject<T>(string key)
        {
            var json = GetString(key);

            // Objects are stored as JSON strings, so a missing key gives default(T).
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
            // Dictionary is the nested serializable class with parallel lists, because JsonUtility
            // does not serialize Dictionary<,>.
            var dictionary = new Dictionary();

            foreach (var entry in _db)
            {
                dictionary.Keys.Add(entry.Key);
                dictionary.Values.Add(ToBase(entry.Value));

                D.Log("SaveEntry", entry.Key, ToBase(entry.Value), GetString(entry.Key));
            }

            D.Log("JSON", JsonUtility.ToJson(dictionary));

            // The JSON is UTF-8 encoded, AES-encrypted and then Base64-encoded, so the inner
            // service stores it as one string.
            var keyValue = Evaluate(_encryptor, Encoding.UTF8.GetBytes(JsonUtility.ToJson(dictionary)));
            _service.SetString(Key, ToBase(keyValue));
            _service.Save();
            
            // Reloading at once decodes the blob just written and reassigns every entry, so a blob
            // that cannot be read back is reported through Load's catch.
            Load();
        }

        public void Load()
        {
            if (!_service.Has(Key))
                return;

            try
            {
                D.Log("Base Load: Key: ", Key, "Value:", _service.GetString(Key));
                var keyValue = FromBase(_service.GetString(Key));
                var encValue = Evaluate(_decryptor, keyValue);
                var db = JsonUtility.FromJson<Dictionary>(Encoding.UTF8.GetString(encValue));

                // Entries are merged, not replaced: keys already in memory but absent from the
                // blob stay. A Values list shorter than Keys throws inside the try.
                for (int i = 0, ni = db.Keys.Count; i < ni; i++)
                    _db[db.Keys[i]] = FromBase(db.Values[i]);
            }
            catch (Exception exception)
            {
                // Bad Base64, a wrong key or padding, and malformed JSON all land here and are
                // only logged; entries copied before the failure remain.
                D.Log("Wrong format", exception.Message, Key);
                Debug.LogError(exception.Message);
            }
        }

        public void Clear()
        {
            _db.Clear();
        }

        private byte[] Enc(byte[] value)
        {
            // XOR with the password bytes repeated: for a 3-byte password, value bytes 0 to 4 use
            // password bytes 0, 1, 2, 0, 1. A second pass restores the input, so the same method
            // scrambles and unscrambles, and an empty password makes the modulo divide by zero.
            var result = new byte[value.Length];

            for (var i = 0; i < value.Length; i++)
                result[i] = (byte) (value[i] ^ _password[i % _password.Length]);

            return result;
        }

        private string GetKey(string value)
        {
            return ToBase(Enc(Encoding.UTF8.GetBytes(value)));
        }

        private byte[] Bytes(string value)
        {
            return Enc(Encoding.UTF8.GetBytes(value));
        }

        private string String(byte[] value)
        {
            return Encoding.UTF8.GetString(Enc(value));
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
        
        private static byte[] Evaluate(ICryptoTransform algorithm, byte[] data)
        {
            // Closing the CryptoStream writes the final padded block before ToArray reads the
            // buffer. With PKCS7 and 16-byte blocks, 20 input bytes encrypt to 32, and 32 bytes
            // encrypt to 48.
            using (var ms = new MemoryStream())
            using (var cs = new CryptoStream(ms, algorithm, CryptoStreamMode.Write))
            {
                cs.Write(data, 0, data.Length);
                cs.Close();

                return ms.ToArray();
            }
        }
    }
}
