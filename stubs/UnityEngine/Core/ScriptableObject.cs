// Stand-in for the engine's ScriptableObject and TextAsset.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            // An abstract type throws here, where Unity logs an error and returns null.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            var m = MonoBehaviour.FindMethod(type, "Awake");
            m?.Invoke(so, null);
            MonoBehaviour.FindMethod(type, "OnEnable")?.Invoke(so, null);
            return so;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public override string ToString() => text;
    }
}
