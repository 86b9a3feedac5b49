/*
 * A toggle button: each click flips switchOn, shows the StateOn or StateOff child to match and
 * raises OnSwitch with the new state.
 */
using UnityEngine;
namespace TorsaRen.UI
{
	public class SGButtonSwitch : SGButton
	{
		public delegate void OnSwitchHandler(bool activated);
		[SerializeField]
		private bool switchOn;
		private Transform on;
		private Transform off;
		public event SGButtonSwitch.OnSwitchHandler OnSwitch;
		/// <summary>
		/// Setting On updates the children but raises neither OnSwitch nor Clicked.
		/// </summary>
		public bool On
		{
			get
			{
				return this.switchOn;
			}
			set
			{
				this.switchOn = value;
				this.updateDisplay();
			}
		}
		protected override void Awake()
		{
			base.Awake();
			this.on = base.gameObject.GetComponentNamed<Transform>("StateOn", true) ;
			this.off = base.gameObject.GetComponentNamed<Transform>("StateOff", true) ;
			this.updateDisplay();
		}
		protected override void Click()
		{
			// Clicked fires before the flip, so its handlers still see the previous state.
			base.Click();
			this.switchOn = !this.switchOn;
			this.updateDisplay();
			if (this.OnSwitch != null)
			{
				this.OnSwitch(this.switchOn);
			}
		}
		private void updateDisplay()
		{
			if (this.on != null)
			{
				this.on.gameObject.SetActive(this.switchOn);
			}
			if (this.off != null)
			{
				this.off.gameObject.SetActive(!this.switchOn);
			}
		}
	}
}
