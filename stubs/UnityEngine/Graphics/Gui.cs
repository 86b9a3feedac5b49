// Stand-in for the engine's immediate-mode GUI and gizmos: calls are accepted and draw nothing.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public int fontSize;
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}
}
