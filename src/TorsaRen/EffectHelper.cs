using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TorsaRen
{
	/// <summary>
	/// Static class to control easily the effects
	/// </summary>
	public static class EffectHelper
	{
		const string FlashTweenId = "EffectHelperTweenFlash";
		const string PulseTweenId = "EffectHelperTweenPulse";

		public const string FlashColor = "_FlashColor";
		public const string FlashAmount = "_FlashAmount";
		public const string Spacing = "_Size";
		public const string TintColor = "_TintColor";
		public const string Vibrancy = "_Vibrancy";

		/// <summary>
		/// Kills tweens that target the material, so a running Pulse is also stopped.
		/// </summary>
		public static Tweener Flash(this Material material, Color color, float from, float to, float duration, Ease ease = Ease.Unset, TweenCallback onComplete = null)
		{
			// Make sure to kill any prior tweens
			DOTween.Kill(material, false);

			// Apply the initial flash color and amount to the material
			material.SetColor (FlashColor, color);
			// The material's shader must expose _FlashColor and _FlashAmount, or these calls have
			// no effect.
			material.SetFloat (FlashAmount, from);

			// Create the flash animation on the material flash amount
			Tweener flashIntensityTween = material.DOFloat (to, FlashAmount, duration).SetEase (ease).OnComplete(onComplete);

			return flashIntensityTween;
		}

		public static Tweener Pulse(this Material material, Color color, float intensity, float duration, Ease ease = Ease.Linear, TweenCallback onComplete = null)
		{
			DOTween.Kill(material, false);
			material.SetColor(FlashColor, color);
			material.SetFloat(FlashAmount, 0f);
			// Two yoyo loops go from 0 up to intensity and back to 0, so the whole pulse lasts 2 ×
			// duration.
			return material.DOFloat(intensity, FlashAmount, duration).SetLoops(2, LoopType.Yoyo).SetEase(ease).OnComplete(onComplete);
		}

		public static void FlashImageColor(Image img, Color flashColor, Color baseColor, float duration)
		{
			if (img == null)
				return;

			// The id includes the instance ID, so each image has its own flash tween and flashing
			// one image does not cancel another.
			var tweenId = FlashTweenId + img.GetInstanceID().ToString();

			// Make sure to kill any prior tweens
			DOTween.Kill(tweenId, false);

			// Apply the color flash color and allow the UnityEngine.UI framework
			// to color the image itself
			img.color = flashColor;

			// Start a color tween back to the original image
			img.DOColor(baseColor, duration).SetId(tweenId);
		}

		/// <summary>
		/// UI Image atop animates to the pulse color then back to the original color
		/// </summary>
		/// <param name="img">Image.</param>
		/// <param name="pulseColor">Pulse color.</param>
		/// <param name="baseColor">Base color.</param>
		/// <param name="duration">Duration.</param>
		public static void PulseImageColor(Image img, Color pulseColor, Color baseColor, float duration)
		{
			if (img == null)
				return;

			// Pulse ids use a different prefix from flash ids, so a pulse on an image does not
			// kill its flash, and both can fight over img.color.
			var tweenId = PulseTweenId + img.GetInstanceID().ToString();

			// Make sure to kill any prior tweens
			DOTween.Kill(tweenId, false);

			// Apply the color flash color and allow the UnityEngine.UI framework
			// to color the image itself
			img.color = baseColor;

			// Start a color tween back to the original image
			img.DOColor(pulseColor, duration).SetLoops(2, LoopType.Yoyo).SetId(tweenId);
		}

		/// <summary>
		/// UI Text atop animates to the pulse color then back to the original color
		/// </summary>
		/// <param name="txt">The dang text to change.</param>
		/// <param name="pulseColor">Pulse color.</param>
		/// <param name="baseColor">Base color.</param>
		/// <param name="duration">Duration.</param>
		public static void PulseTextColor(Text txt, Color pulseColor, Color baseColor, float duration)
		{
			if (txt == null)
				return;

			// Text and Image instance IDs share the pulse prefix. They are unique per object, so
			// the ids do not clash.
			var tweenId = PulseTweenId + txt.GetInstanceID().ToString();

			// Make sure to kill any prior tweens
			DOTween.Kill(tweenId, false);

			// Apply the color flash color and allow the UnityEngine.UI framework
			// to color the image itself
			txt.color = baseColor;

			// Start a color tween back to the original image
			txt.DOColor(pulseColor, duration).SetLoops(2, LoopType.Yoyo).SetId(tweenId);
		}

		/// <summary>
		/// Sets the flash at once without a tween. A running Flash or Pulse tween keeps going and
		/// overwrites the value.
		/// </summary>
		public static void SetMaterialColor(Material material, Color color, float intensity = 1)
		{
			material.SetColor (FlashColor, color);
			material.SetFloat (FlashAmount, intensity);
		}
	}
}
