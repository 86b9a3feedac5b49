// Stand-in for the engine's renderers, sprites, textures, materials, shaders, fonts and canvases: they hold their values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public enum SpriteDrawMode { Simple, Sliced, Tiled }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>Keeps its pixels (cleared to transparent black).</summary>
	public class Texture2D : Texture
	{
		private Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>In pixels from the rect's corner (the engine's Sprite.pivot).</summary>
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		/// <summary>Local bounds in world units around the pivot.</summary>
		public Bounds bounds
		{
			get
			{
				Vector2 size = rect.size / pixelsPerUnit, center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
				return new Bounds(center, new Vector3(size.x, size.y, 0f));
			}
		}
		/// <summary>pivot is normalised (0..1), as in the engine.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		}
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Every name gives a new Shader carrying that name, so lookups never fail here; Unity's
		/// Shader.Find returns null when no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	/// <summary>Keeps the values set on it by property name.</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; if (shader != null) name = shader.name; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name;
			foreach (KeyValuePair<string, object> p in source.props) props[p.Key] = p.Value;
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		// The game's shaders are not here: every property the game names is taken to exist.
		public bool HasProperty(string name) { return true; }
		private T Get<T>(string name, T fallback) { object v; return props.TryGetValue(name, out v) && v is T ? (T)v : fallback; }
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetInt(string name, int value) { props[name] = (float)value; }
		public int GetInt(string name) { return (int)Get(name, 0f); }
		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : default(Color)); }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		/// <summary>
		/// This stub sets no render state and gives true for any pass number; Unity's SetPass
		/// activates the pass for drawing and can return false.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public sealed class MaterialPropertyBlock
	{
		private readonly Material values = new Material((Shader)null);
		public void SetFloat(string name, float value) { values.SetFloat(name, value); }
		public float GetFloat(string name) { return values.GetFloat(name); }
		public void SetColor(string name, Color value) { values.SetColor(name, value); }
		public Color GetColor(string name) { return values.GetColor(name); }
	}

	public sealed class Font : Object { }

	public class Renderer : Component
	{
		private Material shared, instance;
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		/// <summary>
		/// Here true means only that the renderer is enabled and its object is active in the
		/// hierarchy; Unity's isVisible is true only while some camera actually sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial { get { return shared; } set { shared = value; instance = null; } }
		/// <summary>As in the engine: the first read makes this renderer's own copy of the shared material.</summary>
		public Material material
		{
			get { if (instance == null) shared = instance = shared != null ? new Material(shared) : new Material((Shader)null); return instance; }
			set { shared = instance = value; }
		}
		/// <summary>World bounds; a bare renderer has an empty box at its position.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>
		/// The body is empty, so values put in the block never reach this renderer or its material;
		/// Unity applies the block's values to the renderer.
		/// </summary>
		public void SetPropertyBlock(MaterialPropertyBlock properties) { }
	}

	public sealed class SpriteRenderer : Renderer
	{
		private Vector2 drawSize = Vector2.one;
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
		public SpriteDrawMode drawMode = SpriteDrawMode.Simple;
		/// <summary>The drawn size: the sprite's in Simple mode, else the one set.</summary>
		public Vector2 size { get { return drawMode == SpriteDrawMode.Simple && sprite != null ? (Vector2)sprite.bounds.size : drawSize; } set { drawSize = value; } }
		public override Bounds bounds
		{
			get
			{
				Bounds local = drawMode == SpriteDrawMode.Simple && sprite != null ? sprite.bounds : new Bounds(Vector3.zero, size);
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(local.center), new Vector3(Mathf.Abs(local.size.x * s.x), Mathf.Abs(local.size.y * s.y), 0f));
			}
		}
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public sealed class MeshFilter : Component
	{
		private Mesh shared;
		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
		/// <summary>
		/// The shared mesh is returned as is, and a new Mesh is made only when none is set; Unity's
		/// MeshFilter.mesh hands back the filter's own copy of a shared mesh.
		/// </summary>
		public Mesh mesh { get { return shared ?? (shared = new Mesh()); } set { shared = value; } }
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class TrailRenderer : Renderer
	{
		public bool emitting = true;
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public bool overrideSorting;
	}

	public sealed class CanvasGroup : Behaviour
	{
		private float a = 1f;
		public float alpha { get { return a; } set { a = Mathf.Clamp01(value); } }
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	/// <summary>Immediate drawing calls, accepted and not drawn.</summary>
	public static class GL
	{
		public const int LINES = 1;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
	public enum CullMode { Off, Front, Back }
}
