/*
 * Drives the hero portrait in the top UI, which shows the hero's skeleton with the current skin
 * and three alert buttons: unspent stat points, equipment news and skill points. Zenject calls
 * Init with the shared services, Awake finds the child components, and Start applies the skin and
 * subscribes to the level-up, item, equipment-unlock and skill-point events; OnDestroy removes the
 * same handlers. Each event pops the matching alert and calls updateAlert, which shows an alert
 * only when hideAlert is false and the alert state reports something pending. Clicking the
 * portrait or an alert opens the hero menu, on a chosen tab for alerts.
 */
using System;
using UnityEngine;
using TorsaRen;
using Spine.Unity;
using TorsaRen.UI;
using DG.Tweening;
using AnimationSpine;
using Zenject;
using resources;
namespace Hero
{
	public class HeroAvatar : SGUIElement
	{
		[SerializeField] SGButton alertStats;
		[SerializeField] SGButton alertInventory;
		[SerializeField] SGButton alertSkill;

		private SGButton button;
		private SGAnimation anim;
		private SkeletonGraphic skeletonGraphic;
		private Bar xpBar;
		private bool hideAlert; 
		private SoulSkin skin;
		private ItemState itemState;
		private EquipmentState equipmentState;
		private XpHero xpHero;
		private heroMenu.AlertHeroState alertState;
		private SkillState skillState;

		[Inject]
		private void Init([Inject(Id = "SkinHero")]SoulSkin skin
			, EquipmentState equipmentState
			, ItemState itemState
			, XpHero xpHero
			, heroMenu.AlertHeroState alertState
			, SkillState skillState) 
		{
			this.skin = skin;
			this.itemState = itemState;
			this.equipmentState = equipmentState;
			this.xpHero = xpHero;
			this.alertState = alertState;
			this.skillState = skillState;
		}

		protected override void Awake()
		{
			base.Awake();
			this.hideAlert = false;
			// The true arguments make the searches include inactive children.
			xpBar = GetComponentInChildren<Bar>(true);
			button = gameObject.GetComponentNamed<SGButton>("ButtonHeroMenu", true);
			anim = GetComponentInChildren<SGAnimation>(true);
			skeletonGraphic = GetComponentInChildren<SkeletonGraphic>(true);
		}

		protected override void Start()
		{
			base.Start();
			// The skeleton object is activated before the animation is bound to it and the skin is
			// applied.
			skeletonGraphic.gameObject.SetActive(true);
			anim.SetFromComponent("HeroAvatar", "UI top", skeletonGraphic.gameObject, skeletonGraphic.transform);
			skin.Apply(anim);
			alertStats.Clicked += onClickAlertStats;
			alertInventory.Clicked += onClickAlertInventory;
			alertSkill.Clicked += onClickAlertSkill;
			xpHero.LevelUp += onLevelUp;
			button.Clicked += onClick;
			itemState.Acquired += onItemChange;
			equipmentState.Unlocked += onEquipmentUnlock;
			skillState.EarnedPoints += onEarnSkillPoints;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// xpHero is set only by Init, so this skips unsubscribing on an object that was never
			// injected.
			if (xpHero != null)
			{
				alertStats.Clicked -= onClickAlertStats;
				alertInventory.Clicked -= onClickAlertInventory;
				alertSkill.Clicked -= onClickAlertSkill;
				xpHero.LevelUp -= onLevelUp;
				button.Clicked -= onClick;
				itemState.Acquired -= onItemChange;
				equipmentState.Unlocked -= onEquipmentUnlock;
				skillState.EarnedPoints -= onEarnSkillPoints;
			}
		}

		private void onClick(SGButton b)
		{
			// During the tutorial, the menu opens only at the hero-menu step.
			if (!Tutorial.Running || Tutorial.IsInSteps(Tutorial.StepClickHeroMenu))
			{
				heroMenu.HeroMenu.Instance.Open();
			}
		}

		private void onClickAlertStats(SGButton b)
		{
			heroMenu.HeroMenu.Instance.Open();
			heroMenu.HeroMenu.Instance.SetTab(0, -1, -1);
		}
		private void onClickAlertInventory(SGButton b)
		{
			heroMenu.HeroMenu.Instance.Open();
			var news = alertState.EquipmentNews;
			// The inventory tab opens on the first category with news: melee is 0, armor 1, range
			// 2, and anything else 3.
			heroMenu.HeroMenu.Instance.SetTab(1,news.Melee? 0 : news.Armor? 1 : news.Range? 2 : 3, -1);
		}
		private void onClickAlertSkill(SGButton b)
		{
			heroMenu.HeroMenu.Instance.Open();
			heroMenu.HeroMenu.Instance.SetTab(2, -1, -1);
		}

		protected override void OnEnable()
		{
			// The null checks skip each step while its references are unset; once they are set,
			// re-enabling reapplies the skin and refreshes the alerts.
			if (skin != null && anim != null)
			{
				skin.Apply(anim);
			}
			if (alertState != null)
			{
				updateAlert();
			}
		}

		private void onEarnSkillPoints()
		{
			popAlert(alertSkill);
			updateAlert();
		}

		private void onEquipmentUnlock()
		{
			popAlert(alertInventory);
			UIAnimation.ResourceIncrease(xpBar);
			updateAlert();
		}

		private void onItemChange()
		{
			UIAnimation.ResourceIncrease(xpBar);
		}

		private void onLevelUp()
		{
			popAlert(alertStats);
			popAlert(alertSkill);
			updateAlert();
		}

		public void Update()
		{
			// Hero-menu shortcuts are handled only while the portrait button is active and enabled
			// and a menu instance exists.
			if (button.isActiveAndEnabled && heroMenu.HeroMenu.Instance)
			{
				heroMenu.HeroMenu.Instance.HandleShortcut();
			}
		}

		private void popAlert(SGButton alert)
		{
			alert.ForceAwake();
			// Animates only an alert that is currently hidden, so one already showing does not
			// replay; the caller's updateAlert then makes it visible.
			if (!alert.gameObject.activeInHierarchy)
			{
				DOTween.Kill(alert.transform);
				alert.Display.Reset();
				// After any running tween on the alert is killed, From() tweens it from a
				// 30-degree tilt and a 40-unit lower position back to its resting pose.
				alert.transform.DORotate(new Vector3(0, 0, -30), 1).From().
					SetEase(UIAnimation.EaseStrong);
				alert.transform.DOLocalMoveY(-40, 1).From().SetRelative().
					SetEase(UIAnimation.EaseSmooth);
			}
		}

		public void SetInteraction(bool enableButtons, bool hideAlert = false)
		{
			this.hideAlert = hideAlert;
			// Only the button components are toggled; the stored hideAlert then decides through
			// updateAlert whether alerts show.
			this.button.enabled =
				alertSkill.enabled = alertInventory.enabled = alertStats.enabled = enableButtons;
			updateAlert();
		}

		private void updateAlert()
		{
			alertStats.gameObject.SetActive(!hideAlert && alertState.HasStatsPoint);
			alertInventory.gameObject.SetActive(!hideAlert && alertState.EquipmentNews.Any);
			alertSkill.gameObject.SetActive(!hideAlert && alertState.HasSkillPoint);
		}
	}
}
