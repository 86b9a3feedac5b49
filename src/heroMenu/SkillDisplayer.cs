/*
 * Shows a skill icon or a lock overlay. Set must run first, because it looks up the Icon and
 * Locked children that UpdateState toggles.
 */
using DG.Tweening;
using Hero;
using TorsaRen;
using UnityEngine;
using UnityEngine.UI;

namespace heroMenu
{
	public class SkillDisplayer : SGBehaviour
	{
		public Image Icon { get; private set; }
		public bool Unlocked { get; private set; }

		private GameObject locked;

		private void setCommon()
		{
			this.locked = gameObject.GetComponentNamed<Transform>("Locked", true).gameObject;
			Icon = gameObject.GetComponentNamed<Image>("Icon", true);
		}

		public void Set(SkillId id)
		{
			this.setCommon();
			Icon.sprite = Icons.Get(id);
		}

		public void UpdateState(bool unlocked)
		{
			Unlocked = unlocked;
			// Only one is visible: unlocked shows the icon, locked shows the overlay.
			this.Icon.gameObject.SetActive(unlocked);
			this.locked.SetActive(!unlocked);
		}
	}
}
