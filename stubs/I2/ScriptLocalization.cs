// Stand-in for I2 Localization (I2.Loc): terms are looked up in the term table of the current
// language. The table is filled with AddTerm (a stand-in extra: I2 reads it from its language
// asset); an unknown term has no translation and gives null. Changing the language raises
// OnLocalizeEvent.
using System.Collections.Generic;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public delegate void OnLocalizeCallback();

		/// <summary>Raised when the current language changes.</summary>
		public static event OnLocalizeCallback OnLocalizeEvent;

		static string currentLanguage = "English";

		public static string CurrentLanguage
		{
			get { return currentLanguage; }
			set
			{
				if (currentLanguage == value)
					return;

				currentLanguage = value;
				if (OnLocalizeEvent != null)
					OnLocalizeEvent();
			}
		}

		static readonly Dictionary<string, Dictionary<string, string>> terms = new Dictionary<string, Dictionary<string, string>>();

		public static void AddTerm(string language, string term, string translation)
		{
			Dictionary<string, string> table;
			if (!terms.TryGetValue(language, out table))
				terms[language] = table = new Dictionary<string, string>();

			table[term] = translation;
		}

		public static string GetTranslation(string term)
		{
			Dictionary<string, string> table;
			string translation;
			if (term != null && terms.TryGetValue(CurrentLanguage, out table) && table.TryGetValue(term, out translation))
				return translation;

			return null;
		}
	}

	public static class ScriptLocalization
	{
		public static string Get(string term)
		{
			return LocalizationManager.GetTranslation(term);
		}
	}
}
