using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colour and UI text extensions. In the global namespace so every file sees them.
/// </summary>
public static class SGExtGraphic
{
	/// <summary>The same colour with another alpha.</summary>
	public static Color SetAlpha(this Color c, float alpha) => new Color(c.r, c.g, c.b, alpha);

	public static void SetAlpha(this Graphic g, float alpha) => g.color = g.color.SetAlpha(alpha);

	/// <summary>Turns the text shown to capitals.</summary>
	public static void ToUpper(this Text t) => t.text = t.text.ToUpper();
}
