/*
 * Holds inspector-set selection styling that SGButtonGroup shares with all its buttons and
 * SGButton.SetSelect reads.
 */
using System;
using UnityEngine;

namespace TorsaRen.UI
{
	[Serializable]
	public class SGButtonGroupSettings
	{
		public enum Mode
		{
			EnableDisableEffect,
			ApplyColorOnEffect,
			DontUseEffect
		}
		/// <summary>
		/// Both color flags default to false, so selection leaves colors unchanged unless they are
		/// enabled.
		/// </summary>
		[SerializeField]
		private bool useColorSelected;
		[SerializeField]
		private bool useColorUnselected;
		/// <summary>
		/// Defaults to EnableDisableEffect, the enum's first value.
		/// </summary>
		[SerializeField]
		private SGButtonGroupSettings.Mode selectEffectMode;
		[SerializeField]
		private Color colorSelected = Color.white;
		[SerializeField]
		private Color colorUnselected = Color.white;
		public Color ColorSelected
		{
			get
			{
				return this.colorSelected;
			}
		}
		public Color ColorUnselected
		{
			get
			{
				return this.colorUnselected;
			}
		}
		public bool UseColorSelected
		{
			get
			{
				return this.useColorSelected;
			}
		}
		public bool UseColorUnselected
		{
			get
			{
				return this.useColorUnselected;
			}
		}
		public SGButtonGroupSettings.Mode SelectEffectMode
		{
			get
			{
				return this.selectEffectMode;
			}
		}
	}
}
