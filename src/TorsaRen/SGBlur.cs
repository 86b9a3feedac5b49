/*
 * Fades a blur effect on a UI Image in and out by tweening its material's _TintColor, _Size and
 * _Vibrancy between their starting values and transparent black or zero. On first use, initialize
 * gives the Image its own copy of the material, so tweens change only this Image, and records the
 * starting values as fade-in targets. Every public entry point calls initialize, so any of them
 * can be the first call. FadeIn activates the GameObject and then tweens; FadeOut tweens and
 * deactivates the GameObject when the last tween finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace TorsaRen {
	/// <summary>
	/// Блюр для UI элемента
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class SGBlur : SGBehaviour {

		private Image image;
		private Material material;

		[SerializeField]
		private float duration = .3f;

		private Color tintOrigin;
		private float spacingOrigin;
		private float vibrancyOrigin;
		private bool initialized;

		/// <summary>
		/// Enabled состояние материала
		/// </summary>
		public bool Enabled{
			get{ 
				initialize();
				return  image.enabled;
			}

		}

		protected override void Awake()
		{
			base.Awake();
			initialize();
		}

		private void initialize() {
			if (initialized)
				return;

			initialized = true;

			image = GetComponent<Image> ();

			material = new Material(image.material);
	
			image.material = material;

			// Read only once, because the initialized flag guards this method, so every later
			// FadeIn returns to these values.
			tintOrigin = material.GetColor("_TintColor");
			vibrancyOrigin = material.GetFloat("_Vibrancy");
			spacingOrigin = material.GetFloat("_Size");
		}

		/// <summary>
		/// Эффект проявления
		/// </summary>
		/// <param name="duration">Длительность эффекта</param>
		public void FadeIn(float duration = -1) {
			// Activates the GameObject and enables the Image before tweening, undoing a previous
			// FadeOut.
			SetEnabled (true);

			initialize();

			// -1 selects the serialized duration, 0.3 seconds by default.
			if (duration == -1)
				duration = this.duration;

			image.enabled = true;
			// Killing earlier tweens drops an unfinished FadeOut, so its OnComplete does not
			// deactivate the object after this fade-in starts.
			DOTween.Kill(material);
			// SetUpdate(true) runs these tweens independently of Time.timeScale.
			material.DOColor(tintOrigin, "_TintColor", duration).SetUpdate(true);
			material.DOFloat(spacingOrigin, "_Size", duration).SetUpdate(true);
			material.DOFloat(vibrancyOrigin, "_Vibrancy", duration).SetUpdate(true);
		}

		/// <summary>
		/// Эффект исчезновения
		/// </summary>
		/// <param name="duration">Длительность эффекта</param>
		public void FadeOut(float duration = -1) {
			initialize();

			if (duration == -1)
				duration = this.duration;
			
			DOTween.Kill(material);
			material.DOColor(SGColors.BlackAlpha0, "_TintColor", duration).SetUpdate(true);
			material.DOFloat(0f, "_Size", duration).SetUpdate(true);
			// All three tweens share one duration, so a single OnComplete is enough to deactivate
			// the object after the fade.
			material.DOFloat(0f, "_Vibrancy", duration).SetUpdate(true).OnComplete(() => {
				SetEnabled(false);
			});
		}

		/// <summary>
		/// Присвоение Enable состояния
		/// </summary>
		/// <param name="enabled">Enabled статус блюра</param>
		public void SetEnabled(bool enabled) {
			// Unity's null comparison also treats a destroyed object as null, so a call after
			// destruction does nothing.
			if (gameObject != null)
			{
				gameObject.SetActive(enabled);

				initialize();

				image.enabled = enabled;
			}
		}

		private void Update() {
			// Debug toggle: while SGDebug.IsPressing is true, pressing B shows or hides the blur
			// image.
			if (SGDebug.IsPressing && Input.GetKeyDown(KeyCode.B)) {
				if (!initialized)
					initialize();
				
				image.enabled = !image.enabled;
			}
		}
	}
}
