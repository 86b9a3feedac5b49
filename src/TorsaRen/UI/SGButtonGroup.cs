/*
 * Keeps at most one SGButton selected among a set, like radio buttons. Init runs once, from Start
 * or the first Select call. It collects the buttons, gives each the shared settings, deselects
 * them, subscribes Select to each Clicked event and selects the serialized or first button. Select
 * then swaps the selection and raises OnSelect.
 */
using System;
using UnityEngine;

namespace TorsaRen.UI
{
	[Serializable]
	public class SGButtonGroup : SGUIElement
	{
		[SerializeField, Tooltip("Only one of those SGButtonUI can be selected at the same time.")]
		private SGButton[] buttons;
		/// <summary>
		/// Serialized initial selection; when empty, Init picks the first button.
		/// </summary>
		[SerializeField]
		private SGButton currSelection;
		/// <summary>
		/// Makes Init idempotent, so Select and SelectByName can call it before Start has run.
		/// </summary>
		private bool initialied;
		[SerializeField]
		private bool autoFindButtonChild = true;
		[SerializeField]
		private SGButtonGroupSettings buttonEffectSetting = new SGButtonGroupSettings();
		public SGButton CurrSelection
		{
			get
			{
				return this.currSelection;
			}
		}
		public event SGButtonGroup.OnSelectHandler OnSelect;

		protected override void Start()
		{
			base.Start();
			this.Init();
		}
		public void Init()
		{
			if (!this.initialied)
			{
				this.initialied = true;
				if (this.autoFindButtonChild)
				{
					// Includes inactive children and replaces any serialized list.
					this.buttons = base.gameObject.GetComponentsInChildren<SGButton>(true);
				}
				SGButton[] array = this.buttons;
				for (int i = 0; i < array.Length; i++)
				{
					SGButton s = array[i];
					s.GroupSetting = this.buttonEffectSetting;
					s.SetSelect(false);
					// Clicking a button then selects it through the group.
					s.Clicked += new SGButton.ButtonHandle(this.Select);
				}
				if (this.currSelection == null && this.buttons.Length > 0)
				{
					this.currSelection = this.buttons[0];
				}
				if (this.currSelection != null)
				{
					this.currSelection.SetSelect(true);
				}
			}
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			SGButton[] array = this.buttons;
			for (int i = 0; i < array.Length; i++)
			{
				SGButton s = array[i];
				// A new delegate with the same method and target removes the one added in Init.
				s.Clicked -= new SGButton.ButtonHandle(this.Select);
			}
		}
		public void Select(SGButton pBtn)
		{
			this.Init();
			// Selecting the current button does nothing and raises no event.
			if (this.currSelection != pBtn)
			{
				if (this.currSelection != null)
				{
					this.currSelection.SetSelect(false);
				}
				pBtn.SetSelect(true);
				this.currSelection = pBtn;
				if (this.OnSelect != null)
				{
					this.OnSelect(pBtn);
				}
			}
		}
		/// <summary>
		/// Selects every button whose GameObject name matches. With duplicate names the last match
		/// ends selected, and OnSelect fires for each change.
		/// </summary>
		public void SelectByName(string name)
		{
			this.Init();
			SGButton[] array = this.buttons;
			for (int i = 0; i < array.Length; i++)
			{
				SGButton s = array[i];
				if (s.name == name)
				{
					this.Select(s);
				}
			}
		}
		public delegate void OnSelectHandler(SGButton pBtn);
	}
}
