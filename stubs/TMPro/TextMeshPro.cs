// Stand-in for TextMesh Pro (TMPro): src only imports the namespace; the text components hold their text and draw nothing.
using UnityEngine.UI;

namespace TMPro {
	public abstract class TMP_Text : MaskableGraphic {
		public virtual string text { get; set; }
	}

	public class TextMeshProUGUI : TMP_Text { }
}
