/*
 * Registers the game-wide bindings of a Zenject MonoInstaller. Data, state, stats and service
 * classes are built by the container. Settings, UI, popups and some managers come from Resources
 * prefabs or from components on new GameObjects. Most bindings are AsSingle, so every consumer of
 * this container shares one instance, while a few are transient or come through a factory.
 * InjectId supplies the ids for the two id-keyed bindings.
 */
using UnityEngine;
using Zenject;
using system;
using resources;
using Museum;
using TorsaRen;
using TorsaRen.UI;
using Hero;
using Merc;
using Home;
using Town;
using Map;
using Training;
using Pet;
using heroMenu;
using AnimationSpine;
using Combat;

public class GlobalInstaller : MonoInstaller {
	public override void InstallBindings() {
		// Caps the frame rate at 120 for the whole application before any binding is made.
		Application.targetFrameRate = 120;

		// PetData and Sfx are registered as IInitializable, so Zenject calls their Initialize once
		// the container is ready. PetData is also bound under its own type below.
		Container.Bind<IInitializable>().To<PetData>().AsSingle();
		Container.Bind<IInitializable>().To<Sfx>().AsSingle();


		Container.Bind<global::Combat.ActionData>().AsSingle();
		Container.Bind<ActionDataHero>().AsSingle();
		Container.Bind<ActionViewData>().AsSingle();
		Container.Bind<NpcSkinData>().AsSingle();
		Container.Bind<FishAIData>().AsSingle();

		Container.Bind<MissionData>().AsSingle();
		Container.Bind<PetData>().AsSingle();
		Container.Bind<StageData>().AsSingle();
		Container.Bind<EndlessData>().AsSingle();
		Container.Bind<EndlessState>().AsSingle();
		Container.Bind<EndlessGenerator>().AsSingle();

		Container.Bind<EquipmentState>().AsSingle();
		Container.Bind<EquipmentStats>().AsSingle();

		// Transient component bindings create a new GameObject with a fresh component for each
		// injection. The AsSingle ones further down create one shared object.
		Container.Bind<HeroBase>().FromNewComponentOnNewGameObject().AsTransient();
		Container.Bind<HeroDisplay>().FromNewComponentOnNewGameObject().AsTransient();
		Container.Bind<HeroState>().AsSingle();
		Container.Bind<HeroStats>().AsSingle();
		Container.Bind<ItemState>().AsSingle();
		Container.Bind<ItemStats>().AsSingle();

		Container.Bind<RingStats>().AsSingle();
		Container.Bind<RingSystem>().AsSingle();

		// Consumers must request this SoulSkin with the InjectId.HeroSkin id, because a plain
		// SoulSkin request does not match this binding.
		Container.Bind<SoulSkin>().WithId(InjectId.HeroSkin).AsSingle();
		Container.Bind<StatsGain>().AsSingle();
		Container.Bind<SkillState>().AsSingle();
		Container.Bind<SkillStats>().AsSingle();

		Container.Bind<MercState>().AsSingle();
		Container.Bind<PetState>().AsSingle();
		Container.Bind<AlertTownState>().AsSingle();
		Container.Bind<DialogState>().AsSingle();
		Container.Bind<HomeState>().AsSingle();
		Container.Bind<MuseumCompletion>().AsSingle();
		Container.Bind<MissionState>().AsSingle();
		Container.Bind<StagesState>().AsSingle();
		Container.Bind<TownState>().AsSingle();
		Container.Bind<TrainingState>().AsSingle();

		Container.Bind<LootData>().AsSingle();
		Container.Bind<LootFactory>().AsSingle();
		// Prefab-resource bindings instantiate the prefab at the given Resources path and inject
		// the named component from it. AsSingle makes one shared copy, and AsTransient makes a new
		// copy per request, as with MoneyBox.
		Container.Bind<LootManager>().FromComponentInNewPrefabResource("Resources/LootManager").AsSingle();
		Container.Bind<Money>().AsSingle();
		Container.Bind<MoneyBox>().FromComponentInNewPrefabResource("Resources/MoneyBox").AsTransient();

		Container.Bind<MoneyView>().FromComponentInNewPrefabResource("Resources/MoneyView").AsSingle();
		Container.Bind<XpHero>().AsSingle();
		Container.Bind<XpPet>().AsSingle();
		Container.Bind<XpCoef>().AsSingle();

		Container.Bind<MuseumStashState>().AsSingle();

		// Each settings object is a single shared instance loaded from its prefab, so its values
		// live on that asset.
		Container.Bind<HeroSettings>().FromComponentInNewPrefabResource("HeroSettings").AsSingle();
		Container.Bind<CombatSettings>().FromComponentInNewPrefabResource("Combat/CombatSettings").AsSingle();
		Container.Bind<TrainingSettings>().FromComponentInNewPrefabResource("Training/TrainingSettings").AsSingle();
		Container.Bind<MoneySettings>().FromComponentInNewPrefabResource("Resources/MoneySettings").AsSingle();
		Container.Bind<XPSettings>().FromComponentInNewPrefabResource("Resources/XPSettings").AsSingle();	
		Container.Bind<UISettings>().FromComponentInNewPrefabResource("UI/UISettings").AsSingle();	
		Container.Bind<BuildSettings>().FromComponentInNewPrefabResource("BuildSettings").AsSingle();

		// Requests for IScenesManager<ScenesId> resolve to ScenesManager, which is also bound
		// under its own type for direct injection.
		Container.Bind<IScenesManager<ScenesId>>().To<ScenesManager>().AsSingle();
		Container.Bind<ScenesManager>().AsSingle();

		Container.Bind<SaveManager>().AsSingle();

		Container.Bind<DebugHelper>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind<Days>().AsSingle();
		Container.Bind<Tutorial>().AsSingle();
		Container.Bind<TutorialExtra>().AsSingle();

		Container.Bind<TorsaRen.Particles>().FromNewComponentOnNewGameObject().AsSingle();

		Container.Bind<TimeSpentCounter>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind<DebugCheat>().FromComponentInNewPrefabResource("UI/DebugCheat").AsSingle();

		Container.Bind<KartridgeAPI>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind<GalaxyManager>().FromNewComponentOnNewGameObject().AsSingle();

		// The factory binding instantiates a fresh ButtonEquipment prefab on each Factory.Create
		// call instead of injecting a single instance.
		Container.BindFactory<heroMenu.ButtonEquipment, heroMenu.ButtonEquipment.Factory>().FromComponentInNewPrefabResource("UI/ButtonEquipment");
		Container.Bind<AlertHeroState>().AsSingle();
		Container.Bind<Dialog>().FromComponentInNewPrefabResource("UI/Dialog").AsSingle();
		Container.Bind<EquipmentDisplay>().FromComponentInNewPrefabResource("UI/EquipmentDisplay").AsTransient();
		Container.Bind<EscapeMenu>().FromComponentInNewPrefabResource("UI/EscapeMenu").AsSingle();
		Container.Bind<ForceClick>().FromComponentInNewPrefabResource("UI/ForceClick").AsSingle();
		Container.Bind<Focus>().FromComponentInNewPrefabResource("UI/Focus").AsSingle();
		Container.Bind<Pointer>().FromComponentInNewPrefabResource("UI/Pointer").AsTransient();
		Container.Bind<SGTooltip>().FromComponentInNewPrefabResource("UI/Tooltip").AsSingle();
		// The id sets this Transform, taken from the click indicator prefab, apart from any other
		// Transform request.
		Container.Bind<Transform>().WithId(InjectId.ClickIndicator).FromComponentInNewPrefabResource("UI/ClickIndicator").AsSingle();
		Container.Bind<LogoAnim>().FromComponentInNewPrefabResource("UI/LogoAnim").AsSingle();

		Container.Bind<PopupConfirmation>().FromComponentInNewPrefabResource("UI/Popup/PopupConfirmation").AsSingle();
		Container.Bind<PopupEndless>().FromComponentInNewPrefabResource("UI/Popup/PopupEndless").AsSingle();
		Container.Bind<PopupInstruction>().FromComponentInNewPrefabResource("UI/Popup/PopupInstruction").AsSingle();
		Container.Bind<PopupEquipment>().FromComponentInNewPrefabResource("UI/Popup/PopupEquipment").AsSingle();
		Container.Bind<PopupSkill>().FromComponentInNewPrefabResource("UI/Popup/PopupSkill").AsSingle();
		Container.Bind<PopupItem>().FromComponentInNewPrefabResource("UI/Popup/PopupItem").AsSingle();
		Container.Bind<MuseumNotif>().FromComponentInNewPrefabResource("UI/Popup/MuseumNotif").AsSingle();
		Container.Bind<PopupChapter>().FromComponentInNewPrefabResource("UI/Popup/JingleChapter").AsSingle();
		Container.Bind<ConfirmPopUp>().FromComponentInNewPrefabResource("UI/ConfirmPopUp").AsSingle();
		// TitlePopup and SavePopup are transient, so each injection gets its own popup copy.
		Container.Bind<TitlePopup>().FromComponentInNewPrefabResource("UI/Popup/TitlePopup").AsTransient();
		Container.Bind<SavePopup>().FromComponentInNewPrefabResource("UI/Popup/SavePopup").AsTransient();
	}
}
