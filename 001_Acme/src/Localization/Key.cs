/*
 * Holds one serializable localized entry: a name, an id and a Values array with one text per
 * language. Exists and Get look up a language's entry, and Set edits that entry in place or
 * appends a new one.
 */
using System.Collections.Generic;
using System.Linq;

namespace Acme.Localization
{
    [System.Serializable]
    public class Key
    {
        public string Name;
        public string Id;
        public Value[] Values = new Value[0];

        public bool Exists(Enums.Language languageCode) => Values.Any(x => x.Language == languageCode);
        public string Get(Enums.Language languageCode)
        {
            // SingleOrDefault throws if two entries share a language, so Values must hold at most
            // one entry per language; a missing language gives an empty string.
            var value = Values.SingleOrDefault(x => x.Language == languageCode);
            return value != null ? value.Text : string.Empty;
        }

        public void Set(Enums.Language languageCode, string text)
        {	
            var source  = Values.SingleOrDefault(x => x.Language == languageCode);

            if (source != null)
            {
                source.Text = text;
                return;
            }

            // Arrays can't grow, so the entries are copied into a list, the new one is appended
            // and a fresh array replaces Values.
            Values = new List<Value>(Values) { new Value { Language = languageCode, Text = text } }.ToArray();
        }
    }
}
