/*
 * Fills the skill detail panel for a selected skill. UpdateInfo clears the panel, then sets the
 * icon, localized name, description and type, and fills the stat row from the injected SkillStats.
 * Active skills also get Super and Mega rows built from the second and third entries of the
 * skill's Stats. Passive skills use their id string as the stat key. While a Super or Mega unlock
 * is running, Clear does nothing, so rows stay visible even though UpdateInfo still rewrites their
 * content.
 */
using Hero;
using TorsaRen;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Zenject;

namespace heroMenu
{
	public class SkillInfo : SGBehaviour
	{
		[SerializeField] private Sprite iconFrameActive;
		[SerializeField] private Sprite iconFramePassive;

		private Image icon, iconFrame, typeFrame;
		private Localize title, desc, type;
		private SkillStatsView skillView;
		public SkillSuperMegaView SuperView { get; private set; }
		public SkillSuperMegaView MegaView { get; private set; }
		
		private SkillStats skillStats;
		
		[Inject]
		private void Init(SkillStats skillStats)
		{
			this.skillStats = skillStats;
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			icon = this.gameObject.GetComponentNamed<Image>("SkillIcon", true);
			iconFrame = this.gameObject.GetComponentNamed<Image>("SkillIconFrame", true);
			typeFrame = this.gameObject.GetComponentNamed<Image>("SkillTypeFrame", true);
			type = this.gameObject.GetComponentNamed<Localize>("SkillType", true);
			title = this.gameObject.GetComponentNamed<Localize>("Title", true);
			desc = this.gameObject.GetComponentNamed<Localize>("Description", true);
			skillView = this.gameObject.GetComponentNamed<SkillStatsView>("SkillStats", true);
			SuperView = this.gameObject.GetComponentNamed<SkillSuperMegaView>("SkillSuper", true);
			MegaView = this.gameObject.GetComponentNamed<SkillSuperMegaView>("SkillMega", true);
		}
		
		void setEnableView(bool enable)
		{
			title.gameObject.SetActive(enable);
			desc.gameObject.SetActive(enable);
			type.gameObject.SetActive(enable);
			typeFrame.enabled = enable;
			this.iconFrame.gameObject.SetActive(enable);
		}

		public void Clear()
		{
			if (SkillSuperMegaView.IsUnlocking) {
				return;
			}
			
			// A null title means Awake has not run yet, so Clear runs it first to fetch the
			// children it hides.
			if (this.title == null) {
				Awake();
			}
			
			this.setEnableView(false);
			skillView.Clear();
			SuperView.Clear();
			MegaView.Clear();

		}

		public void UpdateInfo(Hero.SkillId id)
		{
			Clear();
			this.setEnableView(true);

			icon.sprite = Icons.Get(id);
			title.SetTerm("HeroSkills/Name/" + id);
			desc.SetTerm("HeroSkills/Description/" + id);
			type.SetTerm("HeroSkills/" + (id.IsActive() ? "SkillActive" : "SkillPassive"));
			
			if (id.IsActive()) {
				iconFrame.sprite = iconFrameActive;
				
				// Index 0 is the shown stat, 1 the Super stat and 2 the Mega stat, so an active
				// skill needs at least three entries.
				var stats = Hero.SkillData.Get(id).Stats[0];
				var sMstats = Hero.SkillData.Get(id).Stats[1];
				var MMstats = Hero.SkillData.Get(id).Stats[2];
				// A maxed skill passes 0 as its increase, which leaves the add label empty.
				skillView.UpdateView(stats,
					Hero.StatsHelper.GetValueFromString(this.skillStats, stats),
					this.skillStats.Maxed(id) ? 0 : this.skillStats.GetIncreaseValue(id, stats));
				
				// Super and Mega share one chance coefficient; each unlock flag comes from
				// SkillStats.Super or SkillStats.Mega.
				SuperView.UpdateView(
					this.skillStats.SuperMegaChanceCoef(id),
					sMstats,
					this.skillStats.Super(id),
					Hero.StatsHelper.GetValueFromString(this.skillStats, sMstats));
				
				MegaView.UpdateView(
					this.skillStats.SuperMegaChanceCoef(id),
					MMstats,
					this.skillStats.Mega(id),
					Hero.StatsHelper.GetValueFromString(this.skillStats, MMstats));
			} else {
				iconFrame.sprite = iconFramePassive;
				
				skillView.UpdateView(
					id.Str(),
					Hero.StatsHelper.GetValueFromString(this.skillStats, id.Str()),
					this.skillStats.Maxed(id) ? 0 : this.skillStats.GetIncreaseValue(id.Str()));
			}
		}
	}
}
