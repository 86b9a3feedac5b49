/*
 * Full-screen overlay image for fades and flashes. The first instance to start becomes the static
 * Instance and calls Disable. Fill tweens the image's alpha between two values, and Flash sets a
 * colour and fades it to transparent. Both kill earlier tweens on the image, point the canvas at
 * the main camera, and can run on unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace TorsaRen {
	public class ScreenWhite : TorsaRen.UI.SGUIElement {
		public static ScreenWhite Instance { get; set; }

	    protected override void Start() {
            base.Start();

	    	if (Instance == null)
	    		Instance = this;

            Disable();
	    }

	    public void Fill(float from, float to, float duration, Ease ease = Ease.Linear, TweenCallback onComplete = null, bool timeScaled = true)
	    {
			Canvas.worldCamera = Camera.main;

			DOTween.Kill(Image);

			Image.color = Image.color.SetAlpha(from);

			// timeScaled false passes true to SetUpdate, so the tween ignores Time.timeScale.
			Tweener tween = Image
			.DOColor(Image.color.SetAlpha(to), duration)
			.SetEase(ease)
			.OnStart (displayOnStart)
			.SetUpdate(!timeScaled)
			.OnComplete(onComplete);

			// DOTween keeps one OnComplete per tween, so this replaces the callback set above and
			// calls it itself before Disable. A fade to zero alpha therefore always ends with the
			// overlay disabled.
			if (to == 0)
				tween.OnComplete(() => {
					if (onComplete != null)
						onComplete();
					Disable();
				});
	    }

		public void Flash(Color color, float duration, bool timeScaled = true) {
			// A zero or negative duration does nothing: no colour change and no Enable.
			if (duration > 0) {
				Enable();

				DOTween.Kill(Image);

				Image.color = color;

				Canvas.worldCamera = Camera.main;

				Image.DOColor(SGColors.Alpha0, duration)
				.OnStart (displayOnStart)
				.SetUpdate(!timeScaled)
				.OnComplete(Disable);				
			}
		}

        protected override void OnDestroy()
		{
			base.OnDestroy();
			DOTween.Kill(Image);
		}
	}
}
