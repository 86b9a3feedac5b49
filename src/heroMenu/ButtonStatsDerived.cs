/*
 * Derived-stat button built around a StatsView: Focus highlights the stat and then either shows
 * the variation or hides it.
 */
using DG.Tweening;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;

namespace heroMenu
{
	public class ButtonStatsDerived : SGButton
	{
		public Text Max { get; private set; }
		
		public StatsView StatsView { get; private set; }

		protected override void Awake()
		{
			// Returns when Awaken is already set, so a forced early Awake is not repeated.
			if (Awaken) { return;}
			
			base.Awake();
			
			this.StatsView = this.GetComponent<StatsView>();

			this.Max = gameObject.GetComponentNamed<Text>("Max", true);
			
			this.StatsView.ForceAwake();
			this.Max.gameObject.SetActive(false);
			this.ActiveSfx = false;
		}
		
		public void Focus(float variation, bool dontFocusIfNoVariation = true, bool forcePositive = false)
		{
			// A zero variation skips focus unless dontFocusIfNoVariation is false; in that case
			// the stat is highlighted and its variation is hidden.
			if (variation == 0 && dontFocusIfNoVariation) {
				return;
			}
			
			this.StatsView.Highlight();
			this.ApplyFXEnter(false);

			if (variation != 0) {
				this.StatsView.DisplayVariationDerivedStats(variation, forcePositive);
			} else {
				this.StatsView.HideVariation();
			}
		}
	}
}
