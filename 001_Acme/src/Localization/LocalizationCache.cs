/*
 * Memoizes lookups into LocalizationData: domains by name, keys by id, and keys by domain plus
 * key. Find splits a colon-separated search, resolves the domain through FindDomain, asks that
 * domain for the key and stores a hit. FindDomain and FindById also store misses as null, so a
 * repeated miss returns null without asking the data again.
 */
using System;
using System.Collections.Generic;
using Acme.Localization.Interfaces;
using Zenject;

namespace Acme.Localization
{
	public class LocalizationCache
	{
		private readonly LocalizationData              _data;
		private readonly ILocalizationLanguage         _language;
		
		[NonSerialized]
		private readonly Dictionary<string, Domain> _cachedDomain     = new Dictionary<string, Domain>();
		[NonSerialized]
		private readonly Dictionary<string, Key>    _cachedKey        = new Dictionary<string, Key>();
		[NonSerialized]
		private readonly Dictionary<string, Key>    _cachedId         = new Dictionary<string, Key>();

		[Inject]
		public LocalizationCache(LocalizationData data)
		{
			_data = data;
		}
		
		public Key Find(string search)
		{
			if (_cachedKey.ContainsKey(search))
				return _cachedKey[search];

			// The search must contain ':'; the part before the first colon is the domain and the
			// part after it, up to any second colon, is the key.
			var arr = search.Split(':');
			
			return Find(arr[0], arr[1]);
		}

		public Key Find(string searchDomain, string searchKey)
		{
			var domain = FindDomain(searchDomain);

			if (domain != null)
			{
				var key = domain.Find(searchKey);

				if (key != null)
				{
					// Only hits are stored, under domain and key joined with a dot; misses are
					// looked up again on every call.
					_cachedKey[Concat(searchDomain, searchKey)] = key;
					return key;
				}
			}

			return null;
		}
		
		public Domain FindDomain(string search)
		{
			if (_cachedDomain.ContainsKey(search))
				return _cachedDomain[search];

			var d = _data.Find(search);
			
			_cachedDomain[search] = d;

			return d;
		}
		
		private string Concat(string domain, string key) => domain + '.' + key;

		public Key FindById(string id)
		{
			if (_cachedId.ContainsKey(id))
				return _cachedId[id];
			
			var key = _data.FindKeyById(id);
			_cachedId[id] = key;
			
			return key;
		}
	}
}
