/*
 * Controls the hero menu overlay. Zenject injection makes the first instance a persistent
 * singleton. Awake and Start gather child components and subscribe the close and tab handlers, and
 * Update polls the inventory and Escape keys. Opening hides the scene object named UI, disables
 * the escape menu button, fades the blur in and pops in the current tab. Closing saves, reverses
 * those steps and raises Closed. Tab switching and closing are held back while a stats rank-up or
 * a skill unlock is running.
 */
using DG.Tweening;
using System;
using I2.Loc;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using heroMenu;
using Hero;
using Zenject;

namespace heroMenu
{
	public class HeroMenu : MainBase
	{
		public event Action Closed;
		public HeroMenuAlert Alerts { get; private set; }
		
		private TabInventory tabInventory;
		private GameObject uiToHide;
		private TabAnimation tabAnimation;
		private Canvas canvas;
		private SGButton btnOut;
		private SGBlur blur;
		private Tutorial tutorial;
		
		public static HeroMenu Instance { get; private set; }
		public TabSystem MainTabs { get; private set; }
		/// <summary>
		/// Parses the active tab object's name to Tabs, so tab objects must be named after enum
		/// members.
		/// </summary>
		private Tabs CurrTab { get { return MainTabs.CurrTab.tab.gameObject.name.ToEnum<Tabs>(); } }
		public SGButton ButtonBack { get; private set; }
		public Pointer Pointer { get; private set; }
		
		[Inject]
		void Init(Tutorial tutorial, Pointer pointer)
		{
			this.tutorial = tutorial;
			this.Pointer = pointer;
			
			// A second injected menu keeps running but neither replaces Instance nor becomes
			// persistent.
			if (Instance == null) {
				Instance = this;
				DontDestroyOnLoad(this);
			} else {
				Debug.Log("Already one instance of hero menu");
			}
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			this.canvas = this.GetComponent<Canvas>();
			this.Alerts = this.GetComponent<HeroMenuAlert>();
			this.tabAnimation = this.GetComponent<TabAnimation>();
			this.blur = gameObject.GetComponentInChildren<SGBlur>(true);
			this.tabInventory = this.GetComponentInChildren<TabInventory>(true);
			
			this.btnOut = gameObject.GetComponentNamed<SGButton>("ButtonOut", true);
			this.ButtonBack = gameObject.GetComponentNamed<SGButton>("ButtonBack", true);
			this.MainTabs = gameObject.GetComponentNamed<TabSystem>("HEADER", true);
			
			this.Pointer.Set(this.canvas.GetComponent<RectTransform>(), new Vector2(-685, 0), Vector2.one * 100f);
			this.Pointer.Disable();

			foreach (var item in this.MainTabs.Tabs) {
				// Passes the method rather than its result, so the check runs again each time, not
				// once at Awake.
				item.btn.Interactable = canSwitchTab;
			}
		}
		
		protected override void Start()
		{
			base.Start();
			// Start selects the first tab and then deactivates the menu so it begins closed;
			// OnEnable fires again whenever Open reactivates it.
			this.MainTabs.Switch(0, true);
			this.blur.SetEnabled(false);
			this.btnOut.ActiveSfx = false;
			this.gameObject.SetActive(false);
			
			this.ButtonBack.Clicked += Close;
			this.btnOut.Clicked += Close;
			this.MainTabs.Switched += onSwitchTab;
			this.tabAnimation.Open += onTabOpened;
			
			checkBoot();
		}

		private bool canSwitchTab() 
		{
			return !StatsMainView.RankingUp && !SkillSuperMegaView.IsUnlocking;
		}

		public void Close(SGButton b = null)
		{
			// Ignored during an unlock or rank-up animation and whenever the tab animation is not
			// open.
			if (SkillSuperMegaView.IsUnlocking || StatsMainView.RankingUp || !tabAnimation.IsOpen) {
				return;
			}
			
			saveManager.Save();
			// Restores the object that Open hid, if Open found one.
			if (uiToHide) uiToHide.SetActive(true);
			escapeMenu.BtnEscapeMenu.Enable();
			blur.FadeOut();
			tabAnimation.PopOut(MainTabs.CurrTab.tab.gameObject.name.ToEnum<Tabs>());
			
			tutorial.CheckProgress(Tutorial.StepCloseHeroMenu);
			
			if (Closed != null) {
				Closed();
			}
		}
		
		public void HandleShortcut()
		{
			if (Tutorial.Running) {
				return;
			}
			
			// The inventory shortcut toggles the menu while Escape only closes it; both are
			// skipped while the tutorial runs.
			if (SGInput.GetDown("Inventory")) {
				if (gameObject.activeInHierarchy) {
					Close();
				} else {
					Open();
				}
				Sfx.Play("ButtonDown" + ButtonType.Base);
			}
			if (Input.GetKeyDown(KeyCode.Escape) && gameObject.activeInHierarchy) {
				Close();
			}
		}
		
		public void HardClose()
		{
			// Skips saving, animations and the Closed event; it only clears the open flag and
			// deactivates the menu.
			this.tabAnimation.IsOpen = false;
			this.gameObject.SetActive(false);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			if (this.ButtonBack) this.ButtonBack.Clicked -= Close;
			if (this.btnOut) this.btnOut.Clicked -= Close;
			if (this.MainTabs) MainTabs.Switched -= onSwitchTab;
			if (this.tabAnimation) tabAnimation.Open -= onTabOpened;
		}
		
		void OnEnable()
		{
			this.Pointer.Disable();
			this.Alerts.UpdateTabStats();
			Alerts.UpdateTabSkill();
			Alerts.UpdateTabInventory();
		}
		
		void onSwitchTab()
		{
			tutorial.CheckProgress(Tutorial.StepClicInventory);
			tabAnimation.CheckPopedOut(CurrTab);
		}
		
		void onTabOpened()
		{
			tutorial.CheckProgress(Tutorial.StepClickHeroMenu);
		}
		
		public void Open()
		{
			// Refuses to open when already active, when the tab animation reports open, or when
			// UISettings.UIClearAndUnpaused is false.
			if (gameObject.activeInHierarchy || tabAnimation.IsOpen || !UISettings.UIClearAndUnpaused()) {
				return;
			}
			
			 gameObject.SetActive(true);
			// Reassigned on each open, so the canvas uses whichever camera is main at that moment.
			canvas.worldCamera = Camera.main;
			uiToHide = GameObject.Find("UI");
			if (uiToHide) {
				uiToHide.SetActive(false);
			}
			escapeMenu.BtnEscapeMenu.Disable();
			blur.FadeIn();
			tabAnimation.PopIn(CurrTab);
		}
		
		public void SetTab(int mainIndex, int inventoryIndex = -1, int inventoryPageIndex = -1)
		{
			MainTabs.Switch(mainIndex);
			// -1 leaves the inventory sub-tab unchanged; the page index goes to both the melee and
			// the armor page systems.
			if (inventoryIndex != -1 && tabInventory.Tabs != null) {
				tabInventory.Tabs.Switch(inventoryIndex);
				if (inventoryPageIndex != -1) {
					tabInventory.MeleePages.Switch(inventoryPageIndex, true);
					tabInventory.ArmorPages.Switch(inventoryPageIndex, true);
				}
			}
		}
		
		void Update()
		{
			HandleShortcut();
		}
	}
}
