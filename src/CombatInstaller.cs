/*
 * Registers the combat scene's services in the Zenject container. AsSingle bindings give one
 * shared instance, and the FromNewComponentOnNewGameObject ones each get their own new GameObject.
 * AsTransient bindings give a fresh instance to each injection. Factories create enemies, text
 * pops and status icons on demand, and the prefab bindings load from the listed Resources paths.
 */
using Combat;
using TorsaRen;
using UnityEngine;
using Zenject;


public class CombatInstaller : MonoInstaller
{
	public override void InstallBindings()
	{
		// ===== Combat manager ===== //
		Container.Bind<PetCatchManager>()
			.FromNewComponentOnNewGameObject()
			.AsSingle();
		Container.Bind<CombatManager>()
			.FromNewComponentOnNewGameObject()
			.AsSingle();
		Container.Bind<TargetController>()
			.FromNewComponentOnNewGameObject()
			.AsSingle();
		Container.Bind<HeroController>()
			.FromNewComponentOnNewGameObject()
			.AsSingle();

		// ===== Fighter ===== //

		Container.Bind<StatusManager<StatusId>>().AsTransient();

		Container.Bind<FighterHero>()
			.FromNewComponentOnNewGameObject()
			.AsSingle();
		Container.Bind<FighterPet>()
			.FromNewComponentOnNewGameObject()
			.AsSingle();
		Container.Bind<FighterMerc>()
			.FromNewComponentOnNewGameObject()
			.AsSingle();
		Container.Bind<FighterTaming>().AsTransient();

		Container.Bind<FighterAction>().AsTransient();
		Container.Bind<FighterStatus>().AsTransient();
		// Each Create call adds a new FighterEnemy component on a new GameObject.
		Container.BindFactory<FighterEnemy, FighterEnemy.Factory>()
			.FromNewComponentOnNewGameObject();

		Container.Bind<ActionView>()
			.FromNewComponentOnNewGameObject()
			.AsSingle();

		// ===== Text Pop and Status ===== //
		Container.Bind<TextDisplayer>().AsSingle();
		Container.Bind<Pool<TextPop>>().AsSingle();
		// Pool<TextPop> is shared as a single instance, while this factory instantiates the
		// TextPop prefab for each Create.
		Container.BindFactory<TextPop, TextPop.Factory>()
			.FromComponentInNewPrefabResource("Combat/UI/TextPop");

		Container.BindFactory<StatusIcon, StatusIcon.Factory>()
			.FromComponentInNewPrefabResource("Combat/UI/StatusIcon");
		// Transient with a prefab source, so each injection instantiates another copy of the
		// StatusIconManager prefab.
		Container.Bind<StatusIconManager>()
			.FromComponentInNewPrefabResource("Combat/UI/StatusIconManager")
			.AsTransient();

		// ===== UI ===== //
		Container.Bind<TargetSelect>()
			.FromComponentInNewPrefabResource("UI/TargetSelect")
			.AsTransient();
	}
}
