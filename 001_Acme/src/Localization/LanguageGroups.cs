/*
 * Picks which language to show. Convert maps Unity's OS language onto the project's Language enum,
 * and FindSubstitution follows substitution groups until it reaches a language in a given list.
 * Each LanguageGroup names the languages it covers (Desire) and the one to use in their place
 * (Substitution). The groups live on a ScriptableObject asset, so the field initializer only
 * supplies defaults for a new asset. A language outside both the groups and the switch falls back
 * to ChineseSimplified.
 */
using System;
using UnityEngine;

namespace Acme.Localization
{
	[Serializable]
	public class LanguageGroup
	{
		/// <summary>
		/// Languages this group replaces; a language listed in several groups takes the first of
		/// those groups in _groups order.
		/// </summary>
		public Enums.Language[]   Desire;
		public Enums.Language     Substitution;
	}

	[CreateAssetMenu(menuName = "Acme/Localization/Groups", fileName = "Languages")]
	public class LanguageGroups : ScriptableObject
	{
		[SerializeField]
		private LanguageGroup[] _groups = new[]
		{
			new LanguageGroup
			{
				Desire = new []{Enums.Language.Ukrainian, default(Enums.Language)},
				Substitution = Enums.Language.ChineseSimplified
			},
			new LanguageGroup
			{
				Desire = new []{Enums.Language.ChineseSimplified, Enums.Language.ChineseSimplified},
				Substitution = Enums.Language.ChineseSimplified
			}
		};
		
		/// <summary>
		/// Returns desire if it is available, otherwise follows up to ten substitution hops and
		/// checks each against availableLanguages. Example: available {ChineseSimplified}, desire
		/// Ukrainian; Ukrainian is missing, the first default group maps it to ChineseSimplified,
		/// which is present and returned.
		/// </summary>
		public Enums.Language FindSubstitution(Enums.Language[] availableLanguages, Enums.Language desire)
		{
			if (Array.IndexOf(availableLanguages, desire) != -1)
				return desire;
			
			// The hop cap ends the walk even when the groups form a cycle, such as the second
			// default group mapping ChineseSimplified to itself.
			for (var i = 10; i > 0 ; i--)
			{
				desire = FindSubstitution(desire);

				if (Array.IndexOf(availableLanguages, desire) != -1)
					return desire;
			}

			// If no hop reaches an available language, ChineseSimplified is returned even when it
			// isn't in availableLanguages.
			return Enums.Language.ChineseSimplified;
		}

		/// <summary>
		/// A single hop: the Substitution of the first group whose Desire contains the language.
		/// </summary>
		public Enums.Language FindSubstitution(Enums.Language desire)
		{
			for (int i = 0, n = _groups.Length; i < n; i++)
				if (Array.IndexOf(_groups[i].Desire, desire) != -1)
					return _groups[i].Substitution;

			return Enums.Language.ChineseSimplified;
		}

		public static Enums.Language Convert(SystemLanguage osLanguage)
		{
			if (osLanguage == SystemLanguage.Unknown)
				return Enums.Language.ChineseSimplified;
			
			switch (osLanguage)
			{
				case SystemLanguage.Belarusian		: return Enums.Language.Belarusian;
				case SystemLanguage.Bulgarian		: return Enums.Language.Bulgarian;
				case SystemLanguage.Catalan			: return Enums.Language.Catalan;
				case SystemLanguage.Czech			: return Enums.Language.Czech;
				case SystemLanguage.Danish			: return Enums.Language.Danish;
				case SystemLanguage.Dutch			: return Enums.Language.Dutch;
				case SystemLanguage.English			: return Enums.Language.English;
				case SystemLanguage.Estonian		: return Enums.Language.Estonian;
				case SystemLanguage.Finnish			: return Enums.Language.Finnish;
				case SystemLanguage.French			: return Enums.Language.French;
				case SystemLanguage.German			: return Enums.Language.German;
				case SystemLanguage.Greek			: return Enums.Language.Greek;
				case SystemLanguage.Italian			: return Enums.Language.Italian;
				case SystemLanguage.Japanese		: return Enums.Language.Japanese;
				case SystemLanguage.Korean			: return Enums.Language.Korean;
				case SystemLanguage.Latvian			: return Enums.Language.Latvian;
				case SystemLanguage.Norwegian		: return Enums.Language.Norwegian;
				case SystemLanguage.Polish			: return Enums.Language.Polish;
				case SystemLanguage.Portuguese		: return Enums.Language.Portuguese;
				case SystemLanguage.Russian			: return Enums.Language.Russian;
				case SystemLanguage.SerboCroatian	: return Enums.Language.SerboCroatian;
				case SystemLanguage.Slovak			: return Enums.Language.Slovak;
				case SystemLanguage.Slovenian		: return Enums.Language.Slovenian;
				case SystemLanguage.Spanish			: return Enums.Language.Spanish;
				case SystemLanguage.Swedish			: return Enums.Language.Swedish;
				case SystemLanguage.Thai			: return Enums.Language.Thai;
				case SystemLanguage.Turkish			: return Enums.Language.Turkish;
				case SystemLanguage.Ukrainian		: return Enums.Language.Ukrainian;
				case SystemLanguage.Vietnamese		: return Enums.Language.Vietnamese;
				case SystemLanguage.ChineseSimplified : return Enums.Language.ChineseSimplified;
				case SystemLanguage.ChineseTraditional : return Enums.Language.ChineseTraditional;

			}

			// OS languages with no case above, such as Arabic, also end here.
			return Enums.Language.ChineseSimplified;
		}
	}
}
