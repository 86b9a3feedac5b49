/*
 * Looks up localized text through I2 Localization, either one term or several terms joined with
 * single spaces.
 */
using GameObject = UnityEngine.GameObject;
using LocalizedString = I2.Loc.LocalizedString;
using ScriptLocalization = I2.Loc.ScriptLocalization;
public static class Loc {
	public static string Get(string term)
		=> ScriptLocalization.Get(term);
	
	public static string Get(params string[] terms) {
		string retVal = string.Empty;
		for (int i = 0; i < terms.Length; i++) {
			// Spaces go between terms only, so ("a","b") gives the two translations with one space
			// and no trailing space. An empty array returns an empty string.
			retVal += ScriptLocalization.Get(terms[i]) + (i != terms.Length-1 ? " " : string.Empty);
		}
		return retVal;
	}
}
