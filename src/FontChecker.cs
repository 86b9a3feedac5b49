/*
 * Each time the component is enabled, it sets the sibling Text's font to UISettings.RussianFont
 * when the language is Russian, and to the serialized font otherwise.
 */
using TorsaRen;
using UnityEngine;
using UnityEngine.UI;
public class FontChecker : MonoBehaviour {
	
	[SerializeField]
	Font font;
	
	Text text;
	
	void OnEnable() {
		
		if (font == null) {
			Debug.Log("FontChecker::font should never be null!!");
		}
		if (text == null) {
			text = GetComponent<Text>();
		}
		
		text.font = UserSettings.Language == "Russian" ? UISettings.RussianFont : font;
	}
}
