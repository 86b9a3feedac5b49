/*
 * One heart icon made of a background image and a fill image, set by UpdateView, which PopIn and
 * PopOut call before scaling the heart in or out.
 */
using DG.Tweening;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Combat
{
	public class HeartSlot : SGUIElement
	{
		private Image Bg { get; set; }

		private Image Fill { get; set; }

		protected override void Awake()
		{
			base.Awake();

			Bg = gameObject.GetComponentNamed<Image>("Bg");
			Fill = gameObject.GetComponentNamed<Image>("Fill");
		}

		public void PopIn()
		{
			UpdateView(true, true);
			transform.DOScale(1.5f, .5f).From().SetEase(Ease.OutBack);
		}

		public void PopOut()
		{
			UpdateView(true, true);
			transform.DOScale(0.001f, 2f).SetEase(Ease.InBack);
		}

		public void UpdateView(bool visible, bool filled)
		{
			// Runs Awake itself when needed, so the slot works even if it is called before its own
			// Awake.
			if (Bg == null)
				Awake();

			DOTween.Kill(transform);
			transform.localScale = Vector3.one;

			Bg.enabled = visible;
			Fill.enabled = filled;
		}
	}
}
