using Fishing;
using Zenject;

/// <summary>
/// Fishing scene bindings: the hero at the lake and the one catch on the line, both scene
/// objects that MainFishing is injected with.
/// </summary>
public class FishingInstaller : MonoInstaller
{
	public override void InstallBindings()
	{
		Container.Bind<HeroFishing>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind<Catch>().FromNewComponentOnNewGameObject().AsSingle();
	}
}
