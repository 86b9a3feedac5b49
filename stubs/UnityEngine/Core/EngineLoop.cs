// Stand-in for the engine's player loop (the stand-in's own API): only the start (host/) and tests call it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float due, rate; public int frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        internal static (string name, int index, LoadSceneMode mode, AsyncOperation op)? pendingLoad;

        /// <summary>Builds the scene named by SceneManager.LoadScene (called after the old scene's objects are destroyed).
        /// LoadScene(int) passes the build index as text, unless SceneNameOfIndex maps it to a name.</summary>
        public static Action<string> SceneLoader;
        /// <summary>Maps a build index to a scene name (LoadScene(int)) and back; set by the start.</summary>
        public static Func<int, string> SceneNameOfIndex;
        public static Func<string, int> SceneIndexOfName;

        /// <summary>Sets the active scene without loading anything (for the start's first scene).</summary>
        public static void SetActiveScene(string name, int buildIndex) => SceneManager.active = new Scene(name, buildIndex);

        /// <summary>One frame: Time, Start, FixedUpdate (once a frame), the 2D physics step, Update, coroutines and invokes, LateUpdate, deferred destroys, pending scene load.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            behaviours.RemoveAll(b => b.destroyed);
            for (bool any = true; any;)
            {
                any = false;
                foreach (var b in behaviours.ToArray())
                    if (!b.started && b.isActiveAndEnabled) { b.started = true; any = true; b.Send("Start"); }
            }
            var list = behaviours.ToArray();
            foreach (var b in list) if (b.started && b.isActiveAndEnabled) b.Send("FixedUpdate");
            Physics2D.Step(deltaTime);
            foreach (var b in list) if (b.started && b.isActiveAndEnabled) b.Send("Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready()) c.Advance();
            foreach (var i in invokes.ToArray())
            {
                if (i.frame >= Time.frameCount || Time.time < i.due || !invokes.Contains(i)) continue;
                if (i.rate > 0f) i.due += i.rate; else invokes.Remove(i);
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                var m = MonoBehaviour.FindMethod(i.owner.GetType(), i.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else i.owner.Call(m, new object[0]);
            }
            foreach (var b in list) if (b.started && b.isActiveAndEnabled) b.Send("LateUpdate");
            Input.EndFrame();
            var due = pendingDestroys.FindAll(d => d.time <= Time.time);
            pendingDestroys.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due) Object.DestroyImmediate(d.obj);
            if (pendingLoad.HasValue) LoadPending();
        }

        static void LoadPending()
        {
            var (name, index, mode, op) = pendingLoad.Value;
            pendingLoad = null;
            if (mode == LoadSceneMode.Single)
                foreach (var go in objects.ToArray())
                    if (go.transform.parent == null && !go.asset && !go.dontDestroyOnLoad) Object.DestroyImmediate(go);
            if (name == null) name = SceneNameOfIndex?.Invoke(index) ?? index.ToString();
            if (index < 0) index = SceneIndexOfName?.Invoke(name) ?? -1;
            var scene = new Scene(name, index);
            if (mode == LoadSceneMode.Single) { SceneManager.active = scene; Time.levelLoadTime = Time.time; }
            SceneLoader?.Invoke(name);
            op?.Complete();
            SceneManager.RaiseLoaded(scene, mode);
        }

        /// <summary>Sets Application.isFocused and sends OnApplicationFocus(bool) to every live behaviour.</summary>
        public static void SetFocus(bool focused)
        {
            Application.isFocused = focused;
            SendApplicationMessage("OnApplicationFocus", focused);
        }

        /// <summary>Fires OnApplicationFocus / OnApplicationPause / OnApplicationQuit on every live behaviour.</summary>
        public static void SendApplicationMessage(string message, params object[] args)
        {
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.gameObject.activeInHierarchy) b.Send(message, args);
        }

        /// <summary>A fresh engine for a test: every object destroyed, Time, Input, PlayerPrefs (memory), a quit request and scene cleared.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) Object.DestroyImmediate(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear(); Physics2D.touching.Clear(); Physics2D.bodies.Clear(); Physics2D.colliders.Clear();
            pendingLoad = null;
            SceneManager.active = default;
            Time.Clear();
            Application.quitRequested = false;
            Input.Clear();
            PlayerPrefs.ClearMemory();
            Resources.Clear();
        }
    }
}
