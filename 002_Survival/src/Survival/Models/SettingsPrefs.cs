/*
 * A Zenject scriptable-object installer that maps pref class names to keys. Installing bindings
 * copies the serialized pairs into a static array, and the static GetKey searches that array.
 */
using System;
using UnityEngine;
using Zenject;
using System.Linq;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Settings Prefs", fileName = "Settings Prefs")]
    public class SettingsPrefs : ScriptableObjectInstaller<SettingsPrefs>
    {
        [Serializable] public class PrefKey
        {
            public string Pref;
            public string Key;
        }

        [SerializeField] private PrefKey[] _keys;

        private static PrefKey[] _keysStatic;

        public override void InstallBindings() 
        {
            _keysStatic = _keys;
        }

        public static string GetKey(string prefClass)
        {
            // GetKey depends on InstallBindings having run, because before that the static array
            // is null and Array.Find throws. With duplicates, the first match wins.
            var pref = Array.Find(_keysStatic, k => k.Pref == prefClass);

            if (pref == null) {
                Debug.LogErrorFormat("[SettingsPrefs] can't find pref = {0}", prefClass);
                // An unknown pref is logged as an error and gives an empty string rather than an
                // exception.
                return string.Empty;
            }

            return pref.Key;
        }

        public void SortPrefs()
        {
            _keys = _keys.OrderBy(k => k.Pref).ToArray();
        }
    }
}
