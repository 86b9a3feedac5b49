// Stand-in for the engine's UI graphics (UnityEngine.UI Graphic, Image, RawImage, Text): they hold their values and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		private static Material defaultGraphicMaterial;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private Material m_Material;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		/// <summary>Falls back, as in the engine, to a shared default material.</summary>
		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultGraphicMaterial ?? (defaultGraphicMaterial = new Material(Shader.Find("UI/Default"))); }
			set { m_Material = value; }
		}
		public bool raycastTarget = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		[SerializeField] private float m_FillAmount = 1f;
		public Sprite sprite;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		/// <summary>Sizes the rect to the sprite's pixel size (at the reference 100 pixels per unit).</summary>
		public override void SetNativeSize()
		{
			if (sprite != null) rectTransform.sizeDelta = sprite.rect.size * (100f / sprite.pixelsPerUnit);
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public override void SetNativeSize()
		{
			if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = string.Empty;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle = FontStyle.Normal;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool resizeTextForBestFit;
	}
}
