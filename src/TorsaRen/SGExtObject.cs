using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Extensions on any value. In the global namespace so every file sees them.
/// </summary>
public static class SGExtObject
{
	/// <summary>The value as text, culture-independent: 1.5f gives "1.5", an enum its name, null "".</summary>
	public static string Str(this object o) => System.Convert.ToString(o, CultureInfo.InvariantCulture);

	public static string str(this object o) => Str(o);

	/// <summary>
	/// Logs the value under a title, a collection one entry per line, and returns that text;
	/// error logs it as an error.
	/// </summary>
	public static string Log(this object o, string title = "", bool error = false)
	{
		string text = o is IEnumerable e && !(o is string) ? e.display(title) : title + " " + o.Str();
		if (error) Debug.LogError(text);
		else Debug.Log(text);
		return text;
	}
}
