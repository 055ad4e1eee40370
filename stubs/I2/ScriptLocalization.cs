// Stand-in for I2 Localization (I2.Loc): terms are looked up in the term table of the current
// language. As I2 reads its language asset, the first look-up reads the game's term table,
// Resources/I2Languages.tsv beside the program (a "Key" column, then one column per language);
// AddTerm (a stand-in extra) adds a term by hand. An unknown term has no translation and gives null.
// Changing the language raises OnLocalizeEvent.
using System;
using System.Collections.Generic;
using System.IO;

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
		static bool sourceRead;

		public static void AddTerm(string language, string term, string translation)
		{
			Dictionary<string, string> table;
			if (!terms.TryGetValue(language, out table))
				terms[language] = table = new Dictionary<string, string>();

			table[term] = translation;
		}

		public static string GetTranslation(string term)
		{
			if (!sourceRead)
				ReadSource();

			Dictionary<string, string> table;
			string translation;
			if (term != null && terms.TryGetValue(CurrentLanguage, out table) && table.TryGetValue(term, out translation))
				return translation;

			return null;
		}

		static void ReadSource()
		{
			sourceRead = true;
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.tsv");
			if (!File.Exists(path))
				return;

			string[] lines = File.ReadAllLines(path);
			string[] languages = lines[0].Split('\t');
			for (int i = 1; i < lines.Length; i++)
			{
				string[] row = lines[i].Split('\t');
				for (int column = 1; column < row.Length && column < languages.Length; column++)
					if (row[column].Length > 0)
						AddTerm(languages[column], row[0], row[column]);
			}
		}
	}

	public static class ScriptLocalization
	{
		public static string Get(string term)
		{
			return LocalizationManager.GetTranslation(term);
		}
	}

	/// <summary>Marks a string field as holding a term (I2 shows a term picker for it).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class TermsPopup : UnityEngine.PropertyAttribute
	{
	}
}
