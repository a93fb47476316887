/*
 * An obsolete ScriptableObject store that keeps localization keys in a tree of named Domains,
 * addressed by dotted paths. Keys can be found by domain and key, by a 'domain:key' string, or by
 * id across all top-level domains. AddKey creates the domain path when it is missing and gives the
 * new key a random id that no domain uses yet, with entries for the configured languages.
 * Deserialize writes every top-level domain into one string, each prefixed with its name and a
 * dot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Acme.Localization.Enums;
using Acme.Utils;
using UnityEngine;

namespace Acme.Localization
{
    [CreateAssetMenu(menuName = "Acme/Localization/Data", fileName = "Localization[Obsolete]")]
    [Obsolete]
    public class LocalizationData : ScriptableObject
    {
        [SerializeField] private Language[] _languages;
        [SerializeField] private List<Domain> _domains;

        public Language[] Languages => _languages;

        public List<Domain> Domains => _domains;


        public Key Get(string searchDomain, string searchKey)
        {
            var domain = Find(searchDomain);
            return domain == null ? null : domain.Find(searchKey);
        }

        public Key Get(string search)
        {
            // Splits on colons and uses the first two parts, so 'menu.main:play' finds key 'play'
            // in domain 'menu.main'. A string with no colon makes parametrs[1] throw
            // IndexOutOfRangeException.
            var parametrs = search.Split(':');
            return Get(parametrs[0], parametrs[1]);
        }

        public Domain Find(string domain)
        {
            // A name without dots matches top-level domains by Name; SingleOrDefault throws if two
            // of them share that name.
            if (!domain.Contains("."))
            {
                return Domains.SingleOrDefault(x => x.Name == domain);
            }

            var domains = domain.Split('.');
            // Path runs on every top-level domain and then once more on the single match to return
            // the result; more than one match throws.
            var find = Domains.SingleOrDefault(x => x.Path(domains) != null);
            return find == null ? null : find.Path(domains);
        }

        /// <summary>
        /// Returns the top-level domain whose FindById finds the id, not the key itself;
        /// FindKeyById returns the key.
        /// </summary>
        public Domain FindById(string id)
        {
            var count = Domains.Count;
            for (var index = 0; index < count; index++)
            {
                if (Domains[index].FindById(id) != null)
                {
                    return Domains[index];
                }
            }

            return null;
        }

        public Key FindKeyById(string id)
        {
            var count = Domains.Count;
            for (var index = 0; index < count; index++)
            {
                var find = Domains[index].FindById(id);
                if (find != null)
                {
                    return find;
                }
            }

            return null;
        }

        public void AddKey(string domain, string key)
        {
            var find = Find(domain);
            if (find == null)
            {
                // A missing domain path is created first, so the key always has a domain to go
                // into.
                find = AddDomain(domain);
            }

            find.Add(key, GenerateId(), _languages);
        }

        public Domain AddDomain(string domain)
        {
            // A plain name is appended as a new top-level domain without checking whether one with
            // that name already exists.
            if (!domain.Contains("."))
            {
                var result = new Domain
                {
                    Name = domain
                };
                Domains.Add(result);
                return result;
            }

            var splits = domain.Split('.');
            var temp = Find(splits[0]);
            // With no top-level match, the whole chain is built from scratch: 'a.b.c' adds 'a' at
            // the top level, with child 'b' and grandchild 'c', and returns 'c'.
            if (temp == null)
            {
                temp = new Domain
                {
                    Name = splits[0]
                };
                Domains.Add(temp);
                for (var index = 1; index < splits.Length; index++)
                {
                    var newTemp = new Domain
                    {
                        Name = splits[index]
                    };
                    temp.Domains.Add(newTemp);
                    temp = newTemp;
                }

                return temp;
            }

            // Otherwise, the remaining segments, for example 'b' and 'c' from 'a.b.c', are passed
            // to AddPath on the existing top-level domain.
            var subDomains = new string[splits.Length - 1];
            for (var index = 1; index < splits.Length; index++)
            {
                subDomains[index - 1] = splits[index];
            }

            return temp.AddPath(subDomains);
        }

        private string GenerateId()
        {
            var number = 0;
            while (true)
            {
                // Keeps drawing 24-character random ids until one is unused; after 100 tries it
                // switches to 32 characters.
                var id = StringUtils.Random(24);
                number++;
                if (number > 100)
                {
                    id = StringUtils.Random(32);
                }

                // Uniqueness is checked against every top-level domain through FindById.
                if (FindById(id) == null)
                {
                    return id;
                }
            }
        }

        public string Deserialize()
        {
            var result = new StringBuilder();
            foreach (var domain in _domains)
            {
                domain.Deserialize(result, domain.Name + ".");
            }

            return result.ToString();
        }
    }
}
