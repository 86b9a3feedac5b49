/*
 * Binds GraphManager as one shared instance for injection into MainMap.
 */
using Zenject;

public class MapInstaller : MonoInstaller
{
	public override void InstallBindings()
	{
		Container
			.Bind<Map.GraphManager>()
			.AsSingle();
	}
}
