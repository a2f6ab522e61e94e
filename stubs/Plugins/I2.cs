/*
 * Stand-in for the I2 Localization plugin (I2.Loc), not the plugin: only the members the game's
 * code calls. The translations are plain text files, one a language, at
 * <working directory>/Assets/Resources/I2Languages/<language>.txt (the player runs with the
 * repository root as its working directory, so that is Application.dataPath/Resources/...). Each
 * line is term=translation: the term is everything before the first '=', both sides are trimmed;
 * empty lines and lines starting with '#' are skipped; in a translation \n stands for a line break
 * and \\ for a backslash. The file of the language is read on the first lookup. The language is
 * English.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private const string Language = "English";

		private static readonly object sLock = new object();
		private static Dictionary<string, string> sTerms;

		public static string CurrentLanguage
		{
			get { return Language; }
		}

		/// <summary>The URL's translation when it is a term of the current language, else the URL itself.</summary>
		public static string GetLocalizedURL(string url)
		{
			return GetTranslation(url) ?? url;
		}

		/// <summary>The translation of the term in the current language, or null when it has none.</summary>
		public static string GetTranslation(string Term)
		{
			if (string.IsNullOrEmpty(Term))
				return null;
			string translation;
			return Terms.TryGetValue(Term, out translation) ? translation : null;
		}

		private static Dictionary<string, string> Terms
		{
			get
			{
				lock (sLock)
				{
					if (sTerms == null)
						sTerms = Load(Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources", "I2Languages", Language + ".txt"));
					return sTerms;
				}
			}
		}

		private static Dictionary<string, string> Load(string fileName)
		{
			var terms = new Dictionary<string, string>(StringComparer.Ordinal);
			if (!File.Exists(fileName))
			{
				Console.Error.WriteLine("I2 Localization: no translations at {0}", fileName);
				return terms;
			}
			foreach (string line in File.ReadAllLines(fileName, Encoding.UTF8))
			{
				string text = line.Trim();
				if (text.Length == 0 || text[0] == '#')
					continue;
				int separator = text.IndexOf('=');
				if (separator <= 0)
				{
					Console.Error.WriteLine("I2 Localization: {0}: not a term=translation line: {1}", fileName, line);
					continue;
				}
				terms[text.Substring(0, separator).Trim()] = Unescape(text.Substring(separator + 1).Trim());
			}
			return terms;
		}

		private static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0)
				return s;
			var result = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 == s.Length)
				{
					result.Append(c);
					continue;
				}
				char next = s[++i];
				result.Append(next == 'n' ? '\n' : next);
			}
			return result.ToString();
		}
	}

	public static partial class ScriptLocalization
	{
		/// <summary>The translation of the term, or null when the current language has none.</summary>
		public static string Get(string Term)
		{
			return LocalizationManager.GetTranslation(Term);
		}
	}
}
