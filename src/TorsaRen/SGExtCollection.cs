using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collection extensions. In the global namespace so every file sees them.
/// </summary>
public static class SGExtCollection
{
	/// <summary>A random element, or default for an empty collection.</summary>
	public static T GetRandom<T>(this IList<T> list) => list.Count == 0 ? default(T) : list[Random.Range(0, list.Count)];

	/// <summary>Shuffles in place; every order is equally likely.</summary>
	public static void Randomize<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	public static void AddMany<T>(this List<T> list, params T[] items) => list.AddRange(items);

	/// <summary>Each value found more than once, listed once, in order of its second occurrence.</summary>
	public static List<T> GetDoublon<T>(this IEnumerable<T> list)
	{
		var seen = new HashSet<T>();
		var doublons = new List<T>();
		foreach (T item in list)
			if (!seen.Add(item) && !doublons.Contains(item)) doublons.Add(item);
		return doublons;
	}

	/// <summary>Whether the key is there; a missing key is logged as an error.</summary>
	public static bool DebugCheckKey<TKey, TValue>(this Dictionary<TKey, TValue> dico, TKey key)
	{
		if (dico.ContainsKey(key)) return true;
		Debug.LogError("Missing key " + key);
		return false;
	}

	public static void SetAllEnable(this Behaviour[] items, bool enable)
	{
		foreach (var b in items) b.enabled = enable;
	}

	public static void SetAllEnable(this Renderer[] items, bool enable)
	{
		foreach (var r in items) r.enabled = enable;
	}

	/// <summary>The title, then one line per element.</summary>
	public static string display(this IEnumerable list, string title)
	{
		string text = title;
		foreach (object o in list) text += "\n" + o.Str();
		return text;
	}

	public static void log(this IEnumerable list, string title) => Debug.Log(display(list, title));
}
