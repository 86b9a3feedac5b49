/*
 * Holds a dialog line's text with its tag removed and its emotion.
 */
using UnityEngine;
using TorsaRen;

public class ParsedLine {
	public ParsedLine(EmotionId emotion, string lineWithoutTag) {
		Emotion = emotion;
		Line = lineWithoutTag;
	}
	public string Line { get; set; }
	public EmotionId Emotion { get; set; }
}
