/*
 * UI element that disables itself in Start, right after the base start-up runs.
 */
using TorsaRen.UI;
using UnityEngine;

namespace TorsaRen
{
	public class ScreenBlack : SGUIElement
	{
		
		// Use this for initialization
		protected override void Start()
		{
			base.Start();
			Disable();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
		}
	}
}
