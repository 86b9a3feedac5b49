// Stand-in for the engine's SceneManagement: LoadScene records a load that EngineLoop carries out at the end of the frame.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
        public GameObject[] GetRootGameObjects() => Array.FindAll(EngineLoop.objects.ToArray(), g => g.transform.parent == null && !g.asset && !g.dontDestroyOnLoad);
        public static bool operator ==(Scene a, Scene b) => a.Equals(b);
        public static bool operator !=(Scene a, Scene b) => !a.Equals(b);
        public bool Equals(Scene o) => name == o.name && buildIndex == o.buildIndex;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => HashCode.Combine(name, buildIndex);
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene s, LoadSceneMode mode) => sceneLoaded?.Invoke(s, mode);

        /// <summary>
        /// These are fixed values in this stub: one scene open and none in the build settings.
        /// Unity reports the real counts.
        /// </summary>
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => 0;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Request(sceneName, -1, mode, null);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Request(null, sceneBuildIndex, mode, null);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Request(sceneName, -1, mode, new AsyncOperation());
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Request(null, sceneBuildIndex, mode, new AsyncOperation());

        static AsyncOperation Request(string name, int index, LoadSceneMode mode, AsyncOperation op)
        {
            // Only the latest request is kept, so a second call in the same frame replaces the
            // first, even for Additive loads, which Unity would load both.
            EngineLoop.pendingLoad = (name, index, mode, op);
            return op;
        }
    }
}
