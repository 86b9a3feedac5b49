// Replacement for I2 Localization's term lookup (LocalizationManager, LanguageSourceData, LocalizedString).
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc {
	public class LanguageData {
		public string Name, Code;
	}

	public class TermData {
		public string Term;
		/// <summary>One translation per language of the source, in the source's language order.</summary>
		public string[] Languages = new string[0];
	}

	/// <summary>A table of terms with a translation per language.</summary>
	public class LanguageSourceData {
		public List<LanguageData> mLanguages = new List<LanguageData>();
		public List<TermData> mTerms = new List<TermData>();

		public void AddLanguage(string LanguageName, string LanguageCode) {
			if (GetLanguageIndex(LanguageName) >= 0) return;
			mLanguages.Add(new LanguageData { Name = LanguageName, Code = LanguageCode });
			foreach (TermData t in mTerms) System.Array.Resize(ref t.Languages, mLanguages.Count);
		}
		public int GetLanguageIndex(string language) { return mLanguages.FindIndex(l => l.Name == language); }
		public TermData GetTermData(string term) { return mTerms.Find(t => t.Term == term); }
		public TermData AddTerm(string term) {
			TermData d = GetTermData(term);
			if (d == null) mTerms.Add(d = new TermData { Term = term, Languages = new string[mLanguages.Count] });
			return d;
		}
		public bool TryGetTranslation(string term, out string Translation, string overrideLanguage = null) {
			Translation = null;
			int i = GetLanguageIndex(overrideLanguage ?? LocalizationManager.CurrentLanguage);
			TermData d = GetTermData(term);
			if (i < 0 || d == null || string.IsNullOrEmpty(d.Languages[i])) return false;
			Translation = d.Languages[i];
			return true;
		}
	}

	/// <summary>
	/// Answers a term from the sources it holds, in CurrentLanguage; a term no source translates is
	/// answered with the term itself. The game's own term tables are editor data that is not here.
	/// </summary>
	public static class LocalizationManager {
		public delegate void OnLocalizeCallback();
		public static event OnLocalizeCallback OnLocalizeEvent;
		public static List<LanguageSourceData> Sources = new List<LanguageSourceData>();
		static string currentLanguage = "English";

		public static string CurrentLanguage {
			get { return currentLanguage; }
			set {
				if (string.IsNullOrEmpty(value) || value == currentLanguage) return;
				currentLanguage = value;
				LocalizeAll(true);
			}
		}

		public static void AddSource(LanguageSourceData source) { if (!Sources.Contains(source)) Sources.Add(source); }

		public static bool TryGetTranslation(string Term, out string Translation, string overrideLanguage = null) {
			Translation = null;
			if (string.IsNullOrEmpty(Term)) return false;
			foreach (LanguageSourceData s in Sources)
				if (s.TryGetTranslation(Term, out Translation, overrideLanguage)) return true;
			return false;
		}

		/// <summary>
		/// FixForRTL, maxLineLengthAtRTL, ignoreRTLnumbers, applyParameters and localParametersRoot
		/// are all ignored here. I2 fixes RTL text and applies parameters when asked, and gives
		/// null for a term with no translation where this stub gives the term back.
		/// </summary>
		public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthAtRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null) {
			string t;
			return TryGetTranslation(Term, out t, overrideLanguage) ? t : Term;
		}

		public static void LocalizeAll(bool Force = false) {
			foreach (Localize l in Object.FindObjectsOfType<Localize>()) l.OnLocalize(Force);
			if (OnLocalizeEvent != null) OnLocalizeEvent();
		}
	}

	public struct LocalizedString {
		public string mTerm;
		public static implicit operator string(LocalizedString s) { return s.ToString(); }
		public static implicit operator LocalizedString(string term) { return new LocalizedString { mTerm = term }; }
		public override string ToString() { return LocalizationManager.GetTranslation(mTerm); }
	}
}
