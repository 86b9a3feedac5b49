// Stand-in for the engine's Resources: the assets are not here, so Load answers a blank placeholder of the asked type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        /// <summary>The same placeholder for the same path and type: a GameObject kept out of the scene (as a prefab is),
        /// a component on such a GameObject, or a new instance of any other type.</summary>
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out var o) && o) return o;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject)) o = new GameObject(name, true);
            else if (typeof(Component).IsAssignableFrom(type)) o = new GameObject(name, true) { IsPlaceholder = true }.GetComponent(type); // a blank one (see GameObject.BlankAdded)
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            if (o is GameObject g) g.IsPlaceholder = true; else if (o is Component c) c.gameObject.IsPlaceholder = true;
            return loaded[(path, type)] = o;
        }
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static Object[] LoadAll(string path) => new Object[0];
        public static Object[] LoadAll(string path, Type type) => new Object[0];
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static void UnloadAsset(Object asset) { }
        internal static void Clear() => loaded.Clear();
    }
}
