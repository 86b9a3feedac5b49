/*
 * A single info panel, reached through the static Instance, shows a title, a description and an
 * optional value for an equipment piece, a medal, an NPC or a trophy. Each ShowInfo overload first
 * calls pop, which fades the panel in if it is hidden, kills its transform tweens and resets its
 * scale. Only the NPC overload shows a value, its kill count; the medal overload writes text
 * directly instead of setting localization terms.
 */
namespace Museum
{
	using DG.Tweening;
	using Hero;
	using I2.Loc;
	using TorsaRen;
	using TorsaRen.UI;
	using UnityEngine;
	using UnityEngine.UI;

	public class MuseumInfo : SGUIElement
	{
		private Text value;

		private Text title;

		private Text desc;

		private Localize titleLoc;

		private Localize descLoc;

		public static MuseumInfo Instance { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			// Set in Awake, so the most recent instance to wake is the one Instance returns.
			MuseumInfo.Instance = this;
			this.title = gameObject.GetComponentNamed<Text>("Title", true);
			this.value = gameObject.GetComponentNamed<Text>("Value", true);
			this.desc = gameObject.GetComponentNamed<Text>("Description", true);
			// The Localize components must sit on the same objects as the Description and Title
			// texts.
			this.descLoc = this.desc.GetComponent<Localize>();
			this.titleLoc = this.title.GetComponent<Localize>();
			this.Disable();
			string empty = string.Empty;
			this.value.text = empty;
			this.desc.text = empty;
			this.title.text = empty;
			this.hideValue();
		}

		private void pop()
		{
			if (!this.Visible)
			{
				this.Enable();
				this.FadeGroup(1f, 0.2f);
			}
			DOTween.Kill(base.transform, false);
			base.transform.localScale = Vector2.one;
		}

		private void hideValue()
		{
			this.value.text = string.Empty;
			this.value.gameObject.SetActive(false);
		}

		public void ShowInfo(SetId setId, string attachmentId)
		{
			this.pop();
			this.titleLoc.SetTerm(EquipmentHelper.GetNameTerm(attachmentId));
			this.descLoc.SetTerm(EquipmentHelper.GetDescTerm(setId));
			this.hideValue();
		}

		public void ShowInfo(MedalId medalId, MainStats stats)
		{
			this.pop();
			string medalName = Loc.Get("Training/" + medalId);
			// The title is the localized stat name, a space, then the localized medal name.
			this.title.text = Loc.Get("HeroStats/Name/" + stats) + " " + medalName;
			this.desc.text = Loc.Get("Town/Museum/MedalDesc") + " " + medalName + " " + MedalHelper.Requirement(medalId, stats);
			this.hideValue();
		}

		public void ShowInfo(NpcId id)
		{
			this.pop();
			this.titleLoc.SetTerm(NpcHelper.GetNameTerm(id));
			this.descLoc.SetTerm(NpcHelper.GetDescTerm(id));
			this.value.text = GameStats.Get(id + GameStatsId.Killed.Str()).Str();
			this.value.gameObject.SetActive(true);
		}

		public void ShowInfo(TrophyId id)
		{
			this.pop();
			this.titleLoc.SetTerm(Trophy.GetNameTerm(id));
			this.descLoc.SetTerm(Trophy.GetDescTerm(id));
			this.hideValue();
		}
	}
}
