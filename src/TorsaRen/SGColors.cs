using UnityEngine;

namespace TorsaRen
{
	/// <summary>
	/// Shared colours. The AlphaN colours are white at N% opacity, for fades that keep the tint.
	/// </summary>
	public static class SGColors
	{
		public static readonly Color Alpha0 = new Color(1f, 1f, 1f, 0f);
		public static readonly Color Alpha10 = new Color(1f, 1f, 1f, 0.1f);
		public static readonly Color Alpha50 = new Color(1f, 1f, 1f, 0.5f);
		public static readonly Color BlackAlpha0 = new Color(0f, 0f, 0f, 0f);
		public static readonly Color GoldPale = new Color(1f, 0.92f, 0.6f, 1f);
		public static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static readonly Color GreyDark = new Color(0.25f, 0.25f, 0.25f, 1f);
	}
}
