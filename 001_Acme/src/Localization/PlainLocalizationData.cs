/*
 * A ScriptableObject database that keeps localization keys in a flat list, each with a name, an id
 * and one value per language. Get and FindById look keys up by id and Find looks them up by name.
 * Get throws unless exactly one key matches, while the Find methods return null when none match
 * and throw when several do. Add either inserts a ready-made key after rejecting a duplicate name
 * or id, or builds a new key with empty text for each configured language and a fresh random id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Localization.Enums;
using Acme.Utils;
using ModestTree;
using UnityEngine;

namespace Acme.Localization
{
    [CreateAssetMenu(menuName = "Acme/Localization/Database", fileName = "Localization")]
    public class PlainLocalizationData : ScriptableObject
    {
        [SerializeField] private Language[] _languages;

        [SerializeField] private List<Key> _keys;
        

        public Language[] Languages => _languages;

        public List<Key> Keys => _keys;

        public Key Get(string uid)
        {
            return _keys.Single(key => key.Id == uid);
        }

        public Key FindById(string uid)
        {
            return _keys.SingleOrDefault(key => key.Id == uid);
        }

        public Key Find(string search)
        {
            return _keys.SingleOrDefault(key => key.Name == search);
        }

        public void Add(Key key)
        {
            if (Find(key.Name) != null)
            {
                throw new ArgumentException($"Key wit name \"{key.Name}\" is exists");
            }

            if (_keys.Any(k => k.Id == key.Id))
            {
                throw new ArgumentException($"Key with id \"{key.Id}\" is exists");
            }

            _keys.Add(key);
        }

        public void Add(string key)
        {
            // A duplicate name fails this assertion, whereas the other overload throws
            // ArgumentException.
            Assert.That(Find(key) == null, "Key \"" + key + "\" already exists");

            // Values follow the order of _languages; for example, two languages give two values,
            // both with empty Text.
            var values = new Value[_languages.Length];
            var count = _languages.Length;
            for (var index = 0; index < count; index++)
            {
                values[index] = new Value {Language = _languages[index], Text = string.Empty};
            }

            Keys.Add(new Key {Name = key, Id = GenerateId(), Values = values});
        }

        /// <summary>
        /// Keeps drawing 24-character random ids until FindById finds no key with that id; after
        /// 100 tries it switches to 32 characters.
        /// </summary>
        private string GenerateId()
        {
            var number = 0;
            while (true)
            {
                var id = StringUtils.Random(24);
                number++;
                if (number > 100)
                {
                    id = StringUtils.Random(32);
                }

                if (FindById(id) == null)
                {
                    return id;
                }
            }
        }
    }

    /// <summary>
    /// The text for one language inside a Key's Values array.
    /// </summary>
    [Serializable]
    public class Value
    {
        public Language Language;
        public string Text;
    }
}
