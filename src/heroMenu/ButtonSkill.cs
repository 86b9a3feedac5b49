/*
 * Drives one skill-tree button. Set binds a skill id and resets its level pips and frame sprites.
 * UpdateState stores the level and the stats-rank limit, then refreshes the pips, the maxed frame
 * and the click rules. Upgrade plays the feedback for a gained level. Set must run before
 * UpdateState, because UpdateState uses the SkillDisplayer that Set fetches. Skills whose data
 * gives a level maximum of 2 use the two-slot pips and sprites; the rest use five-slot ones.
 */
using DG.Tweening;
using Hero;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;
using TorsaRen;

namespace heroMenu
{
	public class ButtonSkill : SGButton
	{
		public Hero.SkillId SkillId { get; private set; }
		
		[SerializeField] private Image[] levelSlots5;
		[SerializeField] private Image[] levelSlots2;

		[SerializeField] private Image frame;
		[SerializeField] private Image frameMaxed;
		
		[SerializeField] private Sprite frame2Pts;
        [SerializeField] private Sprite frameMaxed2Pts;
		
		[SerializeField] private Sprite frame5Pts;
        [SerializeField] private Sprite frameMaxed5Pts;

        private bool isActive;
		
		private SkillDisplayer skillDisplayer;
		
		/// <summary>
		/// Read from SkillData on every access, so SkillId must already be set.
		/// </summary>
		private bool levelMax2 => Hero.SkillData.Get(SkillId).LevelMax == 2;

		private int levelLimit;
		public int Level { get; private set; } 
        /// <summary>
        /// For a two-level skill a nonzero level is shifted by 2: level 1 reports 3 and level 2
        /// reports 4, while level 0 stays 0.
        /// </summary>
        public int LevelRequired { get { return levelMax2 && Level != 0 ? Level + 2 : Level; } }
		
        /// <summary>
        /// Mirrors LevelRequired: for a two-level skill at a nonzero level, a stored limit of 5
        /// reads as 3.
        /// </summary>
        public int LevelLimit { get { return levelMax2 && Level != 0 ? levelLimit - 2 : levelLimit; } }
		
		public void Set(SkillId id)
		{
			this.isActive = id.IsActive();
			
			this.SkillId = id;
			this.skillDisplayer = GetComponent<SkillDisplayer>();
			skillDisplayer.Set(id);
			foreach (var level in levelSlots2) {
				level.enabled = false;
			}
			foreach (var level in levelSlots5) {
				level.enabled = false;
			}

			// Frame sprites are only swapped for skills that are not active; active skills keep
			// the sprites they already have.
			if (!SkillId.IsActive()) {
				frame.sprite = levelMax2 ? frame2Pts : frame5Pts;
				frameMaxed.sprite = levelMax2 ? frameMaxed2Pts : frameMaxed5Pts;
			}
		}
		
		public void Upgrade()
		{
			DOTween.Kill(Rect);
			this.Display.Reset();
			Sfx.Play((this.isActive ? "UpgradeSkill" : "UpgradeAbility"));
			Sfx.Play("ImpactWoodChain", 0.4f);
			Rect.DOShakePosition(0.3f, new Vector3(4, 4), 30, 90);
			// The particle position always comes from levelSlots5: index Level for two-level
			// skills and Level - 1 otherwise, so Level 3 picks slot 3 or slot 2.
			TorsaRen.Particles.Play(ParticleId.UpgradeSlot, levelSlots5[levelMax2 ? Level : Level - 1].transform.position);
			
			// While the maxed frame is showing, extra sounds and an unlock particle burst at the
			// button are added.
			if (frameMaxed.gameObject.activeSelf) {
				Sfx.Play("ImpactWoodChain", 0.58f);
				Sfx.Play((this.isActive ? "UpgradeSkill" : "UpgradeAbility"), 1.3f, 1f);
				TorsaRen.Particles.Play((this.isActive ? ParticleId.UnlockSkill : ParticleId.UnlockAbility), 
					transform.position);
			}
		}
		
		public void UpdateState(bool unlocked, int skillLevel, int statsRank)
		{
			Level = skillLevel;
			levelLimit = statsRank;
			
			skillDisplayer.UpdateState(unlocked);
			// The lambdas capture maxed and unlocked, so clicking needs an unlocked skill below
			// LevelMax, while hovering needs only unlocked.
			bool maxed = skillLevel >= SkillData.Get(SkillId).LevelMax;
			frameMaxed.gameObject.SetActive(maxed);

			Clickable = () => {
				return !maxed && unlocked;
			};
			
			Overable = () => {
				return unlocked;
			};
			
			// Pips light from the left: skillLevel 2 on five slots enables slots 0 and 1 and
			// disables slots 2 to 4.
			Image[] slots = levelMax2 ? levelSlots2 : levelSlots5;
			for (int i = 0; i < slots.Length; ++i) {
				slots[i].enabled = i < skillLevel;
			}
		}
	}
}
