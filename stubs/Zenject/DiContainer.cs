// Replacement for Zenject's dependency injection container: bindings, resolution and injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
	enum From { New, Instance, NewComponent, Prefab, Factory }

	/// <summary>One Bind statement: the contract and id it answers, and how it makes the answer.</summary>
	class Binding
	{
		public DiContainer Owner;
		public Type Contract, Concrete;
		public object Id, Instance;
		public From From;
		public string Path;
		public bool Single;
		public Binding Product; // for a factory binding: how each Create makes its product
	}

	/// <summary>The fluent chain after Bind or BindFactory.</summary>
	public class ConcreteBinder
	{
		readonly Binding b, p; // b: what is bound (id, scope); p: how instances are made (b itself but for factories)

		internal ConcreteBinder(Binding bound, Binding made) { b = bound; p = made; }

		public ConcreteBinder To<T>() { p.Concrete = typeof(T); return this; }
		public ConcreteBinder WithId(object id) { b.Id = id; return this; }
		/// <summary>One instance per concrete type per container, shared by every AsSingle binding to it.</summary>
		public ConcreteBinder AsSingle() { b.Single = true; return this; }
		public ConcreteBinder AsTransient() { b.Single = false; return this; }
		public ConcreteBinder FromInstance(object instance) { p.From = From.Instance; p.Instance = instance; return this; }
		public ConcreteBinder FromNewComponentOnNewGameObject() { p.From = From.NewComponent; return this; }
		/// <summary>The prefab is not here: makes a new GameObject named after the path carrying a new component.</summary>
		public ConcreteBinder FromComponentInNewPrefabResource(string path) { p.From = From.Prefab; p.Path = path; return this; }
	}

	public class DiContainer
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		readonly List<Binding> bindings = new List<Binding>();
		readonly Dictionary<Type, object> singles = new Dictionary<Type, object>();
		internal bool KeepOnLoad; // project container: its GameObjects survive scene loads
		internal readonly List<GameObject> Made = new List<GameObject>();
		/// <summary>Called on each component made from a prefab resource, before injection: the prefab is not here, so the
		/// start may set what the prefab would have set (its serialized fields).</summary>
		public static Action<Component> FillPrefab;

		public DiContainer Parent { get; }

		public DiContainer(DiContainer parent = null) { Parent = parent; }

		public ConcreteBinder Bind<T>() { return Bind(typeof(T)); }

		public ConcreteBinder Bind(Type type)
		{
			var b = Add(type);
			return new ConcreteBinder(b, b);
		}

		public ConcreteBinder BindFactory<T, TFactory>() where TFactory : PlaceholderFactory<T>
		{
			var b = Add(typeof(TFactory));
			b.From = From.Factory;
			b.Single = true;
			b.Product = new Binding { Owner = this, Contract = typeof(T), Concrete = typeof(T) };
			return new ConcreteBinder(b, b.Product);
		}

		Binding Add(Type t)
		{
			var b = new Binding { Owner = this, Contract = t, Concrete = t };
			bindings.Add(b);
			return b;
		}

		/// <summary>The bindings for (type, id) in the nearest container that has any.</summary>
		List<Binding> Find(Type t, object id)
		{
			var l = bindings.FindAll(b => b.Contract == t && Equals(b.Id, id));
			return l.Count > 0 || Parent == null ? l : Parent.Find(t, id);
		}

		public T Resolve<T>() { return (T)Resolve(typeof(T)); }
		public T ResolveId<T>(object id) { return (T)Resolve(typeof(T), id); }
		/// <summary>The bound instance, or null if nothing is bound.</summary>
		public T TryResolve<T>() where T : class { return (T)Get(typeof(T), null, true, null, null); }
		public object Resolve(Type type, object id = null) { return Get(type, id, false, null, null); }

		public List<T> ResolveAll<T>() { return Find(typeof(T), null).Select(b => (T)b.Owner.Make(b)).ToList(); }

		object Get(Type t, object id, bool optional, object fallback, Type forType)
		{
			if (t == typeof(DiContainer)) return this;
			var l = Find(t, id);
			if (l.Count == 1) return l[0].Owner.Make(l[0]);
			if (l.Count == 0 && optional) return fallback;
			throw new InvalidOperationException((l.Count == 0 ? "Unable to resolve " : "Several bindings match ") + t.FullName
				+ (id == null ? "" : " with id " + id) + (forType == null ? "" : " for " + forType.FullName));
		}

		internal object Make(Binding b)
		{
			object o;
			if (b.Single && singles.TryGetValue(b.Concrete, out o)) return o;
			var key = b.Single ? b.Concrete : null;
			switch (b.From)
			{
				case From.Instance:
					return b.Instance;
				case From.Factory:
					o = Construct(b.Concrete, key);
					((IFactorySetup)o).Setup(this, b.Product);
					return o;
				case From.New:
					if (!typeof(Component).IsAssignableFrom(b.Concrete)) return Construct(b.Concrete, key);
					break;
			}
			return NewComponent(b.Concrete, b.Path == null ? b.Concrete.Name : b.Path.Substring(b.Path.LastIndexOf('/') + 1), key, b.Path != null);
		}

		/// <summary>Builds t through its [Inject] constructor (else its only public one, else the one with fewest parameters), then injects its members.</summary>
		object Construct(Type t, Type singleKey)
		{
			var cs = t.GetConstructors(All);
			var c = cs.FirstOrDefault(x => x.IsDefined(typeof(InjectAttribute)))
				?? (cs.Count(x => x.IsPublic) == 1 ? cs.First(x => x.IsPublic) : cs.OrderBy(x => x.GetParameters().Length).First());
			var o = c.Invoke(BindingFlags.DoNotWrapExceptions, null, Args(c), null);
			if (singleKey != null) singles[singleKey] = o; // before member injection, so field cycles resolve
			Inject(o);
			return o;
		}

		/// <summary>A new inactive GameObject with a new t, all its components injected, then activated (so Awake follows injection).
		/// From a prefab, the component sits on a child of the prefab's root, which the prefab's other parts would share.</summary>
		Component NewComponent(Type t, string name, Type singleKey, bool prefab = false)
		{
			var go = new GameObject(name);
			if (KeepOnLoad) UnityEngine.Object.DontDestroyOnLoad(go);
			Made.Add(go);
			var holder = go;
			if (prefab) { holder = new GameObject(t.Name); holder.transform.SetParent(go.transform, false); }
			holder.SetActive(false);
			var c = holder.AddComponent(t); // a Transform binding gets the GameObject's own
			if (singleKey != null) singles[singleKey] = c;
			if (prefab) FillPrefab?.Invoke(c);
			InjectGameObject(go);
			holder.SetActive(true);
			return c;
		}

		object[] Args(MethodBase m)
		{
			return m.GetParameters().Select(p =>
			{
				var a = p.GetCustomAttribute<InjectAttribute>();
				return Get(p.ParameterType, a?.Id, p.IsOptional || a != null && a.Optional, p.IsOptional ? p.DefaultValue : null, m.DeclaringType);
			}).ToArray();
		}

		public T Instantiate<T>() { return (T)Construct(typeof(T), null); }

		public T InstantiateComponentOnNewGameObject<T>(string name = null) where T : Component
		{
			return (T)InstantiateComponentOnNewGameObject(typeof(T), name);
		}

		public Component InstantiateComponentOnNewGameObject(Type type, string name = null)
		{
			return NewComponent(type, name ?? type.Name, null);
		}

		/// <summary>Fills [Inject] fields and properties, then calls [Inject] methods, base classes first.</summary>
		public void Inject(object o)
		{
			var chain = new List<Type>();
			for (var t = o.GetType(); t != null; t = t.BaseType) chain.Insert(0, t);
			foreach (var t in chain)
			{
				foreach (var f in t.GetFields(All))
				{
					var a = f.GetCustomAttribute<InjectAttribute>();
					if (a != null) f.SetValue(o, Get(f.FieldType, a.Id, a.Optional, a.Optional ? f.GetValue(o) : null, t));
				}
				foreach (var p in t.GetProperties(All))
				{
					var a = p.GetCustomAttribute<InjectAttribute>();
					if (a != null) p.SetValue(o, Get(p.PropertyType, a.Id, a.Optional, a.Optional ? p.GetValue(o) : null, t));
				}
			}
			foreach (var t in chain)
				foreach (var m in t.GetMethods(All))
					if (m.IsDefined(typeof(InjectAttribute)))
						m.Invoke(o, BindingFlags.DoNotWrapExceptions, null, Args(m), null);
		}

		/// <summary>Injects every MonoBehaviour on go and its children, children first as Zenject does.</summary>
		public void InjectGameObject(GameObject go)
		{
			var kids = new List<GameObject>();
			foreach (Transform c in go.transform) kids.Add(c.gameObject);
			var monos = go.GetComponents<MonoBehaviour>();
			foreach (var k in kids) InjectGameObject(k);
			foreach (var m in monos) Inject(m);
		}

		internal void InitializeAll()
		{
			foreach (var b in bindings.FindAll(b => b.Contract == typeof(IInitializable)))
				((IInitializable)Make(b)).Initialize();
		}
	}
}
