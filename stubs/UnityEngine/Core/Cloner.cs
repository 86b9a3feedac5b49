// Stand-in for the engine's Instantiate copying: serialized fields are copied, references inside the copied tree remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, IsPlaceholder = src.IsPlaceholder };
            go.activeSelfField = src.activeSelf;
            map[src] = go;
            foreach (var c in src.components)
            {
                if (c is Transform st)
                {
                    Transform t = go.transform;
                    if (st is RectTransform && !(t is RectTransform)) t = go.ReplaceTransform();
                    t.CopyLocal(st);
                    map[st] = t;
                    continue;
                }
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        internal static readonly HashSet<Type> bases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(ScriptableObject) };

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            if (from is GameObject || from is Transform) return;
            for (Type t = to.GetType(); t != null && !bases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && (t.Assembly == typeof(Object).Assembly || IsSerialized(f)))
                        f.SetValue(to, Map(f.GetValue(from), map, depth));
        }

        internal static bool IsSerialized(FieldInfo f)
            => !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static object Map(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                // A null stays null here. Unity's serializer gives a field of a plain
                // [Serializable] class a new instance in the copy.
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map, depth), i);
                    return na;
                // Unity does not serialize dictionaries, so it leaves them out of the copy; here
                // their entries are carried over.
                case IDictionary d when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>):
                    var nd = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in d) nd[e.Key] = Map(e.Value, map, depth);
                    return nd;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Map(e, map, depth));
                    return nl;
            }
            Type t = v.GetType();
            if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && depth < 10 && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            // Any other value, including an instance of a class without [Serializable], is shared
            // by reference here. Unity would leave such a field out of the copy.
            return v;
        }
    }
}
