/*
 * Registers shared services with Zenject. SGDebug and the prefab-backed screens, prompt and cursor
 * setter are single instances, while SGAnimation and Timer get a new GameObject on each resolve.
 */
using UnityEngine;
using Zenject;

namespace TorsaRen
{
    /// <summary>
    /// Bindings for main elements
    /// </summary>
    public class SGGlobalInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<ScreenBlack>().FromComponentInNewPrefabResource("TorsaRen/ScreenBlack").AsSingle();
            Container.Bind<ScreenWhite>().FromComponentInNewPrefabResource("TorsaRen/ScreenWhite").AsSingle();

            Container.Bind<SGAnimation>().FromNewComponentOnNewGameObject().AsTransient();

            Container.Bind<Timer>().FromNewComponentOnNewGameObject().AsTransient();
            // Timer.Factory lets code create Timers at runtime, each on its own new GameObject.
            Container.BindFactory<Timer, Timer.Factory>()
                .FromNewComponentOnNewGameObject();

            Container.Bind<SGDebug>().FromNewComponentOnNewGameObject().AsSingle();

            Container.Bind<Prompt>().FromComponentInNewPrefabResource("TorsaRen/Prompt").AsSingle();

            Container.Bind<CursorSetter>().FromComponentInNewPrefabResource("TorsaRen/CursorSetter").AsSingle();
        }
    }
}
