/*
 * A button whose click stores its serialized language in UserSettings.
 */
using UnityEngine;

namespace TorsaRen.UI
{
	public class SGButtonLanguage : SGButton
	{
		[SerializeField]
		private string language;
		protected override void Awake()
		{
			base.Awake();
			// Naming the object after its language lets SGButtonGroup.SelectByName find it.
			base.gameObject.name = this.language;
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
		protected override void Click()
		{
			base.Click();
			UserSettings.Language = this.language;
		}
	}
}
