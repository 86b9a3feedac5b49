// Stand-in for the engine's AnimationCurve and Keyframe (Hermite interpolation between keys using their tangents).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public enum WeightedMode { None, In, Out, Both }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] float m_Time, m_Value, m_InTangent, m_OutTangent, m_InWeight, m_OutWeight;
        [SerializeField] WeightedMode m_WeightedMode;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) : this(time, value, inTangent, outTangent, 1f / 3f, 1f / 3f) { }
        // Weights are kept; Evaluate uses plain Hermite tangents (weights unused).
        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
        { m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent; m_InWeight = inWeight; m_OutWeight = outWeight; m_WeightedMode = WeightedMode.None; }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
        public float inWeight { get { return m_InWeight; } set { m_InWeight = value; } }
        public float outWeight { get { return m_OutWeight; } set { m_OutWeight = value; } }
        public WeightedMode weightedMode { get { return m_WeightedMode; } set { m_WeightedMode = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] List<Keyframe> m_Curve = new List<Keyframe>();
        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public AnimationCurve() { }

        public Keyframe[] keys
        {
            get { return m_Curve.ToArray(); }
            set { m_Curve = new List<Keyframe>(value ?? new Keyframe[0]); m_Curve.Sort((a, b) => a.time.CompareTo(b.time)); }
        }
        public int length => m_Curve.Count;
        public Keyframe this[int index] => m_Curve[index];

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            if (m_Curve.Exists(k => k.time == key.time)) return -1;
            int i = m_Curve.FindIndex(k => k.time > key.time);
            if (i < 0) i = m_Curve.Count;
            m_Curve.Insert(i, key);
            return i;
        }
        /// <summary>
        /// The old key is removed before AddKey runs. If another key already sits at key.time,
        /// AddKey returns -1, so the curve ends up one key shorter. Unity instead keeps the moved
        /// key, placing it at the old key's time.
        /// </summary>
        public int MoveKey(int index, Keyframe key) { m_Curve.RemoveAt(index); return AddKey(key); }
        public void RemoveKey(int index) => m_Curve.RemoveAt(index);

        public float Evaluate(float time)
        {
            int n = m_Curve.Count;
            if (n == 0) return 0f;
            Keyframe first = m_Curve[0], last = m_Curve[n - 1];
            if (n == 1) return first.value;
            float len = last.time - first.time;
            if (time > last.time && postWrapMode == WrapMode.Loop && len > 0f) time = first.time + Mathf.Repeat(time - first.time, len);
            else if (time > last.time && postWrapMode == WrapMode.PingPong && len > 0f) time = first.time + Mathf.PingPong(time - first.time, len);
            else if (time < first.time && preWrapMode == WrapMode.Loop && len > 0f) time = first.time + Mathf.Repeat(time - first.time, len);
            else if (time < first.time && preWrapMode == WrapMode.PingPong && len > 0f) time = first.time + Mathf.PingPong(time - first.time, len);
            if (time <= first.time) return first.value;
            if (time >= last.time) return last.value;
            int i = 1;
            while (m_Curve[i].time < time) i++;
            Keyframe a = m_Curve[i - 1], b = m_Curve[i];
            float dt = b.time - a.time;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (t3 - t2) * dt * b.inTangent + (-2 * t3 + 3 * t2) * b.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float s = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => timeStart == timeEnd ? new AnimationCurve(new Keyframe(timeStart, valueStart))
                : new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);
    }
}
