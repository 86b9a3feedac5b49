// Stand-in for the engine's MonoBehaviour: messages found by reflection, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;

        public bool useGUILayout { get; set; } = true;
        public static void print(object message) => Debug.Log(message);

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args = 0)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name + args), out var m)) return m;
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == args && !mi.ContainsGenericParameters) { m = mi; break; }
                return cache[(type, name + args)] = m;
            }
        }
        internal bool HasMessage(string name) => FindMethod(GetType(), name) != null;

        internal void Send(string name, params object[] args)
        {
            var m = FindMethod(GetType(), name, args.Length);
            if (m == null) return;
            object r = Call(m, args);
            // Any message whose method returns an IEnumerator runs as a coroutine here, Awake and
            // OnEnable included, while the game object is active; Unity allows this only for some
            // messages, such as Start, and reports an Awake that is a coroutine as a script error.
            if (r is IEnumerator e && gameObject.activeInHierarchy) StartCoroutine(e);
        }
        internal object Call(MethodInfo m, object[] args)
        {
            try { return m.Invoke(this, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, this); return null; }
        }
        internal bool CallMessage(string name, object value)
        {
            var m = FindMethod(GetType(), name, 1) ?? FindMethod(GetType(), name, 0);
            if (m == null) return false;
            Call(m, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
            return true;
        }

        internal void OnActivated()
        {
            if (!awoken) { awoken = true; EngineLoop.behaviours.Add(this); Send("Awake"); }
            if (enabledField && !enableCalled && !destroyed && gameObject.activeInHierarchy) { enableCalled = true; Send("OnEnable"); }
        }
        internal void OnDisabledOnly()
        {
            if (enableCalled) { enableCalled = false; Send("OnDisable"); }
        }
        internal void OnDeactivated()
        {
            OnDisabledOnly();
            StopAllCoroutines();
        }
        internal void SendDestroy()
        {
            if (destroyed) return;
            StopAllCoroutines();
            CancelInvoke();
            if (awoken) Send("OnDestroy");
            destroyed = true;
        }

        // ---- Invoke ----
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate, frame = Time.frameCount });
        public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.owner == (object)this);
        public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
        public bool IsInvoking() => EngineLoop.invokes.Exists(i => i.owner == (object)this);
        public bool IsInvoking(string methodName) => EngineLoop.invokes.Exists(i => i.owner == (object)this && i.method == methodName);

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = FindMethod(GetType(), methodName, 1) ?? FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : new object[0]), methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            EngineLoop.coroutines.Add(c);
            c.Advance();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in EngineLoop.coroutines.ToArray()) if (c.owner == (object)this && c.root == routine) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in EngineLoop.coroutines.ToArray()) if (c.owner == (object)this && c.methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in EngineLoop.coroutines.ToArray()) if (c.owner == (object)this) c.Stop(); }
    }
}
