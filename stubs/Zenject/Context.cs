// Replacement for Zenject's installers and contexts: MonoInstaller, ProjectContext, SceneContext.
using System;
using UnityEngine;

namespace Zenject
{
	public class MonoInstaller : MonoBehaviour
	{
		internal DiContainer container;
		protected DiContainer Container { get { return container; } }

		public virtual void InstallBindings() { }
	}

	/// <summary>A GameObject holding the installers and the container they fill.</summary>
	public abstract class Context : MonoBehaviour
	{
		public DiContainer Container { get; private set; }

		/// <summary>Adds each installer to this GameObject, runs InstallBindings, then every bound IInitializable.</summary>
		internal void Install(DiContainer container, Type[] installerTypes)
		{
			Container = container;
			foreach (var t in installerTypes)
			{
				var i = (MonoInstaller)gameObject.AddComponent(t);
				i.container = container;
				i.InstallBindings();
			}
			container.InitializeAll();
		}

		/// <summary>Injects every MonoBehaviour on go and its children (children first); does not activate go.</summary>
		public void InjectGameObject(GameObject go) { Container.InjectGameObject(go); }
	}

	/// <summary>The game-wide context; what its container creates survives scene loads.</summary>
	public class ProjectContext : Context
	{
		static ProjectContext instance;

		public static bool HasInstance { get { return instance != null; } }
		/// <summary>The current project context; an empty one is made if none was created.</summary>
		public static ProjectContext Instance { get { return instance ?? Create(); } }

		/// <summary>Replaces any previous project context with one filled by the given installers.</summary>
		public static ProjectContext Create(params Type[] installerTypes)
		{
			Reset();
			var go = new GameObject("ProjectContext");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<ProjectContext>();
			instance.Install(new DiContainer { KeepOnLoad = true }, installerTypes);
			return instance;
		}

		/// <summary>Destroys the project context and every GameObject its container created.</summary>
		public static void Reset()
		{
			if (instance == null) return;
			foreach (var go in instance.Container.Made) DestroyImmediate(go);
			DestroyImmediate(instance.gameObject);
			instance = null;
		}
	}

	/// <summary>One scene's context; its container's parent is the project container.</summary>
	public class SceneContext : Context
	{
		public static SceneContext Create(params Type[] installerTypes)
		{
			var parent = ProjectContext.Instance.Container;
			var ctx = new GameObject("SceneContext").AddComponent<SceneContext>();
			ctx.Install(new DiContainer(parent), installerTypes);
			return ctx;
		}
	}
}
