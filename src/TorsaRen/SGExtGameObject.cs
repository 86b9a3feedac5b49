using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameObject extensions. In the global namespace so every file sees them.
/// </summary>
public static class SGExtGameObject
{
	/// <summary>Null in the game, whose scene and prefab files hold every named child. Where those files are not here,
	/// the start sets it to answer a blank child of that name carrying the component (object searched, name, type).</summary>
	public static System.Func<GameObject, string, System.Type, Component> MissingNamed;

	/// <summary>
	/// The T on the first object named name among go and its children at any depth (depth-first
	/// order), or null (see MissingNamed); inactive objects are searched only with includeInactive.
	/// </summary>
	public static T GetComponentNamed<T>(this GameObject go, string name, bool includeInactive = false)
	{
		foreach (Transform t in go.GetComponentsInChildren<Transform>(includeInactive))
		{
			if (t.name != name) continue;
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return MissingNamed == null ? default(T) : (T)(object)MissingNamed(go, name, typeof(T));
	}

	/// <summary>Destroys every child of go.</summary>
	public static void Clear(this GameObject go)
	{
		for (int i = go.transform.childCount - 1; i >= 0; i--) Object.Destroy(go.transform.GetChild(i).gameObject);
	}

	/// <summary>Every T among go and its children, inactive ones included, whose object has the tag.</summary>
	public static List<T> GetComponentsInChildrenWithTag<T>(this GameObject go, string tag) where T : Component
	{
		var list = new List<T>();
		foreach (T c in go.GetComponentsInChildren<T>(true))
			if (c.gameObject.CompareTag(tag)) list.Add(c);
		return list;
	}
}
