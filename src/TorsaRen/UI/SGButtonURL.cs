/*
 * A button that raises Clicked, then opens its serialized URL.
 */
using UnityEngine;

namespace TorsaRen.UI
{
	public class SGButtonURL : SGButton
	{
		[SerializeField]
		private string url;
		protected override void Click()
		{
			base.Click();
			Application.OpenURL(this.url);
		}
	}
}
