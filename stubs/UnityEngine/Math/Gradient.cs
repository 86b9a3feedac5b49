// Stand-in for the engine's Gradient and its colour and alpha keys.
using System;

namespace UnityEngine
{
    public enum GradientMode { Blend, Fixed }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }
    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha; public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode { get; set; }
        /// <summary>
        /// The getter hands out the stored array itself, so writing into it changes the gradient at
        /// once; Unity's getter returns a copy.
        /// </summary>
        public GradientColorKey[] colorKeys { get { return m_ColorKeys; } set { m_ColorKeys = Sorted(value, k => k.time); } }
        public GradientAlphaKey[] alphaKeys { get { return m_AlphaKeys; } set { m_AlphaKeys = Sorted(value, k => k.time); } }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        public Color Evaluate(float time)
        {
            Color c = Sample(m_ColorKeys, time, k => k.time, k => (Vector4)k.color);
            c.a = Sample(m_AlphaKeys, time, k => k.time, k => new Vector4(k.alpha, 0, 0, 0)).x;
            return c;
        }

        Vector4 Sample<T>(T[] keys, float t, Func<T, float> time, Func<T, Vector4> val)
        {
            if (keys == null || keys.Length == 0) return Vector4.one;
            if (t <= time(keys[0])) return val(keys[0]);
            for (int i = 1; i < keys.Length; i++)
                if (t <= time(keys[i]))
                {
                    if (mode == GradientMode.Fixed) return val(keys[i]);
                    float a = time(keys[i - 1]), b = time(keys[i]);
                    return Vector4.Lerp(val(keys[i - 1]), val(keys[i]), b > a ? (t - a) / (b - a) : 1f);
                }
            return val(keys[keys.Length - 1]);
        }
        static T[] Sorted<T>(T[] keys, Func<T, float> time) { var k = (T[])keys.Clone(); Array.Sort(k, (x, y) => time(x).CompareTo(time(y))); return k; }
    }
}
