/*
 * Shows one skill stat row: a localized title, the formatted current value and an optional
 * increase, all taken from child Text components found by name in Awake.
 */
using TorsaRen;
using UnityEngine.UI;
using UnityEngine;

namespace Hero
{
	public class SkillStatsView : SGBehaviour
	{
		private Text title, value, valueAdd;
		private Vector2 anchoredOrigin;

		protected override void Awake()
		{
			title = this.gameObject.GetComponentNamed<Text>("Title", true);
			value = this.gameObject.GetComponentNamed<Text>("Value", true);
			valueAdd = this.gameObject.GetComponentNamed<Text>("ValueAdd", true);
			// Captured once so every update hands the variation animation the same origin.
			anchoredOrigin = this.valueAdd.rectTransform.anchoredPosition;
		}

		public void Clear() 
		{
			gameObject.SetActive(false);
		}
		
		public void UpdateView(string statsId, float value, float valueAdd)
		{
			gameObject.SetActive(true);
			title.text = Loc.Get("HeroSkills/Stats/" + statsId);
			this.value.text = StatsHelper.Format(statsId, value);
			// A zero increase leaves the add label empty.
			this.valueAdd.text = valueAdd == 0 ? string.Empty : StatsHelper.Format(statsId, valueAdd, true);
			UIAnimation.StatsVariationOn(this.value, this.valueAdd, anchoredOrigin);
		}
	}
}
