// Stand-in for the engine's Camera: an orthographic camera's screen/viewport/world mapping is computed for real; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		private static readonly List<Camera> cameras = new List<Camera>();
		public Camera() { cameras.Add(this); }

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				cameras.RemoveAll(c => c == null);
				return cameras.Find(c => c.gameObject != null && c.isActiveAndEnabled && c.CompareTag("MainCamera"));
			}
		}

		/// <summary>
		/// This starts true here, while a new Unity camera is perspective.
		/// </summary>
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		/// <summary>Normalised viewport rectangle on the screen.</summary>
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public int pixelWidth { get { return Mathf.RoundToInt(pixelRect.width); } }
		public int pixelHeight { get { return Mathf.RoundToInt(pixelRect.height); } }
		public float aspect { get { Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }

		// Viewport (0..1, z = distance along the view) <-> world, for an orthographic projection.
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			// The orthographic formula is used even when orthographic is false, where Unity would
			// use the perspective projection.
			Vector3 local = new Vector3((p.x * 2f - 1f) * orthographicSize * aspect, (p.y * 2f - 1f) * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(local.x / (orthographicSize * aspect) * 0.5f + 0.5f, local.y / orthographicSize * 0.5f + 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
	}
}
