/*
 * Main-stat button: Awake wires StatsView and StatsMainView and parses the GameObject name to
 * MainStats, so the object must be named after an enum member.
 */
using DG.Tweening;
using Hero;
using TorsaRen;
using UnityEngine;
using UnityEngine.UI;

namespace heroMenu
{
	public class ButtonStatsMain : TorsaRen.UI.SGButton
	{
		/// <summary>
		/// Built from the stat, so each main stat button gets its own tween id.
		/// </summary>
		private string TweenRequirement { get { return "ButtonStatsMain" + StatsMainView.Stats + "TweenFadeRequirement"; } }
		
		public bool Unlocked { get; set; }

		public StatsView StatsView { get; private set; }
		public StatsMainView StatsMainView { get; private set; }

		protected override void Awake()
		{
			if (Awaken) { return; }
			
			base.Awake();
			
			this.StatsView = this.GetComponent<StatsView>();
			this.StatsMainView = this.GetComponent<StatsMainView>();
			
			this.StatsView.ForceAwake();
			this.StatsMainView.ForceAwake();
			
			this.StatsMainView.Stats =  this.name.ToEnum<MainStats>();
			this.StatsMainView.UpdateStatsNameIcon();
		}
		
		public void SetAvailableView(bool available)
		{
			this.stateOff.gameObject.SetActive(!available);
		}

		private void Update()
		{
			// While SGDebug.IsPressing and the left button is held, a pointer within 0.4 world
			// units vertically and 1.5 horizontally repeats OnPointerDown every frame.
			if (SGDebug.IsPressing && Input.GetMouseButton(0)) {
				Vector2 origin = this.transform.position;
				Vector2 posMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

				if (Mathf.Abs(origin.y - posMouse.y) < 0.4f && Mathf.Abs(origin.x - posMouse.x) < 1.5f) {
					this.OnPointerDown(null);
				}
			}
		}
	}
}
