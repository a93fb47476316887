/*
 * Implements IDataService without storing anything. Every setter and Save, Load, Delete and Clear
 * have empty bodies, and every getter ignores its key and any default.
 */
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;

#pragma warning disable 1998

namespace Acme.Cloud.DataService
{
    public class AndroidDataService : IDataService
    {
        public long GetLong(string key, long defaultValue)
        {
            // Returns 0 whether or not a default is passed.
            return 0;
        }

        public long GetLong(string key)
        {
            return 0;
        }

        public void SetLong(string key, long value)
        {
        }

        public void SetString(string key, string value)
        {
        }

        public void SetObject<T>(string key, T value)
        {
        }

        /// <summary>
        /// Returns default(T) even when a default value is passed, so reference types read as null.
        /// </summary>
        public T GetObject<T>(string key, T defaultValue)
        {
            return default(T);
        }

        public T GetObject<T>(string key)
        {
            return default(T);
        }

        /// <summary>
        /// Always reports false, so callers that test Has before reading take the missing-key path.
        /// </summary>
        public bool Has(string key)
        {
            return false;
        }

        public void SetBool(string key, bool value)
        {
        }

        public int GetInt(string key, int defaultValue)
        {
            return 0;
        }

        public int GetInt(string key)
        {
            return 0;
        }

        public void Delete(string key)
        {
        }

        public void Save()
        {
        }

        public void Load()
        {
        }

        public string GetString(string key, string defaultValue)
        {
            // Returns an empty string here but null from the one-argument overload.
            return string.Empty;
        }

        public string GetString(string key)
        {
            return null;
        }

        /// <summary>
        /// Returns false whatever the default is; the numeric getters likewise return 0.
        /// </summary>
        public bool GetBool(string key, bool defaultValue)
        {
            return false;
        }

        public bool GetBool(string key)
        {
            return false;
        }

        public float GetFloat(string key, float defaultValue)
        {
            return 0;
        }

        public float GetFloat(string key)
        {
            return 0;
        }

        public void SetInt(string key, int value)
        {
        }

        public void SetFloat(string key, float value)
        {
        }

        public void Clear()
        {
        }
    }
}
