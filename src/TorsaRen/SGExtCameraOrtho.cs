using DG.Tweening;
using UnityEngine;

/// <summary>
/// Orthographic camera helpers in world units: the view spans orthographicSize * aspect on each
/// side of the camera's x and orthographicSize above and below its y. Moves keep the camera's z.
/// In the global namespace so every file sees them.
/// </summary>
public static class SGExtCameraOrtho
{
	/// <summary>Half the view's width and height.</summary>
	public static Vector2 Extents(this Camera cam) => new Vector2(cam.orthographicSize * cam.aspect, cam.orthographicSize);

	public static float Left(this Camera cam) => cam.transform.position.x - cam.Extents().x;
	public static float Right(this Camera cam) => cam.transform.position.x + cam.Extents().x;
	public static float Top(this Camera cam) => cam.transform.position.y + cam.Extents().y;
	public static float Bottom(this Camera cam) => cam.transform.position.y - cam.Extents().y;
	public static Vector2 BottomLeft(this Camera cam) => new Vector2(cam.Left(), cam.Bottom());
	public static Vector2 BottomRight(this Camera cam) => new Vector2(cam.Right(), cam.Bottom());

	/// <summary>The mouse in world space, at z 0.</summary>
	public static Vector3 MousePos(this Camera cam)
	{
		Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
		return new Vector3(p.x, p.y, 0f);
	}

	public static Vector2 MousePos2D(this Camera cam) => cam.MousePos();

	/// <summary>
	/// Whether t counts as in view: inside the camera's screen rectangle grown by marginInPixels on every side, or outside
	/// it but closer to it than where it stood when last asked about the frame before, or asked about for the first time
	/// (ever, or since it moved while not asked about, as a pooled object put back in play). So a transform flying into
	/// the view counts, one leaving it or standing outside does not.
	/// </summary>
	public static bool Include(this Camera cam, Transform t, float marginInPixels = 0f)
	{
		float d = outside(cam, t.position, marginInPixels);
		bool known = asked.TryGetValue(t, out Asked last);
		bool inView = d == 0f || !known || (last.Frame == Time.frameCount - 1 ? d < outside(cam, last.Pos, marginInPixels) : t.position != last.Pos);
		asked.AddOrUpdate(t, new Asked { Pos = t.position, Frame = Time.frameCount });
		return inView;
	}

	class Asked { public Vector3 Pos; public int Frame; }

	static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Transform, Asked> asked = new System.Runtime.CompilerServices.ConditionalWeakTable<Transform, Asked>();

	/// <summary>How far, in pixels, a world point lies outside the screen rectangle grown by m (0 inside it).</summary>
	static float outside(Camera cam, Vector3 pos, float m)
	{
		Vector3 p = cam.WorldToScreenPoint(pos);
		Rect r = cam.pixelRect;
		return new Vector2(Mathf.Max(r.x - m - p.x, 0f, p.x - r.x - r.width - m), Mathf.Max(r.y - m - p.y, 0f, p.y - r.y - r.height - m)).magnitude;
	}

	/// <summary>A random point of the view kept marginX and marginY away from its edges.</summary>
	public static Vector2 RandomPos(this Camera cam, float marginX, float marginY) =>
		new Vector2(Random.Range(cam.Left() + marginX, cam.Right() - marginX), Random.Range(cam.Bottom() + marginY, cam.Top() - marginY));

	public static void SetPos2D(this Camera cam, Vector3 pos) => cam.transform.position = flat(cam, pos);

	public static Tweener Move(this Camera cam, Vector3 pos, float duration) => cam.transform.DOMove(flat(cam, pos), duration);

	public static Tweener Zoom(this Camera cam, float size, float duration) => cam.DOOrthoSize(size, duration);

	/// <summary>
	/// Moves to pos and zooms to size over duration with ease, after stopping any camera tween.
	/// sizeFrom other than -1 first snaps the size to it, so the zoom starts from there.
	/// </summary>
	public static void Focus(this Camera cam, Vector3 pos, float size, float duration, float sizeFrom, Ease ease)
	{
		cam.DOKill();
		cam.transform.DOKill();
		if (sizeFrom != -1f) cam.orthographicSize = sizeFrom;
		cam.Move(pos, duration).SetEase(ease);
		cam.Zoom(size, duration).SetEase(ease);
	}

	private static Vector3 flat(Camera cam, Vector3 pos) => new Vector3(pos.x, pos.y, cam.transform.position.z);
}
