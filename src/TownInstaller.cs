/*
 * Zenject bindings for the town scene: one shared PetDisplayer and MushyData, and a new
 * TargetSelect made from the "UI/TargetSelect" resource prefab on each injection.
 */
using Combat;
using Museum;
using Pet;
using Town;
using Zenject;
using resources;

public class TownInstaller : MonoInstaller
{
	public override void InstallBindings()
	{
		Container.Bind<PetDisplayer>().AsSingle();
		Container.Bind<MushyData>().AsSingle();
		Container.Bind<TargetSelect>().FromComponentInNewPrefabResource("UI/TargetSelect").AsTransient();

	}

}
