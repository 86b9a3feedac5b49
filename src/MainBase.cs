/*
 * Provides the shared scene start-up for scene scripts. Init stores the injected services and
 * checks save loading on scenes other than the main title. Awake clears camera tweens, initializes
 * settings and, outside boot scenes, calls checkBoot. checkBoot loads the first missing
 * prerequisite scene (audio, hero menu, leaderboard, then map data) in that order. Once all are
 * present, it returns to the scene recorded in the static bootedFrom.
 */
using Map;

using UnityEngine;
using UnityEngine.SceneManagement;
using TorsaRen;
using system;
using resources;

using DarkTonic.MasterAudio;
using DG.Tweening;
using heroMenu;
using Zenject;

using EquipmentState = Hero.EquipmentState;

using SGUtils = TorsaRen.SGUtils;

using GameStats = TorsaRen.GameStats;
using SaveManager = system.SaveManager;

public class MainBase : SGBehaviour {
	
	const bool Log = false;
	
	protected DebugHelper debugHelper;
	protected EscapeMenu escapeMenu;
	

	protected SGDebug sgDebug;

	protected SaveManager saveManager;

	protected StageData stagesData;

	protected TutorialExtra tutorialExtra;
	
	protected static ScenesManager sceneManager;

	protected PopupSkill skillPopup;

	protected KartridgeAPI kartridgeAPI;

	protected GalaxyManager galaxyAPI;
	
	/// <summary>
	/// Static so the scene that started the boot chain survives the scene loads between
	/// prerequisite scenes.
	/// </summary>
	static ScenesId bootedFrom { get; set; }
	/// <summary>
	/// Boot scenes skip checkBoot in Awake, so loading a prerequisite scene does not itself start
	/// another check.
	/// </summary>
	bool isBootScene {
		get {
			ScenesId scene = ScenesManager.ActiveScene;
            return scene == ScenesId.BootAudio || scene == ScenesId.HeroMenu || scene == ScenesId.Leaderboard || scene == ScenesId.Map;
		}
	}
	
	#region Zenject
	[Inject]
	void Init(
		BuildSettings buildSettings,
		KartridgeAPI kartridgeAPI,
		GalaxyManager galaxyAPI,
		DebugCheat debugCheat,
		SaveManager saveManager,
		EscapeMenu escapeMenu,
		ScenesManager sceneManager,
		SGDebug sgDebug,
		DebugHelper debugHelper,
		StageData stagesData,
		Particles particles,
		MoneyView moneyView,
		UISettings uiSettings,
		TimeSpentCounter timeCounter,
		TutorialExtra tutorialExtra,
		PopupSkill skillPopup,
		MuseumNotif museumNotif) {
		
		MainBase.sceneManager = sceneManager;
		this.kartridgeAPI = kartridgeAPI;
		this.galaxyAPI = galaxyAPI;
		this.saveManager = saveManager;
		this.debugHelper = debugHelper;
		this.sgDebug = sgDebug;
		this.stagesData = stagesData;
		this.escapeMenu = escapeMenu;
		this.tutorialExtra = tutorialExtra;
		this.skillPopup = skillPopup;
		
		if (ScenesManager.ActiveScene != ScenesId.MainTitle) {
			saveManager.CheckMockUpLoad();
		}
	}
	#endregion
	
	protected override void Awake() {
		
		base.Awake();
		
		// Kills camera tweens by id so none left from the previous scene keep moving the camera.
		DG.Tweening.DOTween.Kill("TweenCameraMove");
		DG.Tweening.DOTween.Kill("TweenCameraZoom");
		
		UserSettings.Init();

		if (!isBootScene)
			checkBoot();

		Ambient.StopAll();

		SteamManager.CreateInstance();
		
		// CURSORS
		Cursor.lockState = CursorLockMode.Confined;
	}
	
	/// <summary>
	/// Checks run in a fixed order and only the first missing item loads a scene. For example,
	/// starting in Tavern with no audio instance records Tavern and loads BootAudio. When every
	/// check passes and Tavern is recorded, it loads Tavern and clears the record. If the recorded
	/// scene was HeroMenu, Leaderboard or BootAudio, it goes to Town instead.
	/// </summary>
	protected void checkBoot() {
		
		if (MasterAudio.SafeInstance == null) {
			boot(ScenesId.BootAudio);
		} else if (HeroMenu.Instance == null) {
			boot(ScenesId.HeroMenu);
		} else if (Leaderboard.Instance == null) {
			boot(ScenesId.Leaderboard);
		} else if (stagesData.Data == null) {
			boot(ScenesId.Map);
		} else if (bootedFrom != ScenesId.None) {
			if (bootedFrom == ScenesId.HeroMenu || bootedFrom == ScenesId.Leaderboard || bootedFrom == ScenesId.BootAudio)
				bootedFrom = ScenesId.Town;
			
			sceneManager.LoadScene(bootedFrom);
			bootedFrom = ScenesId.None;
		}
	}
	
	/// <summary>
	/// Records only the first scene that needed booting, so later boot steps do not overwrite the
	/// return target.
	/// </summary>
	void boot(ScenesId scene) {
		if (bootedFrom == ScenesId.None)
			bootedFrom = ScenesManager.ActiveScene;
		
		sceneManager.LoadScene(scene);
	}
}
