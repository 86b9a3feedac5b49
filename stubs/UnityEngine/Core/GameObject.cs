// Stand-in for the engine's GameObject: components, activation and the messages it triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool asset;               // kept out of the scene: a Resources placeholder, or a clone being built
        internal bool dontDestroyOnLoad;
        /// <summary>The stand-in's own: a blank stand-in for content that a scene or prefab file would hold (Resources
        /// placeholders, and what the start makes for a scene). Asked for a component it lacks, it answers a new blank one.</summary>
        /// A placeholder has a RectTransform from the start, as a scene's UI objects do, so that a UI component added to it
        /// later does not replace a Transform the game already holds.
        public bool IsPlaceholder { get { return isPlaceholder; } set { isPlaceholder = value; if (value && !(transform is RectTransform)) ReplaceTransform(); } }
        bool isPlaceholder;
        /// <summary>The stand-in's own: called with each blank component a placeholder adds on demand, before its Awake (the start
        /// fills and injects it as a scene file and its context would).</summary>
        public static Action<Component> BlankAdded;
        /// <summary>The stand-in's own: kept out of the scene (a Resources placeholder, or a clone being built).</summary>
        public bool IsAsset => asset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            asset = asAsset;
            Attach(new Transform());
            EngineLoop.objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public UnityEngine.SceneManagement.Scene scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (value == activeSelfField) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy) ActivationChanged(!was);
        }

        internal void Activate()
        {
            asset = false;
            if (activeInHierarchy) ActivationChanged(true);
        }

        // Sends Awake/OnEnable (or OnDisable) through this object and the children whose state follows it.
        internal void ActivationChanged(bool nowActive)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed && c.gameObject == this)
                {
                    if (nowActive) mb.OnActivated(); else mb.OnDeactivated();
                }
            foreach (Transform child in transform.Children())
                if (child.gameObject.activeSelfField && !child.gameObject.destroyed) child.gameObject.ActivationChanged(nowActive);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        internal Transform ReplaceTransform()
        {
            var old = transform;
            var rt = new RectTransform { go = this };
            rt.TakeOver(old);
            components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => AddComponent(type, null);
        Component AddComponent(Type type, Action<Component> before)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
                return type == typeof(RectTransform) && !(transform is RectTransform) ? ReplaceTransform() : transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            before?.Invoke(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.OnActivated();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed) ?? Blank(type);
        // A placeholder answers a blank component of a concrete type it lacks; a collider is one of a shape, the engine's default box.
        Component Blank(Type type) => IsPlaceholder && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract ? AddComponent(type == typeof(Collider2D) ? typeof(BoxCollider2D) : type, BlankAdded) : null;
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        IEnumerable<GameObject> Down(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.Children())
                foreach (var g in child.gameObject.Down(includeInactive)) yield return g;
        }
        IEnumerable<GameObject> Up(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { var all = GetComponentsInChildren<T>(includeInactive); return all.Length > 0 ? all[0] : (T)(object)BlankChild(typeof(T)); }
        // A placeholder answers a blank component it lacks in its children on a new child, as the scene file would hold it.
        Component BlankChild(Type type)
        {
            if (!IsPlaceholder || destroyed || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            for (var t = transform; t != null; t = t.parent) // asked again from within such a child: answered here, not one level deeper
                if (t.gameObject.IsPlaceholder && t.name == type.Name) return Blank(type);
            var child = new GameObject(type.Name) { IsPlaceholder = true };
            child.transform.SetParent(transform, false);
            return child.Blank(type);
        }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Down(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Down(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInParent(Type type) => Up(false).SelectMany(g => g.GetComponents(type)).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Up(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var mb in GetComponents<MonoBehaviour>())
                found |= mb.CallMessage(methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (var go in EngineLoop.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (!name.Contains("/")) { if (go.name == name) return go; continue; }
                if (go.transform.parent != null) continue;
                string path = name.TrimStart('/');
                int i = path.IndexOf('/');
                if (i < 0 ? go.name == path : go.name == path.Substring(0, i))
                {
                    var t = i < 0 ? go.transform : go.transform.Find(path.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineLoop.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        internal void DestroyTree()
        {
            if (destroyed) return;
            if (activeInHierarchy) ActivationChanged(false);
            transform.SetParentRaw(null);
            DestroyDown();
        }
        void DestroyDown()
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) mb.SendDestroy();
            foreach (Transform child in transform.Children()) child.gameObject.DestroyDown();
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            RemoveRef(EngineLoop.objects, this);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
