// The start: does the engine's part (project context, each scene from its installer and main behaviours, frames, input, clicks); tests call it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

namespace Host
{
	public static class GameHost
	{
		public const string FirstScene = "LogoOnly";
		public const float FrameTime = 1f / 60f;
		/// <summary>Placeholder levels: the main behaviours' empty references get placeholders (level 1), and theirs get placeholders
		/// (level 2); level-2 placeholders get empty arrays, lists, [Serializable] values and the engine's own components and
		/// GameObjects (inert), but none of the game's behaviours.</summary>
		public const int PlaceholderDepth = 2;

		/// <summary>Each scene (a ScenesId name): its installers and the behaviours its root GameObjects carry, by type name
		/// (Type:Name where the game reads the object's name; Type:Name@field for one under a main behaviour's reference).</summary>
		public static readonly Dictionary<string, string> Scenes = new Dictionary<string, string>
		{
			{ "LogoOnly", "Loader" }, { "MainTitle", "system.MainTitle TorsaRen.SaveSlot:SaveSlot0@ui TorsaRen.UI.ButtonQuit:ButtonQuit@ui" },
			{ "BootAudio", "DarkTonic.MasterAudio.MasterAudio MainTest" },
			{ "HeroMenu", "heroMenu.HeroMenu" }, { "Leaderboard", "Leaderboard" }, { "Map", "MapInstaller Map.MainMap" },
			{ "HeroCreation", "MainHeroCreation" }, { "Town", "Town.MainTown" }, { "Blacksmith", "Town.MainBlacksmith" },
			{ "Market", "Town.MainMarket" }, { "Tavern", "Town.MainTavern" }, { "PetsGarden", "TownInstaller Town.MainPetGarden" },
			{ "Home", "Home.MainHome" },
			{ "Museum", "TownInstaller Museum.MainMuseum Museum.Library Museum.MuseumTopMenu Museum.MuseumIncome Museum.MushyManager LostChild:LostChild1" },
			{ "MuseumGallery", "Museum.MainGallery" }, { "MuseumArmory", "Museum.MainArmory" },
			{ "MuseumAquarium", "Museum.MainAquarium Museum.AquariumUI" }, { "MuseumTrophies", "Museum.MainTrophies" },
			{ "Combat", "CombatInstaller Combat.MainCombat" }, { "Fishing", "FishingInstaller Fishing.MainFishing" },
			{ "Training", "TrainingInstaller Training.MainTraining" }, { "Credits", "MainCredits" },
		};

		public static readonly Assembly Game = Assembly.Load("Game");
		static readonly Type scenesId = TypeNamed("ScenesId");
		static bool hooked;
		static List<GameObject> held; // placeholders made for a component added on demand, activated once injected

		/// <summary>The loaded scene's context and its main behaviours (the root GameObjects the start made).</summary>
		public static SceneContext Scene { get; private set; }
		public static List<MonoBehaviour> Main { get; } = new List<MonoBehaviour>();
		/// <summary>Called with the scene name after Main is made and filled, before injection and Awake: a test may add what a
		/// scene file would hold (e.g. SaveSlots under MainTitle's ui); children added under Main's GameObjects are injected too.</summary>
		public static Action<string> BeforeAwake;

		/// <summary>A fresh engine, the project context from the global installers, then the given scene. False if no such scene.</summary>
		public static bool Boot(string first = FirstScene)
		{
			if (!Scenes.ContainsKey(first)) { Console.Error.WriteLine("[host] unknown scene " + first + "; one of: " + string.Join(" ", Scenes.Keys)); return false; }
			ProjectContext.Reset();
			EngineLoop.Reset();
			Ended = false;
			// The store the BuildSettings prefab names for a build: $BUILD_PLATFORM (a PlatformPC name), else Standalone.
			BuildSettings.PlatformPC = Enum.TryParse(Environment.GetEnvironmentVariable("BUILD_PLATFORM"), true, out PlatformPC platform) ? platform : PlatformPC.Standalone;
			EngineLoop.SceneLoader = Build;
			EngineLoop.SceneNameOfIndex = i => Enum.GetName(scenesId, i);
			EngineLoop.SceneIndexOfName = n => Enum.TryParse(scenesId, n, out object v) ? Convert.ToInt32(v) : -1;
			// Scene and prefab files are not here: a blank scene object answers the named children the game looks up.
			SGExtGameObject.MissingNamed = (go, child, type) =>
			{
				if (!go.IsPlaceholder) return null;
				var c = new GameObject(child) { IsPlaceholder = true };
				c.transform.SetParent(go.transform, false);
				return type == typeof(GameObject) ? c.transform : c.GetComponent(type);
			};
			if (!hooked) Application.logMessageReceived += PrintWhere;
			hooked = true;
			GameObject.BlankAdded = c => // a component a placeholder adds on demand: set up as the scene file and its context would
			{
				var outer = held;
				held = new List<GameObject>();
				bool asset = c.gameObject.IsAsset; // a prefab's: its references to other behaviours are set by whoever instantiates it
				Fill(c, c.transform, asset ? PlaceholderDepth : PlaceholderDepth - 1, 0, Main);
				var made = held;
				held = outer;
				var container = (Scene ?? (Context)ProjectContext.Instance).Container;
				if (!asset) Guard("injecting " + c.GetType().Name, () => { container.Inject(c); foreach (var g in made) container.InjectGameObject(g); });
				foreach (var g in made) g.SetActive(true);
			};
			DiContainer.FillPrefab = c => { c.gameObject.IsPlaceholder = c.transform.root.gameObject.IsPlaceholder = true; Fill(c, c.transform, 0, 0, new MonoBehaviour[0]); }; // the prefab's serialized references, as for a scene
			Guard("project context", () => ProjectContext.Create(Types("GlobalInstaller TorsaRen.SGGlobalInstaller")));
			if (BootScenes.Contains(first)) { EngineLoop.SetActiveScene(first, EngineLoop.SceneIndexOfName(first)); Build(first); return true; }
			// Any other scene is entered as the game enters it: after the start to the title screen and its boot chain.
			EngineLoop.SetActiveScene("MainTitle", EngineLoop.SceneIndexOfName("MainTitle"));
			Build("MainTitle");
			int built = builds;
			for (int i = 0; i < 600 && (builds == built || SceneManager.GetActiveScene().name != "MainTitle"); i++) Frames();
			SceneManager.LoadScene(first);
			Frames(2); // the load, then the scene's Start
			return true;
		}

		/// <summary>Started as they are (the splash, the title screen and the boot chain's own scenes); any other is loaded once the
		/// title screen has run the boot chain and come back.</summary>
		public static readonly string[] BootScenes = { "LogoOnly", "MainTitle", "BootAudio", "HeroMenu", "Leaderboard" };
		static int builds;

		/// <summary>Builds a scene as its file would: a scene context from its installers, then each main behaviour on a new
		/// inactive root GameObject, its empty serialized references filled, injected, and only then activated (Awake).</summary>
		public static void Build(string name)
		{
			Console.WriteLine("[scene] " + name);
			builds++;
			Main.Clear();
			Scene = null;
			string list;
			if (!Scenes.TryGetValue(name, out list)) { Debug.LogError("[host] no scene named " + name); return; }
			var under = list.Split(' ').Where(n => n.Contains('@')).ToArray();
			list = string.Join(" ", list.Split(' ').Where(n => !n.Contains('@')));
			var types = Types(list);
			var cam = new GameObject("Main Camera") { tag = "MainCamera" }; // every scene file holds one
			cam.transform.position = new Vector3(0f, 0f, -10f);
			cam.AddComponent<Camera>();
			Guard("scene context " + name, () => Scene = SceneContext.Create(types.Where(t => typeof(MonoInstaller).IsAssignableFrom(t)).ToArray()));
			var names = list.Split(' ').Where(n => TypeNamed(n.Split(':')[0]) != null).Select(n => n.Split(':').Last()).ToArray();
			for (int i = 0; i < types.Length; i++)
			{
				var t = types[i];
				if (typeof(MonoInstaller).IsAssignableFrom(t)) continue;
				var go = new GameObject(names[i].Contains('.') ? t.Name : names[i]) { IsPlaceholder = true };
				go.SetActive(false);
				Main.Add((MonoBehaviour)go.AddComponent(t));
			}
			foreach (var b in Main) Guard("filling " + b.GetType().Name, () => Fill(b, b.transform, 0, 0, Main));
			foreach (var p in under.Select(e => e.Split(':', '@'))) // e.g. the title's save slot, under its ui
				Guard("placing " + p[1], () =>
				{
					var at = Main.Select(b => b.GetType().GetField(p[2], Declared & ~BindingFlags.DeclaredOnly)?.GetValue(b)).OfType<Object>().First();
					var go = new GameObject(p[1]) { IsPlaceholder = true };
					go.transform.SetParent(at is GameObject g ? g.transform : ((Component)at).transform, false);
					Fill(go.AddComponent(TypeNamed(p[0])), go.transform, 1, 0, Main);
				});
			Guard("BeforeAwake " + name, () => BeforeAwake?.Invoke(name));
			foreach (var b in Main) Guard("injecting " + b.GetType().Name, () => (Scene ?? (Context)ProjectContext.Instance).InjectGameObject(b.gameObject));
			foreach (var b in Main.ToArray()) b.gameObject.SetActive(true);
		}

		/// <summary>The loaded types of a space-separated list of names (game or stand-ins); a missing one is reported.</summary>
		static Type[] Types(string names)
		{
			var l = names.Split(' ').Select(n => (n, t: TypeNamed(n.Split(':')[0]))).ToList();
			foreach (var x in l.Where(x => x.t == null)) Debug.LogWarning("[host] " + x.n + " is not in the build");
			return l.Where(x => x.t != null).Select(x => x.t).ToArray();
		}

		static Type TypeNamed(string name) => Game.GetType(name) ?? typeof(GameObject).Assembly.GetType(name);

		// ---- what a scene file would set: empty serialized references get blank placeholders ----
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Fills the serialized fields (public or [SerializeField]) the game's classes declare on o: empty references,
		/// strings (""), arrays, lists and [Serializable] class values; nested [Serializable] values are entered up to 5 deep.</summary>
		static void Fill(object o, Transform owner, int depth, int nest, IList<MonoBehaviour> scene)
		{
			for (var t = o.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
					var v = f.GetValue(o);
					if (v == null || v is Object u && u == null) f.SetValue(o, v = Blank(f.FieldType, f.Name, owner, depth, scene, o));
					if (v != null && !(v is Object) && f.FieldType.IsClass && f.FieldType.IsSerializable && f.FieldType.Assembly == Game && nest < 5)
						Fill(v, owner, depth, nest + 1, scene);
				}
		}

		static object Blank(Type t, string name, Transform owner, int depth, IList<MonoBehaviour> scene, object self)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				var same = scene.FirstOrDefault(b => b != self && t.IsInstanceOfType(b)); // another of the scene's own behaviours, or one above the owner
				for (var a = owner; same == null && a != null && t.Assembly == Game; a = a.parent) same = a.gameObject.GetComponents(t).FirstOrDefault(x => x != self) as MonoBehaviour;
				if (same != null) return same;
				if (t.IsAbstract || depth >= PlaceholderDepth && (t.Assembly == Game || depth > PlaceholderDepth)) return null;
				var go = new GameObject(char.ToUpperInvariant(name[0]) + name.Substring(1)) { IsPlaceholder = true }; // named as scene objects are
				go.SetActive(false); // Awake after filling (and, for a component added on demand, after injection)
				go.transform.SetParent(owner, false);
				Component c = null;
				if (t != typeof(GameObject)) Fill(c = go.AddComponent(t == typeof(Collider2D) ? typeof(BoxCollider2D) : t), go.transform, depth + 1, 0, scene); // a collider has a shape: the default box
				if (held != null) held.Add(go); else go.SetActive(true);
				return (object)c ?? go;
			}
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return null;
			if (typeof(ScriptableObject).IsAssignableFrom(t)) { var so = ScriptableObject.CreateInstance(t); Fill(so, owner, depth + 1, 0, scene); return so; }
			bool blank = t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null;
			if (typeof(Object).IsAssignableFrom(t) || t.IsSerializable && (t.Assembly == Game || t.Assembly == typeof(Object).Assembly)) return blank ? Activator.CreateInstance(t, true) : null; // assets, serializable classes
			return null;
		}

		// ---- frames and input ----
		/// <summary>Runs n frames of FrameTime; an exception escaping the engine loop is logged and the run goes on.</summary>
		public static void Frames(int n = 1)
		{
			for (int i = 0; i < n && !Ended; i++)
			{
				Guard("frame", () => EngineLoop.Step(FrameTime));
				if (Application.quitRequested) { Ended = true; Console.WriteLine("[host] the game quit: the run ends"); }
			}
		}

		/// <summary>Set once a frame in which the game called Application.Quit is done: no frame runs after it, as the player ends.</summary>
		public static bool Ended { get; private set; }

		public static void Seconds(float s) => Frames((int)Math.Ceiling(s / FrameTime - 1e-4));

		/// <summary>Presses the key for one frame and releases it in the next.</summary>
		public static void Key(KeyCode k)
		{
			Input.SimulateKeyDown(k); Frames();
			Input.SimulateKeyUp(k); Frames();
		}

		/// <summary>Clicks the active GameObject named name as the event system would (pointer down, up, click, to its enabled
		/// handlers: UI.Button invokes onClick, SGButton fires Clicked), then runs one frame; an object the game polls the mouse
		/// for (a MouseListener: SGButtonLite, ...) gets the mouse over its position on screen, the left button pressed for a frame,
		/// then released for a frame, and the game's own check decides; with neither, its onClick/OnClick/OnPointerClick method is
		/// called. False if nothing was clicked.</summary>
		public static bool Click(string name)
		{
			var go = GameObject.Find(name);
			bool done = false;
			if (go != null && go.GetComponents<TorsaRen.UI.MouseListener>().Any(l => l.isActiveAndEnabled))
			{
				Input.SimulateMousePosition(Camera.main.WorldToScreenPoint(go.transform.position));
				Key(KeyCode.Mouse0);
				return true;
			}
			if (go != null)
			{
				var e = new PointerEventData(EventSystem.current) { position = Input.mousePosition, pointerPress = go, pointerEnter = go };
				Func<Component, bool> on = c => !(c is Behaviour b) || b.isActiveAndEnabled;
				foreach (var h in go.GetComponents<IPointerDownHandler>().Where(h => on((Component)h))) { done = true; h.OnPointerDown(e); }
				foreach (var h in go.GetComponents<IPointerUpHandler>().Where(h => on((Component)h))) { done = true; h.OnPointerUp(e); }
				foreach (var h in go.GetComponents<IPointerClickHandler>().Where(h => on((Component)h))) { done = true; h.OnPointerClick(e); }
				if (!done)
					foreach (var b in go.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled))
					{
						var m = new[] { "onClick", "OnClick", "OnPointerClick" }.Select(n => Method(b.GetType(), n)).FirstOrDefault(x => x != null);
						if (m != null) { done = true; m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { e }, null); }
					}
			}
			if (!done) Debug.LogWarning("[host] nothing to click named " + name);
			Frames();
			return done;
		}

		static MethodInfo Method(Type t, string name)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethods(Declared).FirstOrDefault(x => x.Name == name && (x.GetParameters().Length == 0
					|| x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(PointerEventData)));
				if (m != null) return m;
			}
			return null;
		}

		/// <summary>One command line: frames N, seconds S, key K (down, a frame, up, a frame), click NAME (then a frame),
		/// down K, up K, mouse X Y (input for the frames that follow; K a KeyCode name, Mouse0 = left button), scene, quit.
		/// Blank lines and # comments are skipped. False on quit, or once the game has quit.</summary>
		public static bool Command(string line)
		{
			var w = line.Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) return true;
			string arg = w.Length > 1 ? w[1].Trim() : "";
			float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
			KeyCode K() => (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
			Guard("command " + line, () =>
			{
				switch (w[0])
				{
					case "frames": Frames(int.Parse(arg)); break;
					case "seconds": Seconds(F(arg)); break;
					case "key": Key(K()); break;
					case "down": Input.SimulateKeyDown(K()); break;
					case "up": Input.SimulateKeyUp(K()); break;
					case "click": Click(arg); break;
					case "mouse": var xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries); Input.SimulateMousePosition(new Vector3(F(xy[0]), F(xy[1]), 0f)); break;
					case "scene": Console.WriteLine("[active] " + SceneManager.GetActiveScene().name); break;
					case "quit": break;
					default: Console.Error.WriteLine("[host] unknown command: " + line); break;
				}
			});
			return w[0] != "quit" && !Ended;
		}

		// ---- errors ----
		static void Guard(string what, Action a)
		{
			try { a(); }
			catch (Exception e) { Console.Error.WriteLine("[host] while " + what + ":"); Debug.LogException(e); }
		}

		/// <summary>Prints where a logged exception was thrown: its first frame, and the first frame in the game's code
		/// (the whole stack if the environment variable HOST_STACK is set).</summary>
		static void PrintWhere(string text, string stack, LogType type)
		{
			if (type != LogType.Exception || string.IsNullOrEmpty(stack)) return;
			if (Environment.GetEnvironmentVariable("HOST_STACK") != null) { Console.Error.WriteLine(stack); return; }
			var lines = stack.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
			var game = lines.FirstOrDefault(l => l.Contains("/src/"));
			Console.Error.WriteLine("  " + lines[0] + (game != null && game != lines[0] ? "\n  " + game : ""));
		}
	}
}
