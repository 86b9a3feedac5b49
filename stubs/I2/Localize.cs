// Replacement for I2 Localization's Localize component: sets the Text on its GameObject from its term.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc {
	public class Localize : MonoBehaviour {
		public string mTerm = string.Empty;
		public string Term { get { return mTerm; } set { SetTerm(value); } }

		void OnEnable() { OnLocalize(); }

		public void SetTerm(string primary) {
			if (!string.IsNullOrEmpty(primary)) mTerm = primary;
			OnLocalize(true);
		}

		/// <summary>A disabled or inactive Localize is skipped unless forced.</summary>
		public void OnLocalize(bool Force = false) {
			if (!Force && (!enabled || !gameObject.activeInHierarchy)) return;
			if (string.IsNullOrEmpty(mTerm)) return;
			Text target = GetComponent<Text>();
			if (target != null) target.text = LocalizationManager.GetTranslation(mTerm);
		}
	}
}
