using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Acme.Localization
{
    [System.Serializable]
    public class Domain
    {
		public string         Name;
		public List<Domain>   Domains  = new List<Domain>();
		/// <summary>
		/// Domains and Keys form a tree, and the lookups below search every nested domain
		/// depth-first.
		/// </summary>
		public List<Key>      Keys     = new List<Key>();

		public bool Exists(string key) =>
			Keys.Any(x => x.Name == key) ||
			Domains.Any(d => d.Exists(key));

		/// <summary>
		/// SingleOrDefault throws if the name occurs twice among this domain's keys, or if more
		/// than one child subtree returns a match.
		/// </summary>
		public Key Find(string key) => 
			Keys.SingleOrDefault(x => x.Name == key) ??
			Domains.Select(d => d.Find(key)).SingleOrDefault(k => k != null);

		public Key FindById(string id) => 
			Keys.SingleOrDefault(x => x.Id == id) ??
			Domains.Select(d => d.FindById(id)).SingleOrDefault(k => k != null);

		public void Add(string name, string id, Enums.Language[] languages)
		{
			// The check covers the whole subtree, so a name already used in any nested domain is
			// also rejected.
			ModestTree.Assert.That(!Exists(name), $"Key \"{name}\" already exists");
			
			var values = new Value[languages.Length];
					
			for (int i = 0, n = languages.Length; i < n; i++)
				values[i] = new Value { Language = languages[i], Text = string.Empty };

			Keys.Add(new Key { Name = name, Id = id, Values = values });
		}

		public Domain Path(params string[] domains)
		{
			// The first segment may name this domain itself or one of its direct children; if
			// neither matches, the result is null.
			var d = Name == domains[0] ? this : Domains.FirstOrDefault(d => d.Name == domains[0]);

			if (d == null) return null;
			if (domains.Length == 1) return d;
			
			var subDomains = new string[domains.Length - 1];

			for (int i = 1; i < domains.Length; i++)
				subDomains[i - 1] = domains[i];

			return d.Path(subDomains);
		}

		public Domain AddPath(params string[] domains)
		{

			// Unlike Path, only children are matched here, so this domain's own name is never
			// compared, and missing levels are created.
			var d = Domains.FirstOrDefault(d => d.Name == domains[0]);

			if (d == null)
			{
				d = new Domain { Name = domains[0] };
				Domains.Add(d);
			}

			if (domains.Length == 1) return d;
			
			var subDomains = new string[domains.Length - 1];

			for (int i = 1; i < domains.Length; i++)
				subDomains[i - 1] = domains[i];

			return d.AddPath(subDomains);
		}

		public void Deserialize(StringBuilder builder, string path)
		{
			foreach (var domain in Domains)
			{
				// Child domains are written before this domain's keys, and the dotted prefix grows
				// by one name per level; for example, path "" with child "ui" gives "ui.".
				domain.Deserialize(builder, path + domain.Name + ".");
			}

			foreach (var key in Keys)
			{
				// Each key becomes one line: the prefix, the name, the id in brackets, then each
				// value followed by a semicolon.
				builder.Append(path).Append(key.Name).Append("[").Append(key.Id).Append("]").Append(";");

				foreach (var value in key.Values)
				{
					// A text holding the separator, a quote or a line break is quoted, its quotes doubled.
					var text = value.Text ?? string.Empty;
					builder.Append(text.IndexOfAny(new[] {';', '"', '\n', '\r'}) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"").Append(";");
				}
				
				builder.Append("\n");
			}
		}
    }
}
