/*
 * Holds fixed text presentation settings for each dialog emotion and pause lengths for
 * punctuation. Get looks up an emotion's EmotionDataStru, whose fields set font size, style,
 * alignment, per-character time, best fit, a start sound, a typing sound, optional frame and text
 * shakes and an ease; ShakePos bundles the values for one shake. EmotionDataStru and ShakePos
 * fields are readonly once built.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class EmotionData {
	/// <summary>
	/// Filled by the static constructor; the keys for comma, exclamation and question mark include
	/// a trailing space, while dash and period stand alone.
	/// </summary>
	public static Dictionary<string, float> PunctuationDuration;
	/// <summary>
	/// Emotions without a shake pass null; only Shout has a start sound, and only Declaim centers
	/// its text.
	/// </summary>
	static Dictionary<EmotionId, EmotionDataStru> emotionData = new Dictionary<EmotionId, EmotionDataStru>() 
	{
		{
			EmotionId.Neutral, new EmotionDataStru(40, FontStyle.Normal, TextAnchor.MiddleLeft,
				0.022f, false, string.Empty, Sfx.Dialog.TypeNeutral, null, null, Ease.Linear)
		},
		{
			EmotionId.Strong, new EmotionDataStru(55, FontStyle.Normal, TextAnchor.MiddleLeft,
				0.03f, false, string.Empty, Sfx.Dialog.TypeStrong, null, null, Ease.Linear)
		},
		{
			EmotionId.Slow, new EmotionDataStru(40, FontStyle.Normal, TextAnchor.MiddleLeft,
				0.05f, false, string.Empty, Sfx.Dialog.TypeStrong, null, new ShakePos(100, 0.5f, 50, 90, false), Ease.Linear)
		},
		{
			EmotionId.Loud, new EmotionDataStru(40, FontStyle.Normal, TextAnchor.MiddleLeft,
				0.03f, true, string.Empty, Sfx.Dialog.TypeLoud, null, new ShakePos(1, 6, 75, 90), Ease.Linear)
		},
		{
			EmotionId.Tease, new EmotionDataStru(55, FontStyle.Normal, TextAnchor.MiddleLeft,
				0.03f, false, string.Empty, Sfx.Dialog.TypeStrong, null, new ShakePos(100, 1.2f, 50, 90, false), Ease.Linear)
		},
		{
			EmotionId.Noise, new EmotionDataStru(40, FontStyle.Normal, TextAnchor.MiddleLeft,
				0.08f, false, string.Empty, Sfx.Dialog.TypeLoud, null, new ShakePos(10, 1, 50, 90, false), Ease.Linear)
		},
		{
			EmotionId.Shake, new EmotionDataStru(40, FontStyle.Normal, TextAnchor.MiddleLeft,
				0.08f, true, string.Empty, Sfx.Dialog.TypeLoud, new ShakePos(100, 1.2f, 50, 90, false),
					new ShakePos(10, 2, 50, 90, false), Ease.Linear)
		},
		{
			EmotionId.Shout, new EmotionDataStru(40, FontStyle.Normal, TextAnchor.MiddleLeft,
				0.008f, true, Sfx.Dialog.Shout, Sfx.Dialog.TypeLoud, new ShakePos(0.75f, 20, 50, 90), new ShakePos(0.75f, 25, 75, 90), Ease.Linear)
		},
		{
			EmotionId.Mute, new EmotionDataStru(40, FontStyle.Normal, TextAnchor.MiddleLeft,
				0.04f, true, string.Empty, Sfx.Dialog.TypeMute, null, new ShakePos(10, 1.5f, 50, 90, false), Ease.Linear)
		},
		{
			EmotionId.Declaim, new EmotionDataStru(40, FontStyle.Normal, TextAnchor.MiddleCenter,
				0.04f, false, string.Empty, Sfx.Dialog.TypeDeclaim, null, null, Ease.Linear)
		}
	};


	/// <summary>
	/// Uses the dictionary indexer, so an emotion missing from the table throws
	/// KeyNotFoundException.
	/// </summary>
	public static EmotionDataStru Get(EmotionId id) {
		return emotionData[id];
	}

	/// <summary>
	/// Runs before the first use of the class, so PunctuationDuration is ready once Get or the
	/// field is touched.
	/// </summary>
	static EmotionData() {
		PunctuationDuration = new Dictionary<string, float>() {
			{"-", 0.2f},
			{", ", 0.2f},
			{".", 0.2f},
			{"! ", 0.25f},
			{"? ", 0.25f},
		};
	}
}

public class EmotionDataStru {
	public readonly int Size;
	public readonly FontStyle Style;
	public readonly TextAnchor Alignement;
	public readonly float TimePerChar;
	public readonly bool BestFit;
	public readonly string SfxStart;
	public readonly string SfxType;
	public readonly Ease TextEase;
	public readonly ShakePos FrameShake;
	public readonly ShakePos TextShake;

	/// <summary>
	/// Optional sound parameters default to an empty string, shakes to null and ease to linear;
	/// every table entry passes all ten arguments anyway.
	/// </summary>
	public EmotionDataStru(int size, FontStyle style, TextAnchor alignement, float timePerChat, bool bestFit,
		string sfxStart = "", string sfxType = "", ShakePos frameShake = null, ShakePos textShake = null, Ease textEase = Ease.Linear)
	{
		Size = size;
		Style = style;
		Alignement = alignement;
		TimePerChar = timePerChat;
		BestFit = bestFit;
		SfxStart = sfxStart;
		SfxType = sfxType;
		TextEase = textEase;
		FrameShake = frameShake;
		TextShake = textShake;
	}
}

public class ShakePos {
	public readonly float duration;
	public readonly float strength;
	public readonly int vibrato;
	public readonly float randomness;
	public readonly bool fadeOut;

	/// <summary>
	/// Defaults give strength 1, vibrato 10, randomness 90 and fade out on; Loud and Shout pass
	/// only four values, so their shakes fade out, while the other entries pass false.
	/// </summary>
	public ShakePos(float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true) {
		this.duration = duration;
		this.strength = strength;
		this.vibrato = vibrato;
		this.randomness = randomness;
		this.fadeOut = fadeOut;
	}
}
