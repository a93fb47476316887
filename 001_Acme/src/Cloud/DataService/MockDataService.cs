/*
 * Stores every value as a string in Unity PlayerPrefs. Numbers are written with ToString and
 * parsed back, bools become "1" or "0" through SetInt, and objects go through JsonUtility. The
 * defaulting overloads check Has first and return the given default only when the key is absent.
 */
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;

#pragma warning disable 1998

namespace Acme.Cloud.DataService
{
    public class MockDataService : IDataService
    {
        public int GetInt(string key)
        {
            // PlayerPrefs returns an empty string for a missing key, so that case reads as 0; any
            // other non-numeric text makes int.Parse throw.
            if (GetString(key) == string.Empty)
                return 0;

            return int.Parse(GetString(key));
        }

        public float GetFloat(string key)
        {
            // Same rule as GetInt. ToString and float.Parse both use the current culture, so a
            // value written under one decimal separator may not parse under another.
            if (GetString(key) == string.Empty)
                return 0;

            return float.Parse(GetString(key));
        }

        public string GetString(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public string GetString(string key, string defaultValue)
        {
            if (Has(key))
                return GetString(key);

            return defaultValue;
        }

        public float GetFloat(string key, float defaultValue)
        {
            if (Has(key))
                return GetFloat(key);

            return defaultValue;
        }

        public int GetInt(string key, int defaultValue)
        {
            if (Has(key))
                return GetInt(key);

            return defaultValue;
        }

        public long GetLong(string key, long defaultValue)
        {
            if (Has(key))
                return GetLong(key);

            return defaultValue;
        }

        public long GetLong(string key)
        {
            var value = GetString(key);
            long result;

            // Unlike GetInt and GetFloat, unparseable text yields 0 here instead of throwing.
            if (long.TryParse(value, out result))
                return result;

            return 0;
        }

        public T GetObject<T>(string key, T defaultValue)
        {
            if (Has(key))
            {
                var value = GetString(key);

                // A key that exists but holds an empty string returns the default instead of being
                // parsed.
                if (!string.IsNullOrEmpty(value))
                    return JsonUtility.FromJson<T>(value);
            }

            return defaultValue;
        }

        public T GetObject<T>(string key)
        {
            if (Has(key))
            {
                var value = GetString(key);

                if (!string.IsNullOrEmpty(value))
                    return JsonUtility.FromJson<T>(value);
            }

            return default(T);
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public void SetFloat(string key, float value)
        {
            SetString(key, value.ToString());
        }

        public void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public void SetLong(string key, long value)
        {
            SetString(key, value.ToString());
        }

        public void SetObject<T>(string key, T value)
        {
            var json = JsonUtility.ToJson(value);
            SetString(key, json);
        }

        public void SetBool(string key, bool value)
        {
            SetInt(key, value ? 0x01 : 0x00);
        }

        public bool GetBool(string key, bool defaultValue)
        {
            // A missing key yields the default mapped to 1 or 0: with default true, GetInt returns
            // 1, hence true. Any stored number other than 1 reads as false.
            return GetInt(key, defaultValue ? 0x01 : 0x00) == 0x01;
        }

        public bool GetBool(string key)
        {
            return GetInt(key) == 0x01;
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }

        public void Load()
        {
        }

        public void Delete(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public bool Has(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        /// <summary>
        /// DeleteAll removes every PlayerPrefs key of the app, including keys written outside this
        /// class such as the conversions counter.
        /// </summary>
        public void Clear()
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
