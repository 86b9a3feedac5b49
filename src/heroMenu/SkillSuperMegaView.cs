/*
 * Renders one Super or Mega evolution row. UpdateView shows its chance, its stat and its locked or
 * unlocked state. Unlock plays the unlock animation and then calls back to refresh. The static
 * IsUnlocking flag is shared by every instance, and HeroMenu and SkillInfo read it to block
 * closing, tab switching and clearing.
 */
using DG.Tweening;
using Hero;
using TorsaRen;
using UnityEngine;
using UnityEngine.UI;

namespace heroMenu
{
	public class SkillSuperMegaView : SGBehaviour
	{
		[SerializeField] private SkillEvolution evolution; 
		
		[SerializeField] private ParticleSystem particleUnlock;
		
		private Text title, value;
		private Image frame;
		private GameObject locked, unlocked;
		private static DG.Tweening.TweenCallback cb;
		public static bool IsUnlocking;
		
		protected override void Awake()
		{
			frame = gameObject.GetComponentNamed<Image>("Frame", true);
			
			title = gameObject.GetComponentNamed<Text>("Title", true);
			value = gameObject.GetComponentNamed<Text>("Value", true);
			
			locked = gameObject.GetComponentNamed<Transform>("Locked", true).gameObject;
			unlocked = gameObject.GetComponentNamed<Transform>("Unlocked", true).gameObject;
			
			// A per-instance material copy, so the pulse in Unlock changes only this frame.
			frame.material = new Material(frame.material);
		}
		
		public void Clear() 
		{
			gameObject.SetActive(false);
		}

		public void Unlock(System.Action updateView)
		{
			IsUnlocking = true;
			
			Sfx.Play("UpgradeLoad");
			// IsUnlocking is cleared by the pulse callback, not by the shake, so the pulse's
			// timing decides when the menu is released.
			frame.material.Pulse(TorsaRen.SGColors.GoldPale, 1, 0.8f, Ease.InExpo, () => { IsUnlocking = false; });

			transform.DOShakePositionIn(0.8f, 4, 35, 8).OnComplete(() => {
				particleUnlock.Play();
				Sfx.Play("Upgrade");
				transform.DOScale(Vector3.one * 1.05f, 0.4f).From();

				// Runs when the shake completes, after the particles and the scale pop have
				// started.
				updateView();
			});
		}
		
		public void UpdateView(float superMegaChanceCoef, string statsId, bool isUnlocked, float statsValue)
		{
			gameObject.SetActive(true);
			unlocked.SetActive(isUnlocked);
			locked.SetActive(!isUnlocked);
			
			// Super starts from 30 and any other evolution from 10, then both are scaled: a
			// coefficient of 1.5 shows 45% or 15%.
			float pc = (evolution == SkillEvolution.Super) ? 30 : 10;
			pc *= superMegaChanceCoef;
			title.text = pc + "% " + Loc.Get("Common/Chance");
			// A zero stat value shows only the localized stat name.
			value.text = Loc.Get("HeroSkills/Stats/" + statsId) +
						 (statsValue == 0 ? string.Empty : " " + Hero.StatsHelper.Format(statsId, statsValue));
		}
	}
}
