/*
 * On Start, gives its canvas the main camera as world camera.
 */
using UnityEngine;
namespace TorsaRen.UI
{
	public class CanvasCameraSetter : SGUIElement
	{
		protected override void Start()
		{
			base.Start();
			this.Canvas.worldCamera = Camera.main;
		}
	}
}
