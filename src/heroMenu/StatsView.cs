/*
 * Drives one stat card: a title, a value and a variation label, with highlight and variation
 * states for the stat buttons. Awake records the value label's position and the title's position
 * and color so later calls can restore them. Its Awaken guard lets buttons force it early without
 * repeating it. Derived stats get a formatted, colored variation, while main stats show a plain
 * plus value that fades in.
 */
using DG.Tweening;
using Hero;
using TorsaRen;
using UnityEngine;
using UnityEngine.UI;

namespace heroMenu
{
	public class StatsView : SGBehaviour
	{
		public Image Card { get; private set; }

		private Color colorOrigin;
		private Vector2 titleOrigin;
		private Vector2 anchoredOrigin;
		private Text statsTitle, statsValue, statsValueAdd;

		protected override void Awake()
		{
			if (Awaken) { return; }
			base.Awake();
			
			Card = gameObject.GetComponentNamed<Image>("Card", true);
			
			statsTitle = gameObject.GetComponentNamed<Text>("StatsTitle", true);
			statsValue = gameObject.GetComponentNamed<Text>("StatsValue", true);
			statsValueAdd = gameObject.GetComponentNamed<Text>("StatsValueAdd", true);
			
			anchoredOrigin = this.statsValue.rectTransform.anchoredPosition;
			titleOrigin = this.statsTitle.rectTransform.anchoredPosition;
			colorOrigin = this.statsTitle.color;
			
			statsValueAdd.text = string.Empty;
		}

		public void DisplayVariationDerivedStats(float variation, bool forcePositive = false)
		{
			this.statsValueAdd.gameObject.SetActive(true);
			// Uses the GameObject name as the stat id, so the card must be named after its stat.
			this.statsValueAdd.text = StatsHelper.Format(gameObject.name, variation, true);
			
			UIAnimation.StatsVariationOn(statsValue, this.statsValueAdd, this.anchoredOrigin);
			
			// forcePositive gives a drop the rising color; a zero change without it gets the
			// falling color.
			Color color = (variation > 0 || forcePositive) ? UIAnimation.ColorValueUp : UIAnimation.ColorValueDown;
			statsTitle.color = color;
			// The value returns to its original color while the title and the add label carry the
			// variation color.
			statsValue.color = colorOrigin;
			this.statsValueAdd.color = color;
		}
		
		public void DisplayVariationMainStats(float variation)
		{
			this.statsValueAdd.gameObject.SetActive(true);
			// Zero gives an empty label; otherwise 3 becomes "+3".
			statsValueAdd.text = variation == 0 ? string.Empty : "+" + variation;

			// Running tweens on the add label and the value position are killed so no earlier
			// animation runs alongside the new fade.
			DOTween.Kill(this.statsValueAdd);
			DOTween.Kill(this.statsValue.rectTransform);
			
			this.statsValueAdd.color = UIAnimation.ColorValueUp.SetAlpha(0);
			this.statsValueAdd.DOColor(UIAnimation.ColorValueUp, 0.18f).SetEase(Ease.OutExpo);
		}
		
		public void Highlight()
		{
			DOTween.Kill(this.statsTitle.rectTransform);
			// Slides the title 11 units right over 0.1 seconds; HighlightOut slides it back.
			this.statsTitle.rectTransform.DOAnchorPos(this.titleOrigin + 11 * Vector2.right, 0.1f);
			this.statsTitle.color = Color.white;
			this.statsValue.color = Color.white;
		}
		
		public void HighlightOut()
		{
			DOTween.Kill(this.statsTitle.rectTransform);
			this.statsValue.color = colorOrigin;
			this.statsTitle.color = colorOrigin;
			// Tweens back only when the title has actually moved.
			if (this.statsTitle.rectTransform.anchoredPosition != titleOrigin)
				this.statsTitle.rectTransform.DOAnchorPos(this.titleOrigin, 0.1f);
			HideVariation();
		}
		
		public void HideVariation()
		{
			UIAnimation.StatsVariationOff(this.statsValue, this.statsValueAdd, this.anchoredOrigin);
		}
		
		public void UpdateValue(string value)
		{
			this.statsValue.text = value;
		}
	}
}
