using System;
using System.Collections.Generic;

/// <summary>
/// String extensions. In the global namespace so every file sees them.
/// </summary>
public static class SGExtString
{
	/// <summary>The enum member of that exact name; throws for an unknown name.</summary>
	public static T ToEnum<T>(this string s) where T : struct => (T)Enum.Parse(typeof(T), s);

	/// <summary>Splits before each capital: "SoulMageDark2" gives Soul, Mage, Dark2.</summary>
	public static List<string> CamelList(this string s)
	{
		var words = new List<string>();
		int start = 0;
		for (int i = 1; i <= s.Length; i++)
		{
			if (i == s.Length || char.IsUpper(s[i]))
			{
				words.Add(s.Substring(start, i - start));
				start = i;
			}
		}
		return words;
	}

	/// <summary>Whether s starts with any of the prefixes.</summary>
	public static bool StartsWith(this string s, params string[] prefixes)
	{
		foreach (string p in prefixes) if (s.StartsWith(p, StringComparison.Ordinal)) return true;
		return false;
	}

	/// <summary>"LeftArrow" gives "Left Arrow".</summary>
	public static string CamelSpace(this string s) => string.Join(" ", CamelList(s));

	/// <summary>The last n characters, or the whole string when it is shorter.</summary>
	public static string GetLastChars(this string s, int n) => n >= s.Length ? s : s.Substring(s.Length - n);
}
