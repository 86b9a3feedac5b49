/*
 * Toggles the alert markers on hero menu tabs from the injected AlertHeroState. HeroMenu calls the
 * three Update methods on enable, and a hero level-up refreshes the stats and skill markers.
 */
using TorsaRen;
using Zenject;
using UnityEngine;
using Hero;

namespace heroMenu
{
	public class HeroMenuAlert : SGBehaviour
	{
		[SerializeField] private GameObject statsPoint;
		[SerializeField] private GameObject statsTab;
		
		[SerializeField] private GameObject inventoryTab;
		[SerializeField] private GameObject skillsTab;
		[SerializeField] private GameObject skillPoint;
		[SerializeField] private GameObject meleeTab, armorTab, rangeTab, ringTab, itemsTab;
		
		private AlertHeroState state;
		private resources.XpHero xpHero;
		
		[Inject]
		void Init(AlertHeroState state, resources.XpHero xpHero)
		{
			this.state = state;
			this.xpHero = xpHero;
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			// Subscribed here and removed in OnDestroy; this needs Init to have set xpHero before
			// Awake runs.
			this.xpHero.LevelUp += onLevelUp;
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			this.xpHero.LevelUp -= onLevelUp;
		}
		
		void onLevelUp()
		{
			UpdateTabStats();
			UpdateTabSkill();
		}
		
		public void UpdateTabStats()
		{
			this.statsTab.SetActive(this.state.HasStatsPoint);
			this.statsPoint.SetActive(this.state.HasStatsPoint);
		}
		
		public void UpdateTabSkill()
		{
			this.skillsTab.SetActive(this.state.HasSkillPoint);
			this.skillPoint.SetActive(this.state.HasSkillPoint);
		}
		
		public void UpdateTabInventory()
		{
			var equipStates = this.state.EquipmentNews;
			// Any drives the main inventory marker, and each equipment category drives its own
			// sub-tab marker.
			this.inventoryTab.SetActive(equipStates.Any);
			this.meleeTab.SetActive(equipStates.Melee);
			this.armorTab.SetActive(equipStates.Armor);
			this.rangeTab.SetActive(equipStates.Range);
			this.ringTab.SetActive(equipStates.Rings);
			// The items marker is hidden whatever the state holds.
			this.itemsTab.SetActive(false);
		}
	}
}
