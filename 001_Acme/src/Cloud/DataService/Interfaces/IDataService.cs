/*
 * Typed reads and writes of values by string key. Each type has a getter with a default and one
 * without. Save, Load and Clear act on the whole store rather than on one key.
 */
namespace Acme.Cloud.DataService.Interfaces
{
    /// <summary>
    /// Key-value save data.
    /// </summary>
    public interface IDataService
    {
        string GetString(string key);
        string GetString(string key, string defaultValue);
        void SetString(string key, string value);
        int GetInt(string key);
        int GetInt(string key, int defaultValue);
        void SetInt(string key, int value);
        long GetLong(string key);
        long GetLong(string key, long defaultValue);
        void SetLong(string key, long value);
        float GetFloat(string key);
        float GetFloat(string key, float defaultValue);
        void SetFloat(string key, float value);
        bool GetBool(string key);
        bool GetBool(string key, bool defaultValue);
        void SetBool(string key, bool value);
        T GetObject<T>(string key);
        T GetObject<T>(string key, T defaultValue);
        void SetObject<T>(string key, T value);
        /// <summary>
        /// AbTestManager and SaveGameTypeChecker call Has before reading, which tells a missing key
        /// apart from a stored value.
        /// </summary>
        bool Has(string key);
        void Delete(string key);
        /// <summary>
        /// AbTestManager calls this right after SetInt. GameTimer only calls SetObject and leaves
        /// saving to other callers.
        /// </summary>
        void Save();
        void Load();
        void Clear();
    }
}
