using DG.Tweening;
using UnityEngine;

/// <summary>
/// Transform extensions. Positions are world space unless named Local; angles and scales are
/// local. In the global namespace so every file sees them.
/// </summary>
public static class SGExtTransform
{
	public static void SetX(this Transform t, float x) => t.position = new Vector3(x, t.position.y, t.position.z);
	public static void SetY(this Transform t, float y) => t.position = new Vector3(t.position.x, y, t.position.z);
	public static void AddX(this Transform t, float x) => t.SetX(t.position.x + x);
	public static void AddY(this Transform t, float y) => t.SetY(t.position.y + y);
	public static void SetLocalX(this Transform t, float x) => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
	public static void SetLocalY(this Transform t, float y) => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z);

	public static void SetAngleZ(this Transform t, float angle) => t.localEulerAngles = new Vector3(t.localEulerAngles.x, t.localEulerAngles.y, angle);
	public static void SetAngleY(this Transform t, float angle) => t.localEulerAngles = new Vector3(t.localEulerAngles.x, angle, t.localEulerAngles.z);

	/// <summary>The same scale on all three axes.</summary>
	public static void SetScale(this Transform t, float scale) => t.localScale = Vector3.one * scale;
	public static void SetScaleX(this Transform t, float x) => t.localScale = new Vector3(x, t.localScale.y, t.localScale.z);
	public static void SetScaleY(this Transform t, float y) => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z);

	public static void SetAnchoredPosX(this RectTransform t, float x) => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y);
	public static void SetAnchoredPosY(this RectTransform t, float y) => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y);

	/// <summary>The rectangle's width.</summary>
	public static float Width(this RectTransform t) => t.rect.width;

	/// <summary>
	/// Stretches over the whole parent, with edges offset from the parent's: negative left and
	/// bottom, or positive right and top, reach beyond it. (-4, 4, -7, 1) overhangs 4 on each
	/// side, 7 below and 1 above.
	/// </summary>
	public static void SetStretched(this RectTransform t, float left, float right, float bottom, float top)
	{
		t.anchorMin = Vector2.zero;
		t.anchorMax = Vector2.one;
		t.offsetMin = new Vector2(left, bottom);
		t.offsetMax = new Vector2(right, top);
	}

	/// <summary>
	/// A position shake that keeps its full strength to the end instead of fading out, so what
	/// follows its completion starts at the peak. A low randomness (in degrees) keeps the shake
	/// close to one axis.
	/// </summary>
	public static Tweener DOShakePositionIn(this Transform t, float duration, float strength, int vibrato = 10, float randomness = 90f) =>
		t.DOShakePosition(duration, strength, vibrato, randomness, false, false);
}
